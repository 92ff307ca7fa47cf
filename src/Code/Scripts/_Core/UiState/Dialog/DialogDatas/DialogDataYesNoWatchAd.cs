/*
 * Carries the header and message for a dialog that offers a rewarded ad, the reason for the ad, a
 * callback that receives a bool when the dialog closes, and the transition type.
 */
using UnityEngine;

public class DialogDataYesNoWatchAd : DialogDataBase
{
	public string headerText;
	public string messageText;
	public System.Action<bool> onWatchAdDialogClosed;
    public RewardedAdReason rewardedAdReason;

    public DialogDataYesNoWatchAd(string headerText, string messageText, RewardedAdReason rewardedAdReason, System.Action<bool> onWatchAdDialogClosed, UiTransitionType transitionType)
	{
		prefabName = "DialogYesNoWatchAd";
		this.headerText = headerText;
		this.messageText = messageText;
        this.rewardedAdReason = rewardedAdReason;
        this.onWatchAdDialogClosed = onWatchAdDialogClosed;
		this.transitionType = transitionType;
	}
}
