/*
 * Shows a tutorial row whose button opens the buy-artifacts popup. The button is shown as disabled
 * until the player has prestiged at least once.
 */
using UnityEngine;

public class BuyArtifactsTutorialListItem : BaseListItem {
    public tk2dSlicedSprite bgSprite;
    public tk2dUIItem buyArtifactsButton;
    public UpDownDisabledButton buyArtifactsUpDownDisabledButton;
    
    private void OnEnable() {
        buyArtifactsButton.OnClick += HandleBuyArtifactsButtonClicked;
    }
    
    private void OnDisable() {
        buyArtifactsButton.OnClick -= HandleBuyArtifactsButtonClicked;
    }
    
    private void HandleBuyArtifactsButtonClicked() {
        // The popup data uses no transition and is pushed onto the PopupManager stack.
        PopupDataBuyArtifacts popupDataBuyArtifacts = new PopupDataBuyArtifacts(UiTransitionType.None);
        Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupBuyArtifacts>(popupDataBuyArtifacts, true, 0.8f, 0f);
    }
        
    public void Initialize() {
        RefreshUi();
    }
    
    public override float GetWidth() { 
        return bgSprite.dimensions.x * transform.localScale.x;
    }
    
    public override float GetHeight() {
        return bgSprite.dimensions.y * transform.localScale.y;
    }
    
    public override void RefreshUi() {
        // The stat is a number, so comparing below 0.9 rather than 1 treats any count under one,
        // such as 0, as not yet prestiged.
        if (Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.NUM_TIMES_PRESTIGED) < 0.9) {
            buyArtifactsUpDownDisabledButton.disabled = true;
        }
        else {
            buyArtifactsUpDownDisabledButton.disabled = false;   
        }
    }
}
