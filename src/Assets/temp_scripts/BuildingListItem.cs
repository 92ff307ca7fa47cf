/*
 * Shows one building as a list row and handles its level-up, build-time skip and watch-ad actions.
 * Initialize caches the building's definition and data, then RefreshUi picks one of three states:
 * sold out, being built, or idle. While a build runs, RefreshBuildTimeUi recalculates the progress
 * bar, the skip cost and the ad button. mTotalUpgradeTimeS and mMaxSkipCostDiamonds feed every
 * progress and skip-cost calculation, so they are set before the first refresh for a running build
 * and again after each confirmed upgrade. Results go out through static events, so listeners hear
 * from every row without holding a reference to one.
 */
using UnityEngine;
using TMPro;

public class BuildingListItem : BaseListItem {
    public delegate void BuildingLevelUpClicked(int buildingDefId);
    /// <summary>
    /// Static, so any subscriber receives clicks from every row; it is raised after
    /// PurchaseBuildingUpgrade with the building's defId.
    /// </summary>
    public static event BuildingLevelUpClicked OnBuildingLevelUpClicked;
    
    public delegate void BuildingSkipBuildTimeClicked(int buildingDefId);
    /// <summary>
    /// Raised after the skip cost has been spent; the row then calls RefreshUi, which reads
    /// whatever state mBuildingData has at that point.
    /// </summary>
    public static event BuildingSkipBuildTimeClicked OnBuildingSkipBuildTimeClicked;
    
    public delegate void BuildingAdWatched();
    /// <summary>
    /// Raised only when the ad callback reports that the ad was actually watched.
    /// </summary>
    public static event BuildingAdWatched OnBuildingAdWatched;
    
    public tk2dSlicedSprite bgSprite;
    public tk2dSprite iconSprite;
    public GameObject soldOutCheckmark;
    public tk2dBaseSprite darkOverlaySprite;
    public tk2dUIItem levelUpButtonUiItem;
    public tk2dUIItem watchAdButtonUiItem;
    public UpDownDisabledButton watchAdUpDownDisabledButton;
    public TextMeshPro watchAdButtonLabel;
    public TextMeshPro levelUpButtonLabel;
    public TextMeshPro costLabel;
    public UpDownDisabledButton levelUpUpDownDisabledButton;
    public TextMeshPro nameLabel;
    public TextMeshPro effectLabel;
    public TextMeshPro totalEffectLabel;
    public TextMeshPro levelLabel;
    public ProgressBarSimple timeRemainingProgressBarSimple;
    public TextMeshPro timeRemainingLabel;
    
    private DefBuilding mBuildingDef;
    private DataBuilding mBuildingData;
    /// <summary>
    /// Mirrors whether the progress bar is active so ShowProgressBar can skip repeated calls; it
    /// starts false, matching the bar being deactivated in Initialize.
    /// </summary>
    private bool mShowingTimeRemainingProgressBar;
    /// <summary>
    /// Full duration of the level under construction, taken for level + 1; it is the divisor in
    /// both the progress fraction and diamondSkipCost.
    /// </summary>
    private float mTotalUpgradeTimeS;
    /// <summary>
    /// Skip price when the whole build time still remains; diamondSkipCost scales down toward 1 as
    /// time runs out.
    /// </summary>
    private int mMaxSkipCostDiamonds;
    /// <summary>
    /// Set when the skip confirmation opens; SkipBuildingYesClickedCB does nothing without it, and
    /// RefreshUi clears it with DismissPopup once the building is no longer being built.
    /// </summary>
    private bool mYesNoPopupForSkipWaitTimeShowing;
    private BuildingManager mBuildingManager;
    
    /// <summary>
    /// mBuildingData is null until Initialize runs, hence the guard; re-enabling mid-build
    /// refreshes the timer because time kept passing while the row was inactive.
    /// </summary>
    private void OnEnable() {
        levelUpButtonUiItem.OnClick += HandleLevelUpButtonClicked;
        watchAdButtonUiItem.OnClick += HandleWatchAdButtonClicked;
        
        if (mBuildingData != null) {
            if (mBuildingData.isBeingBuilt) {
                RefreshBuildTimeUi();
            }
        }
    }
    
    /// <summary>
    /// Removing the same handlers added in OnEnable keeps repeated enable/disable cycles from
    /// stacking duplicate click subscriptions.
    /// </summary>
    private void OnDisable() {
        levelUpButtonUiItem.OnClick -= HandleLevelUpButtonClicked;
        watchAdButtonUiItem.OnClick -= HandleWatchAdButtonClicked;
    }
        
    /// <summary>
    /// Order matters: the build-time fields must be filled before RefreshUi, because
    /// diamondSkipCost and the progress fraction divide by mTotalUpgradeTimeS.
    /// </summary>
    public void Initialize(DefBuilding buildingDef) {
        mBuildingManager = Singleton<ClickGame>.Instance.buildingManager;
        
        mBuildingDef = buildingDef;
        
        mBuildingData = buildingDef.buildingData;
        
        iconSprite.SetSprite(buildingDef.iconName);
        
        if (mBuildingData.isBeingBuilt) {
            mMaxSkipCostDiamonds = mBuildingDef.MaxSkipCostDiamondsForLevel(mBuildingData.level + 1);
            mTotalUpgradeTimeS = mBuildingDef.SecondsForLevel(mBuildingData.level + 1);
            // SetAmount(1) is only a starting value; RefreshBuildTimeUi on the next lines
            // overwrites it with the real fraction.
            timeRemainingProgressBarSimple.SetAmount(1);
            UpdateTimeRemainingLabel();
            RefreshBuildTimeUi();
        }
        
        // The level label is hidden only for a building that has never been built and is not under
        // construction.
        if (mBuildingData.level == 0 && !mBuildingData.isBeingBuilt) {
            levelLabel.gameObject.SetActive(false);
        }
        else {
            levelLabel.gameObject.SetActive(true);
        }
        
        // Hidden here, then shown again through ShowProgressBar(true) inside RefreshUi when a
        // build is running, because the flag is still false.
        timeRemainingProgressBarSimple.gameObject.SetActive(false);
        darkOverlaySprite.gameObject.SetActive(false);
        
        nameLabel.text = mBuildingDef.name;
        
        if (mBuildingData.soldOut) {
            soldOutCheckmark.SetActive(true);
            levelUpButtonUiItem.gameObject.SetActive(false);
        }
        else {
            soldOutCheckmark.SetActive(false);
            levelUpButtonUiItem.gameObject.SetActive(true);
        }
        
        RefreshUi();
        
        // Applies the level-up button's disabled state; the diamond count is passed but not read
        // by DiamondsModified.
        DiamondsModified(Singleton<PlayerDataManager>.Instance.curDiamonds);
    }
    
    /// <summary>
    /// Closes the open yes/no dialog first, then stacks the diamond store popup.
    /// </summary>
    private void ShowDiamondStorePopupCB() {
        Singleton<ModalDialogManager>.Instance.CloseDialog();
        PopupDataDiamondStore popupDataDiamondStore = new PopupDataDiamondStore(UiTransitionType.None);
        Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupDiamondStore>(popupDataDiamondStore, true, 0.8f, 0f);
    }
    
    /// <summary>
    /// The branches are checked in order and the first match wins. A click is ignored while any
    /// modal dialog is up. Being short on diamonds for a skip is tested before the skip
    /// confirmation, so a confirmation is only offered when it can be paid.
    /// </summary>
    private void HandleLevelUpButtonClicked() {
        if (Singleton<ModalDialogManager>.Instance.dialogIsShowing) {
            return;
        }
        
        // not enough diamonds to skip
        if (mBuildingData.isBeingBuilt && (Singleton<PlayerDataManager>.Instance.curDiamonds < diamondSkipCost)) {
            SoundEffect.Play("purchase_not_enough_money");
            // ShowDiamondStorePopupCB is the second callback, so one answer leads straight to the
            // diamond store.
            DialogDataYesNo data = new DialogDataYesNo(L.Get("DialogNotEnoughDiamondsTitle"),
                                                       L.Get("DialogNotEnoughDiamonds"),
                                                       null,
                                                       ShowDiamondStorePopupCB,
                                                       L.Get("ButtonNo"),
                                                       L.Get("ButtonYes"),
                                                       UiTransitionType.Grow);
            Singleton<ModalDialogManager>.Instance.ShowDialog<DialogYesNo>("Not enough diamonds", data);   
        }
        // not enough diamonds to level up
        else if (!mBuildingManager.buildingIsBeingUpgraded && (mBuildingData.level < mBuildingDef.maxLevel) && Singleton<PlayerDataManager>.Instance.curDiamonds < mBuildingData.levelUpCostDiamonds) {
            // Reached only when no other building is upgrading, this one is below max level, and
            // the player has fewer diamonds than levelUpCostDiamonds.
            SoundEffect.Play("purchase_not_enough_money");
            DialogDataYesNo data = new DialogDataYesNo(L.Get("DialogNotEnoughDiamondsTitle"),
                                                       L.Get("DialogNotEnoughDiamonds"),
                                                       null,
                                                       ShowDiamondStorePopupCB,
                                                       L.Get("ButtonNo"),
                                                       L.Get("ButtonYes"),
                                                       UiTransitionType.Grow);
            Singleton<ModalDialogManager>.Instance.ShowDialog<DialogYesNo>("Not enough diamonds", data);            
        }
        // do yes/no popup with skip diamond cost
        else if (mBuildingData.isBeingBuilt) {
            mYesNoPopupForSkipWaitTimeShowing = true;
            SoundEffect.Play("button_click");
            // The cost shown is computed now, but SkipBuildingYesClickedCB recomputes
            // diamondSkipCost at confirm time. The amount charged therefore reflects the remaining
            // time when Yes is pressed.
            DialogDataYesNoCurrency data = new DialogDataYesNoCurrency(ItemDropType.DIAMOND, 
                                                                       diamondSkipCost,
                                                                       L.Get("BuildingSkipConfirmation"),
                                                                       delegate {},
                                                                       SkipBuildingYesClickedCB,
                                                                       L.Get("ButtonNo"),
                                                                       L.Get("ButtonYes"),
                                                                       UiTransitionType.Grow);
            Singleton<ModalDialogManager>.Instance.ShowDialog<DialogYesNoCurrency>("Confirming building build time skip", data);            
        }
        // another building being upgraded
        else if (mBuildingManager.buildingIsBeingUpgraded) {
            // Only one building may upgrade at a time, so this message replaces any purchase.
            SoundEffect.Play("button_click");
            DialogDataMessageOneButton data = new DialogDataMessageOneButton(L.Get("AnotherBuildingBeingUpgradedDesc"), UiTransitionType.Grow, null);
            Singleton<ModalDialogManager>.Instance.ShowDialog<DialogMessageOneButton>("Building upgrade but another building being built", data);
        }
        // can afford to level up
        else {
            SoundEffect.Play("button_click");
            
            int costDiamonds = mBuildingData.levelUpCostDiamonds;
            
            // [num] becomes the upgrade duration in hours, e.g. levelUpHours 4 gives "4".
            string message = L.Get("BuildingLevelUpConfirmation").Replace("[num]", mBuildingData.levelUpHours.ToString());
            
            DialogDataYesNoCurrency data = new DialogDataYesNoCurrency(ItemDropType.DIAMOND, 
                                                                       costDiamonds, 
                                                                       message, 
                                                                       delegate { },
                                                                       LevelUpBuildingYesClickedCB,
                                                                       L.Get("ButtonNo"),
                                                                       L.Get("ButtonYes"),
                                                                       UiTransitionType.Grow);
            Singleton<ModalDialogManager>.Instance.ShowDialog<DialogYesNoCurrency>("Confirming building initial purchase", data);
        }
    }

    
    /// <summary>
    /// Steps run in this order: spend, log, raise the event, refresh, save. The analytics call
    /// therefore records the level before listeners react, and SaveData runs last so it captures
    /// their changes.
    /// </summary>
    private void SkipBuildingYesClickedCB() {
        if (!mYesNoPopupForSkipWaitTimeShowing) {
            return;
        }
            
        Singleton<PlayerDataManager>.Instance.SpendDiamonds(diamondSkipCost);
            
        if (Constants.LOG_ANALYTICS) {
            Singleton<AnalyticsManager>.Instance.LogBuildingPaidToSkip(mBuildingDef, diamondSkipCost, mBuildingData.level);
        }
            
        if (OnBuildingSkipBuildTimeClicked != null) {
            OnBuildingSkipBuildTimeClicked(mBuildingDef.defId);   
        }
        
        levelLabel.gameObject.SetActive(true);
        
        RefreshUi();
        
        Singleton<PlayerDataManager>.Instance.SaveData(true);
    }
    
    /// <summary>
    /// The purchase call runs first, and the fields that follow read mBuildingData.level after it.
    /// They prime the skip cap, total time and progress for the new build before RefreshUi shows
    /// the bar.
    /// </summary>
    private void LevelUpBuildingYesClickedCB() {
        Singleton<PlayerDataManager>.Instance.PurchaseBuildingUpgrade(mBuildingDef, mBuildingData);
        
        mMaxSkipCostDiamonds = mBuildingDef.MaxSkipCostDiamondsForLevel(mBuildingData.level + 1);
        
        if (OnBuildingLevelUpClicked != null) {
            OnBuildingLevelUpClicked(mBuildingDef.defId);   
        }
        
        mTotalUpgradeTimeS = mBuildingDef.SecondsForLevel(mBuildingData.level + 1);
        timeRemainingProgressBarSimple.SetAmount(1);
        UpdateTimeRemainingLabel();

        levelLabel.gameObject.SetActive(true);
        
        RefreshUi();
        
        // Player was unable to buy any new buildings (due to now 0 buildings available to buy)
        // and started watching an ad to buy a building, so show tutorial for level up here
        if (!Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed(TutorialType.BUILDING_LEVEL_UP)) {
            // Deferred through CallActionDelayed and anchored 5 units above the progress bar.
            this.CallActionDelayed(
                delegate {
                    Singleton<TutorialManager>.Instance.ShowTutorialOnlyTryOnce(
                        TutorialType.BUILDING_LEVEL_UP,
                        timeRemainingProgressBarSimple.transform.GetPositionX(),
                        timeRemainingProgressBarSimple.transform.GetPositionY() + 5);
                }
            );
        }
        
        Singleton<PlayerDataManager>.Instance.SaveData(true);
    }
            
    /// <summary>
    /// Ignored while any popup or dialog is showing, so the ad flow cannot stack on another window.
    /// </summary>
    private void HandleWatchAdButtonClicked() {
        if (Singleton<PopupManager>.Instance.isPopupShowing || Singleton<ModalDialogManager>.Instance.dialogIsShowing) {
            return;
        }
        
        if (AdMediationManagerBase.manager.isAdAvailable) {
            PopupDataDecreaseBuildingBuildTimeWithAd data = new PopupDataDecreaseBuildingBuildTimeWithAd(WatchedAdCB, UiTransitionType.SlideRightToLeft);
            Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupDecreaseBuildingBuildTimeWithAd>(data, true, 0.8f, 0f);
        }
        else {
            DialogDataMessageOneButton data = new DialogDataMessageOneButton(L.Get("NoAdAvailableDesc"), UiTransitionType.Grow, null);
            Singleton<ModalDialogManager>.Instance.ShowDialog<DialogMessageOneButton>("Building skip wait time no ad available", data);
        }
    }
    
    /// <summary>
    /// ResetAdTimeOffer runs whether or not the ad was completed; only a completed ad raises
    /// OnBuildingAdWatched.
    /// </summary>
    private void WatchedAdCB(bool adWatched) {        
        mBuildingManager.ResetAdTimeOffer();

        if (adWatched && OnBuildingAdWatched != null) {
            OnBuildingAdWatched();
        }
        
        RefreshBuildTimeUi();
    }
    
    /// <summary>
    /// Affordability is checked on click, not here. The button is disabled only when the building
    /// is at max level and not being built.
    /// </summary>
    public void DiamondsModified(int totalDiamonds) {
        if (mBuildingData.isBeingBuilt) {
            levelUpUpDownDisabledButton.disabled = false;
        }
        else if (mBuildingData.level < mBuildingDef.maxLevel) {
            levelUpUpDownDisabledButton.disabled = false;
        }
        else {
            levelUpUpDownDisabledButton.disabled = true;
        }
    }
        
    /// <summary>
    /// Both size getters scale the sprite's own dimensions by the row's local scale.
    /// </summary>
    public override float GetWidth() { 
        return bgSprite.dimensions.x * transform.localScale.x;
    }
    
    public override float GetHeight() {
        return bgSprite.dimensions.y * transform.localScale.y;
    }
    
    /// <summary>
    /// Returns when show equals the current flag; otherwise it toggles the bar and keeps the
    /// total-effect label visible exactly when the bar is hidden.
    /// </summary>
    private void ShowProgressBar(bool show) {
        // avoid redundant toggling 
        if ((mShowingTimeRemainingProgressBar && show) || (!mShowingTimeRemainingProgressBar && !show)) {
            return;
        }
        
        timeRemainingProgressBarSimple.gameObject.SetActive(show);
        
        mShowingTimeRemainingProgressBar = show;
        
        totalEffectLabel.gameObject.SetActive(!show);
    }
    
    /// <summary>
    /// Sold out takes priority over being built. Every path ends in DiamondsModified so the button
    /// state matches the chosen branch.
    /// </summary>
    public override void RefreshUi() {
        if (mYesNoPopupForSkipWaitTimeShowing && !mBuildingData.isBeingBuilt) {
            Singleton<PopupManager>.Instance.DismissPopup();
            mYesNoPopupForSkipWaitTimeShowing = false;
        }
        
        levelLabel.text = L.Get("BuildingLevel").Replace("[level]", mBuildingData.level.ToString());

        if (mBuildingData.soldOut) {
            effectLabel.text = mBuildingDef.maxLevelDescription;
            totalEffectLabel.text = L.Get("BuildingTotalEffectMaxLevel");
            ShowProgressBar(false);
            soldOutCheckmark.SetActive(true);
            levelUpButtonUiItem.gameObject.SetActive(false);
            watchAdButtonUiItem.gameObject.SetActive(false); 
        }
        else if (mBuildingData.isBeingBuilt) {
            effectLabel.text = mBuildingData.levelUpDescription;
            ShowProgressBar(true);
            levelUpButtonLabel.text = L.Get("BuildingListItemButtonSkip");
            costLabel.text = diamondSkipCost.ToString();
            watchAdButtonUiItem.gameObject.SetActive(true);
            RefreshBuildTimeUi();
        }
        else {
                effectLabel.text = mBuildingData.levelUpDescription;
            
            // Level 0 has no accumulated effect, so it gets fixed text instead of the [playerstat]
            // description for the current level.
            if (mBuildingData.level == 0) {
                totalEffectLabel.text = L.Get("BuildingTotalEffectLevel0");
            }
            else {
                totalEffectLabel.text = L.Get("BuildingTotalEffect").Replace("[playerstat]", mBuildingDef.GetEffectDescriptionFromNormalPlayerStat(mBuildingData.level));
            }
            ShowProgressBar(false);
            // The label differs for a first build versus a later level; both substitute
            // levelUpHours for [value].
            if (mBuildingData.level == 0) {
                levelUpButtonLabel.text = L.Get("ButtonBeginResearch").Replace("[value]", mBuildingData.levelUpHours.ToString());
            }
            else {
                levelUpButtonLabel.text = L.Get("ButtonBuildingLevelUp").Replace("[value]", mBuildingData.levelUpHours.ToString());
            }
            costLabel.text = mBuildingData.levelUpCostDiamonds.ToString();             
            watchAdButtonUiItem.gameObject.SetActive(false);
        }
        
        DiamondsModified(Singleton<PlayerDataManager>.Instance.curDiamonds);
    }
        
    /// <summary>
    /// Example: 900 s left of 3600 gives 1 - 0.25 = 0.75 on the bar. Until the ad offer is
    /// available, the ad button stays disabled and shows the countdown truncated to whole seconds.
    /// </summary>
    public void RefreshBuildTimeUi() {
        if (!mBuildingData.isBeingBuilt) {
            return;   
        }
        
        timeRemainingProgressBarSimple.SetAmount(1 - (mBuildingData.buildTimeRemainingS / mTotalUpgradeTimeS));
        
        UpdateTimeRemainingLabel();
        
        costLabel.text = diamondSkipCost.ToString();
        
        levelUpUpDownDisabledButton.disabled = false;
        
        watchAdUpDownDisabledButton.disabled = !mBuildingManager.showBuildTimeAdOffer;
        if (mBuildingManager.showBuildTimeAdOffer) {
            watchAdButtonLabel.text = L.Get("ButtonWatchAd");
        }
        else {
            watchAdButtonLabel.text = L.Get("ButtonWatchAdTimeRemaining").Replace("[time]", Helpers.FormatTimeHoursMinutesAndSeconds((int)mBuildingManager.timeUntilShowBuildTimeAdOfferS));
        }
    }
    
    /// <summary>
    /// Interpolates from 1 to mMaxSkipCostDiamonds by the fraction of time left, which Mathf.Lerp
    /// clamps to 0–1. Example: cap 41 with 900/3600 s left gives 1 + 40 × 0.25 = 11. With no time
    /// left the cost is 1.
    /// </summary>
    private int diamondSkipCost {
        get {
            float floatDiamondSkipCost = Mathf.Lerp(1.0f, (float)mMaxSkipCostDiamonds, mBuildingData.buildTimeRemainingS / mTotalUpgradeTimeS);
            floatDiamondSkipCost = Mathf.Round(floatDiamondSkipCost);
            return (int)floatDiamondSkipCost;
        }
    }
    
    private void UpdateTimeRemainingLabel() {
        // Remaining seconds are rounded to the nearest whole second before formatting.
        timeRemainingLabel.text = Helpers.FormatTimeDaysHoursMinutesAndSeconds(Mathf.RoundToInt(mBuildingData.buildTimeRemainingS));
    }
}
