/*
 * Popup that shows and awards the beta-player diamond reward. SetData reads the diamond count from
 * PopupDataBetaPlayerReward and shows it. The okay button spawns that many diamond drops, up to
 * the pack drop cap. It then sets the BETA_DIAMONDS_GIVEN flag and dismisses the popup.
 */
using UnityEngine;

public class PopupBetaPlayerReward : PopupBase
{
    public tk2dUIItem okayButton;
    public TMPro.TextMeshPro diamondsLabel;
    
    /// <summary>
    /// Filled by SetData; the click handler drops this amount, so what is shown and what is paid
    /// match.
    /// </summary>
    private int mNumDiamonds;
    
    void OnEnable()
    {
        okayButton.OnClick += HandleOkayClicked;
    }

    void OnDisable()
    {
        okayButton.OnClick -= HandleOkayClicked;
    } 
    
    void HandleOkayClicked()
    {
        // Reward
        Singleton<ClickGame>.Instance.CreateItemDrops(ItemDropType.DIAMOND, mNumDiamonds, Constants.MAX_DIAMOND_ITEM_DROPS_FOR_PACKS);
        Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.BETA_DIAMONDS_GIVEN);
        
        // Close popup
        Singleton<PopupManager>.Instance.DismissPopup();
    }
    
    public override void SetData(IGuiData thePopupData)
    {
        base.SetData(thePopupData);

        // The as cast gives null for any other data type, so the next line requires a
        // PopupDataBetaPlayerReward.
        PopupDataBetaPlayerReward data = thePopupData as PopupDataBetaPlayerReward;

        mNumDiamonds = data.numDiamonds;
        diamondsLabel.text = data.numDiamonds.ToString();
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
