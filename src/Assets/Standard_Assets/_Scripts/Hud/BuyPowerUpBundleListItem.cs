/*
 * Shows a single store row for the power-up bundle and runs its purchase. Initialize reads the
 * bundle definition from the IAP manager and shows either a sold-out state or a buy state with the
 * price and a savings banner. A click then either starts the purchase or shows a refusal dialog,
 * depending on eligibleForPurchase. The purchase callback switches the row to sold out on success.
 * Initialize must run before any click, because the handler passes mCashStoreItemDef to the
 * purchase.
 */
using UnityEngine;

public class BuyPowerUpBundleListItem : BaseListItem
{
	public tk2dSprite bgSprite;
	public tk2dUIItem buyButtonUiItem;
	public GameObject soldOutCheckmark;
	public TMPro.TextMeshPro nameLabel;
	public TMPro.TextMeshPro currencyLabel;
	public GameObject priceSavingsGameObject;
	public TMPro.TextMeshPro priceSavingsPercentLabel;
	
	private DefCashStoreItem mCashStoreItemDef;
	
	private void OnEnable()
	{
		buyButtonUiItem.OnClick += HandleBuyButtonClicked;
	}

	private void OnDisable()
	{
		buyButtonUiItem.OnClick -= HandleBuyButtonClicked;
	}
	
	public void Initialize()
	{
		mCashStoreItemDef = Singleton<IapManager>.Instance.powerUpBundleCashStoreItemDef;
		
		if (Singleton<PlayerDataManager>.Instance.powerUpBundlePurchased)
		{
			buyButtonUiItem.gameObject.SetActive(false);
			soldOutCheckmark.SetActive(true);
			priceSavingsGameObject.SetActive(false);
		}
		else
		{
			buyButtonUiItem.gameObject.SetActive(true);
			soldOutCheckmark.SetActive(false);
			currencyLabel.text = mCashStoreItemDef.localizedPrice;
			
			// The savings banner appears only while the bundle can be bought, so a player who owns
			// any stat-mod item sees the price without it.
			if (eligibleForPurchase)
			{
				priceSavingsGameObject.SetActive(true);
				priceSavingsPercentLabel.text = L.Get("PriceSavings").Replace("[percent]", "20");
			}
			else
			{
				priceSavingsGameObject.SetActive(false);
			}
		}
		
		nameLabel.text = mCashStoreItemDef.name;
		
		RefreshUi();
	}
	
	private void HandleBuyButtonClicked()
	{
		// Eligibility is checked again at click time rather than stored from Initialize, so a
		// stat-mod bought after the row was set up still blocks the purchase.
		if (eligibleForPurchase)
		{
			Singleton<IapManager>.Instance.AttemptPurchase(mCashStoreItemDef, PurchaseCompletedCB);
		}
		else
		{
			DialogDataMessageOneButton data = new DialogDataMessageOneButton(L.Get("PowerUpBundleNotEligible"), UiTransitionType.Grow);
			Singleton<ModalDialogManager>.Instance.ShowDialog<DialogMessageOneButton>("Buy power up bundle - one or more power-ups already owned", data);
		}
	}
	
	private bool eligibleForPurchase
	{
		get
		{
			// Eligible means no stat-mod item has been bought: a single definition with
			// numPurchased above zero is enough to make this false.
			int numPlayerStatModsPurchased = 0;
			
			foreach (DefCashStoreItem cashStoreItemDef in Singleton<DefDataManager>.Instance.GetCashStoreItemDefs())
			{
				if (cashStoreItemDef.isPlayerStatMod && cashStoreItemDef.cashStoreItemData.numPurchased > 0)
				{
					numPlayerStatModsPurchased++;
				}
			}
			
			return (numPlayerStatModsPurchased == 0);
		}
	}
	
	private void PurchaseCompletedCB(string itemId, bool success, string failureReason)
	{
		// The open modal dialog is closed first, so the failure dialog opened below is not the one
		// that gets closed.
		Singleton<ModalDialogManager>.Instance.CloseDialog();
		
		if (success)
		{
			buyButtonUiItem.gameObject.SetActive(false);
			soldOutCheckmark.SetActive(true);
			priceSavingsGameObject.SetActive(false);
		}
		else
		{
			Singleton<IapManager>.Instance.ShowPurchaseFailedDialog(failureReason, "Buy power up bundle purchase failed");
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
