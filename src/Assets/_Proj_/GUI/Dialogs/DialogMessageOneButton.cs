/*
 * Shows a message with a single OK button. OK, or Escape while no callout is showing, runs the
 * optional closed callback from the data and then closes the dialog. OnDestroy clears that
 * callback on the dialog data.
 */
using UnityEngine;
using TMPro;

public class DialogMessageOneButton : DialogBase {
  public tk2dUIItem okayButton = null;
  public TextMeshPro messageLabel = null;

  System.Action mOnDialogClosedCB = null;


  void OnEnable() {
    okayButton.OnClick += HandleOkayClicked;
  }

  void OnDisable() {
    okayButton.OnClick -= HandleOkayClicked;
  }


  void HandleOkayClicked() {
    if (mOnDialogClosedCB != null) {
      mOnDialogClosedCB();
    }
    ModalDialogManager.Instance.CloseDialog();
  }

  void Update() {
    if (Input.GetKeyDown(KeyCode.Escape) && !CalloutManager.Instance.calloutIsShowing) {
      HandleOkayClicked();
    }
  }


  public override void SetData(IGuiData theDialogData) {
    base.SetData(theDialogData);

    // A data object of any other type yields null, and the next line then throws.
    DialogDataMessageOneButton data = (theDialogData as DialogDataMessageOneButton);
    messageLabel.text = data.message;
    mOnDialogClosedCB = data.onDialogClosed;
  }

  protected override void OnDestroy() {
    base.OnDestroy();

    var theDialogData = (DialogDataMessageOneButton)this.dialogData;
    theDialogData.onDialogClosed = null;
  }
}
