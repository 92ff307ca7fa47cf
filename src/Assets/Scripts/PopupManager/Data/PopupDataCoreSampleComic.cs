/*
 * Popup data that names the PopupCoreSampleComic prefab; it carries nothing besides the transition
 * type.
 */
using UnityEngine;

public class PopupDataCoreSampleComic : PopupDataBase
{        
    public PopupDataCoreSampleComic(UiTransitionType transitionType) : base()
    {
        prefabName = "PopupCoreSampleComic";        
        this.transitionType = transitionType;
    }
}
