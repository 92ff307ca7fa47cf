/*
 * Shows the turbo tapper pack as a one-time store row. Initialize fills in the name and
 * description, plus either the price with an active buy button or a sold-out checkmark. A click
 * starts the purchase. The callback marks the row sold out and dismisses the popup on success, or
 * shows the failure dialog otherwise.
 */
using UnityEngine;

public class BuyTurboTapperPackListItem : BaseListItem
{
	public tk2dSprite bgSprite;
	public tk2dUIItem buyButtonUiItem;
	public GameObject soldOutCheckmark;
	public TMPro.TextMeshPro nameLabel;
	public TMPro.TextMeshPro descriptionLabel;
	public TMPro.TextMeshPro currencyLabel;

	private DefCashStoreItem mCashStoreItemDef;
	
	private void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable keeps exactly one click handler attached
		// across repeated enable and disable cycles.
		buyButtonUiItem.OnClick += HandleBuyButtonClicked;
	}

	private void OnDisable()
	{
		buyButtonUiItem.OnClick -= HandleBuyButtonClicked;
	}
	
	public void Initialize()
	{
		mCashStoreItemDef = Singleton<IapManager>.Instance.turboTapperPackCashStoreItemDef;
		
		if (Singleton<PlayerDataManager>.Instance.turboTapperPackPurchased)
		{
			buyButtonUiItem.gameObject.SetActive(false);
			soldOutCheckmark.SetActive(true);
		}
		else
		{
			buyButtonUiItem.gameObject.SetActive(true);
			soldOutCheckmark.SetActive(false);
			currencyLabel.text = mCashStoreItemDef.localizedPrice;
		}
		
		nameLabel.text = mCashStoreItemDef.name;
		descriptionLabel.text = mCashStoreItemDef.description;
		
		RefreshUi();
	}
	
	private void HandleBuyButtonClicked()
	{
		Singleton<IapManager>.Instance.AttemptPurchase(mCashStoreItemDef, PurchaseCompletedCB);
	}
	
	private void PurchaseCompletedCB(string itemId, bool success, string failureReason)
	{
		Singleton<ModalDialogManager>.Instance.CloseDialog();
		
		if (success)
		{
			buyButtonUiItem.gameObject.SetActive(false);
			soldOutCheckmark.SetActive(true);
			// On success the whole popup is dismissed after the row is marked sold out, unlike the
			// power-up bundle row, which stays on screen.
			Singleton<PopupManager>.Instance.DismissPopup();
		}
		else
		{
			Singleton<IapManager>.Instance.ShowPurchaseFailedDialog(failureReason, "Buy turbo tapper pack purchase failed");
		}
	}
	
	public override float GetWidth()
	{
		return bgSprite.GetSpriteWidth();
	}
	
	public override float GetHeight()
	{
		return bgSprite.GetSpriteHeight();
	}
	
	public override void RefreshUi()
	{
	}
}
