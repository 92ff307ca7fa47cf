/*
 * Shows one stat-mod item in the cash store, which can be bought once and is then marked sold out.
 * Initialize takes the definition and its purchase data, then sets the icon, the name, and either
 * the button or the checkmark from numPurchased. RefreshUi rewrites the description and price. It
 * runs after initialization, after each purchase result, and from ShowPurchasedUiComponents, so
 * Initialize must come first because RefreshUi reads mCashStoreItemDef.
 */
using UnityEngine;

public class CashStorePlayerStatModListItem : BaseListItem
{
	public tk2dSlicedSprite bgSprite;
	public tk2dSprite iconSprite;
	public tk2dUIItem purchaseButtonUiItem;
	public GameObject soldOutCheckmark;
	public TMPro.TextMeshPro costLabel;
	public TMPro.TextMeshPro nameLabel;
	public TMPro.TextMeshPro descLabel;
	
	private DefCashStoreItem mCashStoreItemDef;
	private DataCashStoreItem mCashStoreItemData;
	
	private void OnEnable()
	{
		purchaseButtonUiItem.OnClick += HandlePurchaseButtonClicked;
	}

	private void OnDisable()
	{
		purchaseButtonUiItem.OnClick -= HandlePurchaseButtonClicked;
	}
	
	public void Initialize(DefCashStoreItem cashStoreItemDef)
	{
		mCashStoreItemDef = cashStoreItemDef;
		mCashStoreItemData = cashStoreItemDef.cashStoreItemData;
		
		iconSprite.SetSprite(cashStoreItemDef.iconName);
		nameLabel.text = mCashStoreItemDef.name;
		
		// Any count above zero means sold out, so each of these items can be bought at most once
		// through this row.
		if (mCashStoreItemData.numPurchased > 0)
		{
			purchaseButtonUiItem.gameObject.SetActive(false);
			soldOutCheckmark.SetActive(true);
		}
		else
		{
			purchaseButtonUiItem.gameObject.SetActive(true);
			soldOutCheckmark.SetActive(false);
		}
		
		RefreshUi();
	}
	
	private void HandlePurchaseButtonClicked()
	{
		Singleton<IapManager>.Instance.AttemptPurchase(mCashStoreItemDef, PurchaseCompletedCB);
	}
	
	private void PurchaseCompletedCB(string itemId, bool success, string failureReason)
	{
		Singleton<ModalDialogManager>.Instance.CloseDialog();
		
		if (success)
		{
			purchaseButtonUiItem.gameObject.SetActive(false);
			soldOutCheckmark.SetActive(true);
		}

		// Labels are refreshed whether or not the purchase succeeded, and before any failure
		// dialog opens.
		RefreshUi();

		if (!success)
		{
			Singleton<IapManager>.Instance.ShowPurchaseFailedDialog(failureReason, "Buy power-up purchase failed");
		}
	}
	
	public override float GetWidth()
	{
		// Size is the sliced sprite's dimensions scaled by this object's local scale: for example,
		// 400 wide at scale 0.5 gives 200.
		return bgSprite.dimensions.x * transform.localScale.x;
	}
	
	public override float GetHeight()
	{
		return bgSprite.dimensions.y * transform.localScale.y;
	}
	
	public override void RefreshUi()
	{
		descLabel.text = mCashStoreItemDef.description;
		costLabel.text = mCashStoreItemDef.localizedPrice;
	}

	/// <summary>
	/// Puts the row into the same sold-out state that a successful purchase callback sets, then
	/// refreshes the labels.
	/// </summary>
	public void ShowPurchasedUiComponents()
	{
		purchaseButtonUiItem.gameObject.SetActive(false);
		soldOutCheckmark.SetActive(true);

		RefreshUi();
	}
}
