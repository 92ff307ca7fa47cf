/*
 * Popup data that names the PopupDiggerDetails prefab and carries the digger definition to show,
 * plus the transition type.
 */
using UnityEngine;

public class PopupDataDiggerDetails : PopupDataBase
{
    public DefDigger diggerDef;

    public PopupDataDiggerDetails(DefDigger diggerDef, UiTransitionType transitionType) : base()
    {
        prefabName = "PopupDiggerDetails";        
        this.transitionType = transitionType;
        
        this.diggerDef = diggerDef;
    }
}
