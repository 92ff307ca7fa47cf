/*
 * Builds one list item per upgrade in a digger definition and keeps every item told of the
 * player's total money while the list is enabled. SetDiggerDef has to run before AddInitialItems,
 * because that loop reads the stored definition's upgrade defs. Each item is created from
 * listItemPrefab under this transform and registered with the base list. It is also kept here so
 * the money handler can reach it.
 */
using System.Collections.Generic;

public class DiggerUpgradesScrollingList : BaseVerticalScrollingList {
    private List<DiggerUpgradeListItem> mDiggerUpgradeListItems = new List<DiggerUpgradeListItem>();
    private DefDigger mDiggerDef;
    
    // Initialization -----------------------------------------------------
    protected override void OnEnable() {
        base.OnEnable();

        // The subscription lasts only while enabled; OnDisable removes it, so a hidden list does
        // not update its items.
        PlayerDataManager.OnMoneyModified += HandleMoneyModified;
    }
    private void OnDisable() {
        PlayerDataManager.OnMoneyModified -= HandleMoneyModified;
    }

    // Event handlers -----------------------------------------------------
    private void HandleMoneyModified(double totalMoney, double deltaMoney) {
        // Only the new total reaches the items; the delta argument is not used.
        for (int i = 0; i < mDiggerUpgradeListItems.Count; i++) {
            mDiggerUpgradeListItems[i].MoneyModified(totalMoney);
        }
    }
    
    // Methods------------------------------------------------------
    public void SetDiggerDef(DefDigger diggerDef) {
        mDiggerDef = diggerDef;
    }
    
    // ScrollingList implementations-----------------------------------------------------
    protected override void AddInitialItems() {
        foreach (DefDiggerUpgrade upgradeDef in mDiggerDef.diggerUpgradeDefs) {
            AddListItem(upgradeDef);
        }

        // When every item fits inside the visible area, scrolling is turned off.
        if (contentLength < visibleAreaLength) {
            DisableScrolling();
        }
    }
    
    private void AddListItem(DefDiggerUpgrade diggerUpgradeDef) {
        DiggerUpgradeListItem item = Helpers.CreateInstance<DiggerUpgradeListItem>(listItemPrefab, transform, true);
        item.Initialize(diggerUpgradeDef);
        // The scale is set back to 1 after the item is parented under this transform.
        item.transform.SetScaleUniform(1.0f);
        AddItem(item);
        mDiggerUpgradeListItems.Add(item);
    }
}
