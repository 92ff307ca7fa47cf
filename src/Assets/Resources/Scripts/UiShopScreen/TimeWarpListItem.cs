/*
 * Displays one cash store time-warp offer. Initialize turns the item's quantity into a coin reward
 * and a savings percent compared with store def 10, caches both, and then RefreshUi fills the
 * labels from those cached values. The purchase button is wired only while the object is enabled.
 * A click either shows a zero-DPS message or starts an IAP purchase, and its callback pays out the
 * coins and closes the popup.
 */
using UnityEngine;
using TMPro;

public class TimeWarpListItem : BaseListItem
{
	public tk2dSlicedSprite bgSprite;
	
	public tk2dSprite iconSprite;
	
	public tk2dUIItem purchaseButtonUiItem;
	
	public TextMeshPro costLabel;
	
	public TextMeshPro nameLabel;
	
	public TextMeshPro descLabel;
	
	public GameObject bannerGameObjectBestDeal;

	public GameObject priceSavingsGameObject;

	public TextMeshPro priceSavingsPercentLabel;

	private DefCashStoreItem mCashStoreItemDef;

	private int mPercentBonusCoins;
	
	private double mCoinsToReward;
	
	
	private void OnEnable()
	{
		// Pairing this with the removal in OnDisable keeps at most one handler attached, so
		// re-enabling never fires a purchase twice.
		purchaseButtonUiItem.OnClick += HandlePurchaseButtonClicked;
	}
	
	
	private void OnDisable()
	{
		purchaseButtonUiItem.OnClick -= HandlePurchaseButtonClicked;
	}

	
	/// <summary>
	/// Must run before RefreshUi or any click, since both read mCashStoreItemDef and
	/// mCoinsToReward.
	/// </summary>
	public void Initialize( DefCashStoreItem cashStoreItemDef )
	{
		mCashStoreItemDef = cashStoreItemDef;
		
		iconSprite.SetSprite( cashStoreItemDef.iconName );
		
		nameLabel.text = mCashStoreItemDef.name;
		
		// Quantity counts hours here, so a quantity of 2 gives 7200 seconds of earnings.
		double hours = mCashStoreItemDef.quantity;

		double seconds = hours * 60d * 60d;

		mCoinsToReward = ClickGame.Instance.CalculateCoinsEarnedFromTimePeriod( seconds );
		
		CalculateSavingsPercent();

		if ( mCashStoreItemDef.defId == 8 )
		{
			bannerGameObjectBestDeal.SetActive( true );
		}
		else
		{
			bannerGameObjectBestDeal.SetActive( false );
		}
		
		RefreshUi();
	}

	
	/// <summary>
	/// Example: def 10 quantity 4 and costMultiplier 1.5 give a comparison of 6; an item quantity
	/// of 8 saves 2, and 2/8 rounds to 25 percent.
	/// </summary>
	private void CalculateSavingsPercent()
	{
		DefCashStoreItem tenDollarCashStoreItemDef = Singleton<DefDataManager>.Instance.GetCashStoreItemDef(10);

		int coinsCostCompared = Mathf.RoundToInt( tenDollarCashStoreItemDef.quantity * mCashStoreItemDef.costMultiplier );
		
		int coinsSavedCompared = mCashStoreItemDef.quantity - coinsCostCompared;

		mPercentBonusCoins = Mathf.RoundToInt( ( (float)coinsSavedCompared / (float)mCashStoreItemDef.quantity ) * 100 );
	}
	
	
	private void HandlePurchaseButtonClicked()
	{
		// At zero DPS no purchase is attempted; the player only sees a message.
		if ( ClickGame.Instance.player.dpsIsZero )
		{
			DialogDataMessageOneButton dataZero = new DialogDataMessageOneButton( L.Get( "TimeWarpZeroDps" ), UiTransitionType.Grow );

			ModalDialogManager.Instance.ShowDialog<DialogMessageOneButton>( "Time Warp Purchase - no helpers (zero DPS)", dataZero );
		}
		else
		{
			IapManager.Instance.AttemptPurchase( mCashStoreItemDef, PurchaseCompletedCB );
		}
	}
	
	
	private void PurchaseCompletedCB( string itemId, bool success, string failureReason )
	{
		if ( success )
		{
			// The payout uses the reward cached at Initialize and is not recomputed at purchase
			// time.
			ClickGame.Instance.CreateItemDrops( ItemDropType.COIN, mCoinsToReward, Constants.MAX_COIN_ITEM_DROPS_FOR_DIAMOND_BOOST_AND_AWAY_COINS );
		}
		
		ModalDialogManager.Instance.CloseDialog();

		RefreshUi();

		if ( success )
		{
			PopupManager.Instance.DismissPopup();
		}
		else
		{
			Singleton<IapManager>.Instance.ShowPurchaseFailedDialog( failureReason, "Buy time warp purchase failed", null );
		}
	}
	
	
	/// <summary>
	/// Only this object's local scale is applied, not any parent scale.
	/// </summary>
	public override float GetWidth()
	{
		return ( bgSprite.dimensions.x * this.transform.localScale.x );
	}

	
	public override float GetHeight()
	{
		return ( bgSprite.dimensions.y * this.transform.localScale.y );
	}
	
	
	public override void RefreshUi()
	{
		if ( mPercentBonusCoins > 0 )
		{
			priceSavingsGameObject.SetActive( true );

			priceSavingsPercentLabel.text = L.Get( "PriceSavings" ).Replace( "[percent]", mPercentBonusCoins.ToString() );
		}
		else
		{
			priceSavingsGameObject.SetActive( false );
		}
		
		if ( ClickGame.Instance.player.dpsIsZero )
		{
			// Picks the zero-DPS description keyed by defId in place of the coin amount.
			descLabel.text = L.Get( "CashStoreItemDescZeroDps_{0}", mCashStoreItemDef.defId );
		}
		else
		{
			descLabel.text = mCashStoreItemDef.description.Replace( "[value]", mCoinsToReward.SpecialFormat() );
		}
		
		costLabel.text = mCashStoreItemDef.localizedPrice;
	}
}
