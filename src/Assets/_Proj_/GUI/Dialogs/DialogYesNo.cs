/*
 * A generic yes/no prompt whose heading, message, button labels and callbacks all come from
 * DialogDataYesNo in SetData. Each button runs its callback if set and then closes the dialog.
 * Escape counts as No when no callout is showing. OnDestroy clears the callbacks on both the
 * dialog and its data.
 */
using UnityEngine;
using TMPro;

public class DialogYesNo : DialogBase {
	public TextMeshPro headingLabel = null;
	public TextMeshPro messageLabel = null;
	public tk2dUIItem noButton = null;
	public tk2dUIItem yesButton = null;
	public TextMeshPro noButtonLabel = null;
	public TextMeshPro yesButtonLabel = null;

	System.Action mOnButtonNoClicked = null;
	System.Action mOnButtonYesClicked = null;


	void OnEnable() {
		noButton.OnClick += HandleNoClicked;
		yesButton.OnClick += HandleYesClicked;
	}

	void OnDisable() {
		noButton.OnClick -= HandleNoClicked;
		yesButton.OnClick -= HandleYesClicked;
	}


	void HandleNoClicked() {
		if (mOnButtonNoClicked != null) {
			mOnButtonNoClicked();
		}
		ModalDialogManager.Instance.CloseDialog();
	}

	void HandleYesClicked() {
		if (mOnButtonYesClicked != null) {
			mOnButtonYesClicked();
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

		// The as-cast gives null for any other data type, and the next line then throws. Either
		// callback may be null.
		var data = (dialogData as DialogDataYesNo);
		this.headingLabel.text = data.headingText;
		this.messageLabel.text = data.messageText;
		mOnButtonNoClicked = data.buttonNoClicked;
		mOnButtonYesClicked = data.buttonYesClicked;
		noButtonLabel.text = data.buttonNoText;
		yesButtonLabel.text = data.buttonYesText;
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		mOnButtonNoClicked = null;
		mOnButtonYesClicked = null;

		var theDialogData = (DialogDataYesNo)this.dialogData;
		theDialogData.buttonNoClicked = null;
		theDialogData.buttonYesClicked = null;
	}
}
