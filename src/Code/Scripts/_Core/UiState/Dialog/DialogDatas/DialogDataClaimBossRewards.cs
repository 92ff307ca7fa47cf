/*
 * Carries what the claim boss rewards dialog needs: the boss definition, whether the player won,
 * the action to run when the claim button is clicked, and the transition type.
 */
using UnityEngine;

public class DialogDataClaimBossRewards : DialogDataBase
{
    public DefBoss bossDef;
    public bool playerWon;
    public System.Action buttonClaimClicked;

    public DialogDataClaimBossRewards(DefBoss bossDef, bool playerWon, System.Action buttonClaimClicked, UiTransitionType transitionType)
    {
        prefabName = "DialogClaimBossRewards";
        this.bossDef = bossDef;
        this.playerWon = playerWon;
        this.buttonClaimClicked = buttonClaimClicked;
        this.transitionType = transitionType;
    }
}
