/// <summary>
/// List item that represents a free diamonds action.
/// </summary>
public class FreeDiamondsListItem : BaseListItem
{
  /// <summary>
  /// Number of diamond drops given per reward, also put into each description in place of "[num]".
  /// </summary>
  public const int NUM_FREE_DIAMONDS = 10;

  public tk2dSlicedSprite bgSprite;
  public tk2dUIItem actionButtonUiItem;
  public TMPro.TextMeshPro descLabel;
  public tk2dSprite iconSprite;

  /// <summary>
  /// Guards every payout path so the reward is given at most once per item instance; nothing shown
  /// resets it.
  /// </summary>
  private bool mRewardGiven = false;
  /// <summary>
  /// Set when the action button is tapped; resume and offerwall-close rewards apply only after a
  /// tap.
  /// </summary>
  private bool mButtonClicked = false;
  private FreeDiamondsListItemType mFreeDiamondsListItemType;

  /// <summary>
  /// The two static events are removed again in OnDisable so they stop calling into this item once
  /// it is disabled.
  /// </summary>
  void OnEnable()
  {
    this.actionButtonUiItem.OnClick += this.HandleActionButtonClicked;
    PlayerDataManager.OnApplicationResumed += HandleApplicationResumed;
    TapjoyManager.OnOfferwallClosed += HandleOfferwallClosed;
  }


  void OnDisable()
  {
    this.actionButtonUiItem.OnClick -= this.HandleActionButtonClicked;
    PlayerDataManager.OnApplicationResumed -= HandleApplicationResumed;
    TapjoyManager.OnOfferwallClosed -= HandleOfferwallClosed;
  }


  /// <summary>
  /// Gives the reward when the app resumes after the player tapped the action, treating the return
  /// from the opened page or offerwall as completion; the elapsed time and date arguments are not
  /// used.
  /// </summary>
  private void HandleApplicationResumed(float elapsedTimeS, System.DateTime curDateTime)
  {
    if(this.mButtonClicked && !this.mRewardGiven)
    {
      SoundEffect.Play("diamond_reward");
      Singleton<ClickGame>.Instance.CreateItemDrops(ItemDropType.DIAMOND, NUM_FREE_DIAMONDS);

      // The offerwall type is also handled here, so whichever of resume and offerwall close fires
      // first pays out, and the other then finds mRewardGiven set.
      switch(this.mFreeDiamondsListItemType)
      {
      case FreeDiamondsListItemType.TWITTER:
        Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.FOLLOWED_ON_TWITTER);
        break;
      case FreeDiamondsListItemType.FACEBOOK:
        Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.LIKED_ON_FACEBOOK);
        break;
      case FreeDiamondsListItemType.MORE_GAMES:
        Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.MORE_GAMES_CLICKED);
        break;
      case FreeDiamondsListItemType.TAPJOY_OFFERWALL:
        Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.TAPJOY_FREE_DIAMONDS_GIVEN);
        break;
      }

      this.mRewardGiven = true;

      // Dismisses any showing popup once the reward is given.
      if(Singleton<PopupManager>.Instance.isPopupShowing)
      {
        Singleton<PopupManager>.Instance.DismissPopup();
      }
    }
  }


  private void HandleOfferwallClosed()
  {
    // Only the offerwall item reacts, and only after its button was tapped.
    if(this.mFreeDiamondsListItemType == FreeDiamondsListItemType.TAPJOY_OFFERWALL && this.mButtonClicked)
    {
      GiveTapjoyRewards();
    }
  }


  /// <summary>
  /// Same payout as the resume handler but always sets the offerwall flag; the mRewardGiven check
  /// stops a second payout when several callbacks arrive.
  /// </summary>
  private void GiveTapjoyRewards()
  {
    if(!this.mRewardGiven)
    {
      SoundEffect.Play("diamond_reward");
      Singleton<ClickGame>.Instance.CreateItemDrops(ItemDropType.DIAMOND, NUM_FREE_DIAMONDS);
      Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.TAPJOY_FREE_DIAMONDS_GIVEN);

      this.mRewardGiven = true;

      if(Singleton<PopupManager>.Instance.isPopupShowing)
      {
        Singleton<PopupManager>.Instance.DismissPopup();
      }
    }
  }


  /// <summary>
  /// Stores the type, which later decides the click action and the flag to set, and chooses the
  /// description key and icon; a type not listed leaves both unchanged.
  /// </summary>
  public void Initialize(FreeDiamondsListItemType freeDiamondsListItemType)
  {
    this.mFreeDiamondsListItemType = freeDiamondsListItemType;

    switch(freeDiamondsListItemType)
    {
    case FreeDiamondsListItemType.TWITTER:
      this.descLabel.text = L.Get("FreeDiamondsTwitterDesc").Replace("[num]", NUM_FREE_DIAMONDS.ToString());
      this.iconSprite.SetSprite("diamond_store_twitter_icon");
      break;
    case FreeDiamondsListItemType.FACEBOOK:
      this.descLabel.text = L.Get("FreeDiamondsFacebookDesc").Replace("[num]", NUM_FREE_DIAMONDS.ToString());
      this.iconSprite.SetSprite("diamond_store_facebook_icon");
      break;
    case FreeDiamondsListItemType.MORE_GAMES:
      this.descLabel.text = L.Get("FreeDiamondsMoreGamesDesc").Replace("[num]", NUM_FREE_DIAMONDS.ToString());
      this.iconSprite.SetSprite("diamond_store_more_games_icon");
      break;
    case FreeDiamondsListItemType.TAPJOY_OFFERWALL:
      this.descLabel.text = L.Get("FreeDiamondsTapjoyOfferwallDesc").Replace("[num]", NUM_FREE_DIAMONDS.ToString());
      this.iconSprite.SetSprite("diamond_store_tapjoy_icon");
      break;
    }

    this.RefreshUi();
  }


  void HandleActionButtonClicked()
  {
    // Set before the action starts so the callbacks that may follow already see the tap.
    this.mButtonClicked = true;

    switch(this.mFreeDiamondsListItemType)
    {
    case FreeDiamondsListItemType.TWITTER:
      Constants.OpenUrlTwitter();
      break;
    case FreeDiamondsListItemType.FACEBOOK:
      Constants.OpenUrlFacebook();
      break;
    case FreeDiamondsListItemType.MORE_GAMES:
      Constants.OpenUrlMoreGames();
      break;
    case FreeDiamondsListItemType.TAPJOY_OFFERWALL:
      Singleton<TapjoyManager>.Instance.ShowOfferwall(this.OfferwallShownCB);
      break;
    }
  }


  /// <summary>
  /// If the offerwall could not be shown, the reward is still given before the not-available dialog
  /// opens.
  /// </summary>
  void OfferwallShownCB(bool shown)
  {
    if(!shown && !this.mRewardGiven)
    {
      this.GiveTapjoyRewards();
      Helpers.ShowTapjoyNotAvailableDialog();
    }
  }


  public override float GetWidth()
  {
    return this.bgSprite.dimensions.x * this.transform.localScale.x;
  }


  public override float GetHeight()
  {
    return this.bgSprite.dimensions.y * this.transform.localScale.y;
  }

  /// <summary>
  /// Nothing changes after Initialize, so there is nothing to refresh.
  /// </summary>
  public override void RefreshUi()
  {
  }
}
