/*
 * Popup data that names the PopupAwayCoins prefab and keeps the requested transition type.
 */
using UnityEngine;

public class PopupDataAwayCoins : PopupDataBase
{        
    public PopupDataAwayCoins(UiTransitionType transitionType) : base()
    {
        prefabName = "PopupAwayCoins";        
        this.transitionType = transitionType;
    }
}
