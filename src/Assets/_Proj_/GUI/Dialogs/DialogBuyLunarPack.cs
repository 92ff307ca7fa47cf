/*
 * Offers a single lunar pack purchase, and SetData must run first to store the completion callback
 * and store item definition and to fill the name, description and price labels. Purchase closes
 * the dialog and hands the item to IapManager, whose result arrives later in PurchaseCompletedCB.
 * Close, or Escape while no callout is showing, invokes the completion callback directly. On
 * failure the callback is forwarded to the purchase-failed dialog, and on success it is called
 * here. OnDestroy clears the item and callback references held by the dialog data.
 */
using TMPro;
using UnityEngine;

public class DialogBuyLunarPack : DialogBase {
  public tk2dUIItem closeButton = null;
  public tk2dUIItem purchaseButton = null;
  public TextMeshPro nameLabel = null;
  public TextMeshPro currencyLabel = null;
  public TextMeshPro descriptionLabel = null;

  /// <summary>
  /// Optional callback: it is null-checked before every direct call and forwarded unchanged to the
  /// failure dialog.
  /// </summary>
  System.Action mOnPurchasingCompletedCB = null;
  DefCashStoreItem mLunarPackCashStoreItemDef = null;

  void OnEnable() {
    closeButton.OnClick += HandleCloseClicked;
    purchaseButton.OnClick += HandlePurchaseClicked;
  }

  void OnDisable() {
    closeButton.OnClick -= HandleCloseClicked;
    purchaseButton.OnClick -= HandlePurchaseClicked;
  }


  void HandleCloseClicked() {
    Session.Log("Clicked close button on buy lunar pack dialog");
    if (mOnPurchasingCompletedCB != null) {
      mOnPurchasingCompletedCB();
    }
    ModalDialogManager.Instance.CloseDialog();
  }

  void HandlePurchaseClicked() {
    Session.Log("Clicked purchase for buy lunar pack dialog");
    ModalDialogManager.Instance.CloseDialog();
    IapManager.Instance.AttemptPurchase(mLunarPackCashStoreItemDef,
                                        PurchaseCompletedCB);
  }

  /// <summary>
  /// IapManager calls this with the outcome; itemId is not read here.
  /// </summary>
  void PurchaseCompletedCB(string itemId,
                           bool   success,
                           string failureReason) {
    ModalDialogManager.Instance.CloseDialog();

    if (!success) {
      // if the purchase failed let the user know
      IapManager.Instance.ShowPurchaseFailedDialog(failureReason, "Buy lunar pack (from lunar pack dialog) purchase failed",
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

    // A dialogData of any other type gives null here, and the next line then throws.
    DialogDataBuyLunarPack data = dialogData as DialogDataBuyLunarPack;
    mOnPurchasingCompletedCB = data.onPurchasingCompleted;
    mLunarPackCashStoreItemDef = data.lunarPackCashStoreItemDef;

    nameLabel.text = mLunarPackCashStoreItemDef.name;
    descriptionLabel.text = mLunarPackCashStoreItemDef.description;
    currencyLabel.text = mLunarPackCashStoreItemDef.localizedPrice;
  }

  protected override void OnDestroy() {
    base.OnDestroy();

    // do some explicit memory managements
    var theDialogData = (DialogDataBuyLunarPack)dialogData;
    theDialogData.lunarPackCashStoreItemDef = null;
    theDialogData.onPurchasingCompleted = null;
  }
}
