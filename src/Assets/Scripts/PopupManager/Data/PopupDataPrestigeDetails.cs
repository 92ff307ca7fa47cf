/*
 * Popup data that names the PopupPrestigeDetails prefab; it carries only the transition type.
 */
using UnityEngine;

public class PopupDataPrestigeDetails : PopupDataBase
{
    public PopupDataPrestigeDetails(UiTransitionType transitionType) : base()
    {
        prefabName = "PopupPrestigeDetails";        
        this.transitionType = transitionType;
    }
}
