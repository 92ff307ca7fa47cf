/*
 * Asks the player to confirm loading from or saving to the cloud, showing local and cloud save
 * summaries side by side. SetData fills both summaries from localized templates, picks the heading
 * and confirmation text from handlingLoadFromCloud and cloudIsNewer, and stores the yes and no
 * callbacks. Each button logs which operation it answers, runs its callback if set, and closes the
 * dialog. Escape counts as No when no callout is showing. OnDestroy clears the callbacks on both
 * the dialog and its data.
 */
using TMPro;
using UnityEngine;
using System;

public class DialogLoadSaveCloudConfirmation : DialogBase {
  public TextMeshPro headingLabel = null;
  public TextMeshPro localGameSaveInfoLabel = null;
  public TextMeshPro cloudGameSaveInfoLabel = null;
  public TextMeshPro confirmationLabel = null;
  public tk2dUIItem noButton = null;
  public tk2dUIItem yesButton = null;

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
    // Reads the stored dialog data, so SetData must have run before any button is handled.
    var localData = (DialogDataLoadSaveCloudConfirmation)dialogData;
    Session.Log("Clicked no for DialogLoadSaveCloudConfirmation for {0}",
                localData.handlingLoadFromCloud ? "loading from cloud" : "saving to cloud");

    if (mOnButtonNoClicked != null) {
      mOnButtonNoClicked();
    }
    ModalDialogManager.Instance.CloseDialog();
  }

  void HandleYesClicked() {
    var localData = (DialogDataLoadSaveCloudConfirmation)dialogData;
    Session.Log("Clicked yes for DialogLoadSaveCloudConfirmation for {0}",
                localData.handlingLoadFromCloud ? "loading from cloud" : "saving to cloud");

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

    var data = (DialogDataLoadSaveCloudConfirmation)dialogData;

    // Fills the [play_time], [fossils], [big_bangs] and [version] placeholders in the localized
    // template. Fossils are floored before formatting, so 1234.9 becomes 1234 first.
    localGameSaveInfoLabel.text = L.Get("CloudSaveImportDialogLocalSaveFileInfo")
      .Replace("[play_time]", Helpers.FormatTimeHoursMinutesAndSeconds(data.localGameSaveInfo.playTimeS, true))
      .Replace("[fossils]", Math.Floor(data.localGameSaveInfo.fossils).SpecialFormat())
      .Replace("[big_bangs]", data.localGameSaveInfo.numTimesPrestiged.ToString())
      .Replace("[version]", data.localGameSaveInfo.gameSaveVersion.ToString());

    cloudGameSaveInfoLabel.text = L.Get("CloudSaveImportDialogCloudSaveFileInfo")
      .Replace("[play_time]", Helpers.FormatTimeHoursMinutesAndSeconds(data.cloudGameSaveInfo.playTimeS, true))
      .Replace("[fossils]", Math.Floor(data.cloudGameSaveInfo.fossils).SpecialFormat())
      .Replace("[big_bangs]", data.cloudGameSaveInfo.numTimesPrestiged.ToString())
      .Replace("[version]", data.cloudGameSaveInfo.gameSaveVersion.ToString());

    if (data.handlingLoadFromCloud) {
      headingLabel.text = L.Get("CloudSaveImportDialogImportConfirmationHeading");
      // When loading, the warning text depends on whether the local save is newer than the cloud
      // one.
      if (!data.cloudIsNewer) {
        confirmationLabel.text = L.Get("CloudSaveImportDialogImportConfirmationLocalNewer");
      }
      else {
        confirmationLabel.text = L.Get("CloudSaveImportDialogImportConfirmation");
      }
    }
    else { // handling save to cloud
      // Saving to the cloud always uses the cloud-newer warning text; cloudIsNewer is not
      // consulted here.
      headingLabel.text = L.Get("CloudSaveImportDialogSaveConfirmationHeading");
      confirmationLabel.text = L.Get("CloudSaveImportDialogSaveConfirmationCloudNewer");
    }

    // The callbacks are stored last; either may be null and is null-checked before use.
    mOnButtonNoClicked = data.buttonNoClicked;
    mOnButtonYesClicked = data.buttonYesClicked;
  }

  protected override void OnDestroy() {
    base.OnDestroy();

    mOnButtonNoClicked = null;
    mOnButtonYesClicked = null;

    var theDialogData = (DialogDataLoadSaveCloudConfirmation)this.dialogData;
    theDialogData.buttonNoClicked = null;
    theDialogData.buttonYesClicked = null;
  }
}
