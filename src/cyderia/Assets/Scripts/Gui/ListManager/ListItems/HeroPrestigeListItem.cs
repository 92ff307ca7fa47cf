/// <summary>
/// A List item used to show the prestige option.
/// </summary>
public class HeroPrestigeListItem : BaseListItem
{
  /// <summary>
  /// Pending prestige fossil count at or above which prestige unlocks; the locked label shows it
  /// rounded, so 0.9 appears as 1.
  /// </summary>
  private const double MIN_PENDING_FOSSILS_FOR_PRESTIGE = 0.9;

  public tk2dSlicedSprite bgSprite;
  public tk2dSprite iconSprite;
  public tk2dBaseSprite darkOverlaySprite;
  public tk2dUIItem prestigeButtonUiItem;
  public UpDownDisabledButton prestigeUpDownDisabledButton;
  public TMPro.TextMeshPro nameLabel;
  public TMPro.TextMeshPro descLabel;
  public TMPro.TextMeshPro prestigeButtonLabelLocked;
  public TMPro.TextMeshPro prestigeButtonLabelUnlocked;

  /// <summary>
  /// False until RefreshUi finishes once, so the first call always applies a full state.
  /// </summary>
  private bool mHasBeenInitialized;
  /// <summary>
  /// The lock state last shown, compared against current values to skip redundant updates.
  /// </summary>
  private bool mLocked;
  /// <summary>
  /// Cached by Initialize; RefreshUi reads the active planet through it, so Initialize has to set
  /// it first.
  /// </summary>
  private PlayerDataManager mPlayerDataManager;

  void OnEnable()
  {
    this.prestigeButtonUiItem.OnClick += this.HandlePrestigeButtonClicked;
    // Both fossil changes and planet completion can change the unlock state, so each triggers
    // RefreshUi.
    PlayerDataManager.OnFossilsModified += HandleFossilsModified;
    ClickGame.OnPlanetCompleted += this.HandlePlanetCompleted;
  }


  void OnDisable()
  {
    this.prestigeButtonUiItem.OnClick -= this.HandlePrestigeButtonClicked;
    PlayerDataManager.OnFossilsModified -= HandleFossilsModified;
    ClickGame.OnPlanetCompleted -= this.HandlePlanetCompleted;
  }


  public void Initialize()
  {
    this.mPlayerDataManager = Singleton<PlayerDataManager>.Instance;
    this.nameLabel.text = L.Get("PrestigeName");
    this.descLabel.text = L.Get("PrestigeDesc");
    this.RefreshUi();
  }


  void HandlePrestigeButtonClicked()
  {
    PopupDataPrestigeDetails popupData = new PopupDataPrestigeDetails(UiTransitionType.None);
    // The button only opens the details popup on the stack; this item does not prestige.
    Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupPrestigeDetails>(popupData, true, 0.8f);
  }


  void HandleFossilsModified()
  {
    this.RefreshUi();
  }


  void HandlePlanetCompleted(DefPlanet planetDef)
  {
    this.RefreshUi();
  }


  public override float GetWidth()
  {
    return this.bgSprite.dimensions.x * this.transform.localScale.x;
  }
  public override float GetHeight()
  {
    return this.bgSprite.dimensions.y * this.transform.localScale.y;
  }


  public override void RefreshUi()
  {
    if(this.mHasBeenInitialized)
    {
      // Returns early when the shown state still matches, e.g. locked with 0.5 pending fossils and
      // an incomplete planet; if pending rises to 1.2, it falls through and unlocks.
      if((this.mLocked && (Singleton<PlayerDataManager>.Instance.curPendingPrestigeFossils < HeroPrestigeListItem.MIN_PENDING_FOSSILS_FOR_PRESTIGE) &&
          !this.mPlayerDataManager.activePlanetData.currentlyComplete) ||
         (!this.mLocked && (Singleton<PlayerDataManager>.Instance.curPendingPrestigeFossils >= HeroPrestigeListItem.MIN_PENDING_FOSSILS_FOR_PRESTIGE)))
      {
        return;
      }
    }

    // Unlocks when pending fossils reach the threshold or the active planet is complete, even with
    // fewer fossils.
    if(Singleton<PlayerDataManager>.Instance.curPendingPrestigeFossils >= MIN_PENDING_FOSSILS_FOR_PRESTIGE ||
        this.mPlayerDataManager.activePlanetData.currentlyComplete)
    {
      this.mLocked = false;
      this.darkOverlaySprite.gameObject.SetActive(false);
      this.prestigeButtonLabelLocked.gameObject.SetActive(false);
      this.prestigeButtonLabelUnlocked.gameObject.SetActive(true);
      this.prestigeButtonLabelUnlocked.text = L.Get("ButtonPrestige");
      this.prestigeUpDownDisabledButton.disabled = false;
    }
    else
    {
      this.mLocked = true;
      this.darkOverlaySprite.gameObject.SetActive(true);
      this.prestigeButtonLabelLocked.gameObject.SetActive(true);
      this.prestigeButtonLabelUnlocked.gameObject.SetActive(false);
      // "[num]" becomes the rounded threshold: Math.Round(0.9) is 1, so the label shows 1.
      this.prestigeButtonLabelLocked.text = L.Get("ButtonPrestigeLocked").Replace(
        "[num]", ((int)System.Math.Round(HeroPrestigeListItem.MIN_PENDING_FOSSILS_FOR_PRESTIGE)).ToString());
      this.prestigeUpDownDisabledButton.disabled = true;
    }
    
    this.mHasBeenInitialized = true;
  }
}
