/*
 * Drives the in-game HUD: the currency and damage labels, the planet progress line, region
 * announcements, info tooltips, and the starter pack, bosses, lunar store and buy-quantity
 * buttons. Awake caches the active planet definition and adjusts camera anchors. Start then looks
 * up the player and data manager, builds the six bottom scrolling lists and the hero skill
 * manager, decides from player flags which buttons and tutorials to show, and fills the currency
 * and damage labels through RefreshUi. After that the HUD is driven by events subscribed in
 * OnEnable and removed in OnDisable: stat changes rewrite single labels, dirt layer changes
 * rewrite the progress line and may start a fading region banner, and clicks open popups, dialogs
 * or callouts. Update only runs the one-second countdown of the limited-time starter pack offer,
 * which UpdateStarterPackUi starts and resyncs on resume.
 */
using System;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class GameHud : MonoBehaviour
{
	/// <summary>
	/// Filled once in Start with "v" followed by Constants.GAME_VERSION.
	/// </summary>
	public TextMeshPro gameVersionLabel;
	public TextMeshPro moneyLabel;
	public TextMeshPro diamondLabel;
	public TextMeshPro fossilLabel;
	public TextMeshPro coreSamplesLabel;
	/// <summary>
	/// The coins tooltip callout is placed at this icon's X and 5 units below its Y, pointing down.
	/// </summary>
	public tk2dBaseSprite moneyIcon;
	public tk2dBaseSprite diamondIcon;
	public tk2dBaseSprite fossilIcon;
	/// <summary>
	/// Anchors the core samples tooltip the same way moneyIcon anchors the coins tooltip.
	/// </summary>
	public tk2dBaseSprite coreSamplesIcon;
	/// <summary>
	/// Start hides this unless at least one planet has been completed once or more;
	/// HandlePlanetCompleted shows it again.
	/// </summary>
	public GameObject coreSamplesParentGameObject;

	public TextMeshPro clickDamageLabel;

	// DPS
	public TextMeshPro dpsLabel;

    /// <summary>
    /// Its local Y is what scrollingListsTopY reports, and that value places the hero skill
    /// manager, so moving the mask moves the skill manager on the next Start.
    /// </summary>
    public tk2dUIMask topMask;

    /// <summary>
    /// Instantiated once in Start under heroSkillManagerParent and kept in mHeroSkillManager.
    /// </summary>
    public GameObject heroSkillManagerPrefab;
	public Transform heroSkillManagerParent;

	// Planet progress button
	public tk2dBaseSprite planetProgressButtonUpSprite;
	/// <summary>
	/// Both sprites get names built in Start from the active planet's defId; for defId 2 the up
	/// sprite is "hud_button_planet2_progress" and the down sprite is
	/// "hud_button_planet2_progress_down".
	/// </summary>
	public tk2dBaseSprite planetProgressButtonDownSprite;
	/// <summary>
	/// Clicking opens the planet progress popup for the planet cached in Awake.
	/// </summary>
	public tk2dUIUpDownButton planetProgressButton;

	// Starter pack
	public tk2dUIUpDownButton buyStarterPackButton;
	/// <summary>
	/// Rewritten once per second by Update while the limited-time starter pack offer is running.
	/// </summary>
	public TextMeshPro starterPackTimeRemainingLabel;

	// Lists
	public tk2dUIExtTabContainerBottomLists bottomLists;
	/// <summary>
	/// Start instantiates each list prefab and parents it under the bottomLists content slot given
	/// by this field order: heroes 0, diggers 1, buildings 2, artifacts 3, achievements 4, ad
	/// rewards 5.
	/// </summary>
	public GameObject herosListPrefab;
	public GameObject diggersListPrefab;
	public GameObject buildingsListPrefab;
	public GameObject artifactsListPrefab;
	public GameObject achievementsListPrefab;
	public GameObject adRewardsListPrefab;

	/// <summary>
	/// Shown by ShowAdOfferMultiplierUi and hidden by HideAdOfferMultiplierUi; its time label is
	/// driven from outside through UpdateAdOfferMultiplierTimeRemaining.
	/// </summary>
	public GameObject adOfferMultiplierUi;
	public tk2dBaseSprite adOfferMultiplierIcon;
	public TextMeshPro adOfferMultiplierLabel;
	public TextMeshPro adOfferMultiplierTimeRemainingLabel;

	public tk2dSlicedSprite listsBgSprite;

	// Buy multiple button
	public tk2dUIItem currentBuyMultipleButton;
	/// <summary>
	/// Shows the current buy quantity, or the localized MAX text when ClickGame reports -1.
	/// </summary>
	public TextMeshPro buyMultipleButtonLabel;

	// Area label
	public TextMeshPro regionAnnouncementLabel;

	// Planet Complete label
	public TextMeshPro planetCompleteLabel;

	// Planet progress label
	public TextMeshPro planetProgressLabel;

	// Menu buttons
	public CollapsibleButtonList buttonList;

	// Info icon tooltips
	public tk2dUIItem coreSampleUiItem;
	/// <summary>
	/// Each of these info items opens its own tooltip callout on click, but its handler does
	/// nothing while another callout is already showing.
	/// </summary>
	public tk2dUIItem coinsUiItem;
	public tk2dUIItem clickDamageUiItem;
	public tk2dUIItem dpsUiItem;
	public tk2dUIItem fossilsUiItem;
	/// <summary>
	/// Click damage, DPS and fossil callouts open upward from these transforms rather than from the
	/// icons.
	/// </summary>
	public Transform clickDamageTooltipOrigin;
	public Transform dpsTooltipOrigin;
	public Transform fossilsTooltipOrigin;

	// Boss button 
	public tk2dUIUpDownButton bossesButton;
	/// <summary>
	/// Lights up when a boss fight ends while the bosses popup is closed, and is cleared when the
	/// bosses button is clicked.
	/// </summary>
	public GameObject bossCompleteNotifier;

	// Lunar store
	public tk2dUIUpDownButton lunarStoreButton;

	// Anchors
	public tk2dCameraAnchor upperLeftCameraAnchor;
	/// <summary>
	/// When Helpers.isIphoneX is true, Awake moves the three upper anchors down and Start moves the
	/// lower center anchor up.
	/// </summary>
	public tk2dCameraAnchor upperCenterCameraAnchor;
	public tk2dCameraAnchor upperRightCameraAnchor;
	public tk2dCameraAnchor lowerCenterCameraAnchor;
	/// <summary>
	/// Visible only in the isIphoneX layout.
	/// </summary>
	public tk2dBaseSprite tabsBgBottomSprite;

	// Ad offer stat def ids
	const int AD_OFFER_STAT_DEF_ID_CLICK_DAMAGE = 31;
	/// <summary>
	/// Matched against an ad offer's playerStatTypeDefId to pick the multiplier icon; an offer with
	/// any other id leaves the icon as it was.
	/// </summary>
	const int AD_OFFER_STAT_DEF_ID_MONEY = 32;

	// Systems
	PlayerDataManager mPlayerDataManager;

	// Objects
	Player mPlayer;

	// Cached
	string mClickDamageText;
	/// <summary>
	/// Localized templates looked up once in Start; each label update only substitutes "[value]"
	/// into the cached text, so a language change after Start is not reflected here.
	/// </summary>
	string mDpsText;
	/// <summary>
	/// Created in Start and exposed read-only through heroSkillManager.
	/// </summary>
	HeroSkillManager mHeroSkillManager;

	// Starter pack
	float mLimitedTimeStarterPackTimeRemainingS;
	/// <summary>
	/// While true, Update counts down mLimitedTimeStarterPackTimeRemainingS; it is set only when
	/// UpdateStarterPackUi finds time left, and cleared on purchase, on expiry, or when the offer
	/// is hidden.
	/// </summary>
	bool mOfferLimitedTimeStarterPack;

	// Bosses
	bool mBossesPopupOpen;

	// Tweening
	Sequence mRegionLabelSequence;

    // Cache
    DefPlanet mCurPlanetDef;

	// Cached
	float mCurTimeS;

    // Init

    public HeroSkillManager heroSkillManager
	{
		// Null until Start has instantiated the skill manager.
		get { return mHeroSkillManager; }
	}

	/// <summary>
	/// Caches the singletons that the label updates and tooltips read, so every Update*Label call
	/// and tooltip handler depends on this having run.
	/// </summary>
	void LocateObjects()
	{
		mPlayerDataManager = PlayerDataManager.Instance;
		// The player holds the damage, DPS, money and fossil multipliers that the tooltips break
		// down.
		mPlayer = ClickGame.Instance.player;
	}

	/// <summary>
	/// Runs before Start, so the planet def and the initialized bottom lists are ready when Start
	/// indexes the list contents and builds sprite names.
	/// </summary>
	void Awake()
	{
        // Cached once; the HUD keeps using this planet def for sprites, popups and region names
        // for its whole lifetime.
        mCurPlanetDef = PlayerDataManager.Instance.activePlanetDef;
        // Initialize must come before Start, because AddBottomList parents the scrolling lists
        // under bottomLists.contents by index.
        bottomLists.Initialize();

        // Handle iphone X UI placements
        if(Helpers.isIphoneX)
        {
            // Each upper anchor keeps its X offset and moves down by
            // Constants.IPHONE_X_UI_OFFSET_Y pixels.
            upperLeftCameraAnchor.AnchorOffsetPixels = new Vector2(upperLeftCameraAnchor.AnchorOffsetPixels.x, -Constants.IPHONE_X_UI_OFFSET_Y);
            upperCenterCameraAnchor.AnchorOffsetPixels = new Vector2(upperCenterCameraAnchor.AnchorOffsetPixels.x, -Constants.IPHONE_X_UI_OFFSET_Y);
            upperRightCameraAnchor.AnchorOffsetPixels = new Vector2(upperRightCameraAnchor.AnchorOffsetPixels.x, -Constants.IPHONE_X_UI_OFFSET_Y);

            // The extra tab background is shown in this layout and hidden otherwise.
            tabsBgBottomSprite.gameObject.SetActive(true);
        }
        else
        {
            tabsBgBottomSprite.gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Ordering matters: LocateObjects must run first because RefreshUi and the tooltip code read
	/// mPlayer and mPlayerDataManager.
	/// </summary>
	void Start()
	{
		LocateObjects();

        // Handle iphone X UI placements
        if(Helpers.isIphoneX)
        { 
            // The lower center anchor gets the same offset, but positive, pushing the bottom UI
            // upward.
            lowerCenterCameraAnchor.AnchorOffsetPixels = new Vector2(lowerCenterCameraAnchor.AnchorOffsetPixels.x, Constants.IPHONE_X_UI_OFFSET_Y);
        }

        // Planet progress button
        planetProgressButtonUpSprite.SetSprite(string.Format("hud_button_planet{0}_progress", mCurPlanetDef.defId));
        planetProgressButtonDownSprite.SetSprite(string.Format("hud_button_planet{0}_progress_down", mCurPlanetDef.defId));

        // Lists
        AddBottomList(Helpers.CreateInstance<HerosScrollingList>(herosListPrefab), 0);
		AddBottomList(Helpers.CreateInstance<DiggersScrollingList>(diggersListPrefab), 1);
		AddBottomList(Helpers.CreateInstance<BuildingsScrollingList>(buildingsListPrefab), 2);
		AddBottomList(Helpers.CreateInstance<ArtifactsScrollingList>(artifactsListPrefab), 3);
		AddBottomList(Helpers.CreateInstance<AchievementsScrollingList>(achievementsListPrefab), 4);
		AddBottomList(Helpers.CreateInstance<AdRewardsScrollingList>(adRewardsListPrefab), 5);

		// Version
		gameVersionLabel.text = "v" + Constants.GAME_VERSION;

		// Skill manager
		mHeroSkillManager = Helpers.CreateInstance<HeroSkillManager>(heroSkillManagerPrefab, heroSkillManagerParent, true);
		// Places the skill manager 30 units above the top of the scrolling lists; with topMask at
		// local Y 100 the manager's Y becomes 130.
		mHeroSkillManager.transform.SetPositionY(scrollingListsTopY + 30);

		// Cache
		mClickDamageText = L.Get("HudStat_" + (int)PlayerStatType.ClickDamage);
		// The key is "HudStat_" plus the stat's integer enum value, and the text is expected to
		// contain a "[value]" placeholder.
		mDpsText = L.Get("HudStat_" + (int)PlayerStatType.Dps);

        // Diamond shop
        if (PlayerDataManager.Instance.FlagIsSet(FlagType.SHOW_BUILDING_LIST_ITEMS))
        {
            // The diamond shop and starter pack buttons both depend on the
            // SHOW_BUILDING_LIST_ITEMS flag; UpdateStarterPackUi may hide the starter pack button
            // again later in Start.
            ShowDiamondShopButton(true);

            buyStarterPackButton.gameObject.SetActive(true);
        }
        else
        {
            ShowDiamondShopButton(false);

            buyStarterPackButton.gameObject.SetActive(false);
        }

        // Bosses button
        if (PlayerDataManager.Instance.FlagIsSet(FlagType.SHOW_BOSSES))
        {
            bossesButton.gameObject.SetActive(true);

            // The bosses tutorial is requested only while its viewed flag is still unset.
            if (!PlayerDataManager.Instance.TutorialHasBeenViewed(TutorialType.BOSSES_BUTTON))
            {
                TutorialManager.Instance.ShowTutorialTryUntilShown(TutorialType.BOSSES_BUTTON);
            }
        }
        else
        {
            bossesButton.gameObject.SetActive(false);
        }

        // Starts hidden; only HandleBossFinished turns it on.
        bossCompleteNotifier.SetActive(false);

        // Lunar store button
        if (PlayerDataManager.Instance.FlagIsSet(FlagType.SHOW_LUNAR_STORE))
        {
            // The lunar store button needs both the SHOW_LUNAR_STORE flag and a current planet
            // that drops moonstones.
            if(mCurPlanetDef.dropsMoonstones)
            {
                lunarStoreButton.gameObject.SetActive(true);

                // Check to pop up tutorial
                if (!PlayerDataManager.Instance.TutorialHasBeenViewed(TutorialType.LUNAR_STORE_BUTTON))
                {
                    TutorialManager.Instance.ShowTutorialTryUntilShown(TutorialType.LUNAR_STORE_BUTTON);
                }
            }
            else
            {
                // Hide it since current planet does not drop moonstones
                lunarStoreButton.gameObject.SetActive(false);
            }
        }
        else
        {
            lunarStoreButton.gameObject.SetActive(false);
        }

        // Tutorials
        if (PlayerDataManager.Instance.GetPlanetData((int)PlanetDefType.MOON).isUnlocked && !PlayerDataManager.Instance.TutorialHasBeenViewed(TutorialType.MOON_UNLOCKED))
        {
            // Requested when the moon is unlocked and its tutorial has not been viewed yet.
            TutorialManager.Instance.ShowTutorialTryUntilShown(TutorialType.MOON_UNLOCKED);
        }
        // If the diamond store tutorial is still pending, HandleShowBuildingListItems resets the
        // starter pack offer time, updates the starter pack UI and queues that tutorial; otherwise
        // only the starter pack UI is updated.
        if (PlayerDataManager.Instance.FlagIsSet(FlagType.SHOW_BUILDING_LIST_ITEMS) && !PlayerDataManager.Instance.TutorialHasBeenViewed(TutorialType.DIAMOND_STORE_BUTTON))
		{
			HandleShowBuildingListItems();
		}
		else
		{
			UpdateStarterPackUi();
		}
		// Syncs the label with the buy quantity that ClickGame already holds.
		UpdateBuyMultipleButtonLabel();

		// Hide region label
		regionAnnouncementLabel.gameObject.SetActive(false);

        // Planet complete
        planetCompleteLabel.gameObject.SetActive(mPlayerDataManager.activePlanetData.currentlyComplete);

        // Core sample parent
        coreSamplesParentGameObject.SetActive(false);
        // Shows the core samples display as soon as one planet with numTimesCompleted above zero
        // is found; the break skips the remaining planets.
        foreach(DefPlanet def in DefDataManager.Instance.GetPlanetDefs())
        {
            if(def.planetData.numTimesCompleted > 0)
            {
                coreSamplesParentGameObject.SetActive(true);

                break;
            }
        }

		// Refresh with current info
		RefreshUi();

		// Resets the mask's local X while leaving its Y, which scrollingListsTopY reads,
		// untouched.
		topMask.transform.SetLocalPositionX(0);
	}

	/// <summary>
	/// Moves an already instantiated list under the tab content at the given index.
	/// </summary>
	void AddBottomList(BaseVerticalScrollingList scrollingList, int index)
	{
		scrollingList.transform.SetParent(bottomLists.contents[index].transform);
		// Zeroing local Z after reparenting puts the list on the same depth as its tab content.
		scrollingList.transform.SetLocalPositionZ(0);
	}

	/// <summary>
	/// Decides from saved data whether the starter pack button is shown and whether Update should
	/// count down; it hides the offer if it was purchased, if building list items are not shown
	/// yet, or if no time remains.
	/// </summary>
	void UpdateStarterPackUi()
	{
        // Starter pack
        if (PlayerDataManager.Instance.starterPackPurchased || !PlayerDataManager.Instance.FlagIsSet(FlagType.SHOW_BUILDING_LIST_ITEMS))
        {
            buyStarterPackButton.gameObject.SetActive(false);
            mOfferLimitedTimeStarterPack = false;
        }
        else
        {
            // Reloads the remaining time from PlayerDataManager, replacing whatever the local
            // countdown had reached.
            mLimitedTimeStarterPackTimeRemainingS = PlayerDataManager.Instance.starterPackLimitedTimeRemainingS;
            if (mLimitedTimeStarterPackTimeRemainingS <= 0f)
            {
                buyStarterPackButton.gameObject.SetActive(false);
                mOfferLimitedTimeStarterPack = false;
            }
            else
            {
                buyStarterPackButton.gameObject.SetActive(true);
                mOfferLimitedTimeStarterPack = true;

                // The float is rounded to whole seconds for display, so 3599.6 is shown as 3600
                // seconds.
                starterPackTimeRemainingLabel.text = Helpers.FormatTimeDaysHoursMinutesAndSeconds(Mathf.RoundToInt(mLimitedTimeStarterPackTimeRemainingS));
            }
        }
	}

	// Event handling

	void OnEnable()
	{
		// The PlayerDataManager, Player, DirtLayerLogic, ClickGame, BottomListsTabButtonBuildings,
		// PopupBosses and BossManager events are accessed through their class names, so these are
		// static events that keep this HUD referenced until OnDisable removes each handler.
		PlayerDataManager.OnMoneyModified += HandleMoneyModified;
		PlayerDataManager.OnDiamondsModified += HandleDiamondsModified;
		PlayerDataManager.OnFossilsModified += HandleFossilsModified;
		PlayerDataManager.OnCoreSamplesModified += HandleCoreSamplesModified;
		Player.OnClickDamageModified += HandleClickDamageModified;
		Player.OnDpsModified += HandleDpsModified;
		Player.OnHeroDamageMultiplierModified += HandleHeroDamageMultiplierModified;
		Player.OnDiggerDamageMultiplierModified += HandleDiggerDamageMultiplierModified;
		PlayerDataManager.OnNumberFormatToggled += HandleNumberFormatToggled;
		// Button click handlers are paired the same way, so disabling the HUD also stops its
		// buttons from responding.
		planetProgressButton.uiItem.OnClick += HandlePlanetProgressButtonClicked;

		buyStarterPackButton.uiItem.OnClick += HandleBuyStarterPackButtonClicked;
		PlayerDataManager.OnStarterPackPurchased += HandleStarterPackPurchased;

		currentBuyMultipleButton.OnClick += HandleCurrentBuyMultipleButtonClicked;

		DirtLayerLogic.OnDirtLayerChanged += HandleDirtLayerChanged;
		DirtLayerLogic.OnBonusFossilsChanged += HandleBonusFossilsChanged;

		ClickGame.OnPlanetCompleted += HandlePlanetCompleted;
		BottomListsTabButtonBuildings.OnShowBuildingListItems += HandleShowBuildingListItems;

        // Info icons
        coreSampleUiItem.OnClick += HandleCoreSampleUiItemClicked;
        coinsUiItem.OnClick += HandleCoinsUiItemClicked;
        clickDamageUiItem.OnClick += HandleClickDamageUiItemClicked;
        dpsUiItem.OnClick += HandleDpsUiItemClicked;
        fossilsUiItem.OnClick += HandleFossilsUiItemClicked;

		bossesButton.uiItem.OnClick += HandleBossesButtonClicked;
        PopupBosses.OnBossesPopupClosed += HandleBossesPopupClosed;
		BossManager.OnBossFinished += HandleBossFinished;

		lunarStoreButton.uiItem.OnClick += HandleLunarStoreButtonClicked;
    }

	void OnDisable()
	{
		// Must mirror OnEnable exactly; any handler left subscribed to a static event would still
		// run after this HUD is disabled or destroyed.
		PlayerDataManager.OnMoneyModified -= HandleMoneyModified;
		PlayerDataManager.OnDiamondsModified -= HandleDiamondsModified;
		PlayerDataManager.OnFossilsModified -= HandleFossilsModified;
		PlayerDataManager.OnCoreSamplesModified -= HandleCoreSamplesModified;
		Player.OnClickDamageModified -= HandleClickDamageModified;
		Player.OnDpsModified -= HandleDpsModified;
		Player.OnHeroDamageMultiplierModified -= HandleHeroDamageMultiplierModified;
		Player.OnDiggerDamageMultiplierModified -= HandleDiggerDamageMultiplierModified;
		PlayerDataManager.OnNumberFormatToggled -= HandleNumberFormatToggled;
		planetProgressButton.uiItem.OnClick -= HandlePlanetProgressButtonClicked;

		buyStarterPackButton.uiItem.OnClick -= HandleBuyStarterPackButtonClicked;
		PlayerDataManager.OnStarterPackPurchased -= HandleStarterPackPurchased;

		currentBuyMultipleButton.OnClick -= HandleCurrentBuyMultipleButtonClicked;

		DirtLayerLogic.OnDirtLayerChanged -= HandleDirtLayerChanged;
		DirtLayerLogic.OnBonusFossilsChanged -= HandleBonusFossilsChanged;

		ClickGame.OnPlanetCompleted -= HandlePlanetCompleted;
		BottomListsTabButtonBuildings.OnShowBuildingListItems -= HandleShowBuildingListItems;

        // Info icons
        coreSampleUiItem.OnClick -= HandleCoreSampleUiItemClicked;
        coinsUiItem.OnClick -= HandleCoinsUiItemClicked;
        clickDamageUiItem.OnClick -= HandleClickDamageUiItemClicked;
        dpsUiItem.OnClick -= HandleDpsUiItemClicked;
        fossilsUiItem.OnClick -= HandleFossilsUiItemClicked;

		bossesButton.uiItem.OnClick -= HandleBossesButtonClicked;
        PopupBosses.OnBossesPopupClosed -= HandleBossesPopupClosed;
		BossManager.OnBossFinished -= HandleBossFinished;

		lunarStoreButton.uiItem.OnClick -= HandleLunarStoreButtonClicked;
	}

	// Event Handling

	void HandleMoneyModified(double totalMoney, double deltaMoney)
	{
		// The event arguments are ignored; each handler rereads the current values when it
		// rebuilds its label.
		UpdateMoneyLabel();
	}

	void HandleDiamondsModified(int totalDiamonds, int deltaDiamonds)
	{
		UpdateDiamondsLabel();
	}

	void HandleFossilsModified()
	{
		UpdateFossilsLabel();
	}

	void HandleCoreSamplesModified(int totalCoreSamples, int deltaCoreSamples)
	{
		UpdateCoreSamplesLabel();
	}

	void HandleClickDamageModified()
	{
		UpdateClickDamageLabel();
	}

	void HandleDpsModified()
	{
		UpdateDpsLabel();
	}

	void HandleHeroDamageMultiplierModified()
	{
		// A hero damage multiplier change rewrites the click damage label.
		UpdateClickDamageLabel();
	}

	void HandleDiggerDamageMultiplierModified()
	{
		// A digger damage multiplier change rewrites the DPS label.
		UpdateDpsLabel();
	}

	void HandleNumberFormatToggled(bool useScientificNotation)
	{
		// Every currency and damage label is rebuilt so it uses the new number format.
		RefreshUi();
	}

	void HandlePlanetProgressButtonClicked()
	{
		PopupDataPlanetProgress popup = new PopupDataPlanetProgress(mCurPlanetDef, UiTransitionType.None);
		// Opens the progress popup for the planet cached in Awake, with no transition.
		PopupManager.Instance.ShowPopupOnStack<PopupPlanetProgress>(popup, true, 0.8f, 0.0f);
    }

	void HandleBuyStarterPackButtonClicked()
	{
		DialogDataBuyStarterPack dialogData = new DialogDataBuyStarterPack(IapManager.Instance.starterPackCashStoreItemDef, UiTransitionType.Grow);
		// The dialog is built around the starter pack store item that IapManager exposes.
		ModalDialogManager.Instance.ShowDialog<DialogBuyStarterPack>("Buy Starter Pack Dialog", dialogData, true, 0.7f, 0f);
    }

	void HandleStarterPackPurchased()
	{
		// Hiding the button and clearing the flag also stops the Update countdown.
		buyStarterPackButton.gameObject.SetActive(false);
		mOfferLimitedTimeStarterPack = false;
	}

	void HandleCurrentBuyMultipleButtonClicked()
	{
		// The buy-multiple tutorial is requested once on click if it has not been viewed.
		if(!PlayerDataManager.Instance.TutorialHasBeenViewed(TutorialType.BUY_MULTIPLE_LEVELS_BUTTON))
		{
			TutorialManager.Instance.ShowTutorialOnlyTryOnce(TutorialType.BUY_MULTIPLE_LEVELS_BUTTON);
		}
		// ClickGame advances the buy quantity first, so the label update below reads the new
		// amount.
		int newIndex = ClickGame.Instance.IncrementBuyQuantityType();
		UpdateBuyMultipleButtonLabel();
	}

	void UpdateBuyMultipleButtonLabel()
	{
		// -1 stands for buying the maximum; any other value is written into the template, so 10
		// turns "[num]" into "10".
		int amount = ClickGame.Instance.buyQuantityAmount;
		if (amount == -1) // MAX
		{
			buyMultipleButtonLabel.text = L.Get("ButtonBuyMultipleMax");
		}
		else
		{
			buyMultipleButtonLabel.text = L.Get("ButtonBuyMultiple").Replace("[num]", amount.ToString());
		}
	}

	void HandleBonusFossilsChanged(PlanetLayerInfo planetLayerInfo)
	{
		// A bonus fossil change rewrites the progress line only, without the region announcement
		// that a layer change can trigger.
		UpdatePlanetProgressUi(planetLayerInfo);
	}

	/// <summary>
	/// Chooses among three text shapes: obsidian layers show region and fossil rewards, core sample
	/// layers show completion, core sample or fossil rewards, and any other layer shows region,
	/// area and layer position.
	/// </summary>
	void UpdatePlanetProgressUi(PlanetLayerInfo planetLayerInfo)
	{
		// OBSIDIAN
		if (planetLayerInfo.isObsidian)
		{
			// A display bonus under 0.1 is treated as no bonus, and the template without base and
			// bonus fossils is used.
			if(planetLayerInfo.bonusFossilsForDisplay < 0.1)
			{
				planetProgressLabel.text = L.Get("PlanetProgressHudObsidianNoFossilBonus").Replace("[region]", (planetLayerInfo.planetRegionNumber + 1).ToString())
					.Replace("[layertype]", L.Get("ObsidianLayerName"))
					.Replace("[fossils]", planetLayerInfo.fossils.SpecialFormat());
			}
			else
			{
				string stringToUse = string.Empty;
				// At 10000 fossils or more a separate "LargeValues" template is used; below that
				// the regular one.
				if(planetLayerInfo.fossils >= 10000)
				{
					stringToUse = L.Get("PlanetProgressHudObsidianLargeValues");
				}
				else
				{
					stringToUse = L.Get("PlanetProgressHudObsidian");
				}

				// Region numbers are zero-based, so region 0 is shown as 1.
				planetProgressLabel.text = stringToUse.Replace("[region]", (planetLayerInfo.planetRegionNumber + 1).ToString())
					.Replace("[layertype]", L.Get("ObsidianLayerName"))
					.Replace("[fossils]", planetLayerInfo.fossils.SpecialFormat())
					.Replace("[basefossils]", planetLayerInfo.baseFossilsForDisplay.SpecialFormat())
					.Replace("[bonusfossils]", planetLayerInfo.bonusFossilsForDisplay.SpecialFormat());
			}
		}
		// CORE SAMPLE
		else if (planetLayerInfo.isCoreSample)
		{
			// The core sample text depends on the saved state of the active planet rather than on
			// the layer info alone.
			DataPlanet planetData = PlayerDataManager.Instance.activePlanetData;
			// A completed planet shows only the planet-complete text, whatever the layer reports.
			if(planetData.currentlyComplete)
			{
				planetProgressLabel.text = L.Get("PlanetProgressHudPlanetComplete").Replace("[planet]", mCurPlanetDef.planetName);
			}
			else if(planetData.numTimesCompleted == 0)
			{
				// A planet never completed before rewards core samples, so that count is shown
				// instead of fossils.
				planetProgressLabel.text = L.Get("PlanetProgressHudCoreSampleCore").Replace("[layertype]", L.Get("CoreSampleLayerName"))
				.Replace("[coresamples]", planetLayerInfo.coreSamples.SpecialFormat());
			}
			else if (planetLayerInfo.bonusFossilsForDisplay < 0.1)
			{
				// On a planet already completed at least once, the core sample layer rewards
				// fossils, using the same no-bonus threshold and large-value split as obsidian.
				planetProgressLabel.text = L.Get("PlanetProgressHudCoreSampleFossilsNoFossilBonus").Replace("[layertype]", L.Get("CoreSampleLayerName"))
					.Replace("[fossils]", planetLayerInfo.fossils.SpecialFormat());
			}
			else
			{
				string stringToUse = string.Empty;
				if(planetLayerInfo.fossils >= 10000)
				{
					stringToUse = L.Get("PlanetProgressHudCoreSampleFossilsLargeValues");
				}
				else
				{
					stringToUse = L.Get("PlanetProgressHudCoreSampleFossils");
				}

				planetProgressLabel.text = stringToUse.Replace("[layertype]", L.Get("CoreSampleLayerName"))
					.Replace("[fossils]", planetLayerInfo.fossils.SpecialFormat())
					.Replace("[basefossils]", planetLayerInfo.baseFossilsForDisplay.SpecialFormat())
					.Replace("[bonusfossils]", planetLayerInfo.bonusFossilsForDisplay.SpecialFormat());
			}
		}
		// GROUND
		else
		{
			// All three counters are zero-based except the total, so region 0, area 1, layer 4 of
			// 10 reads as region 1, area 2, layer 5 of 10.
			planetProgressLabel.text = L.Get("PlanetProgressHud").Replace("[region]", (planetLayerInfo.planetRegionNumber + 1).ToString())
				.Replace("[area]", (planetLayerInfo.regionAreaNumber + 1).ToString())
				.Replace("[curLayer]", (planetLayerInfo.layerNumberInArea + 1).ToString())
				.Replace("[numLayers]", planetLayerInfo.planetAreaTotalNumLayers.ToString());
		}
	}

	/// <summary>
	/// Every layer change rewrites the progress line; only the first layer of a region, or layer 0
	/// of a core sample area, also triggers the region banner.
	/// </summary>
	void HandleDirtLayerChanged(PlanetLayerInfo planetLayerInfo)
	{
		UpdatePlanetProgressUi(planetLayerInfo);

		// Region label
		if (planetLayerInfo.isFirstLayerInRegion || (planetLayerInfo.isCoreSample && planetLayerInfo.layerNumberInArea == 0))
		{
			// The banner text is built inside the delayed action, so it reads the planet and
			// region at the time the action runs.
			this.CallActionDelayed(() => 
			{
				string stringToUse = string.Empty;
				if(planetLayerInfo.isCoreSample)
				{
					stringToUse = L.Get("PlanetEnterRegion").Replace("[planet]", mCurPlanetDef.planetName)
					.Replace("[region]", L.Get("PlanetCoreSampleLayerName"));
				}
				else
				{
					// Grabbing the region def instead of letting the logic do it and pass it in is a little less efficient, but makes more sense this way.
					string regionName = mCurPlanetDef.GetPlanetRegionDef(planetLayerInfo.planetRegionNumber).name;
					stringToUse = L.Get("PlanetEnterRegion").Replace("[planet]", mCurPlanetDef.planetName)
					.Replace("[region]", regionName);
				}

				regionAnnouncementLabel.gameObject.SetActive(true);
				regionAnnouncementLabel.text = stringToUse;

				// A banner already fading is killed first, so two sequences never tween the same
				// label's alpha at the same time.
				if (mRegionLabelSequence != null)
				{
					mRegionLabelSequence.Kill();
				}
				mRegionLabelSequence = DOTween.Sequence();
				float fadeTime = 0.5f;
				// The sequence fades in over 0.5 seconds, holds for 2.5, fades out over 0.5, and
				// then runs the callback, for 3.5 seconds in all.
				mRegionLabelSequence.Append(regionAnnouncementLabel.DOFade(1, fadeTime).SetEase(Ease.InQuad)); 
				mRegionLabelSequence.AppendInterval(2.5f); 
				mRegionLabelSequence.Append(regionAnnouncementLabel.DOFade(0, fadeTime).SetEase(Ease.OutQuad)); 
				mRegionLabelSequence.AppendCallback(AreaLabelSequenceCompleteCB); 

			});
		}
	}

	/// <summary>
	/// Runs at the end of the banner sequence: hides the label and may request the planet progress
	/// tutorial.
	/// </summary>
	void AreaLabelSequenceCompleteCB()
	{
		regionAnnouncementLabel.gameObject.SetActive(false);

		// The planet progress tutorial is requested once more than 10 normal ground layers have
		// been destroyed in the current game, so it is only checked when a banner finishes.
		if(PlayerDataManager.Instance.ReadStat(GameStatType.CUR_GAME_NORMAL_GROUND_LAYERS_DESTROYED) > 10)
		{
			TutorialManager.Instance.ShowTutorialTryUntilShown(TutorialType.PLANET_PROGRESS_BUTTON);
		}

		// Nulling the field tells the next banner and OnDestroy that no sequence is live.
		if (mRegionLabelSequence != null)
		{
			mRegionLabelSequence.Kill();
			mRegionLabelSequence = null;
		}
	}

	/// <summary>
	/// Shows the completion label and, since a planet has now been completed, the core samples
	/// display.
	/// </summary>
	void HandlePlanetCompleted(DefPlanet planetDef)
	{
		planetCompleteLabel.gameObject.SetActive(true);

        coreSamplesParentGameObject.SetActive(true);
	}

	/// <summary>
	/// Called from Start or from the buildings tab event: shows the diamond shop, restarts the
	/// starter pack offer timer, and queues the diamond store tutorial.
	/// </summary>
	void HandleShowBuildingListItems()
	{
		ShowDiamondShopButton(true);

		// The offered time is reset before UpdateStarterPackUi reads it, so the countdown starts
		// from the fresh remaining time.
		PlayerDataManager.Instance.ResetTimeStarterPackOffered();
		UpdateStarterPackUi();

		// The tutorial request is delayed by 0.1 so it runs after the current call has finished.
		this.CallActionDelayed(() => 
			{
				TutorialManager.Instance.ShowTutorialTryUntilShown(TutorialType.DIAMOND_STORE_BUTTON);
			}, 0.1f);
	}

    /// <summary>
    /// Builds a tooltip listing one line for each planet completed at least once, plus the player's
    /// total core sample damage multiplier.
    /// </summary>
    void HandleCoreSampleUiItemClicked()
    {
        if(CalloutManager.Instance.calloutIsShowing)
        {
            return;
        }

        string title = "Core Samples Tooltip";

        // Skip if a callout is already showing.  This prevents clicking both the coins and the DPS tooltips at the same time.
        if (CalloutManager.Instance.calloutIsShowing)
        {
            return;
        }

        // Each sample
        string calcs = string.Empty;
        // Planets with no completions add no line; if none qualify, "[calcs]" is replaced with an
        // empty string.
        foreach(DefPlanet def in DefDataManager.Instance.GetPlanetDefs())
        {
            if(def.planetData.numTimesCompleted > 0)
            {
                calcs += L.Get("HudTooltipCoreSamplesPerPlanet").Replace("[amount]", (mPlayer.damageMultiplierPerCoreSample / 100).ToString("0.###"))
                                                                .Replace("[planet]", def.planetName.ToLower());
            }
        }

        // The total multiplier is printed with at most three decimals, so 1.25 stays "1.25" and 2
        // prints as "2".
        string message = L.Get("HudTooltipCoreSamples").Replace("[totalmultiplier]", mPlayer.damageMultiplierCoreSamples.ToString("0.###"))
                                                       .Replace("[calcs]", calcs);

		// Opens below the core samples icon, 5 units under its Y, pointing down.
		CalloutManager.ShowCalloutSimpleText(message, coreSamplesIcon.transform.GetPositionX(), coreSamplesIcon.transform.GetPositionY() - 5, title, 
                                            true, CalloutDirection.DIRECTION_DOWN);
    }

    /// <summary>
    /// Lists each money multiplier source that is in effect, then the combined multiplier; when no
    /// source qualifies, a shorter template shows only the total.
    /// </summary>
    void HandleCoinsUiItemClicked()
    {
        if (CalloutManager.Instance.calloutIsShowing)
        {
            return;
        }

        string calcs = string.Empty;
        // Multipliers of 1.001 or less count as no bonus, so a neutral source of exactly 1 is left
        // out of the breakdown.
        if(mPlayer.moneyMultiplierAchievements > 1.001)
        {
            calcs += L.Get("HudTooltipMoneyAchievements").Replace("[amount]", mPlayer.moneyMultiplierAchievements.ToString("0.###"));
        }

        if (mPlayer.moneyMultiplierSkills > 1.001)
        {
            calcs += L.Get("HudTooltipMoneySkills").Replace("[amount]", mPlayer.moneyMultiplierSkills.ToString("0.###"));
        }

        if (mPlayer.moneyMultiplierAdOffers > 1.001)
        {
            calcs += L.Get("HudTooltipMoneyAdOffers").Replace("[amount]", mPlayer.moneyMultiplierAdOffers.ToString("0.###"));
        }

        if (mPlayer.moneyMultiplierDiggerUpgrades > 1.001)
        {
            calcs += L.Get("HudTooltipMoneyDiggerUpgrades").Replace("[amount]", mPlayer.moneyMultiplierDiggerUpgrades.ToString("0.###"));
        }

        if (mPlayer.moneyMultiplierBuildings > 1.001)
        {
            calcs += L.Get("HudTooltipMoneyBuildings").Replace("[amount]", mPlayer.moneyMultiplierBuildings.ToString("0.###"));
        }

        if (mPlayer.moneyMultiplierAdRewards > 1.001)
        {
            calcs += L.Get("HudTooltipMoneyAdRewards").Replace("[amount]", mPlayer.moneyMultiplierAdRewards.ToString("0.###"));
        }

        if (mPlayer.moneyMultiplierArtifacts > 1.001)
        {
            calcs += L.Get("HudTooltipMoneyArtifacts").Replace("[amount]", mPlayer.moneyMultiplierArtifacts.ToString("0.###"));
        }

        if (mPlayer.moneyMultiplierStarterPack > 1.001)
        {
            calcs += L.Get("HudTooltipMoneyStarterPack").Replace("[amount]", mPlayer.moneyMultiplierStarterPack.ToString("0.###"));
        }

        if (mPlayer.moneyMultiplierProspectorPack > 1.001)
        {
            calcs += L.Get("HudTooltipMoneyProspectorPack").Replace("[amount]", mPlayer.moneyMultiplierProspectorPack.ToString("0.###"));
        }

        if (mPlayer.moneyMultiplierInAppPurchases > 1.001)
        {
            calcs += L.Get("HudTooltipMoneyInAppPurchases").Replace("[amount]", mPlayer.moneyMultiplierInAppPurchases.ToString("0.###"));
        }

        if (mPlayer.moneyMultiplierBosses > 1.001)
        {
            calcs += L.Get("HudTooltipMoneyBosses").Replace("[amount]", mPlayer.moneyMultiplierBosses.ToString("0.###"));
        }

        if (mPlayer.moneyMultiplierLunarUpgrades > 1.001)
        {
            calcs += L.Get("HudTooltipMoneyLunarUpgrades").Replace("[amount]", mPlayer.moneyMultiplierLunarUpgrades.ToString("0.###"));
        }

        string message = string.Empty;
        // An empty breakdown means no source passed the threshold.
        if(calcs.Equals(string.Empty))
        {
            message = L.Get("HudTooltipMoneyNoCalcs").Replace("[moneymultiplier]", mPlayer.totalMoneyMultiplier.SpecialFormat());
        }
        else
        {
            // Totals above 1000 get thousands separators and one decimal, so 1234.56 reads
            // "1,234.6" under a comma-grouping culture; smaller totals keep up to three decimals,
            // so 2.5 reads "2.5".
            message = L.Get("HudTooltipMoney").Replace("[moneymultiplier]", mPlayer.totalMoneyMultiplier > 1000 ? mPlayer.totalMoneyMultiplier.ToString("0,0.#") : mPlayer.totalMoneyMultiplier.ToString("0.###"))
                                              .Replace("[calcs]", calcs);
        }

            

		// Same placement as the core samples callout, but anchored on the money icon.
		CalloutManager.ShowCalloutSimpleText(message, moneyIcon.transform.GetPositionX(), moneyIcon.transform.GetPositionY() - 5, "Coins Tooltip", 
                                            true, CalloutDirection.DIRECTION_DOWN);
    }

    /// <summary>
    /// Lists the multiplier sources that apply to tap damage, using the same 1.001 threshold as the
    /// coins tooltip.
    /// </summary>
    void HandleClickDamageUiItemClicked()
    {
        if (CalloutManager.Instance.calloutIsShowing)
        {
            return;
        }

        string calcs = string.Empty;
        if(mPlayer.damageMultiplierAchievements > 1.001)
        {
			calcs += L.Get("HudTooltipDamageAchievements").Replace("[amount]", mPlayer.damageMultiplierAchievements.ToString("0.###"));
        }

		if (mPlayer.damageMultiplierSkills > 1.001)
        {
			calcs += L.Get("HudTooltipDamageSkills").Replace("[amount]", mPlayer.damageMultiplierSkills.ToString("0.###"));
        }

		if (mPlayer.damageMultiplierAdOffers > 1.001)
		{
            calcs += L.Get("HudTooltipDamageAdOffers").Replace("[amount]", mPlayer.damageMultiplierAdOffers.ToString("0.###"));
		}

		// Digger upgrades contribute two separate lines, one for click damage only and one for all
		// damage.
		if (mPlayer.damageMultiplierDiggerUpgradesClickDamage > 1.001)
		{
			calcs += L.Get("HudTooltipDamageDiggerUpgradesClickDamage").Replace("[amount]", mPlayer.damageMultiplierDiggerUpgradesClickDamage.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierDiggerUpgradesAllDamage > 1.001)
		{
			calcs += L.Get("HudTooltipDamageDiggerUpgradesAllDamage").Replace("[amount]", mPlayer.damageMultiplierDiggerUpgradesAllDamage.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierFossils > 1.001)
		{
			calcs += L.Get("HudTooltipDamageFossils").Replace("[amount]", mPlayer.damageMultiplierFossils.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierBuildingsClickDamage > 1.001)
		{
			calcs += L.Get("HudTooltipDamageBuildingsClickDamage").Replace("[amount]", mPlayer.damageMultiplierBuildingsClickDamage.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierAdRewardsClickDamage > 1.001)
		{
			calcs += L.Get("HudTooltipDamageAdRewardsClickDamage").Replace("[amount]", mPlayer.damageMultiplierAdRewardsClickDamage.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierAdRewards > 1.001)
		{
			calcs += L.Get("HudTooltipDamageAdRewardsAllDamage").Replace("[amount]", mPlayer.damageMultiplierAdRewards.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierArtifactsClickDamage > 1.001)
		{
			calcs += L.Get("HudTooltipDamageArtifactsClickDamage").Replace("[amount]", mPlayer.damageMultiplierArtifactsClickDamage.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierStarterPackClickDamage > 1.001)
		{
			calcs += L.Get("HudTooltipDamageStarterPackClickDamage").Replace("[amount]", mPlayer.damageMultiplierStarterPackClickDamage.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierTurboTapperPack > 1.001)
		{
			calcs += L.Get("HudTooltipDamageTurboTapperPack").Replace("[amount]", mPlayer.damageMultiplierTurboTapperPack.ToString("0.###"));
		}
		if (mPlayer.damageMultiplierCoreSamples > 1.001)
		{
			calcs += L.Get("HudTooltipDamageCoreSamples").Replace("[amount]", mPlayer.damageMultiplierCoreSamples.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierInAppPurchases > 1.001)
		{
			calcs += L.Get("HudTooltipDamageInAppPurchases").Replace("[amount]", mPlayer.damageMultiplierInAppPurchases.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierBosses > 1.001)
		{
			calcs += L.Get("HudTooltipDamageBosses").Replace("[amount]", mPlayer.damageMultiplierBosses.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierLunarUpgrades > 1.001)
		{
			calcs += L.Get("HudTooltipDamageLunarUpgrades").Replace("[amount]", mPlayer.damageMultiplierLunarUpgrades.ToString("0.###"));
		}

		string message = string.Empty;
		if (calcs.Equals(string.Empty))
		{
			// With no qualifying source, only the current click damage stat is shown.
			message = L.Get("HudTooltipTapDamageNoCalcs").Replace("[tapdamage]", mPlayer.ReadStat(PlayerStatType.ClickDamage).SpecialFormat());
		}
		else
		{
			// The total hero damage multiplier uses the same above-1000 format switch as the money
			// tooltip.
			message = L.Get("HudTooltipTapDamage").Replace("[tapdamage]", mPlayer.ReadStat(PlayerStatType.ClickDamage).SpecialFormat())
                                              .Replace("[calcs]", calcs)
                                              .Replace("[totalmultiplier]", mPlayer.totalHeroDamageMultiplier > 1000 ? mPlayer.totalHeroDamageMultiplier.ToString("0,0.#") : mPlayer.totalHeroDamageMultiplier.ToString("0.###"));
		}

		// Opens upward from the click damage origin transform.
		CalloutManager.ShowCalloutSimpleText(message, clickDamageTooltipOrigin.GetPositionX(), clickDamageTooltipOrigin.GetPositionY(), "Click Damage Tooltip", 
                                             true, CalloutDirection.DIRECTION_UP);
    }

    /// <summary>
    /// Lists the multiplier sources that apply to digger damage per second; the set differs from
    /// the click damage list, with all-digger building, ad reward, artifact and boss lines instead
    /// of click-damage ones.
    /// </summary>
    void HandleDpsUiItemClicked()
    {
		if (CalloutManager.Instance.calloutIsShowing)
		{
			return;
		}

		string calcs = string.Empty;
		if (mPlayer.damageMultiplierAchievements > 1.001)
		{
			calcs += L.Get("HudTooltipDamageAchievements").Replace("[amount]", mPlayer.damageMultiplierAchievements.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierSkills > 1.001)
		{
			calcs += L.Get("HudTooltipDamageSkills").Replace("[amount]", mPlayer.damageMultiplierSkills.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierAdOffers > 1.001)
		{
			calcs += L.Get("HudTooltipDamageAdOffers").Replace("[amount]", mPlayer.damageMultiplierAdOffers.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierDiggerUpgradesAllDamage > 1.001)
		{
			calcs += L.Get("HudTooltipDamageDiggerUpgradesAllDamage").Replace("[amount]", mPlayer.damageMultiplierDiggerUpgradesAllDamage.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierFossils > 1.001)
		{
			calcs += L.Get("HudTooltipDamageFossils").Replace("[amount]", mPlayer.damageMultiplierFossils.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierBuildingsAllDiggers > 1.001)
		{
			calcs += L.Get("HudTooltipDamageBuildingsAllDiggers").Replace("[amount]", mPlayer.damageMultiplierBuildingsAllDiggers.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierAdRewardsAllDiggers > 1.001)
		{
			calcs += L.Get("HudTooltipDamageAdRewardsAllDiggers").Replace("[amount]", mPlayer.damageMultiplierAdRewardsAllDiggers.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierAdRewards > 1.001)
		{
			calcs += L.Get("HudTooltipDamageAdRewardsAllDamage").Replace("[amount]", mPlayer.damageMultiplierAdRewards.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierArtifactsAllDiggers > 1.001)
		{
			calcs += L.Get("HudTooltipDamageArtifactsAllDiggers").Replace("[amount]", mPlayer.damageMultiplierArtifactsAllDiggers.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierCoreSamples > 1.001)
		{
			calcs += L.Get("HudTooltipDamageCoreSamples").Replace("[amount]", mPlayer.damageMultiplierCoreSamples.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierTurboTapperPack > 1.001)
		{
			calcs += L.Get("HudTooltipDamageTurboTapperPack").Replace("[amount]", mPlayer.damageMultiplierTurboTapperPack.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierInAppPurchases > 1.001)
		{
			calcs += L.Get("HudTooltipDamageInAppPurchases").Replace("[amount]", mPlayer.damageMultiplierInAppPurchases.ToString("0.###"));
		}

		// The hero sleeping bonus is listed only while ClickGame reports the hero as asleep, even
		// if the multiplier is above the threshold.
		if (ClickGame.Instance.heroSleeping && mPlayer.damageMultiplierHeroSleepingAllDiggers > 1.001)
		{
			calcs += L.Get("HudTooltipDamageHeroSleeping").Replace("[amount]", mPlayer.damageMultiplierHeroSleepingAllDiggers.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierBossesAllDiggers > 1.001)
		{
			calcs += L.Get("HudTooltipDamageBossesAllDiggers").Replace("[amount]", mPlayer.damageMultiplierBossesAllDiggers.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierBosses > 1.001)
		{
			calcs += L.Get("HudTooltipDamageBosses").Replace("[amount]", mPlayer.damageMultiplierBosses.ToString("0.###"));
		}

		if (mPlayer.damageMultiplierLunarUpgrades > 1.001)
		{
			calcs += L.Get("HudTooltipDamageLunarUpgrades").Replace("[amount]", mPlayer.damageMultiplierLunarUpgrades.ToString("0.###"));
		}

		string message = string.Empty;
		if (calcs.Equals(string.Empty))
		{
			message = L.Get("HudTooltipDPSNoCalcs").Replace("[dps]", mPlayer.ReadStat(PlayerStatType.Dps).SpecialFormat());
		}
		else
		{
			// Total digger damage multiplier, formatted with the same above-1000 switch.
			message = L.Get("HudTooltipDPS").Replace("[dps]", mPlayer.ReadStat(PlayerStatType.Dps).SpecialFormat())
											  .Replace("[calcs]", calcs)
											  .Replace("[totalmultiplier]", mPlayer.totalDiggerDamageMultiplier > 1000 ? mPlayer.totalDiggerDamageMultiplier.ToString("0,0.#") : mPlayer.totalDiggerDamageMultiplier.ToString("0.###"));
		}

		CalloutManager.ShowCalloutSimpleText(message, dpsTooltipOrigin.GetPositionX(), dpsTooltipOrigin.GetPositionY(), "DPS Tooltip", 
                                            true, CalloutDirection.DIRECTION_UP);
	}

	/// <summary>
	/// Shows active and pending fossils, the per-fossil damage bonus and its sources, and the
	/// resulting damage multiplier.
	/// </summary>
	void HandleFossilsUiItemClicked()
    {
		if (CalloutManager.Instance.calloutIsShowing)
		{
			return;
		}

        // Each active fossil adds totalFossilDamageBonusPercent percent, and the result is offset
        // from 1 so zero fossils give a multiplier of exactly 1.
        double bonusMultiplier = 1.0 + (mPlayerDataManager.curFossils * (mPlayer.totalFossilDamageBonusPercent / 100));
        string bonusMultiplierString = string.Empty;
        // Below 1000 the multiplier keeps two decimals, so 6 reads "6.00"; from 1000 up it is
        // rounded to a whole number with grouping, so 12345.6 reads "12,346" under a
        // comma-grouping culture.
        if(bonusMultiplier < 1000)
        {
            bonusMultiplierString = bonusMultiplier.ToString("0.00");
        }
        else
        {
            bonusMultiplierString = bonusMultiplier.ToString("0,0");
        }

		// The base line is always present, so calcs is never empty here, and emptiness cannot pick
		// the template.
		string calcs = L.Get("HudTooltipFossilsBase").Replace("[amount]", mPlayer.damageBonusPercentPerFossilBase.ToString("0.###"));

        // Counts only the extra sources, so the short template is chosen when nothing beyond the
        // base bonus applies.
        int calcsCountCheck = 0;
        
        if(mPlayer.damageBonusPercentPerFossilAchievements > 0.001)
        {
            calcs += L.Get("HudTooltipFossilsAchievements").Replace("[amount]", mPlayer.damageBonusPercentPerFossilAchievements.ToString("0.###"));
            calcsCountCheck++;
        }

        if (mPlayer.damageBonusPercentPerFossilBuildings > 0.001)
        {
            calcs += L.Get("HudTooltipFossilsBuildings").Replace("[amount]", mPlayer.damageBonusPercentPerFossilBuildings.ToString("0.###"));
            calcsCountCheck++;
		}

		if (mPlayer.damageBonusPercentPerFossilAdRewards > 0.001)
		{
			calcs += L.Get("HudTooltipFossilsAdRewards").Replace("[amount]", mPlayer.damageBonusPercentPerFossilAdRewards.ToString("0.###"));
			calcsCountCheck++;
		}

		if (mPlayer.damageBonusPercentPerFossilArtifacts > 0.001)
		{
			calcs += L.Get("HudTooltipFossilsArtifacts").Replace("[amount]", mPlayer.damageBonusPercentPerFossilArtifacts.ToString("0.###"));
			calcsCountCheck++;
		}

		if (mPlayer.damageBonusPercentPerFossilJurassicPack > 0.001)
		{
			calcs += L.Get("HudTooltipFossilsJurassicPack").Replace("[amount]", mPlayer.damageBonusPercentPerFossilJurassicPack.ToString("0.###"));
			calcsCountCheck++;
		}

		if (mPlayer.damageBonusPercentPerFossilBosses > 0.001)
		{
			calcs += L.Get("HudTooltipFossilsBosses").Replace("[amount]", mPlayer.damageBonusPercentPerFossilBosses.ToString("0.###"));
			calcsCountCheck++;
		}

		if (mPlayer.damageBonusPercentPerFossilLunarUpgrades > 0.001)
		{
			calcs += L.Get("HudTooltipFossilsLunarUpgrades").Replace("[amount]", mPlayer.damageBonusPercentPerFossilLunarUpgrades.ToString("0.###"));
			calcsCountCheck++;
		}

		string message = string.Empty;
        // Per-fossil bonuses are additive percents, so these checks use a 0.001 threshold above
        // zero instead of the 1.001 used for multipliers.
        if(calcsCountCheck == 0)
        {
            message = L.Get("HudTooltipFossilsNoCalcs").Replace("[active]", mPlayerDataManager.curFossils.SpecialFormat())
                                                  .Replace("[pending]", mPlayerDataManager.curPendingPrestigeFossils.SpecialFormat())
                                                  .Replace("[bonus]", mPlayer.totalFossilDamageBonusPercent.ToString("0.#"))
                                                  .Replace("[totalmultiplier]", bonusMultiplierString);
        }
        else
        {
            message = L.Get("HudTooltipFossils").Replace("[active]", mPlayerDataManager.curFossils.SpecialFormat())
                                                  .Replace("[pending]", mPlayerDataManager.curPendingPrestigeFossils.SpecialFormat())
                                                  .Replace("[bonus]", mPlayer.totalFossilDamageBonusPercent.ToString("0.#"))
                                                  .Replace("[calcs]", calcs)
                                                  .Replace("[totalmultiplier]", bonusMultiplierString);
        }

		CalloutManager.ShowCalloutSimpleText(message, fossilsTooltipOrigin.GetPositionX(), fossilsTooltipOrigin.GetPositionY(),"Fossils Tooltip", 
                                            true, CalloutDirection.DIRECTION_UP);
    }

	/// <summary>
	/// Opens the bosses popup and marks it open so finished fights do not raise the notifier behind
	/// it.
	/// </summary>
	void HandleBossesButtonClicked()
	{
		// A boss is started first, when none is active, so activeBossDef is set before the popup
		// data is built.
		ClickGame.Instance.bossManager.StartBossIfNoActiveBoss();

		PopupDataBosses popupBossesData = new PopupDataBosses(ClickGame.Instance.bossManager.activeBossDef, UiTransitionType.None);
		PopupManager.Instance.ShowPopupOnStack<PopupBosses>(popupBossesData, true, 0.8f, 0);
        
		// Stays true until PopupBosses raises its closed event.
		mBossesPopupOpen = true;

		// Opening the popup counts as seeing the result, so the notifier is cleared.
		bossCompleteNotifier.SetActive(false);
	}

	/// <summary>
	/// Lets later boss results show the notifier again.
	/// </summary>
	void HandleBossesPopupClosed()
	{
		mBossesPopupOpen = false;
	}

	/// <summary>
	/// The result is ignored; a win or a loss both light the notifier, but only while the popup is
	/// closed.
	/// </summary>
	void HandleBossFinished(bool playerWon)
	{
		if(!mBossesPopupOpen)
		{
			bossCompleteNotifier.SetActive(true);
		}
	}

	/// <summary>
	/// Opens the lunar store popup with no transition; the button's visibility is decided in Start
	/// and ShowLunarStoreButton.
	/// </summary>
	void HandleLunarStoreButtonClicked()
	{
		PopupDataLunarStore popupLunarStoreData = new PopupDataLunarStore(UiTransitionType.None);
		PopupManager.Instance.ShowPopupOnStack<PopupLunarStore>(popupLunarStoreData, true, 0.8f, 0);
	}

	// UI Updating

	void RefreshUi()
	{
		// Rebuilds the six currency and damage labels from current values; used at the end of
		// Start and when the number format changes.
		UpdateMoneyLabel();
		UpdateDiamondsLabel();
		UpdateFossilsLabel();
		UpdateCoreSamplesLabel();
		UpdateClickDamageLabel();
		UpdateDpsLabel();
	}

	void UpdateMoneyLabel()
	{
		// Money goes through SpecialFormat, so it follows the number format setting.
		moneyLabel.text = mPlayerDataManager.curMoney.SpecialFormat();
	}

	void UpdateDiamondsLabel()
	{
		// Diamonds and core samples are written with plain ToString, so the number format toggle
		// does not change them.
		diamondLabel.text = mPlayerDataManager.curDiamonds.ToString();
	}

	void UpdateFossilsLabel()
	{
		// Pending prestige fossils below 0.1 count as none, and only the current total is shown.
		if (mPlayerDataManager.curPendingPrestigeFossils < 0.1f)
		{
			fossilLabel.text = mPlayerDataManager.curFossils.SpecialFormat();
		}
		else
		{
			// With pending fossils, the localized template shows both the current and the pending
			// amounts.
			fossilLabel.text = L.Get("HudFossils").Replace("[current]", mPlayerDataManager.curFossils.SpecialFormat())
				.Replace("[prestige]", mPlayerDataManager.curPendingPrestigeFossils.SpecialFormat());
		}
	}

	void UpdateCoreSamplesLabel()
	{
		coreSamplesLabel.text = mPlayerDataManager.curCoreSamples.ToString();
	}

	void UpdateClickDamageLabel()
	{
		// Uses mPlayer.clickDamage, read straight from the player, inside the cached "[value]"
		// template.
		clickDamageLabel.text = mClickDamageText.Replace("[value]", mPlayer.clickDamage.SpecialFormat());
	}

	void UpdateDpsLabel()
	{
		dpsLabel.text = mDpsText.Replace("[value]", mPlayer.dps.SpecialFormat());
	}

	// Public

	public float scrollingListsTopY
	{
		get
		{
			// Local Y of topMask; the hero skill manager is placed relative to it in Start.
			return topMask.transform.GetLocalPositionY();
		}
	}

	public void ShowDiamondShopButton(bool show)
	{
		// Visibility is delegated to the collapsible button list by button type.
		buttonList.ToggleButtonVisibility(show, CollapsibleButtonListButtonType.DiamondShop);
	}

	public void ShowPendingCoinsAwardButton(bool show)
	{
		// After showing the button, the away coins tutorial is queued if it has not been viewed.
		buttonList.ToggleButtonVisibility(show, CollapsibleButtonListButtonType.AwardPendingCoins);

		if (show && !PlayerDataManager.Instance.TutorialHasBeenViewed(TutorialType.AWAY_COINS_BUTTON))
		{
			// The tutorial is placed 40 units right of and 20 units below the button, looked up
			// when the delayed action runs.
			this.CallActionDelayed(() =>
			{
				tk2dUIUpDownButton button = buttonList.GetButton(CollapsibleButtonListButtonType.AwardPendingCoins);
				TutorialManager.Instance.ShowTutorialOnlyTryOnce(TutorialType.AWAY_COINS_BUTTON, button.transform.GetPositionX() + 40, button.transform.GetPositionY() - 20);
			});
		}
	}

	public bool awayCoinsPopupShowing
	{
		// Forwarded from the button list, which tracks the away coins popup.
		get { return buttonList.awayCoinsPopupShowing; }
	}

	public void ShowAdOfferButton(bool show)
	{
		// Shows or hides the ad offer button in the collapsible list.
		buttonList.ToggleButtonVisibility(show, CollapsibleButtonListButtonType.AdOffer);
	}

	/// <summary>
	/// Shows the multiplier panel and sets its text and icon from the offer definition.
	/// </summary>
	public void ShowAdOfferMultiplierUi(DefAdOffer adOfferDef)
	{
		adOfferMultiplierUi.gameObject.SetActive(true);
		// The amount is treated as a percent and 1 is added, so the offer is shown as a
		// multiplier, for example 2 for an amount of 100.
		adOfferMultiplierLabel.text = L.Get("AdOfferMultiplier").Replace("[multiplier]", ((adOfferDef.amount / 100) + 1).ToString());

		// Only the two known stat def ids change the icon; the default case leaves the previous
		// sprite.
		switch(adOfferDef.playerStatTypeDefId)
		{
			case AD_OFFER_STAT_DEF_ID_CLICK_DAMAGE:
				adOfferMultiplierIcon.SetSprite("hud_ad_bonus_damage");
				break;
			case AD_OFFER_STAT_DEF_ID_MONEY:
				adOfferMultiplierIcon.SetSprite("hud_ad_bonus_coins");
				break;
			default:
				break;
		}
	}

	public void HideAdOfferMultiplierUi()
	{
		// Hides the whole panel, including the time remaining label.
		adOfferMultiplierUi.gameObject.SetActive(false);
	}

	public void UpdateAdOfferMultiplierTimeRemaining(float timeRemainingS)
	{
		// The caller supplies the remaining seconds; this only formats them as minutes and
		// seconds.
		adOfferMultiplierTimeRemainingLabel.text = Helpers.FormatTimeMinutesAndSeconds(timeRemainingS, false);
	}

	public void ShowLunarStoreButton()
	{
		// Shows the lunar store button without checking the flags or the planet, unlike Start.
		lunarStoreButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Runs only while a limited-time offer is active, and advances the shown countdown in
	/// whole-second steps.
	/// </summary>
	void Update()
	{
		if (!mOfferLimitedTimeStarterPack)
		{
			return;
		}

		// Frame time accumulates until a full second passes; with 0.4 second frames the total goes
		// 0.4, 0.8, 1.2, a tick fires and 0.2 carries over.
		mCurTimeS += Time.deltaTime;
		if (mCurTimeS >= 1f)
		{
			mCurTimeS -= 1f;
			mLimitedTimeStarterPackTimeRemainingS -= 1f;
			starterPackTimeRemainingLabel.text = Helpers.FormatTimeDaysHoursMinutesAndSeconds(Mathf.RoundToInt(mLimitedTimeStarterPackTimeRemainingS));

			// At zero or below the button is hidden and the countdown stops, matching the expiry
			// check in UpdateStarterPackUi.
			if (mLimitedTimeStarterPackTimeRemainingS <= 0f)
			{
				buyStarterPackButton.gameObject.SetActive(false);
				mOfferLimitedTimeStarterPack = false;
			}
		}
	}

	/// <summary>
	/// Time spent paused is not counted by the per-frame countdown, so on resume the remaining time
	/// is reloaded from saved data.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			UpdateStarterPackUi();
		}
	}

	/// <summary>
	/// A banner sequence still running is killed so it cannot keep tweening the label of a
	/// destroyed HUD.
	/// </summary>
	void OnDestroy()
	{
		if (mRegionLabelSequence != null)
		{
			mRegionLabelSequence.Kill();
			mRegionLabelSequence = null;
		}
	}
}
