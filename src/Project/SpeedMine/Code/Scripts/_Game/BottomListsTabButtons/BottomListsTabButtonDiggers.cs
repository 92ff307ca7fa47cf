/*
 * Shows a "!" notifier on the diggers tab when the player can afford the base cost of a tracked
 * digger, which starts as the first digger in definition order that is unlocked but still at level
 * 0. Start finds that digger. While the component is enabled, money changes, digger unlocks and
 * first-level purchases refresh the notifier or change which digger is tracked. UpdateUi touches
 * the notifier object only when the wanted state differs from mNotifierCurrentlyActive.
 */
using UnityEngine;
using System.Collections.Generic;

public class BottomListsTabButtonDiggers : BottomListsTabButton
{
    private DefDigger mHighestLockedDiggerDef;
    private DataDigger mHighestLockedDiggerData;

    private PlayerDataManager mPlayerDataManager;

    protected override void Start()
    {
        // UpdateUi dereferences mPlayerDataManager whenever a digger is tracked, so it is assigned
        // here before base.Start runs.
        FindHighestUnlockedDiggerData();
        mPlayerDataManager = Singleton<PlayerDataManager>.Instance;

        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        PlayerDataManager.OnMoneyModified += HandleMoneyModified;
        DiggersScrollingList.OnDiggerUnlocked += HandleDiggerUnlocked;
        DiggerListItem.OnDiggerFirstLevelPurchased += HandleDiggerFirstLevelPurchased;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        PlayerDataManager.OnMoneyModified -= HandleMoneyModified;
        DiggersScrollingList.OnDiggerUnlocked -= HandleDiggerUnlocked;
        DiggerListItem.OnDiggerFirstLevelPurchased -= HandleDiggerFirstLevelPurchased;
    }    

    private void HandleMoneyModified(double totalMoney, double deltaMoney)
    {
        // Each money change re-checks affordability, because the cost stays the same while the
        // balance moves.
        UpdateUi();        
    }

    private void HandleDiggerUnlocked(DataDigger diggerData)
    {
        // A newly unlocked digger replaces whichever digger was tracked before.
        mHighestLockedDiggerData = diggerData;
        mHighestLockedDiggerDef = diggerData.diggerDef;

        UpdateUi();
    }

    private void HandleDiggerFirstLevelPurchased(int diggerDefId)
    {
        DataDigger diggerData = Singleton<PlayerDataManager>.Instance.GetDiggerData(diggerDefId);
        // Tracking is cleared only when the purchased digger is the final one; for any other
        // digger the tracked digger stays as is, and the notifier is not refreshed here.
        if (diggerData.isFinalDigger)
        {
            mHighestLockedDiggerDef = null;
            mHighestLockedDiggerData = null;
        }
    }

    protected override void UpdateUi()
    {
        bool shouldShowNotifier = false;
        if (mHighestLockedDiggerData != null)
        {
            // For example, with a baseCost of 100 the notifier is wanted once
            // CanAffordPurchaseWithMoney(100) is true; with no tracked digger it stays off.
            if (mPlayerDataManager.CanAffordPurchaseWithMoney(mHighestLockedDiggerData.diggerDef.baseCost))
            {
                shouldShowNotifier = true;
            }
        }

        // The notifier object and label are written only when the wanted state changes, not on
        // every money event.
        if (mNotifierCurrentlyActive != shouldShowNotifier)
        {
            notifierGameObject.SetActive(shouldShowNotifier);
            notifierValueLabel.text = "!";
            mNotifierCurrentlyActive = shouldShowNotifier;
        }
    }

    private void FindHighestUnlockedDiggerData()
    {
        bool foundLockedDigger = false;

        List<DefDigger> digDefs = Singleton<DefDataManager>.Instance.GetDiggerDefs();
        for (int i = 0; i < digDefs.Count; i++)
        {
            DefDigger def = digDefs[i];
            DataDigger diggerData = def.diggerData;
            // The loop stops at the first definition, in list order, whose digger is unlocked with
            // level 0, rather than searching for the highest one.
            if (diggerData.isUnlocked && diggerData.level == 0)
            {
                mHighestLockedDiggerDef = def;
                mHighestLockedDiggerData = diggerData;
                foundLockedDigger = true;
                break;
            }
        }

        // With no match, nothing is tracked, so UpdateUi keeps the notifier off until an unlock
        // event supplies a digger.
        if (!foundLockedDigger)
        {
            mHighestLockedDiggerDef = null;
            mHighestLockedDiggerData = null;
        }
    }
}
