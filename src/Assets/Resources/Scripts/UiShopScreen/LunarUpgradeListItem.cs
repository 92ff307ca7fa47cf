/*
 * Displays one lunar upgrade row whose level-up button is paid for in moonstones. Initialize binds
 * the definition and its data, shows the level label and the sold-out state, refreshes the text,
 * then enables or disables the button based on current moonstones. A click plays a sound, reads
 * the cost for the current level, applies that level's reward to the player's stats, increments
 * the level, spends the moonstones, hides the button at max level and refreshes. RefreshUi
 * rebuilds the level, effect and cost text and re-checks affordability through MoonstonesModified.
 */
using UnityEngine;
using TMPro;

public class LunarUpgradeListItem : BaseListItem
{
	public tk2dSlicedSprite bgSprite;
	
	public tk2dSprite iconSprite;
	
	public GameObject soldOutCheckmark;
	
	public tk2dUIItem levelUpButtonUiItem;
	
	public TextMeshPro levelUpButtonLabel;
	
	public TextMeshPro costLabel;
	
	public UpDownDisabledButton levelUpUpDownDisabledButton;
	
	public TextMeshPro nameLabel;
	
	public TextMeshPro effectLabel;
	
	public TextMeshPro levelLabel;

	private DefLunarUpgrade mLunarUpgradeDef;

	private DataLunarUpgrade mLunarUpgradeData;

	
	private void OnEnable()
	{
		levelUpButtonUiItem.OnClick += HandleLevelUpButtonClicked;
	}
	
	
	private void OnDisable()
	{
		levelUpButtonUiItem.OnClick -= HandleLevelUpButtonClicked;
	}
	
	
	public void Initialize( DefLunarUpgrade lunarUpgradeDef )
	{
		mLunarUpgradeDef = lunarUpgradeDef;
		
		mLunarUpgradeData = lunarUpgradeDef.lunarUpgradeData;
		
		iconSprite.SetSprite( lunarUpgradeDef.iconName );
		
		levelLabel.gameObject.SetActive( true );

		nameLabel.text = mLunarUpgradeDef.name;
		
		if ( mLunarUpgradeData.atMaxLevel )
		{
			soldOutCheckmark.SetActive( true );
			
			levelUpButtonUiItem.gameObject.SetActive( false );
		}
		else
		{
			soldOutCheckmark.SetActive( false );
			
			levelUpButtonUiItem.gameObject.SetActive( true );
		}
		
		RefreshUi();

		MoonstonesModified( PlayerDataManager.Instance.curMoonstones );
	}
	
	
	private void HandleLevelUpButtonClicked()
	{
		SoundEffect.Play( "purchase" );

		// Cost and reward are both keyed by the level before the increment; reading the cost after
		// level++ would charge the next level's price.
		int cost = mLunarUpgradeDef.GetMoonstoneCost( mLunarUpgradeData.level );
		
		// Runs before level++ so GetRewardValue uses the level being bought.
		ApplyLunarUpgradeEffect();
		
		mLunarUpgradeData.level++;
		
		PlayerDataManager.Instance.SpendMoonstones( cost );
		
		if ( mLunarUpgradeData.atMaxLevel )
		{
			soldOutCheckmark.SetActive( true );
			
			levelUpButtonUiItem.gameObject.SetActive( false );
		}
		
		RefreshUi();
	}

	
	private void ApplyLunarUpgradeEffect()
	{
		double rewardValue = mLunarUpgradeDef.GetRewardValue( mLunarUpgradeData.level );

		// The definition's stat id is cast to PlayerStatType to choose which player modifier gets
		// the reward.
		switch ( (PlayerStatType)mLunarUpgradeDef.playerStatTypeDefId )
		{
		case PlayerStatType.ObsidianLayerHpReduction:
			// This stat goes through the generic ModifyStat with the raw stat id and the unscaled
			// reward.
			ClickGame.Instance.player.ModifyStat( mLunarUpgradeDef.playerStatTypeDefId, rewardValue );
			break;
		case PlayerStatType.HeroLevelUpCostReduction:
			ClickGame.Instance.player.ModifyHeroLevelUpCostReduction( rewardValue );
			break;
		case PlayerStatType.AllDiggersLevelUpCostReduction:
			ClickGame.Instance.player.ModifyAllDiggersLevelUpCostReduction( rewardValue );
			break;
		case PlayerStatType.DamageBonusPercentPerFossilLunarUpgrades:
			ClickGame.Instance.player.ModifyDamageBonusPercentPerFossilLunarUpgrades( rewardValue );
			break;
		case PlayerStatType.DamageMultiplierLunarUpgrades:
			// Multiplier stats divide the reward by 100, so a reward of 25 reaches the player as
			// 0.25.
			rewardValue /= 100d;
			ClickGame.Instance.player.ModifyDamageMultiplierLunarUpgrades( rewardValue );
			break;
		case PlayerStatType.MoneyMultiplierLunarUpgrades:
			rewardValue /= 100d;
			ClickGame.Instance.player.ModifyMoneyMultiplierLunarUpgrades( rewardValue );
			break;
		case PlayerStatType.ObsidianFossilsMultiplier:
			rewardValue /= 100d;
			ClickGame.Instance.player.ModifyObsidianFossilsMultiplier( rewardValue );
			break;
		case PlayerStatType.DamageMultiplierHeroSleepingAllDiggers:
			rewardValue /= 100d;
			ClickGame.Instance.player.ModifyDamageMultiplierHeroSleepingAllDiggers( rewardValue );
			break;
		default:
			// Unhandled stat types only log an error; the caller still raises the level and spends
			// the moonstones.
			Debug.LogError( "LunarUpgradeListItem.ApplyLunarUpgradeEffect no case to handle player stat type {0} for lunar upgrade {1}, IMPORTANT: also make sure to add handling in Player.ApplyLunarUpgrades!!!", mLunarUpgradeDef.playerStatTypeDefId, mLunarUpgradeDef.defId );
			break;
		}
	}
	
	
	public void MoonstonesModified( int totalMoonstones )
	{
		// At max level, the disabled state is left as it is.
		if ( mLunarUpgradeData.level < mLunarUpgradeDef.maxLevel )
		{
			// For example, 40 moonstones against a cost of 50 disables the button.
			levelUpUpDownDisabledButton.disabled = ( totalMoonstones < mLunarUpgradeDef.GetMoonstoneCost( mLunarUpgradeData.level ) );
		}
	}
	
	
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
		levelLabel.text = L.Get( "LunarUpgradeLevel" ).Replace( "[level]", mLunarUpgradeData.level.ToString() ).Replace( "[max]", mLunarUpgradeDef.maxLevel.ToString() );

		effectLabel.text = mLunarUpgradeDef.description;

		// At max level, the button and cost labels keep their last text, because Initialize and
		// the click handler hide the button.
		if ( !mLunarUpgradeData.atMaxLevel )
		{
			string loc = string.Empty;
			
			// The flag only picks which localized template wraps the reward; the number itself is
			// not converted.
			if ( mLunarUpgradeDef.showIncreaseAsPercent )
			{
				loc = "LunarUpgradeListItemButtonOneLevelPercent";
			}
			else
			{
				loc = "LunarUpgradeListItemButtonOneLevel";
			}

			levelUpButtonLabel.text = L.Get( loc ).Replace( "[effect]", mLunarUpgradeDef.GetRewardValue( mLunarUpgradeData.level ).ToString() );

			costLabel.text = mLunarUpgradeDef.GetMoonstoneCost( mLunarUpgradeData.level ).ToString();
		}
		
		MoonstonesModified( PlayerDataManager.Instance.curMoonstones );
	}
}
