/*
 * Drives the "!" notifier badge on the buildings tab of the bottom lists. While the tab is not
 * selected, the badge is raised when a building levels up, when a build-time ad offer becomes
 * ready, or when the diamond check passes; selecting the tab hides it. The diamond check also sets
 * the one-time SHOW_BUILDING_LIST_ITEMS flag and raises OnShowBuildingListItems. UpdateUi sets the
 * badge to match the building manager's ad-offer state, so it can turn the badge off again.
 */
using UnityEngine;

public class BottomListsTabButtonBuildings : BottomListsTabButton
{
    public delegate void ShowBuildingListItems();
    /// <summary>
    /// Raised only at the point the player first reaches the diamond threshold, after the flag is
    /// set.
    /// </summary>
    public static event ShowBuildingListItems OnShowBuildingListItems;

    private BuildingManager mBuildingManager;
    /// <summary>
    /// Records whether the diamonds handler was subscribed, so OnDisable removes it only when it
    /// was added.
    /// </summary>
    private bool mDiamondsModifiedHandlerAdded;

    protected override void Start()
    {
        // Cached here for UpdateUi, which reads the ad-offer and upgrade state from it.
        mBuildingManager = Singleton<ClickGame>.Instance.buildingManager;

        base.Start();

        // Checks the current total at startup, so a threshold already reached before any diamonds
        // event still unlocks the items and shows the badge.
        CheckAndShowNotifierBasedOnDiamonds(Singleton<PlayerDataManager>.Instance.curDiamonds);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        BuildingManager.OnBuildingLeveledUp += HandleBuildingLeveledUp;
        BuildingManager.OnBuildTimeAdOfferReady += HandleBuildTimeAdOfferReady;

        // Once the flag is set, later enables skip this subscription, because the unlock it
        // watches for has already happened.
        if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_BUILDING_LIST_ITEMS))
        {
            PlayerDataManager.OnDiamondsModified += HandleDiamondsModified;

            mDiamondsModifiedHandlerAdded = true;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        BuildingManager.OnBuildingLeveledUp -= HandleBuildingLeveledUp;
        BuildingManager.OnBuildTimeAdOfferReady -= HandleBuildTimeAdOfferReady;

        if (mDiamondsModifiedHandlerAdded)
        {
            PlayerDataManager.OnDiamondsModified -= HandleDiamondsModified;

            mDiamondsModifiedHandlerAdded = false;
        }
    }

    private void HandleBuildingLeveledUp(int buildingDefId)
    {
        if (!isActiveTab)
        {
            if (!mNotifierCurrentlyActive)
            {
                notifierGameObject.SetActive(true);
                notifierValueLabel.text = "!";
                mNotifierCurrentlyActive = true;
            }
        }
    }

    private void HandleBuildTimeAdOfferReady()
    {
        if (!isActiveTab)
        {
            if (!mNotifierCurrentlyActive)
            {
                notifierGameObject.SetActive(true);
                notifierValueLabel.text = "!";
                mNotifierCurrentlyActive = true;
            }
        }
    }

    private void HandleDiamondsModified(int totalDiamonds, int deltaDiamonds)
    {
        CheckAndShowNotifierBasedOnDiamonds(totalDiamonds);
    }

    private void CheckAndShowNotifierBasedOnDiamonds(int playerCurDiamonds)
    {
        // The unlock happens once. With a threshold of 10 and 12 diamonds, the flag is set and the
        // event fires; later calls see the flag and skip this block.
        if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_BUILDING_LIST_ITEMS) && playerCurDiamonds >= Constants.DIAMONDS_NEEDED_FOR_BUILDINGS_TUTORIAL)
        {
            Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.SHOW_BUILDING_LIST_ITEMS);

            if (OnShowBuildingListItems != null)
            {
                OnShowBuildingListItems();
            }
        }

        // The badge is shown only while this tab is inactive and the buildings tutorial is
        // unviewed. This method never hides it.
        if (!isActiveTab)
        {
            if (Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_BUILDING_LIST_ITEMS))
            {
                if (!Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed(TutorialType.BUILDINGS))
                {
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
            if (mNotifierCurrentlyActive)
            {
                notifierGameObject.SetActive(false);
                mNotifierCurrentlyActive = false;
            }
        }        
    }

    protected override void UpdateUi()
    {
        bool shouldShowNotifier = false;
        if (!isActiveTab)
        {
            // The badge is needed only while an ad offer is pending during a building upgrade.
            // Because the badge is then set to match, this also hides a badge raised by the other
            // handlers whenever no such offer is pending.
            if (mBuildingManager.showBuildTimeAdOffer && mBuildingManager.buildingIsBeingUpgraded)
            {
                shouldShowNotifier = true;
            }
        }

        // Touches the badge only on a change, so an unchanged state costs nothing each call.
        if (mNotifierCurrentlyActive != shouldShowNotifier)
        {
            notifierGameObject.SetActive(shouldShowNotifier);
            notifierValueLabel.text = "!";
            mNotifierCurrentlyActive = shouldShowNotifier;
        }
    }
}
