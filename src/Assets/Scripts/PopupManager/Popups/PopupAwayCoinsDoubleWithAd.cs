/*
 * Shows the coins earned while away and lets the player take them as they are or watch a rewarded
 * video to double them. The no button, the yes button and the Escape key all lead to ProcessCoins.
 * ProcessCoins drops the coins, clears the pending amount, raises the closed event and dismisses
 * the popup. While the popup is enabled, a PlayerDataManager event keeps the label in step with
 * the pending amount.
 */
using UnityEngine;
using DG.Tweening;

public class PopupAwayCoinsDoubleWithAd : PopupBase
{
    public delegate void AwayCoinsPopupClosed();
    public static event AwayCoinsPopupClosed OnAwayCoinsPopupClosed;

    public tk2dUIItem noButton;
    public tk2dUIItem yesButton;

    public TMPro.TextMeshPro numPendingCoinsLabel;

    /// <summary>
    /// Set by the first choice so a second click or Escape press cannot award the coins twice;
    /// nothing here clears it again.
    /// </summary>
    private bool mDisableInput = false;

    void OnEnable()
    {
        noButton.OnClick += HandleNoClicked;
        yesButton.OnClick += HandleYesClicked;
        PlayerDataManager.OnPendingAwayCoinsModified += HandlePendingAwayCoinsModified;
    }

    void OnDisable()
    {
        noButton.OnClick -= HandleNoClicked;
        yesButton.OnClick -= HandleYesClicked;
        PlayerDataManager.OnPendingAwayCoinsModified -= HandlePendingAwayCoinsModified;
    }

    void HandleNoClicked()
    {
        if (mDisableInput)
            return;
        
        Session.Log("Clicked no for double away coin reward, giving {0} coins", Singleton<PlayerDataManager>.Instance.pendingAwayCoins);

        mDisableInput = true;

        Singleton<PlayerDataManager>.Instance.UpdateTimeDoubleAwayCoinsAdOffered();

        ProcessCoins(Singleton<PlayerDataManager>.Instance.pendingAwayCoins);
    }

    private void HandleYesClicked()
    {
        if (mDisableInput)
            return;
        
        Session.Log("Clicked yes for double away coin reward, showing ad then giving {0} coins", Singleton<PlayerDataManager>.Instance.pendingAwayCoins * 2);

        mDisableInput = true;

        Singleton<PlayerDataManager>.Instance.UpdateTimeDoubleAwayCoinsAdOffered();

        //Logging
        if (Constants.LOG_ANALYTICS) Singleton<AnalyticsManager>.Instance.LogRewardedAdReason(RewardedAdReason.DoubleAwayCoins);
        // Players who bought the no-ads pack get the same callback without a video being played.
        if (Singleton<PlayerDataManager>.Instance.noAdsPackPurchased)
        {
            AdMediationManagerBase.manager.NoAdsPackFakeAdFinished(FinishedWatchingVideoCB);
        }
        else
        {
            AdMediationManagerBase.manager.PlayIncentivizedVideo(FinishedWatchingVideoCB);
        }
    }

    void Update()
    {
        // Escape counts as declining only when no modal dialog or callout is showing, so it does
        // not act on this popup from beneath them.
        if (Input.GetKeyDown(KeyCode.Escape) && !Singleton<ModalDialogManager>.Instance.dialogIsShowing && !Singleton<CalloutManager>.Instance.calloutIsShowing)
        {
            // Force decline
            HandleNoClicked();
        }
    }

    private void FinishedWatchingVideoCB(bool giveReward)
    {
        // Even without the reward the base amount is still given; for example, 500 pending gives
        // 1000 when rewarded and 500 otherwise.
        ProcessCoins(Singleton<PlayerDataManager>.Instance.pendingAwayCoins * (giveReward ? 2 : 1));
    }

    private void ProcessCoins(double coinsToAward)
    {
        SoundEffect.Play("coin_reward");
        Singleton<ClickGame>.Instance.CreateItemDrops(ItemDropType.COIN, coinsToAward, Constants.MAX_COIN_ITEM_DROPS_FOR_DIAMOND_BOOST_AND_AWAY_COINS);

        // The reset runs before the event is raised, so listeners already see no pending coins.
        Singleton<PlayerDataManager>.Instance.ResetPendingAwayCoins();
        if (OnAwayCoinsPopupClosed != null) OnAwayCoinsPopupClosed();
        Singleton<PopupManager>.Instance.DismissPopup();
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
