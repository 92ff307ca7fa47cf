/*
 * Offers a single ruby pack purchase, and SetData has to run first to keep the completion callback
 * and store item definition and to fill the name, description and price labels. Purchase closes
 * the dialog and asks IapManager to buy the item, reporting back through PurchaseCompletedCB.
 * Close, or Escape while no callout is showing, runs the completion callback straight away. A
 * failed purchase passes the callback on to the purchase-failed dialog, while a successful one
 * calls it here. OnDestroy clears the item and callback references on the dialog data.
 */
using TMPro;
using UnityEngine;

public class DialogBuyRubyPack : DialogBase {
  public tk2dUIItem closeButton = null;
  public tk2dUIItem purchaseButton = null;
  public TextMeshPro nameLabel = null;
  public TextMeshPro currencyLabel = null;
  public TextMeshPro descriptionLabel = null;

  /// <summary>
  /// May be null; direct calls check for that, and the failure dialog receives it as it is.
  /// </summary>
  System.Action mOnPurchasingCompletedCB = null;
  DefCashStoreItem mRubyPackCashStoreItemDef = null;

  void OnEnable() {
    closeButton.OnClick += HandleCloseClicked;
    purchaseButton.OnClick += HandlePurchaseClicked;
  }

  void OnDisable() {
    closeButton.OnClick -= HandleCloseClicked;
    purchaseButton.OnClick -= HandlePurchaseClicked;
  }


  void HandleCloseClicked() {
    Session.Log("Clicked close button on buy ruby pack dialog");
    if (mOnPurchasingCompletedCB != null) {
      mOnPurchasingCompletedCB();
    }
    ModalDialogManager.Instance.CloseDialog();
  }

  void HandlePurchaseClicked() {
    Session.Log("Clicked purchase for buy ruby pack dialog");
    ModalDialogManager.Instance.CloseDialog();
    IapManager.Instance.AttemptPurchase(mRubyPackCashStoreItemDef,
                                        PurchaseCompletedCB);
  }

  /// <summary>
  /// Receives the purchase outcome from IapManager; itemId goes unused.
  /// </summary>
  void PurchaseCompletedCB(string itemId,
                           bool   success,
                           string failureReason) {
    ModalDialogManager.Instance.CloseDialog();

    if (!success) {
      // if the purchase failed let the user know
      IapManager.Instance.ShowPurchaseFailedDialog(failureReason, "Buy ruby pack (from ruby pack dialog) purchase failed",
                                                   mOnPurchasingCompletedCB);
    }
    else if (mOnPurchasingCompletedCB != null) {
      // if the purchase succeeded then close all dialogs
      mOnPurchasingCompletedCB();
    }
  }

  void Update() {
    if (Input.GetKeyDown(KeyCode.Escape) && !CalloutManager.Instance.calloutIsShowing) {
      HandleCloseClicked();
    }
  }


  public override void SetData(IGuiData dialogData) {
    base.SetData(dialogData);

    // Must be a DialogDataBuyRubyPack, otherwise data is null and the following line throws.
    DialogDataBuyRubyPack data = dialogData as DialogDataBuyRubyPack;
    mOnPurchasingCompletedCB = data.onPurchasingCompleted;
    mRubyPackCashStoreItemDef = data.rubyPackCashStoreItemDef;

    nameLabel.text = mRubyPackCashStoreItemDef.name;
    descriptionLabel.text = mRubyPackCashStoreItemDef.description;
    currencyLabel.text = mRubyPackCashStoreItemDef.localizedPrice;
  }

  protected override void OnDestroy() {
    base.OnDestroy();

    // do some explicit memory managements
    var theDialogData = (DialogDataBuyRubyPack)dialogData;
    theDialogData.rubyPackCashStoreItemDef = null;
    theDialogData.onPurchasingCompleted = null;
  }
}
