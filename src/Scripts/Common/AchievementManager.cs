/*
 * Keeps per-achievement progress in step with player statistics and grants each level's stat bonus
 * when a statistic reaches its threshold. CacheValues must run first: it builds two lookups from
 * the player's achievement data, one grouping unfinished achievements by the game statistic they
 * watch, and one keyed by Game Center id. CheckAchievementProgress reads the current statistic,
 * levels up every achievement in that group whose threshold is met, and drops finished ones from
 * the lookup. RecordAchievementSyncSuccess uses the Game Center lookup to mark an achievement as
 * synced once its upload succeeds.
 */
using System.Collections.Generic;

public class AchievementManager
{
	/// <summary>
	/// Raised once per CheckAchievementProgress call that advanced at least one level, after the
	/// show-achievements flag is set.
	/// </summary>
	public delegate void AchievementLeveledUp();
	public static event AchievementLeveledUp OnAchievementLeveledUp;

	private PlayerDataManager mPlayerDataManager;
	private Dictionary<int, List<DataAchievement>> mAchievementDataByGameStatType;
	private Dictionary<string, DataAchievement> mAchievementDataByGameCenterId;

	public AchievementManager(PlayerDataManager playerDataManager)
	{
		mPlayerDataManager = playerDataManager;
	}

	/// <summary>
	/// Rebuilds both lookups from scratch, so calling it again discards earlier state. Achievements
	/// already at max level never enter the statistic lookup, so they are never re-checked. Two
	/// tracked achievements sharing a gameCenterId make Dictionary.Add throw.
	/// </summary>
	public void CacheValues(List<DataAchievement> achievementDataList)
	{
		mAchievementDataByGameStatType = new Dictionary<int, List<DataAchievement>>();
		mAchievementDataByGameCenterId = new Dictionary<string, DataAchievement>();
		foreach (DataAchievement achievementData in achievementDataList)
		{
			DefAchievement achievementDef = achievementData.achievementDef;
			if (!achievementData.atMaxLevel)
			{
				if (!mAchievementDataByGameStatType.ContainsKey(achievementDef.gameStatTypeDefId))
				{
					mAchievementDataByGameStatType.Add(achievementDef.gameStatTypeDefId, new List<DataAchievement>());
				}
				mAchievementDataByGameStatType[achievementDef.gameStatTypeDefId].Add(achievementData);
			}
			if (achievementDef.trackedInGameCenter)
			{
				mAchievementDataByGameCenterId.Add(achievementDef.gameCenterId, achievementData);
			}
		}
	}

	/// <summary>
	/// Ids not found in the Game Center lookup are ignored.
	/// </summary>
	public void RecordAchievementSyncSuccess(string achievementId)
	{
		if (mAchievementDataByGameCenterId.ContainsKey(achievementId))
		{
			DataAchievement dataAchievement = mAchievementDataByGameCenterId[achievementId];
			DefAchievement defAchievement = dataAchievement.achievementDef;
			dataAchievement.syncedInGameCenter = true;
			// Completion is marked once the level has reached the Game Center level, not just
			// exactly equal to it.
			if (!dataAchievement.completeInGameCenter && dataAchievement.level >= defAchievement.levelForGameCenter)
			{
				dataAchievement.completeInGameCenter = true;
			}
		}
	}

	/// <summary>
	/// Statistics with no unfinished achievements return at once, which also covers groups emptied
	/// and removed by an earlier call.
	/// </summary>
	public void CheckAchievementProgress(int gameStatType)
	{
		if (!mAchievementDataByGameStatType.ContainsKey(gameStatType))
		{
			return;
		}

		bool leveledUpAnyAchievements = false;

		double curStatValue = mPlayerDataManager.ReadStat(gameStatType);

		List<DataAchievement> dataAchievements = mAchievementDataByGameStatType[gameStatType];
		// Walks the list backwards so that RemoveAt(i) for a finished achievement does not shift
		// entries still waiting to be visited.
		for (int i = dataAchievements.Count - 1; i >= 0; i--)
		{
			DataAchievement dataAchievement = dataAchievements[i];
			dataAchievement.syncedInGameCenter = false;
			DefAchievement defAchievement = dataAchievement.achievementDef;
			// A while loop lets one call award several levels when the statistic has jumped past
			// more than one threshold. The 0.01 tolerance absorbs floating-point error: a stat of
			// 99.995 against a required value of 100 counts as reached.
			while (!dataAchievement.atMaxLevel && curStatValue + 0.01 >= defAchievement.requiredValue)
			{
				double rewardValue = defAchievement.GetRewardValue(dataAchievement.level);
				switch ((PlayerStatType)defAchievement.playerStatTypeDefId)
				{
					case PlayerStatType.DamageMultiplierAchievements:
						// Reward values are whole percentages; a reward of 5 becomes 0.05 here.
						rewardValue /= 100.0;
						Singleton<ClickGame>.Instance.player.ModifyDamageMultiplierAchievements(rewardValue);
						break;
					case PlayerStatType.MoneyMultiplierAchievements:
						rewardValue /= 100.0;
						Singleton<ClickGame>.Instance.player.ModifyMoneyMultiplierAchievements(rewardValue);
						break;
					default:
						Debug.LogError("AchievementManager.CheckAchievementProgress - no case to handle player stat type {0} for achievement {1}, IMPORTANT: also make sure to add handling in Player.ApplyAchievementBonuses!!!", defAchievement.playerStatTypeDefId, defAchievement.defId);
						break;
				}

				Session.Log("Achievement level {0} complete: def ID: {1} ({2}), required value: {3}, current value: {4}, stat bonus: {5}", dataAchievement.level, defAchievement.defId, defAchievement.description, defAchievement.requiredValue, curStatValue, rewardValue);

				++dataAchievement.level;
				// Exactly one level per achievement counts as the Game Center completion; reaching
				// it awards achievement points and triggers a sync, while every other level only
				// shows the local notification.
				if (dataAchievement.level == defAchievement.levelForGameCenter)
				{
					if (Constants.LOG_ANALYTICS)
					{
						Singleton<AnalyticsManager>.Instance.LogAchievementComplete(defAchievement);
					}
					mPlayerDataManager.ModifyAchievementPointsStat(defAchievement.achievementPoints);
					Session.Log("GameCenter achievement complete: {0} ({1}), achievement points: {2}/{3}, required level: {4}, current level: {5}", defAchievement.defId, defAchievement.gamecenterDescription, mPlayerDataManager.ReadStat(GameStatType.ACHIEVEMENT_POINTS), Singleton<DefDataManager>.Instance.totalAchievementPointsAvailable, defAchievement.levelForGameCenter, dataAchievement.level);
					dataAchievement.SyncWithGameCenter();
				}
				else
				{
					Singleton<GameCenterManagerBase>.Instance.ShowAchievementCompleteNotification(defAchievement);
				}

				if (dataAchievement.atMaxLevel)
				{
					dataAchievements.RemoveAt(i);
				}

				leveledUpAnyAchievements = true;
			}
		}

		// Removing an emptied group lets later calls for this statistic take the early return.
		if (dataAchievements.Count == 0)
		{
			mAchievementDataByGameStatType.Remove(gameStatType);
		}

		if (leveledUpAnyAchievements)
		{
			mPlayerDataManager.SetFlag(FlagType.SHOW_ACHIEVEMENT_LIST_ITEMS);
		}

		if (leveledUpAnyAchievements && OnAchievementLeveledUp != null)
		{
			OnAchievementLeveledUp();
		}
	}

	public void CheckAchievementProgressAddedInUpdate()
	{
	}
}
