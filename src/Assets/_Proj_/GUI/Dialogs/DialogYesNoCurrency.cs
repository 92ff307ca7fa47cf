/*
 * A yes/no prompt that also shows a currency icon and an amount. SetData copies the text, button
 * labels and callbacks from the data, looks up the item drop definition for the icon, and formats
 * the amount by currency type. No plays a click sound and Yes plays a purchase sound; each then
 * runs its callback if set and closes the dialog. Escape counts as No when no callout is showing.
 */
using UnityEngine;
using TMPro;

public class DialogYesNoCurrency : DialogBase {
  public TextMeshPro messageLabel = null;
  public tk2dUIItem noButton = null;
  public tk2dUIItem yesButton = null;
  public TextMeshPro noButtonLabel = null;
  public TextMeshPro yesButtonLabel = null;

  public tk2dSprite currencySprite = null;
  public TextMeshPro currencyAmountLabel = null;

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
    SoundEffect.Play("button_click");

    if (mOnButtonNoClicked != null) {
      mOnButtonNoClicked();
    }
    ModalDialogManager.Instance.CloseDialog();
  }

  void HandleYesClicked() {
    SoundEffect.Play("purchase");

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

    var ynCurrencyData = (dialogData as DialogDataYesNoCurrency);
    this.messageLabel.text = ynCurrencyData.text;
    mOnButtonNoClicked = ynCurrencyData.buttonNoClicked;
    mOnButtonYesClicked = ynCurrencyData.buttonYesClicked;
    noButtonLabel.text = ynCurrencyData.buttonNoText;
    yesButtonLabel.text = ynCurrencyData.buttonYesText;

    // Item drop definitions are looked up by the enum's integer value, so itemDropType must map to
    // a valid index.
    DefItemDrop itemDropDef = DefDataManager.Instance.GetItemDropDef((int)ynCurrencyData.itemDropType);
    currencySprite.SetSprite(itemDropDef.spriteNameUiSpriteCollection);
    // Coins and active fossils use SpecialFormat, while diamonds use plain ToString. Any other
    // type logs an error and leaves the amount label unchanged.
    switch (ynCurrencyData.itemDropType) {
      case ItemDropType.COIN:
        currencyAmountLabel.text = ynCurrencyData.currencyAmount.SpecialFormat();
        break;
      case ItemDropType.DIAMOND:
        currencyAmountLabel.text = ynCurrencyData.currencyAmount.ToString();
        break;
      case ItemDropType.ACTIVE_FOSSIL:
        currencyAmountLabel.text = ynCurrencyData.currencyAmount.SpecialFormat();
        break;
      default:
        Debug.LogError("DialogYesNoCurrency.SetData unhandled ItemDropType {0} specified", ynCurrencyData.itemDropType);
        break;
    }
  }

  protected override void OnDestroy() {
    base.OnDestroy();

    // The callbacks are cleared on both the dialog and its data object.
    mOnButtonNoClicked = null;
    mOnButtonYesClicked = null;

    var theDialogData = (DialogDataYesNoCurrency)this.dialogData;
    theDialogData.buttonNoClicked = null;
    theDialogData.buttonYesClicked = null;
  }
}
