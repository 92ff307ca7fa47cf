/*
 * Shows a buy-artifacts header item and then an item for every unlocked artifact, ordered by
 * unlockOrder. A purchase event appends an item for the bought artifact and lets every item check
 * it with ApplyArtifactEffectIfJustUnlocked; fossil changes pass the current fossil count to each
 * artifact item. After the initial fill, a delayed tutorial points at the header item: the first
 * hire-benefactors tutorial if it is unviewed, otherwise the second once the player has prestiged.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArtifactsScrollingList : BaseVerticalScrollingList
{
	public GameObject buyArtifactsTutorialListItemPrefab;

	private List<ArtifactListItem> mArtifactListItems = new List<ArtifactListItem>();
	/// <summary>
	/// Kept in a field because the delayed tutorial actions read its sprite position.
	/// </summary>
	private BuyArtifactsTutorialListItem mBuyArtifactsTutorialListItem;

	protected override void OnEnable()
	{
		base.OnEnable ();
		PlayerDataManager.OnFossilsModified += HandleFossilsModified;
		PopupBuyArtifacts.OnArtifactPurchased += HandleArtifactPurchased;
	}

	private void OnDisable()
	{
		PlayerDataManager.OnFossilsModified -= HandleFossilsModified;
		PopupBuyArtifacts.OnArtifactPurchased -= HandleArtifactPurchased;
	}
	
	// Handler Methods //

	private void HandleRewardedVideoWatched()
	{
		RefreshUiAllItems ();
	}

	private void HandleArtifactPurchased(int artifactDefId)
	{
		DefArtifact artifactDef = Singleton<DefDataManager>.Instance.GetArtifactDef (artifactDefId);

		// Added before the loop, so the new item is itself included in the
		// ApplyArtifactEffectIfJustUnlocked pass.
		AddListItem (artifactDef);

		for (int i = 0; i < mArtifactListItems.Count; i++)
		{
			mArtifactListItems[i].ApplyArtifactEffectIfJustUnlocked (artifactDef);
		}
	}

	private void HandleFossilsModified()
	{
		for (int i = 0; i < mArtifactListItems.Count; i++)
		{
			// The event carries no value, so the current count is read from PlayerDataManager for
			// each item.
			mArtifactListItems[i].FossilsModified (Singleton<PlayerDataManager>.Instance.curFossils);
		}
	}
	
	// Add List Items //

	protected override void AddInitialItems ()
	{
		AddBuyArtifactsListItem ();

		List<DataArtifact> sortedDataArtifactList = new List<DataArtifact>();

		foreach (DefArtifact artifactDef in Singleton<DefDataManager>.Instance.GetArtifactDefs ())
		{
			if (artifactDef.artifactData.unlocked)
				sortedDataArtifactList.Add (artifactDef.artifactData);
		}

		// Sort by unlock order to give a good item stack order.
		sortedDataArtifactList.Sort (SortByUnlockOrder);

		for (int i = 0; i < sortedDataArtifactList.Count; i++)
		{
			AddListItem (sortedDataArtifactList[i].artifactDef);
		}

		if (!Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed (TutorialType.HIRE_BENEFACTORS_1))
		{
			this.CallActionDelayed (() =>
			{
				Singleton<TutorialManager>.Instance.ShowTutorialOnlyTryOnce (TutorialType.HIRE_BENEFACTORS_1, mBuyArtifactsTutorialListItem.bgSprite.transform.GetPositionX () + 112f, mBuyArtifactsTutorialListItem.bgSprite.transform.GetPositionY () + 15f);
			});
		}
		else if (!Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed (TutorialType.HIRE_BENEFACTORS_2) && Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.NUM_TIMES_PRESTIGED) > 0.9d)
		{
			// Reached only when the first tutorial has been viewed; the prestige stat is read as a
			// double, so the 0.9 threshold lets a count of 1 or more pass and a count of 0 fail.
			this.CallActionDelayed (() =>
			{
				Singleton<TutorialManager>.Instance.ShowTutorialOnlyTryOnce (TutorialType.HIRE_BENEFACTORS_2, mBuyArtifactsTutorialListItem.bgSprite.transform.GetPositionX () + 112f, mBuyArtifactsTutorialListItem.bgSprite.transform.GetPositionY () + 15f);
			});
		}
	}

	private int SortByUnlockOrder(DataArtifact object1, DataArtifact object2)        
	{
		// List.Sort is not stable, so artifacts sharing an unlockOrder may appear in either order.
		if (object1.unlockOrder < object2.unlockOrder)
			return -1;
		else if (object1.unlockOrder > object2.unlockOrder)
			return 1;
		else
			return 0;
	}

	private void AddListItem(DefArtifact artifactDef)
	{
		ArtifactListItem item = Helpers.CreateInstance<ArtifactListItem>(listItemPrefab, transform);
		item.Initialize (artifactDef);
		AddItem (item);
		mArtifactListItems.Add (item);
	}

	private void AddBuyArtifactsListItem()
	{
		mBuyArtifactsTutorialListItem = Helpers.CreateInstance<BuyArtifactsTutorialListItem>(buyArtifactsTutorialListItemPrefab, transform);
		mBuyArtifactsTutorialListItem.Initialize ();
		AddItem (mBuyArtifactsTutorialListItem);
	}
}
