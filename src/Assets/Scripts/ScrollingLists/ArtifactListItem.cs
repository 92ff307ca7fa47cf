/*
 * One row of the artifact list. Initialize binds the row to an artifact definition and its
 * artifactData level state, and must run before any click or refresh. A level-up spends fossils
 * for the next level and gives the player only the difference in total effect between the two
 * levels. When an artifact is bought, ApplyArtifactEffectIfJustUnlocked gives the full level 1
 * effect. RefreshUi and FossilsModified keep the button's disabled state in step with the player's
 * fossils, and at max level a sold-out checkmark replaces the button.
 */
using UnityEngine;
using TMPro;

public class ArtifactListItem : BaseListItem
{
	public tk2dSlicedSprite bgSprite;
	
	public tk2dSprite iconSprite;
	
	public GameObject soldOutCheckmark;
	
	public tk2dUIItem levelUpButtonUiItem;
	
	public TextMeshPro levelUpButtonLabel;
	
	public UpDownDisabledButton levelUpUpDownDisabledButton;
	
	public TextMeshPro costLabel;
	
	public TextMeshPro nameLabel;
	
	public TextMeshPro effectLabel;
	
	public TextMeshPro levelLabel;

	private DefArtifact mArtifactDef;

	private DataArtifact mArtifactData;

	
	private void OnEnable()
	{
		levelUpButtonUiItem.OnClick += HandleLevelUpButtonClicked;
	}
	
	
	private void OnDisable()
	{
		levelUpButtonUiItem.OnClick -= HandleLevelUpButtonClicked;
	}
	
	
	public void Initialize( DefArtifact artifactDef )
	{
		mArtifactDef = artifactDef;
		
		mArtifactData = artifactDef.artifactData;
		
		iconSprite.SetSprite( artifactDef.iconName );

		nameLabel.text = mArtifactDef.name;
		
		RefreshUi();
	}
	
	
	private void HandleLevelUpButtonClicked()
	{
		if ( atMaxLevel )
		{
			return;
		}
		
		// The cost is read before the level changes, because levelUpCost depends on the current
		// level.
		double cost = levelUpCost;
		
		if ( !PlayerDataManager.Instance.CanAffordPurchaseWithFossils( cost ) )
		{
			SoundEffect.Play( "purchase_not_enough_money" );
			return;
		}
		
		SoundEffect.Play( "purchase" );
		
		// Only the gain is applied, e.g. a total effect of 10 at level 2 and 15 at level 3 adds 5.
		// It has to run before the level goes up.
		ApplyArtifactEffect( mArtifactDef.TotalEffectAtLevel( mArtifactData.level + 1 ) - mArtifactDef.TotalEffectAtLevel( mArtifactData.level ) );
		
		mArtifactData.level++;
		
		PlayerDataManager.Instance.SpendFossils( cost );
		
		RefreshUi();
		
		PlayerDataManager.Instance.SaveData();
	}
	
	
	// Called for every list item when an artifact is purchased: the purchased artifact's item applies its level 1 effect
	public void ApplyArtifactEffectIfJustUnlocked( DefArtifact artifactDef )
	{
		// Only the row for the purchased artifact acts, and only while that artifact is unlocked
		// at level 1.
		if ( artifactDef.defId != mArtifactDef.defId || !mArtifactData.unlocked || mArtifactData.level != 1 )
		{
			return;
		}
		
		ApplyArtifactEffect( mArtifactDef.TotalEffectAtLevel( 1 ) );
		
		RefreshUi();
	}

	
	// Same stat handling as Player.ApplyArtifacts, through the player's modify methods so the HUD and lists hear of it
	private void ApplyArtifactEffect( double effectAmount )
	{
		Player player = ClickGame.Instance.player;
		
		switch ( (PlayerStatType)mArtifactDef.playerStatTypeDefId )
		{
		// These three stats have no dedicated methods, so they go through ModifyStat with the
		// amount divided by 100.
		case PlayerStatType.AwayMoneyMultiplier:
		case PlayerStatType.CriticalChance:
		case PlayerStatType.CriticalDamageMultiplier:
			player.ModifyStat( mArtifactDef.playerStatTypeDefId, effectAmount / 100d );
			break;
		case PlayerStatType.ObsidianFossilsMultiplier:
			player.ModifyObsidianFossilsMultiplier( effectAmount / 100d );
			break;
		case PlayerStatType.MoneyMultiplierArtifacts:
			player.ModifyMoneyMultiplierArtifacts( effectAmount / 100d );
			break;
		case PlayerStatType.DamageMultiplierArtifactsClickDamage:
			player.ModifyDamageMultiplierArtifactsClickDamage( effectAmount / 100d );
			break;
		case PlayerStatType.DamageMultiplierArtifactsAllDiggers:
			player.ModifyDamageMultiplierArtifactsAllDiggers( effectAmount / 100d );
			break;
		case PlayerStatType.DamageMultiplierHeroSleepingAllDiggers:
			player.ModifyDamageMultiplierHeroSleepingAllDiggers( effectAmount / 100d );
			break;
		// The fossil bonus and the cost reductions take the amount unchanged, as does the default
		// case.
		case PlayerStatType.DamageBonusPercentPerFossilArtifacts:
			player.ModifyDamageBonusPercentPerFossilArtifacts( effectAmount );
			break;
		case PlayerStatType.HeroLevelUpCostReduction:
			player.ModifyHeroLevelUpCostReduction( effectAmount );
			break;
		case PlayerStatType.AllDiggersLevelUpCostReduction:
			player.ModifyAllDiggersLevelUpCostReduction( effectAmount );
			break;
		default:
			player.ModifyStat( mArtifactDef.playerStatTypeDefId, effectAmount );
			break;
		}
	}
	
	
	public void FossilsModified( double totalFossils )
	{
		if ( !atMaxLevel )
		{
			// For example, 900 fossils against a cost of 1,000 disables the button.
			levelUpUpDownDisabledButton.disabled = ( totalFossils < levelUpCost );
		}
	}
	
	
	private bool atMaxLevel
	{
		// An artifact without a max level never counts as maxed, whatever its data says.
		get { return ( mArtifactDef.hasMaxLevel && mArtifactData.atMaxLevel ); }
	}
	
	
	private double levelUpCost
	{
		// This is the cost of the next level, e.g. a level 3 artifact asks FossilCostForLevel(4).
		get { return mArtifactDef.FossilCostForLevel( mArtifactData.level + 1 ); }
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
		levelLabel.text = L.Get( "ArtifactLevel" ).Replace( "[level]", mArtifactData.level.ToString() );

		effectLabel.text = mArtifactDef.description;

		soldOutCheckmark.SetActive( atMaxLevel );
		
		levelUpButtonUiItem.gameObject.SetActive( !atMaxLevel );

		if ( !atMaxLevel )
		{
			string loc = mArtifactDef.showIncreaseAsPercent ? "ArtifactListItemButtonOneLevelPercent" : "ArtifactListItemButtonOneLevel";

			// The [effect] placeholder gets the per-level amount with up to two decimals, e.g. 2.5
			// shows as "2.5" and 3 shows as "3".
			levelUpButtonLabel.text = L.Get( loc ).Replace( "[effect]", mArtifactDef.amountPerLevel.ToString( "0.##" ) );

			costLabel.text = levelUpCost.SpecialFormat();
		}
		
		FossilsModified( PlayerDataManager.Instance.curFossils );
	}
}
