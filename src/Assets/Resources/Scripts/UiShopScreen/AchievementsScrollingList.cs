/*
 * Shows a vertical scrolling list with a tutorial item followed by one item per achievement
 * definition, added only once the player flag that allows achievement items is set.
 * AddInitialItems adds the tutorial item and makes the first try at adding achievement items;
 * later enables and achievement level-ups try again until items exist. While enabled, it listens
 * for achievement level-ups and application resume, and refreshes every item once per second of
 * frame time. If achievement items exist and the achievements tutorial has not been viewed, it
 * scrolls to the top and shows that tutorial beside the first item.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsScrollingList : BaseVerticalScrollingList
{
	private const float ACHIEVEMENTS_UI_REFRESH_FREQUENCY_SECONDS = 1f;
	
	/// <summary>
	/// Set once AddInitialItems has run; until then OnEnable skips the item check and leaves the
	/// first build to AddInitialItems.
	/// </summary>
	private bool mInitialized;
	
	/// <summary>
	/// Accumulates frame time toward the once-per-second refresh in Update.
	/// </summary>
	private float mCurTimeS;

	public GameObject achievementsTutorialListItemPrefab;

	private List<AchievementListItem> mAchievementListItems = new List<AchievementListItem>();
	
	
	protected override void OnEnable()
	{
		base.OnEnable();

		AchievementManager.OnAchievementLeveledUp += HandleAchievementLeveledUp;
		
		BuildingManager.OnApplicationResumed += HandleApplicationResumed;
		
		if ( mInitialized )
		{
			CheckAndAddAchievementListItems();
		}
	}
	
	
	private void OnDisable()
	{
		AchievementManager.OnAchievementLeveledUp -= HandleAchievementLeveledUp;
		
		BuildingManager.OnApplicationResumed -= HandleApplicationResumed;
	}
	
	
	private void HandleAchievementLeveledUp()
	{
		CheckAndAddAchievementListItems();
		
		RefreshUiAllItems();
	}
	
	
	private void HandleApplicationResumed()
	{
		RefreshUiAllItems();
	}

	
	protected override void AddInitialItems()
	{
		AddTutorialListItem();
		
		CheckAndAddAchievementListItems();
		
		mInitialized = true;
	}

	
	private void CheckAndAddAchievementListItems()
	{
		// Items are built only while the list is empty, so repeated calls from OnEnable and
		// level-ups add no duplicates; if the flag is not set yet, the list stays empty and a
		// later call tries again.
		if ( mAchievementListItems.Count == 0 )
		{
			if ( PlayerDataManager.Instance.FlagIsSet( FlagType.SHOW_ACHIEVEMENT_LIST_ITEMS ) )
			{
				foreach ( DefAchievement achievementDef in DefDataManager.Instance.GetAchievementDefs() )
				{
					AddListItem( achievementDef );
				}
			}
		}

		if ( mAchievementListItems.Count > 0 )
		{
			if ( !PlayerDataManager.Instance.TutorialHasBeenViewed( TutorialType.ACHIEVEMENTS ) )
			{
				ScrollImmediate( 0 );
				
				// Runs after a delay, following the immediate scroll; the tutorial is placed at
				// the first achievement item's background position, moved 35 units up on Y.
				this.CallActionDelayed( () =>
				{ 
					TutorialManager.Instance.ShowTutorialOnlyTryOnce( TutorialType.ACHIEVEMENTS, mAchievementListItems[0].bgSprite.transform.GetPositionX(), mAchievementListItems[0].bgSprite.transform.GetPositionY() + 35 );
				} );
			}
		}
	}

	
	private void AddListItem( DefAchievement achievementDef )
	{
		AchievementListItem achievementListItem = Helpers.CreateInstance<AchievementListItem>( listItemPrefab, this.transform );
		
		achievementListItem.Initialize( achievementDef );
		
		AddItem( achievementListItem );
		
		mAchievementListItems.Add( achievementListItem );
	}
	
	
	private void AddTutorialListItem()
	{
		AchievementsTutorialListItem tutorialListItem = Helpers.CreateInstance<AchievementsTutorialListItem>( achievementsTutorialListItemPrefab, this.transform );
		
		tutorialListItem.Initialize();
		
		AddItem( tutorialListItem );
	}
	

	private void Update()
	{
		mCurTimeS += Time.deltaTime;
		
		if ( mCurTimeS >= ACHIEVEMENTS_UI_REFRESH_FREQUENCY_SECONDS )
		{
			// Subtracting keeps the leftover time rather than dropping it; for example, 1.02 s
			// accumulated leaves 0.02 s toward the next refresh.
			mCurTimeS -= ACHIEVEMENTS_UI_REFRESH_FREQUENCY_SECONDS;
			
			RefreshUiAllItems();
		}
	}
}
