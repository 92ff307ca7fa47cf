/*
 * Builds and maintains the diggers tab list: a tutorial row on top, then one row per unlocked
 * digger once the show-digger-items flag is set, with a buy-all-upgrades row kept at the bottom.
 * OnEnable subscribes the handlers to game events and OnDisable removes them. Money changes both
 * create the digger rows lazily and pass the new total to every row. Buying a digger's first level
 * unlocks the next digger, inserts its row above the buy-all row and raises OnDiggerUnlocked.
 * Tutorials are positioned from the sprites of rows that already exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiggersScrollingList : BaseVerticalScrollingList {
    public GameObject listTutorialListItemPrefab;
    public GameObject buyAllDiggerUpgradesListItemPrefab;
    
    /// <summary>
    /// Digger rows only, in the order they were added; index 0 is the row the level-up tutorial
    /// points at.
    /// </summary>
    private List<DiggerListItem> mDiggerListItems = new List<DiggerListItem>();
    /// <summary>
    /// Stays null until the buy-all flag is set and the row is created; nothing here clears it
    /// again.
    /// </summary>
    private BuyAllDiggerUpgradesListItem mBuyAllDiggerUpgradesListItem;
    /// <summary>
    /// Set at the end of AddInitialItems, so OnEnable only catches up on digger rows after the
    /// first build has run.
    /// </summary>
    private bool mInitialized;

    // Events -----------------------------------------------------
    public delegate void DiggerUnlocked(DataDigger diggerData);
    /// <summary>
    /// Raised with the data of the digger that was just unlocked, not the one whose first level was
    /// bought.
    /// </summary>
    public static event DiggerUnlocked OnDiggerUnlocked;

    // Initialization -----------------------------------------------------
    protected override void OnEnable() {
        base.OnEnable();

        PlayerDataManager.OnMoneyModified += HandleMoneyModified;
        DiggerListItem.OnDiggerFirstLevelPurchased += HandleDiggerFirstLevelPurchased;
        DiggerListItem.OnDiggerUpgradeUnlocked += HandleDiggerUpgradeUnlocked;
        Player.OnDiggerDamageMultiplierModified += HandleDiggerDamageMultiplierModified;
        Player.OnAllDiggersLevelUpCostReductionModified += HandleAllDiggersLevelUpCostReductionModified;
        PlayerDataManager.OnNumberFormatToggled += HandleNumberFormatToggled;
        PopupDiggerDetails.OnDiggerDetailsPopupClosed += HandleDiggerDetailsPopupClosed;
        BuyAllDiggerUpgradesListItem.OnDiggerUpgradesPurchased += HandleDiggerUpgradesPurchased;
        ClickGame.OnBuyQuantityModified += HandleBuyQuantityModified;

        // Money events are not heard while disabled, so re-enabling re-runs the check that creates
        // digger rows and the buy-all row.
        if (mInitialized) {
            CheckAndAddDiggerListItems();
        }
    }
    private void OnDisable() {
        PlayerDataManager.OnMoneyModified -= HandleMoneyModified;
        DiggerListItem.OnDiggerFirstLevelPurchased -= HandleDiggerFirstLevelPurchased;
        DiggerListItem.OnDiggerUpgradeUnlocked -= HandleDiggerUpgradeUnlocked;
        Player.OnDiggerDamageMultiplierModified -= HandleDiggerDamageMultiplierModified;
        Player.OnAllDiggersLevelUpCostReductionModified -= HandleAllDiggersLevelUpCostReductionModified;
        PlayerDataManager.OnNumberFormatToggled -= HandleNumberFormatToggled;
        PopupDiggerDetails.OnDiggerDetailsPopupClosed -= HandleDiggerDetailsPopupClosed;
        BuyAllDiggerUpgradesListItem.OnDiggerUpgradesPurchased -= HandleDiggerUpgradesPurchased;
        ClickGame.OnBuyQuantityModified -= HandleBuyQuantityModified;
    }

    // Event handlers -----------------------------------------------------
    private void HandleMoneyModified(double totalMoney, double deltaMoney) {
        // Rows are created before the loop, so a freshly added row also gets the current total.
        CheckAndAddDiggerListItems();
        for (int i = 0; i < mDiggerListItems.Count; i++) {
            mDiggerListItems[i].MoneyModified(totalMoney);
        }
    }
    private void HandleDiggerFirstLevelPurchased(int diggerDefId) {
        DataDigger currentDiggerData = Singleton<PlayerDataManager>.Instance.GetDiggerData(diggerDefId);
        // Nothing happens for the final digger, which has no id+1 successor, or when
        // nextDiggerUnlocked is already true.
        if (!currentDiggerData.isFinalDigger && !currentDiggerData.nextDiggerUnlocked) {
            DataDigger nextDiggerData = Singleton<PlayerDataManager>.Instance.GetDiggerData(diggerDefId + 1);

            if (mBuyAllDiggerUpgradesListItem != null) {
                // The buy-all row is taken out and re-added after the new digger row so it stays
                // last in the list.
                RemoveItemAtIndex(GetItemIndex(mBuyAllDiggerUpgradesListItem), false);
            }
            
            // Full builds in CheckAndAddDiggerListItems add only defs whose data is unlocked, so
            // this flag is set before the row is added.
            nextDiggerData.isUnlocked = true;
            AddListItem(nextDiggerData.diggerDef);
            
            if (mBuyAllDiggerUpgradesListItem != null) {
                AddItem(mBuyAllDiggerUpgradesListItem);
            }

            if (OnDiggerUnlocked != null) {
                OnDiggerUnlocked(nextDiggerData);
            }
        }
    }
    private void HandleDiggerUpgradeUnlocked() {
        CheckAndAddBuyAllUpgradesListItem();

        // The tutorial runs only once the buy-all row exists and that tutorial has not been
        // viewed.
        if (mBuyAllDiggerUpgradesListItem != null &&
            !Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed(TutorialType.BUY_ALL_DIGGER_UPGRADES)) {

            // The list scrolls to 1f before the buy-all row, which is kept last, is used as the
            // tutorial anchor; the anchor is 15 units above its sprite.
            ScrollImmediate(1f);
            Singleton<TutorialManager>.Instance.ShowTutorialOnlyTryOnce(TutorialType.BUY_ALL_DIGGER_UPGRADES,
                mBuyAllDiggerUpgradesListItem.bgSprite.transform.GetPositionX(),
                (mBuyAllDiggerUpgradesListItem.bgSprite.transform.GetPositionY() + 15));
        }
    }
    private void HandleDiggerDamageMultiplierModified() {
        RefreshUiAllItems();
    }
    private void HandleAllDiggersLevelUpCostReductionModified() {
        RefreshUiAllItems();
    }
    private void HandleNumberFormatToggled(bool useScientificNotation) {
        RefreshUiAllItems();
    }
    private void HandleDiggerDetailsPopupClosed(int diggerDefId) {
        // Every row is refreshed, but only the row whose diggerDefId matches the closed popup
        // redraws its upgrade icons.
        RefreshUiAllItems();
        for (int i = 0; i < mDiggerListItems.Count; i++) {
            if (mDiggerListItems[i].diggerDefId == diggerDefId) {
                mDiggerListItems[i].RefreshUpgradeIconsUi();
            }
        }
    }
    private void HandleDiggerUpgradesPurchased(int numPurchased) {
        // A purchase count of zero changes nothing, so the refresh is skipped.
        if (numPurchased > 0) {
            RefreshUiAllItems();
            for (int i = 0; i < mDiggerListItems.Count; i++) {
                mDiggerListItems[i].RefreshUpgradeIconsUi();
            }
        }
    }
    private void HandleBuyQuantityModified(int buyQuantity) {
        // Changing the buy quantity changes what each row costs, so rows recheck against the
        // current money without a money event.
        double totalMoney = Singleton<PlayerDataManager>.Instance.curMoney;
        for (int i = 0; i < mDiggerListItems.Count; i++) {
            mDiggerListItems[i].MoneyModified(totalMoney);
        }
    }

    // ScrollingList implementations-----------------------------------------------------
    protected override void AddInitialItems() {
        // The tutorial row is added first so it sits above every digger row.
        AddTutorialListItem();
        CheckAndAddDiggerListItems();
        mInitialized = true;
    }
    private void CheckAndAddDiggerListItems() {
        DataDigger digger01Data = Singleton<PlayerDataManager>.Instance.GetDiggerData(0);
        // The show flag is set the first time digger 0 is still level 0 and its base cost is
        // affordable; the FlagIsSet check avoids setting it again.
        if (digger01Data.level == 0 &&
            Singleton<PlayerDataManager>.Instance.CanAffordPurchaseWithMoney(digger01Data.diggerDef.baseCost) &&
            !Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_DIGGER_LIST_ITEMS)) {
            
            Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.SHOW_DIGGER_LIST_ITEMS);
        }

        // The Count == 0 check makes this bulk build happen once; later diggers arrive through
        // HandleDiggerFirstLevelPurchased.
        if (mDiggerListItems.Count == 0 && Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_DIGGER_LIST_ITEMS)) {
            foreach (DefDigger diggerDef in Singleton<DefDataManager>.Instance.GetDiggerDefs()) {
                if (diggerDef.diggerData.isUnlocked) {
                    AddListItem(diggerDef);
                }
            }

            if (!Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed(TutorialType.LEVEL_UP_DIGGER)) {
                // This deferred lambda indexes mDiggerListItems[0], so at least one unlocked
                // digger must have produced a row.
                this.CallActionDelayed(() => {
                    Singleton<TutorialManager>.Instance.ShowTutorialOnlyTryOnce(TutorialType.LEVEL_UP_DIGGER,
                        mDiggerListItems[0].bgSprite.transform.GetPositionX() + 112,
                        (mDiggerListItems[0].bgSprite.transform.GetPositionY() + 15));
                });
            }
        }

        // This runs on every call so the buy-all row appears as soon as its flag is set; adding it
        // after the digger rows keeps it below them.
        CheckAndAddBuyAllUpgradesListItem();
    }
    private void CheckAndAddBuyAllUpgradesListItem() {
        if (mBuyAllDiggerUpgradesListItem == null &&
            Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_PURCHASE_ALL_DIGGER_UPGRADES_LIST_ITEM)) {

            AddBuyAllDiggerUpgradesListItem();
        }
    }
    
    private void AddListItem(DefDigger diggerDef) {
        // Uses the base class's listItemPrefab, parented under this list.
        DiggerListItem item = Helpers.CreateInstance<DiggerListItem>(listItemPrefab, transform, true);
        item.Initialize(diggerDef);
        AddItem(item);
        item.transform.SetLocalPositionZ(-2.5f);
        mDiggerListItems.Add(item);
    }
    private void AddBuyAllDiggerUpgradesListItem() {
        BuyAllDiggerUpgradesListItem item = Helpers.CreateInstance<BuyAllDiggerUpgradesListItem>(buyAllDiggerUpgradesListItemPrefab,
            transform, true);
        item.Initialize();
        AddItem(item);
        mBuyAllDiggerUpgradesListItem = item;
    }
    private void AddTutorialListItem() {
        ListTutorialListItem item = Helpers.CreateInstance<ListTutorialListItem>(listTutorialListItemPrefab, transform, true);
        // The title and description are localized through L.Get.
        item.Initialize("tutorial_icon_diggers", L.Get("DiggersTutorialTitle"), L.Get("DiggersTutorialDesc"));
        AddItem(item);
    }
}
