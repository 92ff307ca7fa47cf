/*
 * Popup data that names the PopupDecreaseBuildingBuildTimeWithAd prefab. It keeps the transition
 * type and a caller-supplied Action<bool> in onAdWatched.
 */
using UnityEngine;
using System;

public class PopupDataDecreaseBuildingBuildTimeWithAd : PopupDataBase
{
    public Action<bool> onAdWatched;
    
    public PopupDataDecreaseBuildingBuildTimeWithAd(Action<bool> onAdWatched, UiTransitionType transitionType) : base()
    {
        prefabName = "PopupDecreaseBuildingBuildTimeWithAd";
        this.onAdWatched = onAdWatched;
        this.transitionType = transitionType;
    }
}
