/*
 * Shows a tutorial header item and then one item per building definition, added only once the
 * SHOW_BUILDING_LIST_ITEMS flag is set, with a delayed tutorial pointer at the first building
 * while the buildings tutorial is unviewed. Diamond changes re-check that flag and pass the total
 * to each building item, level-ups refresh every item, and build time text is refreshed on
 * application resume and once a second in Update.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BuildingsScrollingList : BaseVerticalScrollingList
{
	public GameObject listTutorialListItemPrefab;

	private bool mInitialized;
	private List<BuildingListItem> mBuildingListItems = new List<BuildingListItem>();
	/// <summary>
	/// Seconds gathered since the last build time refresh; Update subtracts 1 instead of resetting,
	/// so the remainder carries over, for example 1.02 leaves 0.02.
	/// </summary>
	private float mCurTimeS;

	protected override void OnEnable()
	{
		base.OnEnable ();
		PlayerDataManager.OnDiamondsModified += HandleDiamondsModified;
        BuildingManager.OnBuildingLeveledUp += HandleBuildingLeveledUp;
		BuildingManager.OnApplicationResumed += HandleApplicationResumed;

		if (mInitialized)
			CheckAndAddBuildingListItems ();
	}

	private void OnDisable()
	{
		PlayerDataManager.OnDiamondsModified -= HandleDiamondsModified;
		BuildingManager.OnBuildingLeveledUp -= HandleBuildingLeveledUp;
		BuildingManager.OnApplicationResumed -= HandleApplicationResumed;
	}
	
	// Handler Methods //
	
	private void HandleDiamondsModified(int totalDiamonds, int deltaDiamonds)
	{
		// Checked first, so building items created by this change also get the new diamond total
		// in the loop below.
		CheckAndAddBuildingListItems ();

		for (int i = 0; i <  mBuildingListItems.Count; i++)
		{
			mBuildingListItems[i].DiamondsModified (totalDiamonds);
		}
	}

    private void HandleBuildingLeveledUp(int buildingDefId)
    {
        RefreshUiAllItems ();
    }

	private void HandleApplicationResumed()
	{
		for (int i = 0; i <  mBuildingListItems.Count; i++)
		{
			mBuildingListItems[i].RefreshBuildTimeUi ();
		}

		RefreshUiAllItems ();
	}

	// Add List Items //

	protected override void AddInitialItems ()
	{
		AddTutorialListItem ();
		CheckAndAddBuildingListItems ();
		mInitialized = true;
	}

	private void CheckAndAddBuildingListItems()
	{
		// Items are built at most once; later calls from OnEnable or from diamond changes only
		// redo the tutorial step.
		if (mBuildingListItems.Count == 0 && Singleton<PlayerDataManager>.Instance.FlagIsSet (FlagType.SHOW_BUILDING_LIST_ITEMS))
		{
			List<DefBuilding> buildingDefs = Singleton<DefDataManager>.Instance.GetBuildingDefs ();
			
			foreach (DefBuilding def in buildingDefs)
			{
				AddListItem (def);
			}
		}

		if (mBuildingListItems.Count > 0 && !Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed (TutorialType.BUILDINGS))
		{
			ScrollImmediate (0f);

			this.CallActionDelayed (() =>
			{
				Singleton<TutorialManager>.Instance.ShowTutorialOnlyTryOnce (TutorialType.BUILDINGS, mBuildingListItems[0].bgSprite.transform.GetPositionX (), mBuildingListItems[0].bgSprite.transform.GetPositionY () + 35f);
			});
		}
	}

	private void AddListItem(DefBuilding buildingDef)
	{
		BuildingListItem item = Helpers.CreateInstance<BuildingListItem>(listItemPrefab, transform);
		item.Initialize (buildingDef);
		AddItem (item);
		mBuildingListItems.Add (item);
	}

	private void AddTutorialListItem()
	{
		ListTutorialListItem item = Helpers.CreateInstance<ListTutorialListItem>(listTutorialListItemPrefab, transform);
		item.Initialize ("tutorial_icon_buildings", L.Get ("BuildingsTutorialTitle"), L.Get ("BuildingsTutorialDesc"));
		AddItem (item);
	}

	private void Update()
	{
		mCurTimeS += Time.deltaTime;
		
		// Update this every second.
		if (mCurTimeS >= 1f)
		{
			// A single frame of 2.5 s gives one refresh now and leaves 1.5, so the next frame
			// refreshes again.
			mCurTimeS -= 1f;
			
			for (int i = 0; i <  mBuildingListItems.Count; i++)
			{
				mBuildingListItems[i].RefreshBuildTimeUi ();
			}
		}
	}
}
