/*
 * Asks whether to watch a rewarded ad and reports the outcome to the caller's callback as a bool.
 * No closes at once and reports false. Yes logs the ad reason when analytics is on, then starts
 * either a real incentivized video or, when the no-ads pack is owned, a fake ad finish.
 * FinishedWatchingVideoCB later passes on giveReward and closes the dialog. Escape counts as No
 * when no callout is showing.
 */
using UnityEngine;
using TMPro;

public class DialogYesNoWatchAd : DialogBase {
  public TextMeshPro headerLabel = null;
  public TextMeshPro messageLabel = null;
  public tk2dUIItem noButton = null;
  public tk2dUIItem yesButton = null;

	System.Action<bool> mOnWatchAdDialogClosed = null;
  RewardedAdReason mRewardedAdReason;
  /// <summary>
  /// Set by the first No or Yes, after which both handlers return early. A second click, or Escape
  /// while the ad is running, therefore cannot fire the callback twice or close the dialog early.
  /// </summary>
  bool mDisableInput = false;

	void OnEnable() {
		noButton.OnClick += HandleNoClicked;
		yesButton.OnClick += HandleYesClicked;
	}

	void OnDisable() {
		noButton.OnClick -= HandleNoClicked;
		yesButton.OnClick -= HandleYesClicked;
	}


	void HandleNoClicked() {
    if (mDisableInput) {
      return;
    }
    Session.Log("Clicked no for watch ad dialog");
    mDisableInput = true;

		if (mOnWatchAdDialogClosed != null) {
      mOnWatchAdDialogClosed(false);
		}
    ModalDialogManager.Instance.CloseDialog();
	}

	void HandleYesClicked() {
    if (mDisableInput) {
      return;
    }
    Session.Log("Clicked yes for watch ad dialog");
    mDisableInput = true;

    if (Constants.LOG_ANALYTICS) {
      AnalyticsManager.Instance.LogRewardedAdReason(this.mRewardedAdReason);
    }

    // NOTE - added to skip watching advertisements when the player porchased the no ads pack.
    if (PlayerDataManager.Instance.noAdsPackPurchased) {
      AdMediationManagerBase.manager.NoAdsPackFakeAdFinished(FinishedWatchingVideoCB);
    }
    else {
      AdMediationManagerBase.manager.PlayIncentivizedVideo(FinishedWatchingVideoCB);
    }
	}

  void FinishedWatchingVideoCB(bool giveReward) {
    if (mOnWatchAdDialogClosed != null) {
      mOnWatchAdDialogClosed(giveReward);
    }
    ModalDialogManager.Instance.CloseDialog();
  }

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape) && !CalloutManager.Instance.calloutIsShowing) {
			HandleNoClicked();
		}
	}


	public override void SetData(IGuiData dialogData) {
		base.SetData(dialogData);

		var data = (dialogData as DialogDataYesNoWatchAd);
		this.headerLabel.text = data.headerText;
		this.messageLabel.text = data.messageText;
    this.mRewardedAdReason = data.rewardedAdReason;
    this.mOnWatchAdDialogClosed = data.onWatchAdDialogClosed;
	}

	protected override void OnDestroy() {
		base.OnDestroy();

    mOnWatchAdDialogClosed = null;

		var theDialogData = (DialogDataYesNoWatchAd)this.dialogData;
    theDialogData.onWatchAdDialogClosed = null;
	}
}
