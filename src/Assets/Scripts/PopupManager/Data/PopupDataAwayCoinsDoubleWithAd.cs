/*
 * Popup data for the PopupAwayCoinsDoubleWithAd prefab; PopupAwayCoins creates it with a
 * right-to-left slide.
 */
using UnityEngine;

public class PopupDataAwayCoinsDoubleWithAd : PopupDataBase
{        
    public PopupDataAwayCoinsDoubleWithAd(UiTransitionType transitionType) : base()
    {
        prefabName = "PopupAwayCoinsDoubleWithAd";        
        this.transitionType = transitionType;
    }
}
