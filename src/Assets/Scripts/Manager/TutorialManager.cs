/*
 * Shows tutorials as one-button callouts when no popup, modal dialog or callout is on screen. A
 * caller either asks for a tutorial once, and the request is dropped if it can't show now, or
 * queues its id in a pending list. Update rescans that list on a countdown, 10 seconds at first
 * and every 5 after, and shows the first entry that can show. The showing flag blocks further
 * scans until TutorialDismissed clears it, removes the id from the pending list and records it as
 * viewed with PlayerDataManager, after which requests for that type are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : PersistentSingleton<TutorialManager>
{
	/// <summary>
	/// Countdown before the first pending-list scan after Awake; later scans wait
	/// NORMAL_TUTORIAL_CHECK_DELAY.
	/// </summary>
	private const float INITIAL_TUTORIAL_CHECK_DELAY = 10f;
	private const float NORMAL_TUTORIAL_CHECK_DELAY = 5f;

	/// <summary>
	/// Integer ids of TutorialType values waiting to be shown, in the order they were requested,
	/// which sets their priority in Update.
	/// </summary>
	private List<int> mPendingTutorialIds;
	/// <summary>
	/// Seconds left until the next pending-list scan, reduced by each frame's deltaTime.
	/// </summary>
	private float mCurTutorialCheckTimeS;
	/// <summary>
	/// Set when a callout is shown and cleared only by TutorialDismissed; while it is set, Update
	/// starts no pending tutorial.
	/// </summary>
	private bool mTutorialShowing;


	//---------------------------------------
	public override void Awake()
	{
		base.Awake();

		// The pending list is fetched once here, and every later add and remove goes through this
		// field.
		mPendingTutorialIds = Singleton<PlayerDataManager>.Instance.pendingTutorialIds;
		mCurTutorialCheckTimeS = INITIAL_TUTORIAL_CHECK_DELAY;
	}


	//---------------------------------------
	private void Update()
	{
		// For example, with frames of 0.02 s the first scan happens on frame 500 (10 / 0.02), and
		// after that every 250 frames.
		mCurTutorialCheckTimeS -= Time.deltaTime;
		if(mCurTutorialCheckTimeS <= 0f)
		{
			// The timer is reset before the check, so the next scan is 5 seconds away whether or
			// not anything gets shown.
			mCurTutorialCheckTimeS = NORMAL_TUTORIAL_CHECK_DELAY;

			//If no tutorial is showing and there's a pending tutorial, check if we can show one and if so show it
			if(mTutorialShowing == false && mPendingTutorialIds.Count > 0)
			{
				// Entries are checked in list order; a shown id stays in the list until
				// TutorialDismissed removes it.
				for(int i = 0; i < mPendingTutorialIds.Count; i++)
				{
					if(CanShowTutorial(mPendingTutorialIds[i]))
					{
						// No position overrides are passed here, so types that take overridePosX/Y
						// get (0, 0) when shown from the pending list.
						ShowTutorialImmediate(mPendingTutorialIds[i]);
						break;//stop once we hit the first one that we can show
					}
				}
			}
		}
	}


	//---------------------------------------
	private bool CanShowTutorial(int tutorialTypeId) { return CanShowTutorial((TutorialType)tutorialTypeId); }
	/// <summary>
	/// Every handled type uses the same rule: nothing else is showing on screen. A type without a
	/// case here logs an error and can't be shown, so a new TutorialType needs a case both here and
	/// in ShowTutorialImmediate.
	/// </summary>
	private bool CanShowTutorial(TutorialType tutorialType)
	{
		switch(tutorialType)
		{
			case TutorialType.PENDING_FOSSIL_COLLECTED:
			case TutorialType.PLANET_PROGRESS_BUTTON:
			case TutorialType.CLICK_DIGGER_FOR_DETAILS:
			case TutorialType.UNLOCK_SKILLS:
			case TutorialType.USE_SKILLS:
			case TutorialType.LEVEL_UP_DIGGER:
			case TutorialType.BUY_ALL_DIGGER_UPGRADES:
			case TutorialType.HERO_LIST_BIG_BANG_BUTTON:
			case TutorialType.LEVEL_UP_HERO:
			case TutorialType.BUILDINGS:
			case TutorialType.DIAMOND_STORE_BUTTON:
			case TutorialType.HIRE_BENEFACTORS_1:
			case TutorialType.HIRE_BENEFACTORS_2:
			case TutorialType.ACHIEVEMENTS:
			case TutorialType.AD_REWARDS:
			case TutorialType.CORE_SAMPLE:
			case TutorialType.BUILDING_LEVEL_UP:
			case TutorialType.BUY_MULTIPLE_LEVELS_BUTTON:
			case TutorialType.BOSSES_BUTTON:
			case TutorialType.AWAY_COINS_BUTTON:
			case TutorialType.LUNAR_STORE_BUTTON:
			case TutorialType.MOON_UNLOCKED:
				return !Singleton<PopupManager>.Instance.isPopupShowing
					&& Singleton<ModalDialogManager>.Instance.dialogIsShowing == false
					&& Singleton<CalloutManager>.Instance.calloutIsShowing == false;
			default:
				Debug.LogError("TutorialManager.CanShowTutorial called for unhandled TutorialType: {0}", tutorialType);
				return false;
		}
	}


	//---------------------------------------
	public void ShowTutorialTryUntilShown(TutorialType tutorialType)
	{
		// Viewed tutorials are ignored, and an id already pending is not added again, so repeated
		// calls add nothing. Otherwise the id is queued before the immediate attempt, so a failed
		// attempt is retried on Update's next scan.
		int tutorialTypeId = (int)tutorialType;

		//don't try to show tutorial if it has already been viewed!
		if(Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed(tutorialTypeId))
			return;

		//Nothing to do if tutorial is already in the pending list
		if(mPendingTutorialIds.Contains(tutorialTypeId))
			return;

		// Queued even when it shows right away, so it stays pending until dismissed.
		mPendingTutorialIds.Add(tutorialTypeId);

		//Check if tutorial can be displayed immediately, go ahead and do that
		if(CanShowTutorial(tutorialType))
		{
			ShowTutorialImmediate(tutorialTypeId);
		}
	}


	//---------------------------------------
	public void ShowTutorialOnlyTryOnce(TutorialType tutorialType, float overridePosX = (0.0f), float overridePosY = (0.0f))
	{
		// Unlike ShowTutorialTryUntilShown, the id is never queued, so a request made while a
		// popup, dialog or callout is up is lost. The override coordinates are passed through for
		// the types that take their position from the caller.
		int tutorialTypeId = (int)tutorialType;

		if(Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed(tutorialTypeId))
			return;

		//Immediately show if possible, otherwise it'll just be ignored
		if(CanShowTutorial(tutorialType))
		{
			ShowTutorialImmediate(tutorialTypeId, overridePosX, overridePosY);
		}
	}
	

	//---------------------------------------
	private void ShowTutorialImmediate(int tutorialTypeId, float overridePosX = (0.0f), float overridePosY = (0.0f))
	{
		// Set before the switch, so Update skips scanning from here until TutorialDismissed.
		mTutorialShowing = true;

		//Show corresponding tutorial callout with appropriate positioning/direction/etc
		string calloutText = L.Get("TutorialType_"+tutorialTypeId);
		switch((TutorialType)tutorialTypeId)
		{
			case TutorialType.PENDING_FOSSIL_COLLECTED:
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		Singleton<ClickGame>.Instance.gameHud.fossilIcon.transform.GetPositionX(), Singleton<ClickGame>.Instance.gameHud.fossilIcon.transform.GetPositionY(),
																		"Pending Fossil Tutorial Callout", true, CalloutDirection.DIRECTION_UP);
				break;

			// Anchored on the planet progress button and shifted 18 right and 32 down; a button at
			// (100, 200) places the callout at (118, 168). MOON_UNLOCKED uses the same anchor and
			// offsets.
			case TutorialType.PLANET_PROGRESS_BUTTON:
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		Singleton<ClickGame>.Instance.gameHud.planetProgressButton.transform.GetPositionX() + 18f,
																		Singleton<ClickGame>.Instance.gameHud.planetProgressButton.transform.GetPositionY() - 32f,
																		"Planet Progress Button Tutorial Callout", true, CalloutDirection.DIRECTION_DOWN);
				break;
			// This case and the others that pass overridePosX/Y depend on the caller for position;
			// only the label and pointing direction are fixed here.
			case TutorialType.CLICK_DIGGER_FOR_DETAILS:
				//positioning set by tutorial callout within top scroll list
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		overridePosX,
																		overridePosY,
																		"Click Digger List Item For Details Tutorial Callout", true, CalloutDirection.DIRECTION_UP);
				break;
			case TutorialType.UNLOCK_SKILLS:
				//positioning set by tutorial callout within buy skills button
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		overridePosX,
																		overridePosY,
																		"Unlock Prospector Skills Tutorial Callout", true, CalloutDirection.DIRECTION_DOWN);
				break;
			case TutorialType.USE_SKILLS:
				//positioning set by tutorial callout within buy skills button
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		overridePosX,
																		overridePosY,
																		"Use Prospector Skills Tutorial Callout", true, CalloutDirection.DIRECTION_UP);
				break;
			case TutorialType.LEVEL_UP_DIGGER:
				//positioning set by tutorial callout within buy digger button
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		overridePosX,
																		overridePosY,
																		"Level Up First Digger Tutorial Callout", true, CalloutDirection.DIRECTION_UP);
				break;
			case TutorialType.BUY_ALL_DIGGER_UPGRADES:
				//positioning set by tutorial callout within buy digger button
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		overridePosX,
																		overridePosY,
																		"Buy All Digger Upgrades Button Tutorial Callout", true, CalloutDirection.DIRECTION_UP);
				break;
			case TutorialType.HERO_LIST_BIG_BANG_BUTTON:
				//positioning set by tutorial callout within top scroll list
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		overridePosX,
																		overridePosY,
																		"Hero List Big Bang Button Tutorial Callout", true, CalloutDirection.DIRECTION_UP);
				break;
			case TutorialType.LEVEL_UP_HERO:
				//positioning set by tutorial callout within buy hero button
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		overridePosX,
																		overridePosY,
																		"Hero Level Up Tutorial Callout", true, CalloutDirection.DIRECTION_UP);
				break;
			case TutorialType.BUILDINGS:
				//positioning set by tutorial callout within buy hero button
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		overridePosX,
																		overridePosY,
																		"Buildings Tutorial Callout", true, CalloutDirection.DIRECTION_UP);
				break;
			case TutorialType.DIAMOND_STORE_BUTTON:
				// Shifted 40 right and 20 down with the arrow pointing right, the same offsets the
				// bosses button case uses.
				tk2dUIUpDownButton diamondShopButton = Singleton<ClickGame>.Instance.gameHud.buttonList.diamondShopButton;
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		diamondShopButton.transform.GetPositionX() + 40f, diamondShopButton.transform.GetPositionY() - 20f,
																		"Diamond Store Button Tutorial Callout", true, CalloutDirection.DIRECTION_RIGHT);
				break;
			case TutorialType.HIRE_BENEFACTORS_1:
				//with either maximum requirements unfulfilled or
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		overridePosX,
																		overridePosY,
																		"Hire Benefactors Disabled Tutorial Callout", true, CalloutDirection.DIRECTION_UP);
				break;
			case TutorialType.HIRE_BENEFACTORS_2:
				//with maximum requirements fulfilled
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		overridePosX,
																		overridePosY,
																		"Hire Benefactors Enabled Tutorial Callout", true, CalloutDirection.DIRECTION_UP);
				break;
			case TutorialType.ACHIEVEMENTS:
				//positioning set by tutorial callout within achievements
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		overridePosX,
																		overridePosY,
																		"Achievements Tutorial Callout", true, CalloutDirection.DIRECTION_UP);
				break;
			case TutorialType.AD_REWARDS:
				//positioning set by tutorial callout within ad rewards popup
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		overridePosX,
																		overridePosY,
																		"Ad Rewards Tutorial Callout", true, CalloutDirection.DIRECTION_UP);
				break;
			// Placed directly at the core samples icon's x and 5 below it, pointing down.
			case TutorialType.CORE_SAMPLE:
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		Singleton<ClickGame>.Instance.gameHud.coreSamplesIcon.transform.GetPositionX(),
																		Singleton<ClickGame>.Instance.gameHud.coreSamplesIcon.transform.GetPositionY() - 5f,
																		"Core Sample Tutorial Callout", true, CalloutDirection.DIRECTION_DOWN);
				break;

			case TutorialType.BUILDING_LEVEL_UP:
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		overridePosX,
																		overridePosY,
																		"Building Level Up Tutorial Callout", true, CalloutDirection.DIRECTION_UP);
				break;

			// Follows whichever buy-multiple button the HUD currently exposes, shifted 3 right and
			// 12 down, pointing left.
			case TutorialType.BUY_MULTIPLE_LEVELS_BUTTON:
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		Singleton<ClickGame>.Instance.gameHud.currentBuyMultipleButton.transform.GetPositionX() + 3f,
																		Singleton<ClickGame>.Instance.gameHud.currentBuyMultipleButton.transform.GetPositionY() - 12f,
																		"Buy Multiple Levels Tutorial Callout", true, CalloutDirection.DIRECTION_LEFT);
				break;

			case TutorialType.BOSSES_BUTTON:
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		Singleton<ClickGame>.Instance.gameHud.bossesButton.transform.GetPositionX() + 40f,
																		Singleton<ClickGame>.Instance.gameHud.bossesButton.transform.GetPositionY() - 20f,
																		"Bosses Button Tutorial Callout", true, CalloutDirection.DIRECTION_RIGHT);
				break;
			case TutorialType.AWAY_COINS_BUTTON:
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		overridePosX,
																		overridePosY,
																		"Away Coins Button Tutorial Callout", true, CalloutDirection.DIRECTION_RIGHT);
				break;
			// Same x as the lunar store button and 20 below it, pointing left.
			case TutorialType.LUNAR_STORE_BUTTON:
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		Singleton<ClickGame>.Instance.gameHud.lunarStoreButton.transform.GetPositionX(),
																		Singleton<ClickGame>.Instance.gameHud.lunarStoreButton.transform.GetPositionY() - 20f,
																		"Lunar Store Button Tutorial Callout", true, CalloutDirection.DIRECTION_LEFT);
				break;
			case TutorialType.MOON_UNLOCKED:
				CalloutManager.ShowCalloutOneButtonTutorial(calloutText, (TutorialType)tutorialTypeId,
																		Singleton<ClickGame>.Instance.gameHud.planetProgressButton.transform.GetPositionX() + 18f,
																		Singleton<ClickGame>.Instance.gameHud.planetProgressButton.transform.GetPositionY() - 32f,
																		"Moon Unlocked Tutorial Callout", true, CalloutDirection.DIRECTION_DOWN);
				break;
			default:
				Debug.LogError("TutorialManager.ShowTutorialImmediate called for unhandled TutorialType: {0}", tutorialTypeId);
				break;
		}
	}


	//---------------------------------------
	public void TutorialDismissed(TutorialType tutorialType)
	{
		//Remove tutorial from pending list and mark it as viewed
		mTutorialShowing = false;
		// List.Remove drops the first matching id and does nothing if the id is not pending, as
		// with tutorials shown through ShowTutorialOnlyTryOnce.
		mPendingTutorialIds.Remove((int)tutorialType);
		// Once marked, both Show methods return early for this type.
		Singleton<PlayerDataManager>.Instance.MarkTutorialAsViewed(tutorialType);
	}
}
