/*
 * Drives the "!" notifier badge on the heroes tab. While the tab is not selected, the badge is
 * raised when pending prestige fossils pass the big bang threshold and that tutorial is unviewed.
 * It is also raised when money changes and the player can afford hero 0's upgrade before the
 * level-up hero tutorial is viewed. Selecting the tab hides the badge, and each currency handler
 * is subscribed on enable only while its condition can still apply.
 */
using UnityEngine;

public class BottomListsTabButtonHeros : BottomListsTabButton
{
    /// <summary>
    /// These two flags record which handlers OnEnable subscribed, so OnDisable removes only those.
    /// </summary>
    private bool mFossilsModifiedHandlerAdded;
    private bool mMoneyModifiedHandlerAdded;

    protected override void OnEnable()
    {
        base.OnEnable();

        if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_HERO_BIG_BANG_LIST_ITEM))
        {
            PlayerDataManager.OnFossilsModified += HandleFossilsModified;

            mFossilsModifiedHandlerAdded = true;
        }

        // The condition is re-checked on each enable, so once the tutorial is viewed, later
        // enables no longer listen to money changes.
        if (!Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed(TutorialType.LEVEL_UP_HERO))
        {
            PlayerDataManager.OnMoneyModified += HandleMoneyModified;

            mMoneyModifiedHandlerAdded = true;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (mFossilsModifiedHandlerAdded)
        {
            PlayerDataManager.OnFossilsModified -= HandleFossilsModified;

            mFossilsModifiedHandlerAdded = false;
        }

        if (mMoneyModifiedHandlerAdded)
        {
            PlayerDataManager.OnMoneyModified -= HandleMoneyModified;

            mMoneyModifiedHandlerAdded = false;
        }
    }

    private void HandleFossilsModified()
    {
        // The comparison is strictly greater, so pending fossils equal to the constant do not
        // unlock the item. After the flag is set, this block, including the analytics log, is
        // skipped.
        if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_HERO_BIG_BANG_LIST_ITEM) && 
            Singleton<PlayerDataManager>.Instance.curPendingPrestigeFossils > Constants.PENDING_FOSSILS_NEEDED_FOR_BIG_BANG_LIST_ITEM_TUTORIAL)
        {
            Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.SHOW_HERO_BIG_BANG_LIST_ITEM);

            //We put this here because it doesn't have to be checked every frame (called from update). We just need to check when the currency changes.
            if (Constants.LOG_ANALYTICS)
            {
                Singleton<AnalyticsManager>.Instance.LogPrestigeUnlocked();
            }
        }

        // Raises the badge only for an inactive tab whose big bang tutorial is still unviewed;
        // this method never hides it.
        if (!isActiveTab)
        {
            if (Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_HERO_BIG_BANG_LIST_ITEM))
            {
                if (!Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed(TutorialType.HERO_LIST_BIG_BANG_BUTTON))
                {
                    if (!mNotifierCurrentlyActive)
                    {
                        notifierGameObject.SetActive(true);
                        notifierValueLabel.text = "!";
                        mNotifierCurrentlyActive = true;
                    }
                }
            }
        }
    }

    private void HandleMoneyModified(double totalMoney, double deltaMoney)
    {
        if (!isActiveTab)
        {
            if (!Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed(TutorialType.LEVEL_UP_HERO))
            {
                // Tests affordability of the upgrade cost of hero index 0 against current money on
                // every money change.
                if (   Singleton<PlayerDataManager>.Instance.CanAffordPurchaseWithMoney(Singleton<PlayerDataManager>.Instance.GetHeroData(0).upgradeCost))
                {
                    if (!mNotifierCurrentlyActive)
                    {
                        notifierGameObject.SetActive(true);
                        notifierValueLabel.text = "!";
                        mNotifierCurrentlyActive = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only activation acts here: when the tab becomes active, any badge is hidden; toggling it off
    /// leaves the badge unchanged.
    /// </summary>
    protected override void TabToggled(tk2dUIToggleButton theToggleButton)
    {
        if (isActiveTab)
        {
            if (mNotifierCurrentlyActive)
            {
                notifierGameObject.SetActive(false);
                mNotifierCurrentlyActive = false;
            }
        }        
    }
}
