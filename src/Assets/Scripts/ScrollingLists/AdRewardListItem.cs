/*
 * One row of the ad-rewards list. Initialize binds the row to a reward definition and its
 * adRewardData state, and must run before any click or refresh. From that state's unlocked,
 * availableToClaim and claimed flags, RefreshUi shows the row as locked (dark overlay), waiting
 * for ads (watch and skip buttons), claimable (claim button) or claimed (checkmark). Claiming
 * applies the reward's stat through Player and saves. A paid skip spends diamonds, fills the ad
 * count, unlocks the next reward, raises OnAdRewardUnlocked and saves.
 */
using UnityEngine;
using TMPro;

// A reward earned by watching a number of ads (any rewarded ad counts, see AdMediationManagerMobile.AdFinished);
// the remaining ads can be skipped with diamonds, and the reward's effect applies once claimed
public class AdRewardListItem : BaseListItem
{
	public delegate void AdRewardUnlocked();
	/// <summary>
	/// Raised after a paid skip, once the next reward has been unlocked.
	/// </summary>
	public static event AdRewardUnlocked OnAdRewardUnlocked;
	
	public tk2dSlicedSprite bgSprite;
	
	public tk2dSprite iconSprite;
	
	public tk2dBaseSprite darkOverlaySprite;
	
	public GameObject claimedCheckmark;
	
	public tk2dUIItem claimButtonUiItem;
	
	public tk2dUIItem watchAdButtonUiItem;
	
	public tk2dUIItem skipButtonUiItem;
	
	public UpDownDisabledButton skipUpDownDisabledButton;
	
	public TextMeshPro skipCostLabel;
	
	public TextMeshPro descLabel;
	
	public TextMeshPro progressLabel;

	private DefAdReward mAdRewardDef;

	private DataAdReward mAdRewardData;
	
	/// <summary>
	/// Blocks repeat watch-ad clicks from the moment an ad is requested until
	/// FinishedWatchingVideoCB runs.
	/// </summary>
	private bool mDisableInput;

	
	private void OnEnable()
	{
		claimButtonUiItem.OnClick += HandleClaimButtonClicked;
		watchAdButtonUiItem.OnClick += HandleWatchAdButtonClicked;
		skipButtonUiItem.OnClick += HandleSkipButtonClicked;
	}
	
	
	private void OnDisable()
	{
		claimButtonUiItem.OnClick -= HandleClaimButtonClicked;
		watchAdButtonUiItem.OnClick -= HandleWatchAdButtonClicked;
		skipButtonUiItem.OnClick -= HandleSkipButtonClicked;
	}
	
	
	public void Initialize( DefAdReward adRewardDef )
	{
		mAdRewardDef = adRewardDef;
		
		mAdRewardData = adRewardDef.adRewardData;
		
		RefreshUi();
	}
	
	
	private void HandleClaimButtonClicked()
	{
		// Rejecting a reward that is already claimed or not yet claimable keeps a second tap from
		// applying the effect twice.
		if ( mAdRewardData.claimed || !mAdRewardData.availableToClaim )
		{
			return;
		}
		
		SoundEffect.Play( "purchase" );
		
		// The reward is marked claimed before its effect is applied, the row is refreshed, and
		// only then is the data saved.
		mAdRewardData.claimed = true;
		
		ApplyAdRewardEffect();
		
		Session.Log( "Claimed ad reward {0} (player stat {1}, amount {2})", mAdRewardDef.defId, mAdRewardDef.playerStatTypeDefId, mAdRewardDef.amount );
		
		RefreshUi();
		
		PlayerDataManager.Instance.SaveData();
	}
	
	
	private void HandleWatchAdButtonClicked()
	{
		// The click is ignored while an ad is already pending or a modal dialog is open.
		if ( mDisableInput || Singleton<ModalDialogManager>.Instance.dialogIsShowing )
		{
			return;
		}
		
		if ( !AdMediationManagerBase.manager.isAdAvailable )
		{
			DialogDataMessageOneButton data = new DialogDataMessageOneButton( L.Get( "NoAdAvailableDesc" ), UiTransitionType.Grow );
			Singleton<ModalDialogManager>.Instance.ShowDialog<DialogMessageOneButton>( "Ad reward no ad available", data );
			return;
		}
		
		mDisableInput = true;
		
		// With the no-ads pack, a fake ad finishes and reaches the same callback as a real video.
		if ( PlayerDataManager.Instance.noAdsPackPurchased )
		{
			AdMediationManagerBase.manager.NoAdsPackFakeAdFinished( FinishedWatchingVideoCB );
		}
		else
		{
			AdMediationManagerBase.manager.PlayIncentivizedVideo( FinishedWatchingVideoCB );
		}
	}
	
	
	// The ad manager counts the watched ad towards the first unlocked ad reward and tells the list
	private void FinishedWatchingVideoCB( bool giveReward )
	{
		// Input is re-enabled whether or not the ad paid out.
		mDisableInput = false;
		
		RefreshUi();
	}
	
	
	private void HandleSkipButtonClicked()
	{
		// A skip is only offered for a reward that is unlocked but still short of watched ads.
		if ( Singleton<ModalDialogManager>.Instance.dialogIsShowing || !mAdRewardData.unlocked || mAdRewardData.availableToClaim )
		{
			return;
		}
		
		SoundEffect.Play( "button_click" );
		
		// Answering no does nothing. Answering yes goes to SkipAdsYesClickedCB, which charges the
		// diamond cost.
		DialogDataYesNoCurrency data = new DialogDataYesNoCurrency( ItemDropType.DIAMOND,
		                                                            mAdRewardData.diamondSkipCost,
		                                                            L.Get( "AdRewardSkipConfirmation" ),
		                                                            delegate {},
		                                                            SkipAdsYesClickedCB,
		                                                            L.Get( "ButtonNo" ),
		                                                            L.Get( "ButtonYes" ),
		                                                            UiTransitionType.Grow );
		Singleton<ModalDialogManager>.Instance.ShowDialog<DialogYesNoCurrency>( "Confirming ad reward skip", data );
	}
	
	
	private void SkipAdsYesClickedCB()
	{
		int cost = mAdRewardData.diamondSkipCost;
		
		// Affordability is checked again at confirm time. If the player cannot pay, the method
		// returns with nothing spent.
		if ( !PlayerDataManager.Instance.CanAffordPurchaseWithDiamonds( cost ) )
		{
			return;
		}
		
		PlayerDataManager.Instance.SpendDiamonds( cost );
		
		if ( Constants.LOG_ANALYTICS )
		{
			Singleton<AnalyticsManager>.Instance.LogAdRewardPaidToSkip( mAdRewardDef, cost );
		}
		
		// The watch count is filled to the requirement, e.g. a row showing 3/5 then shows 5/5.
		mAdRewardData.numAdsWatched = mAdRewardDef.numAdsRequired;
		
		// Unlock the next ad reward, as watching the last ad would
		foreach ( DefAdReward def in Singleton<DefDataManager>.Instance.GetAdRewardDefs() )
		{
			DataAdReward data = def.adRewardData;
			// The first definition, in list order, that is neither unlocked nor claimable gets
			// unlocked. The break ensures only one is unlocked per skip.
			if ( !data.unlocked && !data.availableToClaim )
			{
				data.unlocked = true;
				break;
			}
		}
		
		Session.Log( "Skipped the remaining ads of ad reward {0} for {1} diamonds", mAdRewardDef.defId, cost );
		
		if ( OnAdRewardUnlocked != null )
		{
			OnAdRewardUnlocked();
		}
		
		PlayerDataManager.Instance.SaveData();
	}

	
	// Same stat handling as Player.ApplyAdRewards, through the player's modify methods so the HUD and lists hear of it
	private void ApplyAdRewardEffect()
	{
		Player player = ClickGame.Instance.player;
		
		// Percentage stats below are divided by 100, e.g. an amount of 25 becomes 0.25. The fossil
		// bonus, the cost reductions and the default case pass the amount unchanged.
		double effectAmount = mAdRewardDef.amount;
		
		switch ( (PlayerStatType)mAdRewardDef.playerStatTypeDefId )
		{
		case PlayerStatType.DamageMultiplierAdRewardsAllDiggers:
			player.ModifyDamageMultiplierAdRewardsAllDiggers( effectAmount / 100d );
			break;
		case PlayerStatType.DamageMultiplierAdRewardsClickDamage:
			player.ModifyDamageMultiplierAdRewardsClickDamage( effectAmount / 100d );
			break;
		case PlayerStatType.DamageMultiplierAdRewards:
			player.ModifyDamageMultiplierAdRewards( effectAmount / 100d );
			break;
		case PlayerStatType.MoneyMultiplierAdRewards:
			player.ModifyMoneyMultiplierAdRewards( effectAmount / 100d );
			break;
		// The away-money multiplier has no dedicated method, so it goes through ModifyStat with
		// the same division by 100.
		case PlayerStatType.AwayMoneyMultiplier:
			player.ModifyStat( mAdRewardDef.playerStatTypeDefId, effectAmount / 100d );
			break;
		case PlayerStatType.DamageBonusPercentPerFossilAdRewards:
			player.ModifyDamageBonusPercentPerFossilAdRewards( effectAmount );
			break;
		case PlayerStatType.HeroLevelUpCostReduction:
			player.ModifyHeroLevelUpCostReduction( effectAmount );
			break;
		case PlayerStatType.AllDiggersLevelUpCostReduction:
			player.ModifyAllDiggersLevelUpCostReduction( effectAmount );
			break;
		default:
			player.ModifyStat( mAdRewardDef.playerStatTypeDefId, effectAmount );
			break;
		}
	}
	
	
	public void DiamondsModified( int totalDiamonds )
	{
		// Only a row that is waiting for ads shows the skip button, so only then is its disabled
		// state updated.
		if ( mAdRewardData.unlocked && !mAdRewardData.availableToClaim )
		{
			// For example, 40 diamonds against a skip cost of 50 disables the button.
			skipUpDownDisabledButton.disabled = ( totalDiamonds < mAdRewardData.diamondSkipCost );
		}
	}
	
	
	public override float GetWidth()
	{
		// The width is the background sprite's width times the row's x scale, e.g. 400 × 0.5 =
		// 200.
		return ( bgSprite.dimensions.x * this.transform.localScale.x );
	}

	
	public override float GetHeight()
	{
		return ( bgSprite.dimensions.y * this.transform.localScale.y );
	}
	
	
	public override void RefreshUi()
	{
		descLabel.text = mAdRewardDef.description;
		
		// For example, "2/5" means two ads watched out of five required.
		progressLabel.text = string.Format( "{0}/{1}", mAdRewardData.numAdsWatched, mAdRewardDef.numAdsRequired );
		
		bool availableToClaim = mAdRewardData.availableToClaim;
		
		// A row waits for ads once it is unlocked and until it becomes claimable. Only then are
		// the watch and skip buttons shown.
		bool waitingForAds = ( mAdRewardData.unlocked && !availableToClaim );
		
		iconSprite.SetSprite( availableToClaim ? mAdRewardDef.iconNameAvailableToClaim : mAdRewardDef.iconNameLocked );
		
		// The dark overlay marks a reward that is neither unlocked nor claimable.
		darkOverlaySprite.gameObject.SetActive( !mAdRewardData.unlocked && !availableToClaim );
		
		claimedCheckmark.SetActive( mAdRewardData.claimed );
		
		// The claim button appears once the reward is claimable and disappears after claiming,
		// when the checkmark takes its place.
		claimButtonUiItem.gameObject.SetActive( availableToClaim && !mAdRewardData.claimed );
		
		watchAdButtonUiItem.gameObject.SetActive( waitingForAds );
		
		skipButtonUiItem.gameObject.SetActive( waitingForAds );
		
		if ( waitingForAds )
		{
			skipCostLabel.text = mAdRewardData.diamondSkipCost.ToString();
		}
		
		// The refresh ends by matching the skip button to the player's current diamonds.
		DiamondsModified( PlayerDataManager.Instance.curDiamonds );
	}
}
