/*
 * Keeps a vertical stack of four HUD buttons packed with no holes. Each visible button holds a
 * slot index, each slot maps to a fixed Y below the first button, and hiding a button moves every
 * later button up one slot. Awake builds the slot positions and shows only the settings and
 * diamond shop buttons. Click handlers open popups through PopupManager, and a flag stays set from
 * opening the away-coins popup until either away-coins popup reports that it has closed.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollapsibleButtonList : MonoBehaviour
{
    public tk2dUIUpDownButton settingsButton;
    public tk2dUIUpDownButton diamondShopButton;
    public tk2dUIUpDownButton awardPendingCoinsButton;
    public tk2dUIUpDownButton adOfferButton;

    /// <summary>
    /// Fixed button order; a CollapsibleButtonListButtonType value cast to int indexes both this
    /// list and mButtonIndexes.
    /// </summary>
    List<tk2dUIUpDownButton> mButtons;
    /// <summary>
    /// Slot index per button, parallel to mButtons: -1 means hidden, otherwise 0 to
    /// mNumButtonsActive-1 with no gaps, in the order the buttons were shown.
    /// </summary>
    List<int> mButtonIndexes;
    float mButtonHeight;
    float mGap;
    int mNumButtonsActive;
    /// <summary>
    /// Y position of each slot, filled once in Awake from the first button's starting Y.
    /// </summary>
    List<float> mPositionsY;

    bool mAwayCoinsPopupShowing;

    void OnEnable()
    {
        settingsButton.uiItem.OnClick += HandleSettingsButtonClicked;
        diamondShopButton.uiItem.OnClick += HandleDiamondShopButtonClicked;
        awardPendingCoinsButton.uiItem.OnClick += HandleAwardPendingCoinsButtonClicked;
        adOfferButton.uiItem.OnClick += HandleAdOfferButtonClicked;

        PopupAwayCoins.OnAwayCoinsPopupClosed += HandleAwayCoinsPopupClosed;
        PopupAwayCoinsDoubleWithAd.OnAwayCoinsPopupClosed += HandleAwayCoinsPopupClosed;
    }
                                                                
    void OnDisable()
    {
        settingsButton.uiItem.OnClick -= HandleSettingsButtonClicked;
        diamondShopButton.uiItem.OnClick -= HandleDiamondShopButtonClicked;
        awardPendingCoinsButton.uiItem.OnClick -= HandleAwardPendingCoinsButtonClicked;
        adOfferButton.uiItem.OnClick -= HandleAdOfferButtonClicked;

        PopupAwayCoins.OnAwayCoinsPopupClosed -= HandleAwayCoinsPopupClosed;
        PopupAwayCoinsDoubleWithAd.OnAwayCoinsPopupClosed -= HandleAwayCoinsPopupClosed;
    }

    void Awake()
    {
        // Every slot's spacing comes from this one sprite's untrimmed height.
        mButtonHeight = Singleton<SpriteCollectionManager>.Instance.GetSpriteCollection(SpriteCollectionType.Ui).GetSpriteHeightUntrimmed("hud_button_diamond_shop");

        mButtons = new List<tk2dUIUpDownButton>() { settingsButton, diamondShopButton, awardPendingCoinsButton, adOfferButton };

        mButtonIndexes = new List<int>();
        for (int i = 0; i < mButtons.Count; ++i)
        {
            mButtonIndexes.Add(-1);
        }

        mPositionsY = new List<float>();
        for (int i = 0; i < mButtons.Count; ++i)
        {
            tk2dUIUpDownButton button = mButtons[i];

            // Slot i sits i steps of (height + gap) below the first button; with a first Y of 0
            // and a step of 50, the slots are 0, -50, -100 and -150.
            mPositionsY.Add(mButtons[0].transform.localPosition.y - (i * (mButtonHeight + mGap)));

            // settings and diamond shop are always visible, the other buttons start off as hidden
            if (i == (int)CollapsibleButtonListButtonType.Settings || i == (int)CollapsibleButtonListButtonType.DiamondShop)
            {
                // This takes slot mNumButtonsActive, which is at most i at this point, so the
                // position it reads has already been added.
                ToggleButtonVisibility(true, (CollapsibleButtonListButtonType)i);
            }
            else
            {
                // Deactivated directly, because its slot index is already -1.
                button.gameObject.SetActive(false);
            }
        }
    }

    public void ToggleButtonVisibility(bool show, CollapsibleButtonListButtonType buttonType)
    {
        tk2dUIUpDownButton button = mButtons[(int)buttonType];
        // Showing a visible button or hiding a hidden one does nothing, so the count and the slots
        // stay consistent.
        if (show == true && mButtonIndexes[(int)buttonType] == -1)
        {
            // show
            button.gameObject.SetActive(true);
            // A newly shown button takes the next free slot at the bottom of the stack.
            mButtonIndexes[(int)buttonType] = mNumButtonsActive;
            ++mNumButtonsActive;
            button.transform.SetLocalPositionY(mPositionsY[mButtonIndexes[(int)buttonType]]);

        }
        else if (show == false && mButtonIndexes[(int)buttonType] != -1)
        {
            // hide
            button.gameObject.SetActive(false);
            int oldButtonIndex = mButtonIndexes[(int)buttonType];
            mButtonIndexes[(int)buttonType] = -1;
            --mNumButtonsActive;
            // Closes the hole by moving each visible button below the removed slot up one. If
            // settings is in slot 0, diamond in 1, coins in 2 and ad in 3, hiding diamond puts
            // coins in 1 and ad in 2.
            for (int i = 0; i < mButtons.Count; ++i)
            {
                tk2dUIUpDownButton b = mButtons[i];
                if (mButtonIndexes[i] != -1 && mButtonIndexes[i] > oldButtonIndex)
                {
                    --mButtonIndexes[i];
                    b.transform.SetLocalPositionY(mPositionsY[mButtonIndexes[i]]);
                }
            }
        }
    }

    public tk2dUIUpDownButton GetButton(CollapsibleButtonListButtonType buttonType)
    {
        return mButtons[(int)buttonType];
    }

    void HandleSettingsButtonClicked()
    {
        PopupDataSettings popupData = new PopupDataSettings(UiTransitionType.None);

        Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupSettings>(popupData, true, 0.8f, 0f);
    }

    void HandleDiamondShopButtonClicked()
    {
        PopupDataDiamondStore popupData = new PopupDataDiamondStore(UiTransitionType.None);

        Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupDiamondStore>(popupData, true, 0.8f, 0f);
    }

    void HandleAwardPendingCoinsButtonClicked()
    {
        Session.Log("Clicked button to award pending away coins");

        PopupDataAwayCoins awayCoinsData = new PopupDataAwayCoins(UiTransitionType.SlideRightToLeft);
        Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupAwayCoins>(awayCoinsData, true, 0.8f, 0f);
        // Stays true until an away-coins popup raises its closed event, which
        // HandleAwayCoinsPopupClosed handles.
        mAwayCoinsPopupShowing = true;

        // The button goes away once it has been used and returns only when ToggleButtonVisibility
        // shows it again.
        ToggleButtonVisibility(false, CollapsibleButtonListButtonType.AwardPendingCoins);
    }

    void HandleAdOfferButtonClicked()
    {
        // Only the first click sets the flag; later clicks find it already set.
        if (Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.FIRST_AD_OFFER_SHOWN) == false)
        {
            Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.FIRST_AD_OFFER_SHOWN);
        }

        ToggleButtonVisibility(false, CollapsibleButtonListButtonType.AdOffer);

        // pick a random ad def
        // try a few times to find one that's different than the last one
        int adDefIndex = -1;
        for (int i = 0; i < 50; ++i) // try to find an ad that's different than the last we showed, give up after 50 attempts
        {
            int candidateAdIndex = Helpers.RandomIntFromRange(0, Singleton<DefDataManager>.Instance.GetAdOfferDefs().Count);
            // A draw that matches the last shown index is thrown away; an accepted draw is
            // recorded so that the next click avoids it.
            if (candidateAdIndex != Singleton<PlayerDataManager>.Instance.previousAdOfferDefId)
            {
                adDefIndex = candidateAdIndex;
                Singleton<PlayerDataManager>.Instance.previousAdOfferDefId = candidateAdIndex;
                break;
            }
        }

        // we retried and failed to find a different ad, just pick the zeroth one
        if (adDefIndex == -1)
        {
            // Fallback after 50 matching draws; previousAdOfferDefId is left unchanged in this
            // case.
            adDefIndex = 0;
        }
        
        PopupDataSpecialAdOffer data = new PopupDataSpecialAdOffer(adDefIndex, UiTransitionType.SlideRightToLeft);
        Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupSpecialAdOffer>(data, true, 0.8f, 0f);
    }

    void HandleAwayCoinsPopupClosed()
    {
        mAwayCoinsPopupShowing = false;
    }

    public bool awayCoinsPopupShowing { get { return mAwayCoinsPopupShowing; } }
}
