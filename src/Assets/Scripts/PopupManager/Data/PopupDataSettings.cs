/*
 * Popup data that names the PopupSettings prefab; it holds only the transition type.
 */
using UnityEngine;

public class PopupDataSettings : PopupDataBase
{        
    public PopupDataSettings(UiTransitionType transitionType) : base()
    {
        prefabName = "PopupSettings";        
        this.transitionType = transitionType;
    }
}
