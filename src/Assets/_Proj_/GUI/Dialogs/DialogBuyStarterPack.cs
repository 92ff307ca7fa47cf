/*
 * Offers the starter pack purchase. SetData stores the store item definition and fills the name,
 * description and price labels. Purchase closes the dialog and starts the IapManager purchase, and
 * PurchaseCompletedCB receives the result. Unlike the lunar and ruby pack dialogs there is no
 * completion callback: Close and Escape only close the dialog, and a failed purchase shows the
 * failure dialog with a null callback. OnDestroy clears the item reference on the dialog data.
 */
using TMPro;
using UnityEngine;

public class DialogBuyStarterPack : DialogBase {
  public tk2dUIItem closeButton = null;
  public tk2dUIItem purchaseButton = null;
  public TextMeshPro nameLabel = null;
  public TextMeshPro currencyLabel = null;
  public TextMeshPro descriptionLabel = null;

  DefCashStoreItem mStarterPackCashStoreItemDef = null;

  void OnEnable() {
    closeButton.OnClick += HandleCloseClicked;
    purchaseButton.OnClick += HandlePurchaseClicked;
  }

  void OnDisable() {
    closeButton.OnClick -= HandleCloseClicked;
    purchaseButton.OnClick -= HandlePurchaseClicked;
  }


  void HandleCloseClicked() {
    Session.Log("Clicked close button on buy starter pack dialog");
    ModalDialogManager.Instance.CloseDialog();
  }

  void HandlePurchaseClicked() {
    Session.Log("Clicked purchase for buy starter pack dialog");
    ModalDialogManager.Instance.CloseDialog();
    IapManager.Instance.AttemptPurchase(mStarterPackCashStoreItemDef,
                                        PurchaseCompletedCB);
  }

  /// <summary>
  /// A successful purchase needs no handling here beyond closing; itemId is not read.
  /// </summary>
  void PurchaseCompletedCB(string itemId,
                           bool   success,
                           string failureReason) {
    ModalDialogManager.Instance.CloseDialog();

    // if the purchase failed let the user know
    if (!success) {
      IapManager.Instance.ShowPurchaseFailedDialog(failureReason, "Buy starter pack (from starter pack dialog) purchase failed", null);
    }
  }

  void Update() {
    if (Input.GetKeyDown(KeyCode.Escape) && !CalloutManager.Instance.calloutIsShowing) {
      HandleCloseClicked();
    }
  }


  public override void SetData(IGuiData dialogData) {
    base.SetData(dialogData);

    // Must be a DialogDataBuyStarterPack, otherwise data is null and the next line throws.
    DialogDataBuyStarterPack data = dialogData as DialogDataBuyStarterPack;
    mStarterPackCashStoreItemDef = data.starterPackCashStoreItemDef;

    nameLabel.text = mStarterPackCashStoreItemDef.name;
    descriptionLabel.text = mStarterPackCashStoreItemDef.description;
    currencyLabel.text = mStarterPackCashStoreItemDef.localizedPrice;
  }

  protected override void OnDestroy() {
    base.OnDestroy();

    // do some explicit memory managements
    var theDialogData = (DialogDataBuyStarterPack)dialogData;
    theDialogData.starterPackCashStoreItemDef = null;
  }
}
