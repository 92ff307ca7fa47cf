/*
 * Popup data for the PopupSpecialAdOffer prefab. It carries the id of the ad offer definition to
 * show, plus the transition type.
 */
using UnityEngine;

public class PopupDataSpecialAdOffer : PopupDataBase
{
    public int defAdOfferId;
    
    public PopupDataSpecialAdOffer(int defAdOfferId, UiTransitionType transitionType) : base()
    {
        prefabName = "PopupSpecialAdOffer";
        this.defAdOfferId = defAdOfferId;
        this.transitionType = transitionType;
    }
}
