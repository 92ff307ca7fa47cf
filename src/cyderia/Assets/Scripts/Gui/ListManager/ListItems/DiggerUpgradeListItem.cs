/// <summary>
/// A List item used to show and purchase a digger upgrade.
/// </summary>
public class DiggerUpgradeListItem : BaseListItem
{
  public tk2dSlicedSprite bgSprite;
  public tk2dSprite iconSprite;
  public UnityEngine.GameObject claimCheckmark;
  public tk2dBaseSprite darkOverlaySprite;
  public tk2dUIItem purchaseButtonUiItem;
  public TMPro.TextMeshPro purchaseButtonLabel;
  public TMPro.TextMeshPro costLabel;
  public UpDownDisabledButton purchaseUpDownDisabledButton;
  public TMPro.TextMeshPro nameLabel;
  public TMPro.TextMeshPro descriptionLabel;
  
  /// <summary>
  /// Set only by Initialize and read by every other method apart from the size getters, so
  /// Initialize must run before a click, MoneyModified or RefreshUi reaches this item.
  /// </summary>
  private DefDiggerUpgrade mDiggerUpgradeDef = null;
  private DataDiggerUpgrade mDiggerUpgradeData = null;


  /// <summary>
  /// Adding the click handler here and removing it in OnDisable keeps one subscription per enable,
  /// so a hidden item does not react to purchase clicks.
  /// </summary>
  void OnEnable()
  {
    this.purchaseButtonUiItem.OnClick += this.HandlePurchaseButtonClicked;
  }


  void OnDisable()
  {
    this.purchaseButtonUiItem.OnClick -= this.HandlePurchaseButtonClicked;
  }


  public void Initialize(DefDiggerUpgrade diggerUpgradeDef)
  {
    this.mDiggerUpgradeDef = diggerUpgradeDef;
    this.mDiggerUpgradeData = diggerUpgradeDef.diggerUpgradeData;

    this.iconSprite.SetSprite(diggerUpgradeDef.iconName);
    this.nameLabel.text = this.mDiggerUpgradeDef.name;
    // The checkmark is set only here and after a purchase click; RefreshUi leaves it alone.
    this.claimCheckmark.SetActive(this.mDiggerUpgradeData.isPurchased);
    this.RefreshUi();
    // Passing the current money applies the button's enabled state immediately instead of waiting
    // for a later money change.
    this.MoneyModified(Singleton<PlayerDataManager>.Instance.curMoney);
  }


  private void HandlePurchaseButtonClicked()
  {
    Singleton<PlayerDataManager>.Instance.PurchaseDiggerUpgrade(this.mDiggerUpgradeDef, true);
    this.claimCheckmark.SetActive(true);
    // RefreshUi reads the upgrade data again, so if the purchase was recorded the button hides and
    // the cost shows "0".
    this.RefreshUi();
  }


  /// <summary>
  /// The checks run in order: a purchased or still locked upgrade always disables the button;
  /// otherwise it is enabled only when money covers the cost, e.g. cost 500 with 499.9 money
  /// disables it, while 500 enables it.
  /// </summary>
  public void MoneyModified(double totalMoney)
  {
    if(this.mDiggerUpgradeData.isPurchased)
    {
      this.purchaseUpDownDisabledButton.disabled = true;
      return;
    }

    if(!this.mDiggerUpgradeData.isUnlocked)
    {
      this.purchaseUpDownDisabledButton.disabled = true;
      return;
    }

    this.purchaseUpDownDisabledButton.disabled = totalMoney < this.mDiggerUpgradeDef.cost;
  }


  /// <summary>
  /// Size is the background sprite's dimensions times the local scale, e.g. width 400 at scale 0.5
  /// gives 200.
  /// </summary>
  public override float GetWidth()
  {
    return this.bgSprite.dimensions.x * this.transform.localScale.x;
  }
  public override float GetHeight()
  {
    return this.bgSprite.dimensions.y * this.transform.localScale.y;
  }


  /// <summary>
  /// Picks one of three states: purchased hides the button and overlay; unlocked shows the buy
  /// label and formatted cost; locked shows the overlay and a label whose "[level]" becomes the
  /// unlock level, e.g. level 12 gives "12".
  /// </summary>
  public override void RefreshUi()
  {
    this.descriptionLabel.text = this.mDiggerUpgradeDef.description;

    if(this.mDiggerUpgradeData.isPurchased)
    {
      this.purchaseButtonUiItem.gameObject.SetActive(false);
      this.darkOverlaySprite.gameObject.SetActive(false);
      this.costLabel.text = "0";
    }
    else if(this.mDiggerUpgradeData.isUnlocked)
    {
      this.purchaseButtonLabel.text = L.Get("DiggerUpgradeItemButtonLabel");
      this.darkOverlaySprite.gameObject.SetActive(false);
      this.costLabel.text = this.mDiggerUpgradeDef.cost.SpecialFormat();
    }
    else
    {
      this.purchaseButtonLabel.text = L.Get("DiggerUpgradeItemButtonLabelLocked").Replace(
        "[level]", this.mDiggerUpgradeDef.unlockLevel.ToString());
      this.darkOverlaySprite.gameObject.SetActive(true);
      this.costLabel.text = this.mDiggerUpgradeDef.cost.SpecialFormat();
    }
  }
}
