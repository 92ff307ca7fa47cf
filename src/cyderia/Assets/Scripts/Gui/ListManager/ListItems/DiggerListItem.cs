/*
 * Shows one digger as a list row and lets the player buy levels for it. Initialize binds the row
 * to a digger definition and its data object, sets up the upgrade icons, then refreshes the
 * labels. RefreshUi and MoneyModified recompute the damage, level, button text and cost from the
 * player's money and the game's buy-quantity setting. A click on the upgrade button fixes the
 * level count and price first, then raises the level, unlocks any upgrades reached, raises the
 * static events, recalculates player DPS and only then spends the money. The level count and the
 * price follow the same buy-quantity rules, so CalculateNumLevelsWillBuy and diggerUpgradeCost
 * must be changed together.
 */
using System.Collections.Generic;

/// <summary>
/// A List item used to show managing and upgrading digger actors.
/// </summary>
public class DiggerListItem : BaseListItem
{
  /// <summary>
  /// Static, so any subscriber hears first purchases from every digger row; the argument is the
  /// defId of the digger that was bought.
  /// </summary>
  public delegate void DiggerFirstLevelPurchased(int diggerDefId);
  /// <summary>
  /// Called DiggerListItem to handle when the first level of a new digger is purchased.
  /// </summary>
  public static event DiggerFirstLevelPurchased OnDiggerFirstLevelPurchased = null;
  /// <summary>
  /// Static like the event above, so a subscriber hears unlocks from every digger row; it carries
  /// no arguments.
  /// </summary>
  public delegate void DiggerUpgradeUnlocked();
  /// <summary>
  /// Called DiggerListItem to handle when a new digger upgrade is unlocked.
  /// </summary>
  public static event DiggerUpgradeUnlocked OnDiggerUpgradeUnlocked = null;

  public tk2dUIItem uiItem;
  public tk2dSlicedSprite bgSprite;
  public tk2dSprite iconSprite;
  public tk2dUIItem upgradeButtonUiItem;
  public TMPro.TextMeshPro upgradeButtonLabel;
  public TMPro.TextMeshPro costLabel;
  public UpDownDisabledButton upgradeUpDownDisabledButton;
  public TMPro.TextMeshPro nameLabel;
  public TMPro.TextMeshPro damageLabel;
  public TMPro.TextMeshPro levelLabel;
  public List<DiggerUpgradeIcon> diggerUpgradeIcons;
  
  private DefDigger mDiggerDef = null;
  private DataDigger mDiggerData = null;
  /// <summary>
  /// Cached count of the digger's upgrade definitions; it bounds the icon loops in
  /// InitializeDiggerUpgradeIcons and RefreshUpgradeIconsUi.
  /// </summary>
  private int mNumUpgradeDefs = 0;
  /// <summary>
  /// Highest icon index already activated by RefreshUpgradeIconsUi; -1 means none, and it only
  /// grows, so each icon is switched on once.
  /// </summary>
  private int mMaxShownIconIndex = -1;

  /// <summary>
  /// Handlers are added here and removed in OnDisable, so a disabled row ignores clicks and
  /// re-enabling it does not attach a second handler.
  /// </summary>
  void OnEnable()
  {
    this.uiItem.OnClick += this.HandleItemClicked;
    this.upgradeButtonUiItem.OnClick += this.HandleUpgradeButtonClicked;
  }


  void OnDisable()
  {
    this.uiItem.OnClick -= this.HandleItemClicked;
    this.upgradeButtonUiItem.OnClick -= this.HandleUpgradeButtonClicked;
  }


  public void Initialize(DefDigger diggerDef)
  {
    this.mDiggerDef = diggerDef;
    this.mDiggerData = diggerDef.diggerData;
    this.mNumUpgradeDefs = this.mDiggerDef.diggerUpgradeDefs.Count;

    this.iconSprite.SetSprite(diggerDef.iconName);
    this.nameLabel.text = this.mDiggerDef.name;

    // Level 0 means the digger is not bought yet, so the damage and level labels stay hidden until
    // the first purchase turns them on.
    if(this.mDiggerData.level == 0)
    {
      this.damageLabel.gameObject.SetActive(false);
      this.levelLabel.gameObject.SetActive(false);
    }
    else
    {
      this.damageLabel.gameObject.SetActive(true);
      this.levelLabel.gameObject.SetActive(true);
    }

    this.InitializeDiggerUpgradeIcons();
    this.RefreshUi();
    this.MoneyModified(Singleton<PlayerDataManager>.Instance.curMoney);
  }


  /// <summary>
  /// Pairs icons with upgrade definitions by index. Icons past the definition count are hidden, and
  /// icons for locked upgrades are initialized but hidden, before RefreshUpgradeIconsUi reveals the
  /// ones due to show.
  /// </summary>
  private void InitializeDiggerUpgradeIcons()
  {
    for(int i = 0; i < this.diggerUpgradeIcons.Count; i++)
    {
      DiggerUpgradeIcon curDiggerUpgradeIcon = this.diggerUpgradeIcons[i];

      if(i < this.mNumUpgradeDefs)
      {
        curDiggerUpgradeIcon.gameObject.SetActive(true);
        curDiggerUpgradeIcon.Initialize(this.mDiggerDef.diggerUpgradeDefs[i]);

        if(!this.mDiggerDef.diggerUpgradeDefs[i].diggerUpgradeData.isUnlocked)
        {
          curDiggerUpgradeIcon.gameObject.SetActive(false);
        }
      }
      else
      {
        curDiggerUpgradeIcon.gameObject.SetActive(false);
      }
    }

    this.RefreshUpgradeIconsUi();
  }


  private void HandleItemClicked()
  {
    SoundEffect.Play("button_click");
    // The definition is looked up again by defId for the popup instead of reusing mDiggerDef.
    PopupDataDiggerDetails popupData = new PopupDataDiggerDetails(
      Singleton<DefDataManager>.Instance.GetDiggerDef(this.mDiggerDef.defId), UiTransitionType.None);
    Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupDiggerDetails>(popupData, true, 0.8f);
  }


  private void HandleUpgradeButtonClicked()
  {
    int num_levels_to_buy = this.CalculateNumLevelsWillBuy(
      Singleton<PlayerDataManager>.Instance.curMoney);
    int cur_level = this.mDiggerData.level;
    // Count and price are both read before the level changes, because diggerUpgradeCost prices
    // from the current level; reading the price after the next line would charge for the levels
    // above those just bought.
    double cost = this.diggerUpgradeCost;
    this.mDiggerData.level += num_levels_to_buy;
    Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.DIGGER_LEVELS_PURCHASED, num_levels_to_buy);

    // cur_level is the level before this purchase, so this block runs only for the purchase that
    // lifts the digger from 0, even when several levels are bought at once.
    if(cur_level == 0)
    {
      if(OnDiggerFirstLevelPurchased != null)
      {
        OnDiggerFirstLevelPurchased(this.mDiggerDef.defId);
      }

      //analytics
      if(Constants.LOG_ANALYTICS)
      {
        Singleton<AnalyticsManager>.Instance.LogDiggerPurchaseFunnel(this.mDiggerDef);
      }

      this.damageLabel.gameObject.SetActive(true);
      this.levelLabel.gameObject.SetActive(true);
    }

    // The tutorial anchor is moved half the background's width left and half its height down from
    // its position, then raised 12 units. The threshold is compared to the total digger levels
    // ever bought and must be strictly exceeded.
    if(Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.DIGGER_LEVELS_PURCHASED) >
       Constants.DIGGER_LEVELS_NEEDED_FOR_DIGGER_DETAILS_TUTORIAL)
    {
      Singleton<TutorialManager>.Instance.ShowTutorialOnlyTryOnce(TutorialType.CLICK_DIGGER_FOR_DETAILS,
        this.bgSprite.transform.GetPositionX() - (this.bgSprite.GetSpriteWidth() / 2f),
        this.bgSprite.transform.GetPositionY() - (this.bgSprite.GetSpriteHeight() / 2f) + 12f);
    }

    if(Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.DIGGER_LEVELS_PURCHASED) >
       Constants.DIGGER_OR_HERO_LEVELS_NEEDED_FOR_BUY_MULTIPLE_LEVELS_BUTTON_TUTORIAL)
    {
      Singleton<TutorialManager>.Instance.ShowTutorialOnlyTryOnce(TutorialType.BUY_MULTIPLE_LEVELS_BUTTON, 0f, 0f);
    }

    if(!this.mDiggerDef.allUpgradesUnlocked)
    {
      bool new_upgrade_unlocked = false;

      // When exactly one level is bought, only the upgrade tied to the new level is looked up and
      // unlocked.
      if(num_levels_to_buy == 1 && this.mDiggerDef.UpgradeUnlockedAtLevel(this.mDiggerData.level))
      {
        DefDiggerUpgrade next_upgrade_unlocked = this.mDiggerDef.DiggerUpgradeDefUnlockedAtLevel(this.mDiggerData.level);
        DataDiggerUpgrade next_upgrade_data = next_upgrade_unlocked.diggerUpgradeData;
        next_upgrade_data.isUnlocked = true;
        new_upgrade_unlocked = true;
      }
      else
      {
        // For multi-level buys, the loop walks the definitions in order and unlocks each locked
        // one whose unlockLevel is at or below the new level. It stops at the first locked one
        // above that level, so the definitions must be sorted by unlockLevel. Example: going from
        // level 8 to 30 with unlock levels 10, 25 and 50 unlocks the first two and stops at 50.
        for(int i = 0; i < this.mDiggerDef.diggerUpgradeDefs.Count; i++)
        {
          DefDiggerUpgrade cur_upgrade_def = this.mDiggerDef.diggerUpgradeDefs[i];
          DataDiggerUpgrade cur_upgrade_data = cur_upgrade_def.diggerUpgradeData;

          if(!cur_upgrade_data.isUnlocked)
          {
            if(cur_upgrade_def.unlockLevel <= this.mDiggerData.level)
            {
              cur_upgrade_data.isUnlocked = true;
              new_upgrade_unlocked = true;
            }
            else
            {
              break;
            }
          }
        }
      }

      if(new_upgrade_unlocked)
      {
        this.RefreshUpgradeIconsUi();

        // The flag is set only the first time any digger unlocks an upgrade.
        if(!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_PURCHASE_ALL_DIGGER_UPGRADES_LIST_ITEM))
        {
          Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.SHOW_PURCHASE_ALL_DIGGER_UPGRADES_LIST_ITEM);
        }

        if(OnDiggerUpgradeUnlocked != null)
        {
          OnDiggerUpgradeUnlocked();
        }
      }
    }

    // DPS is recalculated after the level and the unlocks change, so both are counted.
    Singleton<ClickGame>.Instance.player.RecalculateDps();

    // Money is taken only after every state change, using the price captured before the level
    // rose; RefreshUi then reads the lowered balance for the labels.
    Singleton<PlayerDataManager>.Instance.SpendMoney(cost);
    this.RefreshUi();
  }


  /// <summary>
  /// Disables the button when the price for the current buy quantity is more than totalMoney. It
  /// also rebuilds the button text with the DPS the purchase would add, scaled by this digger's
  /// multiplier and the player's digger multiplier, then rounded.
  /// </summary>
  public void MoneyModified(double totalMoney)
  {
    double upgrade_cost = this.diggerUpgradeCost;
    this.upgradeUpDownDisabledButton.disabled = totalMoney < upgrade_cost;

    Player player = Singleton<ClickGame>.Instance.player;
    int num_levels_to_buy = this.CalculateNumLevelsWillBuy(totalMoney);
    double dps_increase = Helpers.CalculateDpsIncrease(
      num_levels_to_buy, this.mDiggerData.level, this.mDiggerDef.baseDps, this.mDiggerDef.dpsMultiplier);
    dps_increase = System.Math.Round(dps_increase * player.DpsMultiplierForDigger(this.mDiggerDef.defId) * player.totalDiggerDamageMultiplier);

    if(num_levels_to_buy == 1)
    {
      if(this.mDiggerData.level == 0)
      {
        this.upgradeButtonLabel.text = L.Get("DiggerUpgradeButtonLabelUnlock").Replace("[damage]",
          dps_increase.SpecialFormat());
      }
      else
      {
        this.upgradeButtonLabel.text = L.Get("DiggerUpgradeButtonLabelOneLevel").Replace("[damage]",
          dps_increase.SpecialFormat());
      }
    }
    else
    {
      // Example: at level 10, buying 25 levels shows 35 as the level reached.
      int new_level = this.mDiggerData.level + num_levels_to_buy;
      this.upgradeButtonLabel.text = L.Get("DiggerUpgradeButtonLabelMultipleLevels").Replace(
        "[level]", new_level.ToString()).Replace("[damage]", dps_increase.SpecialFormat());
    }

    this.costLabel.text = upgrade_cost.SpecialFormat();
  }


  public override float GetWidth()
  {
    // Size is the sliced sprite's dimensions times this object's own local scale only, without any
    // parent scale.
    return this.bgSprite.dimensions.x * this.transform.localScale.x;
  }
  public override float GetHeight()
  {
    return this.bgSprite.dimensions.y * this.transform.localScale.y;
  }


  public int diggerDefId {
    get { return this.mDiggerDef.defId; }
  }


  /// <summary>
  /// Price of the next purchase under the current buy-quantity setting, multiplied by the player's
  /// digger cost reduction and rounded to a whole number.
  /// </summary>
  private double diggerUpgradeCost {
    get {
      int buy_quantity = Singleton<ClickGame>.Instance.buyQuantityAmount;
      double cost = 0;

      switch(buy_quantity)
      {
      case ClickGame.BUY_QUANTITY_MAX:
        int num_level_ups_can_buy = Helpers.CalculateNumLevelUpsCanBuy(
          Singleton<PlayerDataManager>.Instance.curMoney, this.mDiggerData.level,
          this.mDiggerDef.baseCost, this.mDiggerDef.costMultiplier);

        // When not even one level is affordable, the single next-level price is used, so the
        // button still shows a cost.
        if(num_level_ups_can_buy == 0)
        {
          cost = this.mDiggerData.upgradeCost;
        }
        else
        {
          cost = Helpers.CalculateTotalLevelUpCost(num_level_ups_can_buy,
            this.mDiggerData.level, this.mDiggerDef.baseCost, this.mDiggerDef.costMultiplier);
        }
        break;
      case ClickGame.BUY_QUANTITY_NORMAL:
        cost = this.mDiggerData.upgradeCost;
        break;
      default:
        // Any other setting is a fixed level count, priced as one block starting from the current
        // level.
        cost = Helpers.CalculateTotalLevelUpCost(buy_quantity,
          this.mDiggerData.level, this.mDiggerDef.baseCost, this.mDiggerDef.costMultiplier); 
        break;
      }

      return System.Math.Round(cost * Singleton<ClickGame>.Instance.player.allDiggersLevelUpCostReduction);
    }
  }


  /// <summary>
  /// MAX gives as many levels as the money buys, but never fewer than 1, so the label and the click
  /// always cover at least one level. Every other setting, BUY_QUANTITY_NORMAL included, returns
  /// the setting value itself.
  /// </summary>
  private int CalculateNumLevelsWillBuy(double playerTotalMoney)
  {
    int buy_quantity = Singleton<ClickGame>.Instance.buyQuantityAmount;
    int num_levels_to_buy = 0;

    switch(buy_quantity)
    {
    case ClickGame.BUY_QUANTITY_MAX:
      num_levels_to_buy = Helpers.CalculateNumLevelUpsCanBuy(
        playerTotalMoney, this.mDiggerData.level, this.mDiggerDef.baseCost, this.mDiggerDef.costMultiplier);

      if(num_levels_to_buy == 0)
      {
        num_levels_to_buy = 1;
      }
      break;
    default:
      num_levels_to_buy = buy_quantity;
      break;
    }

    return num_levels_to_buy;
  }


  /// <summary>
  /// The damage shown is the DPS without multipliers times this digger's multiplier and the
  /// player's digger multiplier, rounded; MoneyModified then updates the button and cost for the
  /// current money.
  /// </summary>
  public override void RefreshUi()
  {
    Player player = Singleton<ClickGame>.Instance.player;

    this.damageLabel.text = L.Get("DiggerDamage").Replace("[num]",
      System.Math.Round(this.mDiggerData.currentDpsNoMultipliers *
                        player.DpsMultiplierForDigger(this.mDiggerDef.defId) *
                        player.totalDiggerDamageMultiplier).SpecialFormat());
    this.levelLabel.text = L.Get("DiggerLevel").Replace("[num]", this.mDiggerData.level.ToString());
    this.MoneyModified(Singleton<PlayerDataManager>.Instance.curMoney);
  }


  /// <summary>
  /// Reveals icons up to and including index numUnlockedDiggerUpgrades, so one icon beyond the
  /// unlocked ones is visible; with 2 unlocked, indices 0, 1 and 2 show. diggerUpgradeIcons must
  /// hold at least mNumUpgradeDefs entries, or the indexing throws.
  /// </summary>
  public void RefreshUpgradeIconsUi()
  {
    int num_unlocked_upgrades = this.mDiggerDef.numUnlockedDiggerUpgrades;

    for(int i = 0; i < this.mNumUpgradeDefs; i++)
    {
      DiggerUpgradeIcon curDiggerUpgradeIcon = this.diggerUpgradeIcons[i];
      
      if(i <= num_unlocked_upgrades)
      {
        if(i > this.mMaxShownIconIndex)
        {
          curDiggerUpgradeIcon.gameObject.SetActive(true);
          this.mMaxShownIconIndex = i;
        }
        this.diggerUpgradeIcons[i].RefreshUi();
      }
    }
  }
}
