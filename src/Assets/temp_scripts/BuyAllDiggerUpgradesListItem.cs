/*
 * Shows a list row whose button buys, in one click, every digger upgrade that is unlocked, not yet
 * purchased and affordable. Initialize copies each upgrade definition and its data into two
 * parallel lists, and the click handler walks them by shared index. After the loop it recalculates
 * the player's DPS once and raises a static event with the number bought. The click handler is
 * attached only while the row is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyAllDiggerUpgradesListItem : BaseListItem {
    public delegate void DiggerUpgradesPurchased(int numPurchased);

    public static event DiggerUpgradesPurchased OnDiggerUpgradesPurchased;
    
    public tk2dUIItem uiItem;
    public tk2dSlicedSprite bgSprite;
    public tk2dUIItem upgradeButtonUiItem;
    public UpDownDisabledButton upgradeUpDownDisabledButton;
    
    /// <summary>
    /// Parallel to mDiggerUpgradeData, so index i in both lists is the same upgrade. Both lists
    /// stay null until Initialize runs, so Initialize must come before any click.
    /// </summary>
    private List<DefDiggerUpgrade> mDiggerUpgradeDefs;
    private List<DataDiggerUpgrade> mDiggerUpgradeData;
    
    private void OnEnable() {
        // Subscribing here and unsubscribing in OnDisable keeps one handler attached while the row
        // is active, so re-enabling does not make a click buy twice.
        upgradeButtonUiItem.OnClick += HandlePurchaseAllAvailableUpgradesButtonClicked;
    }
    
    private void OnDisable() {
        upgradeButtonUiItem.OnClick -= HandlePurchaseAllAvailableUpgradesButtonClicked;
    }
        
    public void Initialize() {
        mDiggerUpgradeDefs = new List<DefDiggerUpgrade>();
        mDiggerUpgradeData = new List<DataDiggerUpgrade>();
        
        foreach (DefDiggerUpgrade def in Singleton<DefDataManager>.Instance.GetDiggerUpgradeDefs()) {
            mDiggerUpgradeDefs.Add(def);
            mDiggerUpgradeData.Add(def.diggerUpgradeData);
        }
        
        RefreshUi();
    }
    
    private void HandlePurchaseAllAvailableUpgradesButtonClicked() {
        int upgradesAvailableFound = 0;
        int upgradesPurchasedFound = 0;
        
        for (int i = 0; i < mDiggerUpgradeData.Count; i++) {
            DataDiggerUpgrade diggerUpgradeData = mDiggerUpgradeData[i];
            DefDiggerUpgrade diggerUpgradeDef = mDiggerUpgradeDefs[i];
            
            if (diggerUpgradeData.isUnlocked && !diggerUpgradeData.isPurchased) {
                upgradesAvailableFound++;
                
                // Affordability is checked again for each upgrade, in list order, at the moment it
                // is reached.
                if (Singleton<PlayerDataManager>.Instance.CanAffordPurchaseWithMoney(diggerUpgradeDef.cost)) {
                    upgradesPurchasedFound++;
                    // Just call PurchaseDiggerUpgrade function without calling save function repeatedly here
                    // Because save data process needs some amount of process lapse and it causes infinite call of 
                    // save data process.
                    Singleton<PlayerDataManager>.Instance.PurchaseDiggerUpgrade(diggerUpgradeDef, false);
                }
            }
        }
        
        // DPS is recalculated and the event raised once per click, and only when at least one
        // upgrade was bought.
        if (upgradesPurchasedFound > 0) {
            Singleton<ClickGame>.Instance.player.RecalculateDps();
            
            // An event with no subscribers is null, so it is checked before invoking.
            if (OnDiggerUpgradesPurchased != null) {
                OnDiggerUpgradesPurchased(upgradesPurchasedFound);
            }
        }
    }
    
    /// <summary>
    /// The sprite size is scaled by the row's local scale; for example, 300 wide at scale 0.5 gives
    /// 150.
    /// </summary>
    public override float GetWidth() { 
        return bgSprite.dimensions.x * transform.localScale.x;
    }
    
    public override float GetHeight() {
        return bgSprite.dimensions.y * transform.localScale.y;
    }
    
    public override void RefreshUi() {
    }

}
