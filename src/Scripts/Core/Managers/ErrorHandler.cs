/*
 * Logs an error, sets errorOccurred and shows the message in a modal one-button dialog. Closing
 * the dialog clears the flag only when the caller allows continuing; otherwise the flag stays set.
 */
using UnityEngine;

public class ErrorHandler : Singleton<ErrorHandler>
{
	public bool errorOccurred { get; private set; }

	public static void ShowErrorMessageBox(string message, bool allowContinue)
	{
		Debug.LogError("ErrorHandler: {0}", message);
		ErrorHandler handler = Singleton<ErrorHandler>.Instance;
		handler.errorOccurred = true;
		System.Action onClosed = null;
		if (allowContinue)
		{
			onClosed = () => handler.errorOccurred = false;
		}
		DialogDataMessageOneButton dialogData = new DialogDataMessageOneButton(message, UiTransitionType.Grow, onClosed);
		Singleton<ModalDialogManager>.Instance.ShowDialog<DialogMessageOneButton>("Error message box", dialogData, true);
	}
}
