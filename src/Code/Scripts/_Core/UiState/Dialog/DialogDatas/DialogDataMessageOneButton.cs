/*
 * Carries the message for a one-button dialog, its transition type, and an optional callback, null
 * by default, to run when the dialog closes.
 */
using UnityEngine;

public class DialogDataMessageOneButton : DialogDataBase
{
	public string message;
    public System.Action onDialogClosed;

	public DialogDataMessageOneButton(string message, UiTransitionType transitionType, System.Action onDialogClosed = null)
	{
		prefabName = "DialogMessageOneButton";
		this.message = message;

		this.transitionType = transitionType;

        this.onDialogClosed = onDialogClosed;
    }
}
