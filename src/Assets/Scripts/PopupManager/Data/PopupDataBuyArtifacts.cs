/*
 * Popup data that names the PopupBuyArtifacts prefab; it holds only a transition type.
 */
using UnityEngine;

public class PopupDataBuyArtifacts : PopupDataBase
{        
    public PopupDataBuyArtifacts(UiTransitionType transitionType) : base()
    {
        prefabName = "PopupBuyArtifacts";        
        this.transitionType = transitionType;
    }
}
