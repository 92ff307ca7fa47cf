/*
 * Fills the list with one item per lunar upgrade definition taken from DefDataManager. While the
 * list is enabled, it passes each change in the player's moonstone total to every item it created.
 * Items are kept locally as well as in the base list so the handler can reach them. Scrolling is
 * turned off when the content is shorter than the visible area.
 */
using System.Collections.Generic;

public class LunarStoreScrollingList : BaseVerticalScrollingList {
    private List<LunarUpgradeListItem> mLunarUpgradeListItems = new List<LunarUpgradeListItem>();

    // Initialization -----------------------------------------------------
    protected override void OnEnable() {
        base.OnEnable();
        
        // OnDisable removes this subscription, so updates arrive only while the list is enabled.
        PlayerDataManager.OnMoonstonesModified += HandleMoonstonesModified;
    }
    private void OnDisable() {
        PlayerDataManager.OnMoonstonesModified -= HandleMoonstonesModified;
    }

    // Event handlers -----------------------------------------------------
    private void HandleMoonstonesModified(int totalMoonstones, int deltaMoonstones) {
        // Items receive only the new total; the delta is ignored.
        for (int i = 0; i < mLunarUpgradeListItems.Count; i++) {
            mLunarUpgradeListItems[i].MoonstonesModified(totalMoonstones);
        }
    }

    // ScrollingList implementations-----------------------------------------------------
    protected override void AddInitialItems() {
        foreach (DefLunarUpgrade lunarUpgradeDef in Singleton<DefDataManager>.Instance.GetLunarUpgradeDefs()) {
            AddLunarUpgradeListItem(lunarUpgradeDef);
        }

        if (contentLength < visibleAreaLength) {
            DisableScrolling();
        }
    }
    private void AddLunarUpgradeListItem(DefLunarUpgrade lunarUpgradeDef) {
        LunarUpgradeListItem item = Helpers.CreateInstance<LunarUpgradeListItem>(listItemPrefab, transform, true);
        item.Initialize(lunarUpgradeDef);
        // The item goes to the base list for layout and to the local list for moonstone updates.
        AddItem(item);
        mLunarUpgradeListItems.Add(item);
    }
}
