using System.Collections.Generic;
using UnityEngine;

public class tk2dUIExtTabContainerBottomLists : MonoBehaviour
{
    public tk2dUIToggleButton[] tabs;
    public GameObject[] contents;

    public int selectedTab;

    private System.Collections.Generic.List<tk2dUIItem> uiItems;

    private int mNumTabsToShow = -1; //Set to -1 so we always initialize to same number of tabs that were given. Otherwise, we can specify to only show a few of the tabs

    /// <summary>
    /// Must run before this component is enabled, because OnEnable and OnDisable walk uiItems.
    /// </summary>
    public void Initialize(int numTabsToShow = -1)
    {
        if (numTabsToShow == -1)
        {
            mNumTabsToShow = tabs.Length;
        }
        else
        {
            mNumTabsToShow = numTabsToShow;
        }

        // uiItems holds the shown tabs in tab order, so an index in uiItems equals a tab index.
        uiItems = new System.Collections.Generic.List<tk2dUIItem>(mNumTabsToShow);
        for (int i = 0; i < tabs.Length; ++i)
        {
            tk2dUIToggleButton item = tabs[i];
            if (i < mNumTabsToShow)
            {
                uiItems.Add(item.uiItem);
            }
            else
            {
                // Tabs past the shown count are hidden along with their contents. This indexes
                // contents up to tabs.Length.
                item.gameObject.SetActive(false);
                contents[i].gameObject.SetActive(false);
            }
        }
    }

    void Start()
    {
        // When every tab is shown, tabs and contents must match in length. Otherwise each only
        // needs enough entries for the shown count. On a mismatch, the first selection is skipped.
        if (mNumTabsToShow == tabs.Length)
        {
            if (tabs.Length != contents.Length)
            {
                Debug.LogError("The length of tabs and contents doesn't match. Please setup your TabContainer correctly!");
                return;
            }
        }
        else
        {
            if (tabs.Length < mNumTabsToShow)
            {
                Debug.LogError("Asked to show {0} tabs, but only {1} tab items are available. Please setup your TabContainer correctly!", mNumTabsToShow, tabs.Length);
                return;
            }
            else if (contents.Length < mNumTabsToShow)
            {
                Debug.LogError("Asked to show {0} tabs, but only {1} contents items are available. Please setup your TabContainer correctly!", mNumTabsToShow, contents.Length);
                return;
            }
        }

        SelectTab(selectedTab, true);
    }

    void OnEnable()
    {
        foreach (var item in uiItems)
        {
            item.OnClickUIItem += uiItem_OnClickUIItem;
        }
    }

    void OnDisable()
    {
        foreach (var item in uiItems)
        {
            item.OnClickUIItem -= uiItem_OnClickUIItem;
        }
    }

    private void uiItem_OnClickUIItem(tk2dUIItem clickedUiItem)
    {
        // IndexOf works as the tab index because uiItems was filled in tab order.
        int pressedButtonIndex = uiItems.IndexOf(clickedUiItem);
        // Clicking the selected tab would toggle it off, so it is forced back on to keep one tab
        // selected.
        if (selectedTab == pressedButtonIndex)
        {
            // Force toggled on
            tabs[selectedTab].IsOn = true;
        }
        else
        {
            SelectTab(pressedButtonIndex);
        }
    }

    public void SelectTab(int tabIndex, bool isFirstSelection = false)
    {
        // The review prompt is considered only for player-made tab changes, never for the first
        // selection, and only when no popup, dialog or callout is up.
        if (!isFirstSelection && Singleton<PlayerDataManager>.exists && !Singleton<PopupManager>.Instance.isPopupShowing && !Singleton<ModalDialogManager>.Instance.dialogIsShowing && !Singleton<CalloutManager>.Instance.calloutIsShowing)
        {
            //This was the function used in the old scrolling lists when somebody clicked to change the current list. Used it as
            //a place to check for the review prompt since it is an easy place where we know the player is not trying to do something else.
            if (Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.WAS_BETA_PLAYER) && Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.BETA_DIAMONDS_GIVEN) && !Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.ASK_FOR_REVIEW_SHOWN_BETA_PLAYER))
            {
                // The flag is set before the prompt, so the prompt is offered at most once.
                Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.ASK_FOR_REVIEW_SHOWN_BETA_PLAYER);

                Helpers.CheckAndShowReviewPrompt(()=> { Constants.OpenUrlRateGame(); } );
            }           
        }        

        // Keeps the index inside the tabs array. For example, -1 becomes 0.
        selectedTab = Mathf.Clamp(tabIndex, 0, tabs.Length - 1);
        // Only shown tabs are updated, so hidden tabs and their contents stay off.
        for (int i = 0 ; i < mNumTabsToShow; ++i)
        {
            bool isSelectedTab = i == selectedTab;
            tabs[i].IsOn = isSelectedTab;
            contents[i].SetActive(isSelectedTab);
        }
    }
}
