/*
 * Shows a "!" notifier on the artifacts tab when it is not the active tab, the player has
 * prestiged at least once, and the HIRE_BENEFACTORS_2 tutorial has not been viewed. The notifier
 * is hidden when the tab becomes active. The mNotifierCurrentlyActive flag keeps each show or hide
 * from repeating.
 */
using UnityEngine;

public class BottomListsTabButtonArtifacts : BottomListsTabButton
{
    // Constructors
    public BottomListsTabButtonArtifacts()
    {
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void UpdateUi()
    {
        if (!isActiveTab)
        {
            // The stat is compared against 0.9, so any count of 1 or more passes.
            if (Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.NUM_TIMES_PRESTIGED) > 0.9)
            {
                if (!Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed(TutorialType.HIRE_BENEFACTORS_2))
                {
                    // UpdateUi only ever turns the notifier on; it never hides it when the
                    // conditions stop holding.
                    if (!mNotifierCurrentlyActive)
                    {
                        notifierGameObject.SetActive(true);
                        notifierValueLabel.text = "!";
                        mNotifierCurrentlyActive = true;
                    }
                }
            }
        }
    }

    protected override void TabToggled(tk2dUIToggleButton theToggleButton)
    {
        if (isActiveTab)
        {
            // Only activation hides the notifier; after the tab goes inactive again, UpdateUi can
            // show it again if the conditions still hold.
            if (mNotifierCurrentlyActive)
            {
                notifierGameObject.SetActive(false);
                mNotifierCurrentlyActive = false;
            }
        }        
    }
}
