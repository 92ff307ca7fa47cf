/*
 * Shows the store row for a bundle of packs. Initialize takes the bundle's store definition from
 * IapManager and shows either a sold-out checkmark or a buy button with its price. Clicking starts
 * an in-app purchase only while none of three single packs is owned; otherwise it shows an
 * explanatory dialog. The purchase callback closes a dialog, then marks the row sold out and
 * dismisses the popup, or shows the failure reason.
 */
using UnityEngine;
using TMPro;

public class BuyPackBundleListItem : BaseListItem {
    public tk2dSprite bgSprite;
    public tk2dUIItem buyButtonUiItem;
    public GameObject soldOutCheckmark;
    public TextMeshPro nameLabel;
    public TextMeshPro currencyLabel;
    /// <summary>
    /// Set only in Initialize, and read by the labels and the purchase call, so Initialize must run
    /// before any click.
    /// </summary>
    private DefCashStoreItem mCashStoreItemDef;
    public GameObject priceSavingsGameObject;
    public TextMeshPro priceSavingsPercentLabel;
    
    private void OnEnable() {
        buyButtonUiItem.OnClick += HandleBuyButtonClicked;
    }
    
    private void OnDisable() {
        buyButtonUiItem.OnClick -= HandleBuyButtonClicked;
    }
    
    public void Initialize() {
        mCashStoreItemDef = Singleton<IapManager>.Instance.packBundleCashStoreItemDef;
         
        // When the bundle is already bought, the buy button and savings badge are hidden and the
        // price label is left unset.
        if (Singleton<PlayerDataManager>.Instance.packBundlePurchased) {
            buyButtonUiItem.gameObject.SetActive(false);
            soldOutCheckmark.SetActive(true);
            priceSavingsGameObject.SetActive(false);
        }
        else {
            buyButtonUiItem.gameObject.SetActive(true);
            soldOutCheckmark.SetActive(false);
            currencyLabel.text = mCashStoreItemDef.localizedPrice;
            // The savings badge appears only while the bundle is eligible. The number is placed
            // into the "[percent]" placeholder of the localized text.
            if (eligibleForPurchase) {
                priceSavingsGameObject.SetActive(true);
                priceSavingsPercentLabel.text = L.Get("PriceSavings").Replace("[percent]", "29");
            }
            else {
                priceSavingsGameObject.SetActive(false);
            }
        }
        
        nameLabel.text = mCashStoreItemDef.name;
        
        RefreshUi();
    }
    
    private void HandleBuyButtonClicked() {
        // Eligibility is checked again at click time rather than taken from Initialize, so a pack
        // bought in the meantime leads to the dialog instead.
        if (eligibleForPurchase) {
            Singleton<IapManager>.Instance.AttemptPurchase(mCashStoreItemDef, PurchaseCompletedCB);   
        }
        else {
            DialogDataMessageOneButton data = new DialogDataMessageOneButton(L.Get("PackBundleNotEligible"), UiTransitionType.Grow, null);
            Singleton<ModalDialogManager>.Instance.ShowDialog<DialogMessageOneButton>("Buy packs bundle - one or more packs already owned", data);
        }
    }
    
    /// <summary>
    /// True only when none of the three packs is owned; owning any one of them blocks the bundle.
    /// </summary>
    private bool eligibleForPurchase {
        get {
            return !Singleton<PlayerDataManager>.Instance.turboTapperPackPurchased &&
                !Singleton<PlayerDataManager>.Instance.prospectorPackPurchased &&
                !Singleton<PlayerDataManager>.Instance.jurassicPackPurchased;
                
        }
    }
    
    private void PurchaseCompletedCB(string itemId, bool success, string failureReason) {
        // A dialog is closed on both outcomes, before the row is updated or the failure dialog is
        // shown.
        Singleton<ModalDialogManager>.Instance.CloseDialog();
        
        if (success) {
            // Mirrors the already-purchased branch of Initialize, so the row shows sold out
            // without being initialized again.
            buyButtonUiItem.gameObject.SetActive(false);
            soldOutCheckmark.SetActive(true);
            priceSavingsGameObject.SetActive(false);
            Singleton<PopupManager>.Instance.DismissPopup();
        }
        else {
            Singleton<IapManager>.Instance.ShowPurchaseFailedDialog(failureReason, "Buy packs bundle purchase failed");
        }
    }
    
    public override float GetWidth() { 
        // Size comes straight from the sprite, with no transform scale applied, unlike the other
        // list rows.
        return bgSprite.GetSpriteWidth();
    }
    
    public override float GetHeight() {
        return bgSprite.GetSpriteHeight();
    }
    
    public override void RefreshUi() {
    }
}
