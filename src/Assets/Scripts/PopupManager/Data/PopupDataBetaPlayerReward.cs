/*
 * Popup data for the PopupBetaPlayerReward prefab. It carries the diamond count that popup shows
 * and drops.
 */
using UnityEngine;

public class PopupDataBetaPlayerReward : PopupDataBase
{
    public int numDiamonds;

    public PopupDataBetaPlayerReward(int numDiamonds, UiTransitionType transitionType) : base()
    {
        prefabName = "PopupBetaPlayerReward";
        this.numDiamonds = numDiamonds;
        this.transitionType = transitionType;
    }
}
