/*
 * Names the prefab for the boss rewards summary dialog and stores its transition type.
 */
using UnityEngine;

public class DialogDataBossRewardsSummary : DialogDataBase
{
    public DialogDataBossRewardsSummary(UiTransitionType transitionType)
    {
        prefabName = "DialogBossRewardsSummary";
        this.transitionType = transitionType;
    }
}
