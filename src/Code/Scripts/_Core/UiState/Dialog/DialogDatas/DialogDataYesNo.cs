/*
 * Carries the heading, message, button captions and click actions for a yes/no dialog, plus its
 * transition type. The constructor takes the No action and caption before the Yes ones, so
 * argument order matters at every call site.
 */
using UnityEngine;

public class DialogDataYesNo : DialogDataBase
{
	public string headingText;
	public string messageText;
	public System.Action buttonNoClicked;
	public System.Action buttonYesClicked;
	public string buttonNoText;
	public string buttonYesText;

	public DialogDataYesNo(string headingText, string messageText, System.Action buttonNoClicked, System.Action buttonYesClicked, string buttonNoText, string buttonYesText, UiTransitionType transitionType)
	{
		prefabName = "DialogYesNo";
		this.headingText = headingText;
		this.messageText = messageText;
		this.buttonNoClicked = buttonNoClicked;
		this.buttonYesClicked = buttonYesClicked;
		this.buttonNoText = buttonNoText;
		this.buttonYesText = buttonYesText;
		this.transitionType = transitionType;
	}
}
