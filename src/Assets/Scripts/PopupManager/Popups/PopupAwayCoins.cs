/*
 * Popup showing the coins waiting to be collected while away. The label refreshes on SetData and
 * whenever PlayerDataManager raises OnPendingAwayCoinsModified; both subscriptions are paired in
 * OnEnable/OnDisable. The claim button or Escape dismisses the popup, then takes one of two paths.
 * If a double-coins ad is offered and available, it opens the ad popup. Otherwise it pays out the
 * coins directly and raises OnAwayCoinsPopupClosed.
 */
using UnityEngine;
using DG.Tweening;

public class PopupAwayCoins : PopupBase
{
    public delegate void AwayCoinsPopupClosed();
    /// <summary>
    /// This event is raised only on the direct payout path, never when the popup hands off to the
    /// ad popup.
    /// </summary>
    public static event AwayCoinsPopupClosed OnAwayCoinsPopupClosed;

    public tk2dUIItem claimButton;

    public TMPro.TextMeshPro numPendingCoinsLabel;

    void OnEnable()
    {
        claimButton.OnClick += HandleYesClicked;
        PlayerDataManager.OnPendingAwayCoinsModified += HandlePendingAwayCoinsModified;
    }

    void OnDisable()
    {
        claimButton.OnClick -= HandleYesClicked;
        PlayerDataManager.OnPendingAwayCoinsModified -= HandlePendingAwayCoinsModified;
    }

    private void HandleYesClicked()
    {
        // Dismissal happens before the branch, so the popup closes on both paths.
        Singleton<PopupManager>.Instance.DismissPopup();

        if (Singleton<PlayerDataManager>.Instance.shouldOfferDoubleAwayCoinsAd && AdMediationManagerBase.manager.isAdAvailable)
        {
            PopupDataAwayCoinsDoubleWithAd data = new PopupDataAwayCoinsDoubleWithAd(UiTransitionType.SlideRightToLeft);
            Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupAwayCoinsDoubleWithAd>(data);
        }
        else
        {
            SoundEffect.Play("coin_reward");
            // Drops are built from pendingAwayCoins before the reset below. Swapping the two lines
            // would spawn drops for the already-reset amount. The drop count is capped by the
            // constant.
            Singleton<ClickGame>.Instance.CreateItemDrops(ItemDropType.COIN, Singleton<PlayerDataManager>.Instance.pendingAwayCoins, Constants.MAX_COIN_ITEM_DROPS_FOR_DIAMOND_BOOST_AND_AWAY_COINS);
            Singleton<PlayerDataManager>.Instance.ResetPendingAwayCoins();

            if (OnAwayCoinsPopupClosed != null) OnAwayCoinsPopupClosed();
        }
    }

    void Update()
    {
        // Escape claims only while no modal dialog and no callout is showing.
        if (Input.GetKeyDown(KeyCode.Escape) && !Singleton<ModalDialogManager>.Instance.dialogIsShowing && !Singleton<CalloutManager>.Instance.calloutIsShowing)
        {
            // Force claim and record
            HandleYesClicked();
        }
    }

    void HandlePendingAwayCoinsModified()
    {
        RefreshUi();
    }

    public override void SetData(IGuiData thePopupData)
    {
        base.SetData(thePopupData);
        RefreshUi();
    }

    private void RefreshUi()
    {
        numPendingCoinsLabel.text = Singleton<PlayerDataManager>.Instance.pendingAwayCoins.SpecialFormat();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
