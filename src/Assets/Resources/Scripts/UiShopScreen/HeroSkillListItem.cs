/*
 * Displays one hero skill row with icon, name, effect, level and an upgrade button whose state
 * follows the skill's data. Initialize binds the definition and its data, sets the overlay, level
 * label and sold-out visibility, then refreshes the text and the button's enabled state. A click
 * buys the skill on first use and raises its level on later uses, spends the cost, and raises one
 * of two static events with the skill's def id. MoneyModified disables the button based on unlock
 * state, level cap and money, and RefreshUi ends by calling it so every refresh re-checks
 * affordability.
 */
using UnityEngine;
using TMPro;

public class HeroSkillListItem : BaseListItem
{
	public delegate void HeroSkillUnlockPurchased( int heroSkillDefId );
	
	public delegate void HeroSkillUpgraded( int heroSkillDefId );
	
	/// <summary>
	/// Raised after a level is bought on an already purchased skill, once the money is spent and
	/// the UI refreshed.
	/// </summary>
	public static event HeroSkillUpgraded OnHeroSkillUpgraded;
	
	/// <summary>
	/// Raised after a skill's first purchase, once the money is spent and the UI refreshed.
	/// </summary>
	public static event HeroSkillUnlockPurchased OnHeroSkillUnlockPurchased;
	
	public tk2dSlicedSprite bgSprite;
	
	public tk2dSprite iconSprite;
	
	public GameObject soldOutCheckmark;

	public tk2dBaseSprite darkOverlaySprite;
	
	public tk2dUIItem upgradeButtonUiItem;
	
	public TextMeshPro upgradeButtonLabel;
	
	public TextMeshPro upgradeButtonLockedLabel;
	
	public TextMeshPro costLabel;
	
	public GameObject upgradeButtonCostComponents;
	
	public UpDownDisabledButton upgradeUpDownDisabledButton;
	
	public TextMeshPro nameLabel;
	
	public TextMeshPro effectLabel;
	
	public TextMeshPro levelLabel;

	private DefHeroSkill mHeroSkillDef;

	private DataHeroSkill mHeroSkillData;

	/// <summary>
	/// True while the dark overlay is shown for a locked skill; it lets RefreshUi hide the overlay
	/// exactly once, when the skill becomes unlocked.
	/// </summary>
	private bool mShowingDarkOverlaySprite;
	
	private void OnEnable()
	{
		upgradeButtonUiItem.OnClick += HandleUpgradeButtonClicked;
	}
	
	
	private void OnDisable()
	{
		upgradeButtonUiItem.OnClick -= HandleUpgradeButtonClicked;
	}
	
	
	public void Initialize( DefHeroSkill heroSkillDef )
	{
		mHeroSkillDef = heroSkillDef;
		
		mHeroSkillData = heroSkillDef.heroSkillData;

		iconSprite.SetSprite( heroSkillDef.iconName );

		// Locked skills get the dark overlay and no level label; unlocked skills show the level
		// label only once purchased.
		if ( mHeroSkillData.isUnlocked )
		{
			darkOverlaySprite.gameObject.SetActive( false );

			if ( mHeroSkillData.isPurchased )
			{
				levelLabel.gameObject.SetActive( true );
			}
			else
			{
				levelLabel.gameObject.SetActive( false );
			}
		}
		else
		{
			darkOverlaySprite.gameObject.SetActive( true );
			
			mShowingDarkOverlaySprite = true;

			levelLabel.gameObject.SetActive( false );
		}

		nameLabel.text = mHeroSkillDef.name;

		if ( mHeroSkillData.soldOut )
		{
			soldOutCheckmark.SetActive( true );
			
			upgradeButtonUiItem.gameObject.SetActive( false );
		}
		else
		{
			soldOutCheckmark.SetActive( false );
			
			upgradeButtonUiItem.gameObject.SetActive( true );
		}
		
		RefreshUi();

		MoneyModified( PlayerDataManager.Instance.curMoney ); // must refresh up/down button based on money
	}
	
	
	private void HandleUpgradeButtonClicked()
	{
		// The cost is read before the level or purchase state changes, so the player pays the
		// price of the current step, not the next one.
		double cost = mHeroSkillData.upgradeCost;

		bool unlock = false;

		// The first click on an unpurchased skill buys it without changing its level; each later
		// click raises the level by one.
		if ( mHeroSkillData.isPurchased )
		{
			mHeroSkillData.level++;
		}
		else
		{
			mHeroSkillData.isPurchased = true;

			unlock = true;
			
			// Set the first time any skill is bought; the check keeps it from being set again.
			if ( !PlayerDataManager.Instance.FlagIsSet( FlagType.SHOW_HERO_SKILLS_PANEL_IN_LIST ) )
			{
				PlayerDataManager.Instance.SetFlag( FlagType.SHOW_HERO_SKILLS_PANEL_IN_LIST );
			}
		}

		PlayerDataManager.Instance.SpendMoney( cost );

		// The button is only hidden here, never shown again, once the skill is sold out.
		if ( mHeroSkillData.soldOut )
		{
			soldOutCheckmark.SetActive( true );
			
			upgradeButtonUiItem.gameObject.SetActive( false );
		}
		
		RefreshUi();

		if ( unlock )
		{
			if ( OnHeroSkillUnlockPurchased != null )
			{
				OnHeroSkillUnlockPurchased.Invoke( mHeroSkillDef.defId );
			}
		}
		else
		{
			if ( OnHeroSkillUpgraded != null )
			{
				OnHeroSkillUpgraded.Invoke( mHeroSkillDef.defId );
			}
		}
	}
	
	
	public void MoneyModified( double totalMoney )
	{
		// A locked skill's button stays disabled whatever the money total.
		if ( !mHeroSkillData.isUnlocked )
		{
			upgradeUpDownDisabledButton.disabled = true;

			return;
		}

		if ( mHeroSkillData.level < mHeroSkillDef.maxLevel )
		{
			// With 90 money and an upgrade cost of 100, the button is disabled; at 100 or more, it
			// is enabled.
			upgradeUpDownDisabledButton.disabled = totalMoney < mHeroSkillData.upgradeCost;
		}
		else
		{
			upgradeUpDownDisabledButton.disabled = true;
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
		effectLabel.text = mHeroSkillDef.description;
		
		levelLabel.text = L.Get( "HeroLevel" ).Replace( "[num]", mHeroSkillData.level.ToString() );
		
		// Sold-out skills skip the button text, since Initialize or the click handler has already
		// hidden their button.
		if ( !mHeroSkillData.soldOut )
		{
			if ( mHeroSkillData.isUnlocked )
			{
				upgradeButtonCostComponents.gameObject.SetActive( true );
				
				upgradeButtonLockedLabel.gameObject.SetActive( false );

				upgradeButtonLabel.gameObject.SetActive( true );

				if ( mHeroSkillData.isPurchased )
				{
					// The localization key is chosen per skill def id, and [value] becomes the
					// definition's per-level effect increase.
					upgradeButtonLabel.text = L.Get( "HeroSkillUpgradeButton_" + mHeroSkillDef.defId ).Replace( "[value]", mHeroSkillDef.effectIncreasePerLevel.ToString() );

					costLabel.text = mHeroSkillData.upgradeCost.SpecialFormat();
					
					// Shows the level label again, which Initialize hides for unpurchased skills,
					// while the level equals the definition's start level.
					if ( mHeroSkillData.level == mHeroSkillDef.startLevel )
					{
						levelLabel.gameObject.SetActive( true );
					}
				}
				else
				{
					upgradeButtonLabel.text = L.Get( "HeroSkillUpgradeButtonNotPurchased" );

					costLabel.text = mHeroSkillData.upgradeCost.SpecialFormat();
				}
			}
			else
			{
				upgradeButtonLockedLabel.gameObject.SetActive( true );
				
				upgradeButtonLabel.gameObject.SetActive( false );

				// [level] becomes the hero level at which the skill unlocks.
				upgradeButtonLockedLabel.text = L.Get( "HeroSkillUpgradeButtonLocked" ).Replace( "[level]", mHeroSkillDef.heroLevelUnlockedAt.ToString() );

				upgradeButtonCostComponents.gameObject.SetActive( false );
			}
		}

		// un-hide the dark overlay once unlocked (so this code only runs once)
		if ( mShowingDarkOverlaySprite && mHeroSkillData.isUnlocked )
		{
			darkOverlaySprite.gameObject.SetActive( false );

			mShowingDarkOverlaySprite = false;
		}
		
		MoneyModified( PlayerDataManager.Instance.curMoney );
	}
}
