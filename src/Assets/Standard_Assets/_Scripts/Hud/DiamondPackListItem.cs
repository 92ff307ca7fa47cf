/*
 * Shows one diamond pack in the cash store with its price, an optional bonus-percent badge and at
 * most one banner. Initialize stores the definition and computes mPercentBonusDiamonds by
 * comparing the pack against definition 0 scaled by cost. It then picks the banner from the
 * definition id. The buy button is never hidden, so the callback only refreshes labels and reports
 * failures.
 */
using UnityEngine;

public class DiamondPackListItem : BaseListItem
{
	public tk2dSlicedSprite bgSprite;
	public tk2dSprite iconSprite;
	public tk2dUIItem purchaseButtonUiItem;
	public TMPro.TextMeshPro costLabel;
	public TMPro.TextMeshPro nameLabel;
	public TMPro.TextMeshPro descLabel;
	public GameObject bannerGameObjectMostPopular;
	public GameObject bannerGameObjectBestDeal;
	public GameObject priceSavingsGameObject;
	public TMPro.TextMeshPro priceSavingsPercentLabel;
	
	private DefCashStoreItem mCashStoreItemDef;
	/// <summary>
	/// Whole percent of the pack's quantity that exceeds what definition 0 would give at the same
	/// cost multiplier; zero for definition 0 and for items that are not diamond packs.
	/// </summary>
	private int mPercentBonusDiamonds;
	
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
		
		iconSprite.SetSprite(cashStoreItemDef.iconName);
		nameLabel.text = mCashStoreItemDef.name;
		
		CalculateBonusDiamonds();
		
		// A zero or negative bonus, where the pack gives no more than the scaled baseline, hides
		// the savings badge.
		if (mPercentBonusDiamonds > 0)
		{
			priceSavingsGameObject.SetActive(true);
			priceSavingsPercentLabel.text = L.Get("DiamondPackPriceSavings").Replace("[percent]", mPercentBonusDiamonds.ToString());
		}
		else
		{
			priceSavingsGameObject.SetActive(false);
		}
		
		// Definition id 2 shows the most-popular banner, id 4 shows the best-deal banner, and
		// every other id shows neither.
		if (cashStoreItemDef.defId == 2)
		{
			bannerGameObjectMostPopular.SetActive(true);
			bannerGameObjectBestDeal.SetActive(false);
		}
		else if (cashStoreItemDef.defId == 4)
		{
			bannerGameObjectMostPopular.SetActive(false);
			bannerGameObjectBestDeal.SetActive(true);
		}
		else
		{
			bannerGameObjectMostPopular.SetActive(false);
			bannerGameObjectBestDeal.SetActive(false);
		}
		
		RefreshUi();
	}
	
	private void CalculateBonusDiamonds()
	{
		// Definition 0 is the baseline that every pack is measured against, so it is excluded and
		// gets no bonus.
		if (mCashStoreItemDef.defId != 0 && mCashStoreItemDef.isDiamondPack)
		{
			DefCashStoreItem smallestDiamond = Singleton<DefDataManager>.Instance.GetCashStoreItemDef(0);
			// Worked example: a baseline quantity of 100 and a costMultiplier of 5 give 500
			// expected diamonds. A pack of 600 then has 100 bonus, and 100 / 600 * 100 = 16.67
			// rounds to 17 percent.
			int diamondsIfNoBonus = Mathf.RoundToInt(smallestDiamond.quantity * mCashStoreItemDef.costMultiplier);
			int bonusDiamonds = mCashStoreItemDef.quantity - diamondsIfNoBonus;
			mPercentBonusDiamonds = Mathf.RoundToInt(((float)bonusDiamonds / (float)mCashStoreItemDef.quantity) * 100f);
		}
		else
		{
			mPercentBonusDiamonds = 0;
		}
	}
	
	private void HandlePurchaseButtonClicked()
	{
		Singleton<IapManager>.Instance.AttemptPurchase(mCashStoreItemDef, PurchaseCompletedCB);
	}
	
	private void PurchaseCompletedCB(string itemId, bool success, string failureReason)
	{
		Singleton<ModalDialogManager>.Instance.CloseDialog();
		// Unlike the stat-mod row, nothing switches to a sold-out state here: the button stays
		// active after success, and only the labels are refreshed.
		RefreshUi();

		if (!success)
		{
			Singleton<IapManager>.Instance.ShowPurchaseFailedDialog(failureReason, "Diamond pack purchase failed");
		}
	}
	
	public override float GetWidth()
	{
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
}
