/*
 * Popup data that names the PopupLunarStore prefab; it holds only a transition type.
 */
using UnityEngine;

public class PopupDataLunarStore : PopupDataBase
{   
    public PopupDataLunarStore(UiTransitionType transitionType) : base()
    {
        prefabName = "PopupLunarStore";
        this.transitionType = transitionType;
    }
}
