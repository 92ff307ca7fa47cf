/// <summary>
/// A List item used to show managing and upgrading Hero prospectors.
/// </summary>
public class HeroListItem : BaseListItem
{
  /// <summary>
  /// Static, so a subscriber hears level increases from every hero row; the argument is the level
  /// after the purchase.
  /// </summary>
  public delegate void HeroLevelIncreased(int heroLevel);
  /// <summary>
  /// Called HeroListItem to handle when the hero level increases.
  /// </summary>
  public static event HeroLevelIncreased OnHeroLevelIncreased = null;

  public tk2dSlicedSprite bgSprite;
  public tk2dSprite iconSprite;
  public tk2dUIItem upgradeButtonUiItem;
  public TMPro.TextMeshPro upgradeButtonLabel;
  public TMPro.TextMeshPro costLabel;
  public UpDownDisabledButton upgradeUpDownDisabledButton;
  public TMPro.TextMeshPro nameLabel;
  public TMPro.TextMeshPro damageLabel;
  public TMPro.TextMeshPro levelLabel;

  private DefHero mHeroDef = null;
  private DataHero mHeroData = null;

  /// <summary>
  /// Subscribed here and removed in OnDisable, so a disabled row ignores clicks and re-enabling it
  /// adds no second handler.
  /// </summary>
  void OnEnable()
  {
    this.upgradeButtonUiItem.OnClick += this.HandleUpgradeButtonClicked;
  }


  void OnDisable()
  {
    this.upgradeButtonUiItem.OnClick -= this.HandleUpgradeButtonClicked;
  }


  /// <summary>
  /// Binds the row to a hero definition and its data object; the label refresh that follows depends
  /// on both.
  /// </summary>
  public void Initialize(DefHero heroDef)
  {
    this.mHeroDef = heroDef;
    this.mHeroData = heroDef.heroData;

    this.iconSprite.SetSprite(heroDef.iconName);
    this.nameLabel.text = this.mHeroDef.name;

    this.RefreshUi();
    this.MoneyModified(Singleton<PlayerDataManager>.Instance.curMoney);
  }


  private void HandleUpgradeButtonClicked()
  {
    int num_levels_to_buy = this.CalculateNumLevelsWillBuy(
      Singleton<PlayerDataManager>.Instance.curMoney);
    // Count and price are taken before the level rises, because heroUpgradeCost prices from the
    // current level.
    double cost = this.heroUpgradeCost;
    this.mHeroData.level += num_levels_to_buy;
    Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.PROSPECTOR_LEVELS_PURCHASED, num_levels_to_buy);

    // Skill list items are switched on once this hero's level passes the threshold, and the flag
    // is set only once.
    if(this.mHeroData.level > Constants.HERO_LEVEL_NEEDED_FOR_UNLOCK_SKILLS_TUTORIAL && !Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_HERO_SKILL_LIST_ITEMS))
    {
      Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.SHOW_HERO_SKILL_LIST_ITEMS);
    }

    // Unlike the digger row, this threshold is tested against this hero's own level, not a total
    // of purchases.
    if(this.mHeroData.level > Constants.DIGGER_OR_HERO_LEVELS_NEEDED_FOR_BUY_MULTIPLE_LEVELS_BUTTON_TUTORIAL)
    {
      Singleton<TutorialManager>.Instance.ShowTutorialOnlyTryOnce(TutorialType.BUY_MULTIPLE_LEVELS_BUTTON, 0f, 0f);
    }

    if(OnHeroLevelIncreased != null)
    {
      OnHeroLevelIncreased(this.mHeroData.level);
    }

    // Runs after any purchase while the skill flag is set and the tutorial is unviewed, not only
    // on the purchase that set the flag.
    if(Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_HERO_SKILL_LIST_ITEMS) && !Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed(TutorialType.UNLOCK_SKILLS))
    {
      Singleton<TutorialManager>.Instance.ShowTutorialOnlyTryOnce(TutorialType.UNLOCK_SKILLS,
        this.bgSprite.transform.GetPositionX() + 112f,
        this.bgSprite.transform.GetPositionY() - this.bgSprite.GetSpriteHeight() - 45f);
    }

    // Only a purchase landing exactly on level 2, while the prestige count is under 0.1, reports a
    // score of 0 to the prestige-count leaderboard.
    if(this.mHeroData.level == 2
      && Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.NUM_TIMES_PRESTIGED) < 0.1)
    {
      GameCenterManagerBase.manager.ReportScoreForCategory(0,
        GameCenterLeaderboardType.GetLeaderboardTypeName(GameCenterLeaderboardType.NUM_TIMES_PRESTIGED));
    }

    // Click damage is set from the definition at the new level; money is spent afterwards with the
    // price captured earlier.
    Singleton<ClickGame>.Instance.player.SetClickDamage(
      this.mHeroDef.totalClickDamageAtLevel(this.mHeroData.level, true));
    Singleton<PlayerDataManager>.Instance.SpendMoney(cost);
    this.RefreshUi();
  }


  /// <summary>
  /// Disables the button when money is below the price. It shows the click damage the purchase
  /// adds, times the player's hero damage multiplier and rounded; unlike diggers, level 0 has no
  /// separate wording.
  /// </summary>
  public void MoneyModified(double totalMoney)
  {
    double upgrade_cost = this.heroUpgradeCost;
    this.upgradeUpDownDisabledButton.disabled = totalMoney < upgrade_cost;

    int num_levels_to_buy = this.CalculateNumLevelsWillBuy(totalMoney);
    double damage_increase = Helpers.CalculateDamageIncrease(
      num_levels_to_buy, this.mHeroData.level, this.mHeroDef.damagePerLevel, this.mHeroDef.damageMultiplier);
    damage_increase = System.Math.Round(damage_increase * Singleton<ClickGame>.Instance.player.totalHeroDamageMultiplier);

    if(num_levels_to_buy == 1)
    {
      this.upgradeButtonLabel.text = L.Get("HeroUpgradeButtonLabelOneLevel").Replace("[damage]",
        damage_increase.SpecialFormat());
    }
    else
    {
      int new_level = this.mHeroData.level + num_levels_to_buy;
      this.upgradeButtonLabel.text = L.Get("HeroUpgradeButtonLabelMultipleLevels").Replace(
        "[level]", new_level.ToString()).Replace("[damage]", damage_increase.SpecialFormat());
    }

    this.costLabel.text = upgrade_cost.SpecialFormat();
  }


  public override float GetWidth()
  {
    // Uses only this object's local scale, the same as the digger row.
    return this.bgSprite.dimensions.x * this.transform.localScale.x;
  }
  public override float GetHeight()
  {
    return this.bgSprite.dimensions.y * this.transform.localScale.y;
  }


  /// <summary>
  /// Same pricing rules as the digger row, scaled by heroLevelUpCostReduction; under MAX with
  /// nothing affordable, the single next-level price is used.
  /// </summary>
  private double heroUpgradeCost {
    get {
      int buy_quantity = Singleton<ClickGame>.Instance.buyQuantityAmount;
      double cost = 0;

      switch(buy_quantity)
      {
      case ClickGame.BUY_QUANTITY_MAX:
        int num_level_ups_can_buy = Helpers.CalculateNumLevelUpsCanBuy(
          Singleton<PlayerDataManager>.Instance.curMoney, this.mHeroData.level, 
          this.mHeroDef.baseCost, this.mHeroDef.costMultiplier);
        
        if(num_level_ups_can_buy == 0)
        {
          cost = this.mHeroData.upgradeCost;
        }
        else
        {
          cost = Helpers.CalculateTotalLevelUpCost(num_level_ups_can_buy,
            this.mHeroData.level, this.mHeroDef.baseCost, this.mHeroDef.costMultiplier);
        }
        break;
      case ClickGame.BUY_QUANTITY_NORMAL:
        cost = this.mHeroData.upgradeCost;
        break;
      default:
        cost = Helpers.CalculateTotalLevelUpCost(buy_quantity,
          this.mHeroData.level, this.mHeroDef.baseCost, this.mHeroDef.costMultiplier); 
        break;
      }

      return System.Math.Round(cost * Singleton<ClickGame>.Instance.player.heroLevelUpCostReduction);
    }
  }


  /// <summary>
  /// MAX gives the affordable level count, but at least 1; any other setting is returned as the
  /// count itself.
  /// </summary>
  private int CalculateNumLevelsWillBuy(double playerTotalMoney)
  {
    int buy_quantity = Singleton<ClickGame>.Instance.buyQuantityAmount;
    int num_levels_to_buy = 0;

    switch(buy_quantity)
    {
    case ClickGame.BUY_QUANTITY_MAX:
      num_levels_to_buy = Helpers.CalculateNumLevelUpsCanBuy(
        playerTotalMoney, this.mHeroData.level, this.mHeroDef.baseCost, this.mHeroDef.costMultiplier);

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
  /// The click damage shown is the current damage times the player's hero multiplier, rounded; the
  /// button and cost then follow from the current money.
  /// </summary>
  public override void RefreshUi()
  {
    this.damageLabel.text = L.Get("HeroDamage").Replace("[num]",
      System.Math.Round(this.mHeroData.currentClickDamage *
                        Singleton<ClickGame>.Instance.player.totalHeroDamageMultiplier).SpecialFormat());
    this.levelLabel.text = L.Get("HeroLevel").Replace("[num]", this.mHeroData.level.ToString());
    this.MoneyModified(Singleton<PlayerDataManager>.Instance.curMoney);
  }
}
