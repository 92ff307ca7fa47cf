/*
 * Shows a tutorial header item and then one item per ad reward definition, adding reward items
 * only once the SHOW_AD_REWARD_LIST_ITEMS flag is set. Handlers hooked in OnEnable and unhooked in
 * OnDisable re-check that flag after a watched video, refresh every item on a video or an unlock,
 * and pass each diamond total to every reward item.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdRewardsScrollingList : BaseVerticalScrollingList
{
	public GameObject listTutorialListItemPrefab;

	/// <summary>
	/// False until AddInitialItems has run, so OnEnable only re-checks for reward items on later
	/// enables, for example when the flag was set while the list was hidden.
	/// </summary>
	private bool mInitialized;
	private List<AdRewardListItem> mAdRewardListItems = new List<AdRewardListItem>();

	protected override void OnEnable()
	{
		base.OnEnable ();
		AdMediationManagerMobile.OnRewardedVideoWatched += HandleRewardedVideoWatched;
		PlayerDataManager.OnDiamondsModified += HandleDiamondsModified;
		AdRewardListItem.OnAdRewardUnlocked += HandleAdRewardUnlocked;

		if (mInitialized)
			CheckAndAddAdRewardListItems ();
	}

	private void OnDisable()
	{
		AdMediationManagerMobile.OnRewardedVideoWatched -= HandleRewardedVideoWatched;
		PlayerDataManager.OnDiamondsModified -= HandleDiamondsModified;
		AdRewardListItem.OnAdRewardUnlocked -= HandleAdRewardUnlocked;
	}
	
	// Handler Methods //
	
	private void HandleRewardedVideoWatched()
	{
		CheckAndAddAdRewardListItems ();
		RefreshUiAllItems ();
	}

	private void HandleDiamondsModified(int totalDiamonds, int deltaDiamonds)
	{
		for (int i = 0; i <  mAdRewardListItems.Count; i++)
		{
			mAdRewardListItems[i].DiamondsModified (totalDiamonds);
		}
	}

	private void HandleAdRewardUnlocked()
	{
		RefreshUiAllItems ();
	}

	// Add List Items //
	
	protected override void AddInitialItems ()
	{
		AddTutorialListItem ();
		CheckAndAddAdRewardListItems ();
		mInitialized = true;
	}

	private void CheckAndAddAdRewardListItems()
	{
		// The empty check builds the reward items at most once, all definitions together; later
		// calls only redo the tutorial step below.
		if (mAdRewardListItems.Count == 0 && Singleton<PlayerDataManager>.Instance.FlagIsSet (FlagType.SHOW_AD_REWARD_LIST_ITEMS))
		{
			List<DefAdReward> adRewardDefs = Singleton<DefDataManager>.Instance.GetAdRewardDefs ();
			
			foreach (DefAdReward def in adRewardDefs)
			{
				AddListItem (def);
			}
		}

		if (mAdRewardListItems.Count > 0 && !Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed (TutorialType.AD_REWARDS))
		{
			// Jumping to the start comes before the delayed call reads the first item's sprite
			// position for the tutorial pointer.
			ScrollImmediate (0f);

			this.CallActionDelayed (() =>
			{
				Singleton<TutorialManager>.Instance.ShowTutorialOnlyTryOnce (TutorialType.AD_REWARDS, mAdRewardListItems[0].bgSprite.transform.GetPositionX () - 90f, mAdRewardListItems[0].bgSprite.transform.GetPositionY () + 20f);
			});
		}
	}

	private void AddListItem(DefAdReward adRewardDef)
	{
		AdRewardListItem item = Helpers.CreateInstance<AdRewardListItem>(listItemPrefab, transform);
		item.Initialize (adRewardDef);
		AddItem (item);
		mAdRewardListItems.Add (item);
	}

	private void AddTutorialListItem()
	{
		ListTutorialListItem item = Helpers.CreateInstance<ListTutorialListItem>(listTutorialListItemPrefab, transform);
		item.Initialize ("tutorial_icon_ad_reward", L.Get ("AdRewardTutorialTitle"), L.Get ("AdRewardTutorialDesc"));
		AddItem (item);
	}
}
