/*
 * Popup data that names the PopupDiamondStore prefab; it holds only the transition type.
 */
using UnityEngine;

public class PopupDataDiamondStore : PopupDataBase
{        
    public PopupDataDiamondStore(UiTransitionType transitionType) : base()
    {
        prefabName = "PopupDiamondStore";        
        this.transitionType = transitionType;
    }
}
