/*
 * Builds one list item per stat category, each holding a group of localized stat titles with
 * formatted values read from PlayerDataManager. UpdateStats rebuilds the same groups from current
 * values and hands them to the existing items by position. Because of this, the nth category must
 * still match the nth item.
 */
using System.Collections.Generic;

public class SettingsStatsScrollingList : BaseVerticalScrollingList {
    private List<SettingsStatsListItem> mStatsListItems = new List<SettingsStatsListItem>();

    // ScrollingList implementations-----------------------------------------------------
    protected override void AddInitialItems() {
        PlayerDataManager playerDataMgr = Singleton<PlayerDataManager>.Instance;

        foreach (DefStatCategory statCategoryDef in Singleton<DefDataManager>.Instance.GetStatCategoryDefs()) {

            // The group takes the category title as it is and fills with one title/value entry per
            // stat id.
            StatsGroup statsGroup = new StatsGroup(statCategoryDef.title);
            foreach (string statTypeId in statCategoryDef.gameStatDefIds) {
                // The localization key is the prefix plus the raw id, for example "GameStat_3" for
                // id "3".
                string statTitle = L.Get("GameStat_" + statTypeId);
                // Each id is a numeric string cast to the enum, so "3" becomes GameStatType value
                // 3. A non-numeric id makes int.Parse throw.
                GameStatType statType = (GameStatType) int.Parse(statTypeId);
                string statValue = GameStatTypeWrapper.FormatValueForDisplay(statType, playerDataMgr.ReadStat(statType));
                statsGroup.AddEntry(statTitle, statValue);
            }
            AddListItem(statsGroup);
        }

        if (contentLength < visibleAreaLength) {
            DisableScrolling();
        }
    }
    private void AddListItem(StatsGroup statGroup) {
        SettingsStatsListItem item = Helpers.CreateInstance<SettingsStatsListItem>(listItemPrefab, transform, true);
        item.Initialize(statGroup);
        AddItem(item);
        mStatsListItems.Add(item);
    }
    public void UpdateStats() {
        // Nothing is done until AddInitialItems has created items.
        if(mStatsListItems.Count == 0) {
            return;
        }

        PlayerDataManager playerDataMgr = Singleton<PlayerDataManager>.Instance;
        int i = 0;

        // The categories are walked in the same order as when the items were built. Index i pairs
        // each category with its item, so the category count must not exceed the item count.
        foreach (DefStatCategory statCategoryDef in Singleton<DefDataManager>.Instance.GetStatCategoryDefs()) {
            
            StatsGroup statsGroup = new StatsGroup(statCategoryDef.title);
            foreach (string statTypeId in statCategoryDef.gameStatDefIds) {
                string statTitle = L.Get("GameStat_" + statTypeId);
                GameStatType statType = (GameStatType) int.Parse(statTypeId);
                string statValue = GameStatTypeWrapper.FormatValueForDisplay(statType, playerDataMgr.ReadStat(statType));
                statsGroup.AddEntry(statTitle, statValue);
            }

            // The existing item is refreshed with the new group instead of being recreated.
            mStatsListItems[i].SetStatsGroup(statsGroup);
            i++;
        }
    }
}
