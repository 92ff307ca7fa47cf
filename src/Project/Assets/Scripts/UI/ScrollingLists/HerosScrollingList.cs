/*
 * Builds the heroes tab list: one row per unlocked hero, then a skill panel row that hosts the
 * shared HeroSkillManager, optional skill rows, and a prestige row kept last. The skill manager
 * object is parented into the panel row while the panel shows, and it is moved back under
 * ClickGame at x -1000 when the panel is hidden or the list is disabled. PlayerDataManager flags
 * decide which sections appear, both in AddInitialItems and later when hero level and skill
 * purchase events arrive. The level-up, use-skills and prestige-button tutorials are each shown
 * once, anchored to a row's sprite.
 */
using System.Collections.Generic;

using UnityEngine;

public class HerosScrollingList : BaseVerticalScrollingList {
    public GameObject heroSkillPanelListItemPrefab;
    public GameObject heroSkillListItemPrefab;
    public GameObject heroPrestigeListItemPrefab;
    
    /// <summary>
    /// Hero rows in the order they were added; index 0 anchors the level-up tutorial and must exist
    /// when that tutorial fires.
    /// </summary>
    private List<HeroListItem> mHeroListItems = new List<HeroListItem>();
    private List<HeroSkillListItem> mHeroSkillListItems = new List<HeroSkillListItem>();
    /// <summary>
    /// Obtained from the game HUD in AddInitialItems; its transform is re-parented between the
    /// panel row and ClickGame.
    /// </summary>
    private HeroSkillManager mHeroSkillManager;
    private HeroSkillPanelListItem mHeroSkillPanelListItem;
    private HeroPrestigeListItem mHeroPrestigeListItem;
    /// <summary>
    /// Set when the skill rows are created and also when the panel is shown; it stops
    /// HandleHeroLevelIncreased from adding the skill rows a second time.
    /// </summary>
    private bool mHeroSkillListItemsShowing;
    /// <summary>
    /// True while the panel row is part of the list and hosts the skill manager.
    /// </summary>
    private bool mHeroSkillPanelListItemShowing;
    private bool mInitialized;

    // Initialization -----------------------------------------------------
    protected override void OnEnable() {
        base.OnEnable();

        PlayerDataManager.OnMoneyModified += HandleMoneyModified;
        Player.OnHeroDamageMultiplierModified += HandleHeroDamageMultiplierModified;
        Player.OnHeroLevelUpCostReductionModified += HandleHeroLevelUpCostReductionModified;
        PlayerDataManager.OnNumberFormatToggled += HandleNumberFormatToggled;
        PlayerDataManager.OnFossilsModified += HandleFossilsModified;
        HeroSkillManager.OnHeroSkillUnlocked += HandleHeroSkillUnlocked;
        Player.OnSkillEffectMultiplierChanged += HandleSkillEffectMultiplierChanged;
        ClickGame.OnBuyQuantityModified += HandleBuyQuantityModified;
        HeroListItem.OnHeroLevelIncreased += HandleHeroLevelIncreased;
        HeroSkillListItem.OnHeroSkillUnlockPurchased += HandleHeroSkillUnlockPurchased;

        // OnDisable moves the manager out under ClickGame, so it is put back into the panel row
        // when the list is re-enabled.
        if (mHeroSkillManager != null && mHeroSkillPanelListItemShowing) {
            SetSkillManagerToChildOfSkillPanelListItem();
        }

        // Prestige row and tutorial checks only repeat after the first build has run.
        if (mInitialized) {
            CheckAndAddHeroPrestigeListItem();
            CheckAndShowLevelUpHeroTutorial();
        }
    }
    private void OnDisable() {
        PlayerDataManager.OnMoneyModified -= HandleMoneyModified;
        Player.OnHeroDamageMultiplierModified -= HandleHeroDamageMultiplierModified;
        Player.OnHeroLevelUpCostReductionModified -= HandleHeroLevelUpCostReductionModified;
        PlayerDataManager.OnNumberFormatToggled -= HandleNumberFormatToggled;
        PlayerDataManager.OnFossilsModified -= HandleFossilsModified;
        HeroSkillManager.OnHeroSkillUnlocked -= HandleHeroSkillUnlocked;
        Player.OnSkillEffectMultiplierChanged -= HandleSkillEffectMultiplierChanged;
        ClickGame.OnBuyQuantityModified -= HandleBuyQuantityModified;
        HeroListItem.OnHeroLevelIncreased -= HandleHeroLevelIncreased;
        HeroSkillListItem.OnHeroSkillUnlockPurchased -= HandleHeroSkillUnlockPurchased;

        // The manager is returned to ClickGame and parked at x -1000 only when a ClickGame
        // instance exists.
        if (mHeroSkillManager != null && Singleton<ClickGame>.exists) {
            mHeroSkillManager.transform.SetParent(Singleton<ClickGame>.Instance.transform);
            mHeroSkillManager.transform.SetPositionX(-1000f);
        }
    }

    // Event handlers -----------------------------------------------------
    private void HandleMoneyModified(double totalMoney, double deltaMoney) {
        for (int i = 0; i < mHeroListItems.Count; i++) {
            mHeroListItems[i].MoneyModified(totalMoney);
        }
        for (int i = 0; i < mHeroSkillListItems.Count; i++) {
            mHeroSkillListItems[i].MoneyModified(totalMoney);
        }
        // Spending or earning money can make hero 0's upgrade affordable, which is the trigger for
        // the level-up tutorial.
        CheckAndShowLevelUpHeroTutorial();
    }
    private void HandleHeroDamageMultiplierModified() {
        RefreshUiAllItems();
    }
    private void HandleHeroLevelUpCostReductionModified() {
        RefreshUiAllItems();
    }
    private void HandleNumberFormatToggled(bool useScientificNotation) {
        RefreshUiAllItems();
    }
    private void HandleFossilsModified() {
        CheckAndAddHeroPrestigeListItem();
    }
    private void HandleHeroSkillUnlocked(int heroSkillDefId) {
        RefreshUiAllItems();
    }
    private void HandleSkillEffectMultiplierChanged(double valueBefore) {
        RefreshUiAllItems();
    }
    private void HandleBuyQuantityModified(int buyQuantity) {
        // Only hero rows are rechecked here; skill rows are not.
        double totalMoney = Singleton<PlayerDataManager>.Instance.curMoney;
        for (int i = 0; i < mHeroListItems.Count; i++) {
            mHeroListItems[i].MoneyModified(totalMoney);
        }
    }
    private void HandleHeroLevelIncreased(int heroLevel) {
        // The skill rows are created at most once, on the first level-up seen after
        // SHOW_HERO_SKILL_LIST_ITEMS is set.
        if (!mHeroSkillListItemsShowing 
            && Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_HERO_SKILL_LIST_ITEMS)) 
        {
            CreateAndAddHeroSkillListItems();
        }
    }
    private void HandleHeroSkillUnlockPurchased(int heroSkillDefId) {
        if (!mHeroSkillPanelListItemShowing
            && Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_HERO_SKILLS_PANEL_IN_LIST)) 
        {
            // Re-inserting the panel row comes first, so the skill manager is re-parented onto a
            // row already in the list.
            ShowHeroSkillsPanelListItem();
            SetSkillManagerToChildOfSkillPanelListItem();
        }

        // When the panel is showing and the tutorial is unseen, the use-skills tutorial is
        // anchored 120 units left of the panel sprite's left edge. For example, a sprite centered
        // at x 300 with width 200 gives 300 - 100 - 120 = 80.
        if (mHeroSkillPanelListItemShowing && 
            !Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed(TutorialType.USE_SKILLS)) 
        {
            ScrollImmediate(0f);
            Singleton<TutorialManager>.Instance.ShowTutorialOnlyTryOnce(TutorialType.USE_SKILLS,
                (mHeroSkillPanelListItem.bgSprite.transform.GetPositionX() - 
                mHeroSkillPanelListItem.bgSprite.GetSpriteWidth() / 2f - 120), 
                (mHeroSkillPanelListItem.bgSprite.transform.GetPositionY() + 15));
        }
    }
    
    // ScrollingList implementations-----------------------------------------------------
    protected override void AddInitialItems() {
        // Hero rows are added first so the panel, skill rows and prestige row follow them.
        foreach (DefHero heroDef in Singleton<DefDataManager>.Instance.GetHeroDefs()) {
            if (heroDef.heroData.isUnlocked) {
                AddListItem(heroDef);
            }
        }

        // The panel row is always created; when its flag is unset it is taken out again below.
        AddHeroSkillPanelListItem();
        mHeroSkillManager = Singleton<ClickGame>.Instance.gameHud.heroSkillManager;
        if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_HERO_SKILLS_PANEL_IN_LIST)) {
            SetSkillManagerToChildOfSkillPanelListItem();
            // Index 1 refers to the panel only when exactly one hero row precedes it.
            RemoveItemAtIndex(1, true);
            mHeroSkillPanelListItem.transform.SetLocalPositionX(-1000.0f);
            // After a delay the panel is deactivated, and the manager goes back under ClickGame at
            // x -1000, the same place OnDisable parks it.
            this.CallActionDelayed(() => {
                mHeroSkillPanelListItem.gameObject.SetActive(false);
                mHeroSkillPanelListItemShowing = false;
                mHeroSkillManager.transform.SetParent(Singleton<ClickGame>.Instance.transform);
                mHeroSkillManager.transform.SetPositionX(-1000f);
            });
        }
        else {
            SetSkillManagerToChildOfSkillPanelListItem();
            mHeroSkillPanelListItemShowing = true;
        }

        if (Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_HERO_SKILL_LIST_ITEMS)) {
            CreateAndAddHeroSkillListItems();
        }

        CheckAndAddHeroPrestigeListItem();

        // The tutorial check is deferred rather than run inline during the build.
        if (!Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed(TutorialType.LEVEL_UP_HERO)) {
            this.CallActionDelayed(() => { CheckAndShowLevelUpHeroTutorial(); });
        }

        mInitialized = true;
    }
    private void CheckAndAddHeroPrestigeListItem() {
        // The prestige row is created once, when SHOW_HERO_BIG_BANG_LIST_ITEM is set.
        if (mHeroPrestigeListItem == null 
            && Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_HERO_BIG_BANG_LIST_ITEM)) {
            AddHeroPrestigeListItem();
        }

        if (mHeroPrestigeListItem != null && 
            !Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed(TutorialType.HERO_LIST_BIG_BANG_BUTTON)) 
        {
            // The list scrolls to 1 for the prestige row, which is kept last.
            ScrollImmediate(1);
            this.CallActionDelayed(() => { 
                Singleton<TutorialManager>.Instance.ShowTutorialOnlyTryOnce(TutorialType.HERO_LIST_BIG_BANG_BUTTON,
                    (mHeroPrestigeListItem.bgSprite.transform.GetPositionX() + 112),
                    (mHeroPrestigeListItem.bgSprite.transform.GetPositionY() + 15));
                });
        }
    }
    private void ShowHeroSkillsPanelListItem() {
        // Setting this flag here also blocks HandleHeroLevelIncreased from creating skill rows
        // later, even if none exist yet.
        mHeroSkillListItemsShowing = true;
        // Skill rows and the prestige row are removed and re-appended after the panel, giving the
        // order heroes, panel, skills, prestige.
        for (int i = 0; i < mHeroSkillListItems.Count; i++) {
            RemoveItemAtIndex(GetItemIndex(mHeroSkillListItems[i]), false);
        }
        if (mHeroPrestigeListItem != null) {
            RemoveItemAtIndex(GetItemIndex(mHeroPrestigeListItem), false);
        }
        
        AddItem(mHeroSkillPanelListItem);
        mHeroSkillPanelListItemShowing = true;
        for (int i = 0; i < mHeroSkillListItems.Count; i++) {
            AddItem(mHeroSkillListItems[i]);
        }

        if (mHeroPrestigeListItem != null) {
            AddItem(mHeroPrestigeListItem);
        }
    }
    private void CreateAndAddHeroSkillListItems() {
        mHeroSkillListItemsShowing = true;
        // The prestige row is taken out and re-added after the new skill rows so it remains last.
        if (mHeroPrestigeListItem != null) {
            RemoveItemAtIndex(GetItemIndex(mHeroPrestigeListItem), false);
        }

        foreach (DefHeroSkill heroSkillDef in Singleton<DefDataManager>.Instance.GetHeroSkillDefs()) {
            AddHeroSkillListItem(heroSkillDef);
        }

        if (mHeroPrestigeListItem != null) {
            AddItem(mHeroPrestigeListItem);
        }
    }
    private void SetSkillManagerToChildOfSkillPanelListItem() {
        mHeroSkillManager.transform.SetParent(mHeroSkillPanelListItem.transform);
        // The local offset (-16, -27, 0) places the manager inside the panel row.
        mHeroSkillManager.transform.localPosition = new Vector3(-16f, -27, 0);
    }
    private void AddHeroSkillPanelListItem() {
        HeroSkillPanelListItem item = Helpers.CreateInstance<HeroSkillPanelListItem>(heroSkillPanelListItemPrefab, transform, true);
        item.Initialize();
        AddItem(item);
        mHeroSkillPanelListItem = item;
    }
    private void AddListItem(DefHero heroDef) {
        HeroListItem item = Helpers.CreateInstance<HeroListItem>(listItemPrefab, transform, true);
        item.Initialize(heroDef);
        AddItem(item);
        mHeroListItems.Add(item);
    }
    private void AddHeroSkillListItem(DefHeroSkill heroSkillDef) {
        HeroSkillListItem item = Helpers.CreateInstance<HeroSkillListItem>(heroSkillListItemPrefab, transform, true);
        item.Initialize(heroSkillDef);
        AddItem(item);
        mHeroSkillListItems.Add(item);
    }
    private void AddHeroPrestigeListItem() {
        HeroPrestigeListItem item = Helpers.CreateInstance<HeroPrestigeListItem>(heroPrestigeListItemPrefab, transform, true);
        item.Initialize();
        AddItem(item);
        mHeroPrestigeListItem = item;
    }
    private void CheckAndShowLevelUpHeroTutorial() {
        // The tutorial fires only while unseen and once hero 0's upgradeCost is affordable; it
        // reads mHeroListItems[0], so a hero row must exist.
        if (!Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed(TutorialType.LEVEL_UP_HERO) 
            && Singleton<PlayerDataManager>.Instance.CanAffordPurchaseWithMoney(Singleton<PlayerDataManager>.Instance.GetHeroData(0).upgradeCost)) 
        {
            ScrollImmediate(0f);
            Singleton<TutorialManager>.Instance.ShowTutorialOnlyTryOnce(TutorialType.LEVEL_UP_HERO,
                (mHeroListItems[0].bgSprite.transform.GetPositionX() + 112),
                (mHeroListItems[0].bgSprite.transform.GetPositionY() + 15));
        }
    }
}
