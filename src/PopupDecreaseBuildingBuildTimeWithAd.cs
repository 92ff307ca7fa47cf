/*
 * Asks whether to watch a rewarded ad to cut a building's build time by a fixed number of hours.
 * Yes plays the ad, or a fake finish when the no-ads pack is owned, and then passes the reward
 * flag to the callback from the popup data and closes. No or Escape just closes. mDisableInput
 * makes only the first choice act. OnDestroy clears the callback both here and in the popup data.
 */
using TMPro;
using UnityEngine;

public class PopupDecreaseBuildingBuildTimeWithAd : PopupBase {
	
	#region Inspector Variables ·······················
	public tk2dUIItem noButton;
	public tk2dUIItem yesButton;
	public TextMeshPro descLabel;
	#endregion
	
	#region Member Variables ···························
	private System.Action<bool> mOnAdWatched;
	private bool mDisableInput;
	#endregion
	
	#region MonoBehaviour Functions ·····················
	private void OnEnable()
	{
		// Removing a new delegate in OnDisable still matches, since delegates compare by target
		// and method.
		noButton.OnClick += new System.Action(HandleNoClicked);
		yesButton.OnClick += new System.Action(HandleYesClicked);
	}
	
	private void OnDisable()
	{
		noButton.OnClick -= new System.Action(HandleNoClicked);
		yesButton.OnClick -= new System.Action(HandleYesClicked);
	}
	
	private void Update()
	{
		if ((Input.GetKeyDown(KeyCode.Escape)) && (!ModalDialogManager.Instance.dialogIsShowing) && (!CalloutManager.Instance.calloutIsShowing)) {
			HandleNoClicked();
		}
	}
	
	override protected void OnDestroy() {
		base.OnDestroy();
		
		mOnAdWatched = null;

		PopupDataDecreaseBuildingBuildTimeWithAd data = popupData as PopupDataDecreaseBuildingBuildTimeWithAd;
		// Also clears the callback held by the popup data, so neither object keeps it after the
		// popup is gone.
		data.onAdWatched = null;
	}
	#endregion
	#region Listeners ··································
	private void HandleNoClicked() {
		if (mDisableInput) {
			return;
		}

		Session.Log("Clicked no for decrease build time by watching ad");

		// Set before dismissing, so a second click or Escape during teardown does nothing.
		mDisableInput = true;
		PopupManager.Instance.DismissPopup();
	}

	private void HandleYesClicked() {
		if (mDisableInput) {
			return;
		}

		Session.Log("Clicked yes for decrease build time by watching ad");
		
		mDisableInput = true;

		if (Constants.LOG_ANALYTICS) {
			AnalyticsManager.Instance.LogRewardedAdReason(RewardedAdReason.ReduceResearchWaitTime);
		}
		
		// No Ads, bypass Ad mediation
		if (PlayerDataManager.Instance.noAdsPackPurchased) {
			AdMediationManagerBase.manager.NoAdsPackFakeAdFinished(FinishedWatchingVideoCB);
		} else {
			AdMediationManagerBase.manager.PlayIncentivizedVideo(FinishedWatchingVideoCB);
		}
	}

	/// <summary>
	/// The reward flag is passed through as given, and the popup closes whether or not a reward was
	/// earned.
	/// </summary>
	private void FinishedWatchingVideoCB(bool giveReward) {
		if (mOnAdWatched != null) {
			mOnAdWatched(giveReward);
		}

		PopupManager.Instance.DismissPopup();
	}
	#endregion
	
	public override void SetData( IGuiData thePopupData )
	{
		base.SetData(thePopupData);

		PopupDataDecreaseBuildingBuildTimeWithAd popupData = thePopupData as PopupDataDecreaseBuildingBuildTimeWithAd;
		
		mOnAdWatched = popupData.onAdWatched;

		// Fills the [hours] placeholder with the build-time reduction constant.
		descLabel.text = L.Get("DecreaseBuildTimeWithAdDesc").Replace("[hours]", Constants.BUILD_TIME_HOURS_REDUCED_BY_AD_WATCH.ToString());
	}
}
