/*
 * Links the game's achievements and leaderboards to Google Play Games through Unity's Social API.
 * Init copies the achievement definitions and their data into parallel lists, activates the
 * platform, and signs in unless auto sign-in is disabled. On a successful sign-in, the
 * authentication callback pushes pending achievements and, once per save, forces a full resync
 * along with leaderboard scores. While signed in, Update polls stats every 30 seconds and pushes
 * progress that has risen by a whole percent. A player flag, shared by sign-in, sign-out and
 * failed authentication, decides whether the next Init signs in automatically.
 */
#define ENABLE_SESSION_LOG

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameCenterManagerAndroid : IGameCenterManager {
	public delegate void PlayerSignedIn(bool success);
	public delegate void PlayerSignedOut();

	public static event PlayerSignedIn OnPlayerSignedIn;
	public static event PlayerSignedOut OnPlayerSignedOut;

	#region Member Variables

	private const float SECONDS_BETWEEN_ACHIEVEMENT_SYNC_CHECK = 30f;

	private float mElapsedTimeS;
	private bool mCheckGameCenterProgress;
	/// <summary>
	/// Kept index-aligned with mAchievementData, so element i of each list belongs to the same
	/// achievement.
	/// </summary>
	private List<DefAchievement> mAchievementDefs;
	private List<DataAchievement> mAchievementData;
	private GameCenterManagerStatusType mStatus;
	#endregion

	#region Init
	public void Init() {
		Session.Log("GameCenterManagerAndroid.Init");

		mAchievementDefs = new List<DefAchievement>();
		mAchievementData = new List<DataAchievement>();
		mCheckGameCenterProgress = false;
		// mCheckGameCenterProgress is computed only here, so if every tracked achievement is
		// already complete at startup, Update skips polling for the whole session.
		for (int i = 0; i < Singleton<DefDataManager>.Instance.GetAchievementDefs().Count; ++i) {
			DefAchievement ad = Singleton<DefDataManager>.Instance.GetAchievementDef(i);
			mAchievementDefs.Add(ad);
			mAchievementData.Add(ad.achievementData);
			if (ad.trackedInGameCenter) {
				if (!ad.achievementData.completeInGameCenter) {
					mCheckGameCenterProgress = true;
				}
			}
		}

		GooglePlayGames.PlayGamesPlatform.Activate();
		if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.GOOGLE_GAMES_AUTO_SIGN_IN_DISABLED)) {
			SignIn();
		} else {
			Session.Log("FlagType.GOOGLE_GAMES_AUTO_SIGN_IN_DISABLED is true, not signing player in to Google Games");
		}
	}

	public void SignIn() {
		// The SigningIn state blocks repeated calls while authentication is pending. A SignedIn
		// status whose platform user is no longer authenticated is allowed to sign in again.
		if (mStatus == GameCenterManagerStatusType.SignedOut || (mStatus == GameCenterManagerStatusType.SignedIn && !gameCenterActive)) {
			Session.Log("GameCenterManagerAndroid.SignIn called");
			mStatus = GameCenterManagerStatusType.SigningIn;
			Social.localUser.Authenticate(ProcessAuthentication);
		}
	}
	#endregion

	public void SignOut() {
		if (mStatus == GameCenterManagerStatusType.SignedIn) {
			Session.Log("GameCenterManagerAndroid.SignOut called");
			mStatus = GameCenterManagerStatusType.SignedOut;
			GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
			
			// Setting this flag stops the next Init from signing in automatically, so a manual
			// sign-out persists until a later successful sign-in clears it.
			Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.GOOGLE_GAMES_AUTO_SIGN_IN_DISABLED);

			if (OnPlayerSignedOut != null) {
				OnPlayerSignedOut();
			}
		}
	}

	#region Internal Logic
	private void ProcessAuthentication (bool success) {
		if (success) {
			mStatus = GameCenterManagerStatusType.SignedIn;
			// A successful sign-in re-enables auto sign-in for future launches.
			Singleton<PlayerDataManager>.Instance.ClearFlag(FlagType.GOOGLE_GAMES_AUTO_SIGN_IN_DISABLED);

			Session.Log("GameCenterManagerAndroid.ProcessAuthentication user {0} -> {1} is now authenticated", Social.localUser.id, Social.localUser.userName);
			//Send off any achievements that have not been sent yet
			for (int i = 0; i < mAchievementDefs.Count; ++i) {
				DefAchievement ad = mAchievementDefs[i];
				DataAchievement ada = mAchievementData[i];
				if (ad.trackedInGameCenter && !ada.completeInGameCenter) {
					//Check achievements that have not been synced
					if (ada.level >= ad.levelForGameCenter) {
						ada.SyncWithGameCenter();
					}
				}
			}
			// Runs on every successful authentication, but the flag it sets at the end makes its
			// work happen only once per save.
			ManualSyncAchievementsAndLeaderboardsAfterTransferToCyteTec();
		} else {
			mStatus = GameCenterManagerStatusType.SignedOut;
			Session.Log("GameCenterManagerAndroid.ProcessAuthentication authentication failed, disabling auto sign-in");
			Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.GOOGLE_GAMES_AUTO_SIGN_IN_DISABLED);
			Session.Log("GameCenterManagerAndroid.ProcessAuthentication failed to authenticate user");
		}

		// Raised after both success and failure, with the result passed through, so listeners must
		// check the argument.
		if (OnPlayerSignedIn != null) {
			OnPlayerSignedIn(success);
		}
	}

	private void ManualSyncAchievementsAndLeaderboardsAfterTransferToCyteTec() {
		if (Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.MANUAL_SYNC_ACHIEVEMENTS_BRITELIX)) {
			return;
		}

		//Force a sync of every tracked achievement that has any progress
		foreach (DefAchievement ad in Singleton<DefDataManager>.Instance.GetAchievementDefs()) {
			DataAchievement ada = ad.achievementData;
			if (!ada.achievementDef.trackedInGameCenter) {
				continue;
			}
			// Example: a stat of 45 against a required value of 200 gives 22.5%, floored to 22.
			// This is above 0, so the achievement is marked unsynced and pushed.
			double statValue = Singleton<PlayerDataManager>.Instance.ReadStat(ada.achievementDef.gameStatTypeDefId);
			float percentComplete = ((float)(statValue / ada.achievementDef.requiredValueForGameCenter)) * 100;
			int roundedComplete = (int)Mathf.Floor(percentComplete);
			if (roundedComplete > 0) {
				Session.Log("Forcing sync of achievement {0} that is {1}% complete for a save file imported from the old game", ada.achievementDefId, roundedComplete);
				ada.syncedInGameCenter = false;
				ada.SyncWithGameCenter();
			}
		}

		//Report the leaderboard scores again
		int numTimesPrestiged = (int)Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.NUM_TIMES_PRESTIGED);
		Session.Log("Reporting a leaderboard score of {0} for leaderboard NUM_TIMES_PRESTIGED for a save file imported from the old game", numTimesPrestiged);
		// Routed through the static accessor, which returns the manager that GameCenterManagerBase
		// created. The platform is authenticated at this point, so the report is not skipped.
		GameCenterManagerBase.manager.ReportScoreForCategory(numTimesPrestiged, GameCenterLeaderboardType.GetLeaderboardTypeName(GameCenterLeaderboardType.NUM_TIMES_PRESTIGED));

		int furthestPercentComplete = Singleton<PlayerDataManager>.Instance.activePlanetData.furthestPercentComplete;
		Session.Log("Reporting a leaderboard score of {0}% for leaderboard FURTHEST_PERCENT_PLANET_0 for a save file imported from the old game", furthestPercentComplete);
		GameCenterManagerBase.manager.ReportScoreForCategory(furthestPercentComplete, GameCenterLeaderboardType.GetLeaderboardTypeName(GameCenterLeaderboardType.FURTHEST_PERCENT_PLANET_0));

		// Set only after every achievement and both scores have been sent, so an earlier exception
		// leaves the resync to run again on the next sign-in.
		Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.MANUAL_SYNC_ACHIEVEMENTS_BRITELIX);
	}
	#endregion

	#region Properties

	public bool gameCenterActive {
		get {
			return Social.localUser.authenticated;
		}
	}
	#endregion

	#region Achievements
	public void ReportAchievementComplete(DefAchievement achievementDef) {
		// The in-game notification appears in every branch. The sound and the platform report
		// happen only for tracked achievements while signed in.
		if (!gameCenterActive) {
			Singleton<GameCenterManagerBase>.Instance.ShowAchievementCompleteNotification(achievementDef);
		} else {
			if (!achievementDef.trackedInGameCenter) {
				// Untracked achievements are marked synced so that SyncAllAchievements does not
				// keep retrying them.
				achievementDef.achievementData.syncedInGameCenter = true;
				Singleton<GameCenterManagerBase>.Instance.ShowAchievementCompleteNotification(achievementDef);
			} else {
				// 100 percent is the value passed to the platform to report completion.
				ReportAchievementProgress(achievementDef, 100f);
				SoundEffect.Play("notifier_achievement_complete", 1f);
				Singleton<GameCenterManagerBase>.Instance.ShowAchievementCompleteNotification(achievementDef);
			}
		}
	}

	public void ReportAchievementProgress(DefAchievement achievementDef, float progressPercentage) {
		if (!gameCenterActive) {
			return;
		}
		if (!achievementDef.trackedInGameCenter) {
			achievementDef.achievementData.syncedInGameCenter = true;
			return;
		}

		Social.ReportProgress(achievementDef.gameCenterId, progressPercentage, (bool success) => {
			if (success) {
				// Only a successful report is recorded. A failed one leaves no record, so the
				// achievement can be sent again later.
				Singleton<PlayerDataManager>.Instance.RecordAchievementSyncSuccess(achievementDef.gameCenterId);
			}
		});
	}

	public void ShowAchievements() {
		if (!gameCenterActive) {
			return;
		}
		Social.ShowAchievementsUI();
	}

	public void ResetAchievements() {
		
	}

	public void SyncAllAchievements() {
		if (!gameCenterActive) {
			return;
		}

		foreach (DefAchievement ad in Singleton<DefDataManager>.Instance.GetAchievementDefs()) {
			DataAchievement ada = ad.achievementData;
			// Only tracked achievements still flagged unsynced are resent. Anything reported
			// successfully or marked synced is skipped.
			if (!ada.syncedInGameCenter && ad.trackedInGameCenter) {
				ada.SyncWithGameCenter();
			}
		}
	}

	public bool showAchievementButton {
		get {
			return true;
		}
	}
	#endregion

	#region Leaderboards
	public void ShowLeaderboards() {
		if (!gameCenterActive) {
			return;
		}
		Social.ShowLeaderboardUI();
	}

	public void ReportScoreForCategory(int score, string categoryName) {
		if (!gameCenterActive) {
			return;
		}
		// Widened because Social.ReportScore takes a long.
		long scoreLong = (long)score;
		Social.ReportScore(scoreLong, categoryName, (bool success) => {
		});
	}
	#endregion

	#region GameLoop

	public void Update() {
		if (!gameCenterActive) {
			return;
		}

		//Only do this if we have achievements that are not yet comnplete in gc
		if (!mCheckGameCenterProgress) {
			return;
		}

		// The timer resets to zero rather than subtracting 30, so any overshoot is dropped and
		// checks run at least 30 seconds apart.
		mElapsedTimeS += Time.deltaTime;
		if (mElapsedTimeS >= SECONDS_BETWEEN_ACHIEVEMENT_SYNC_CHECK) {
			mElapsedTimeS = 0f;
			//Check for achievement progress
			for (int i = 0; i < mAchievementDefs.Count; ++i) {
				DefAchievement ad = mAchievementDefs[i];
				DataAchievement ada = mAchievementData[i];
				if (!ada.completeInGameCenter && ad.trackedInGameCenter) {
					//Check if we have more percent complete then we did last time
					double statValue = Singleton<PlayerDataManager>.Instance.ReadStat(ad.gameStatTypeDefId);
					// Values at or above the requirement are skipped here, so this loop only ever
					// sends partial progress.
					if (statValue >= ad.requiredValueForGameCenter) {
						continue;
					}
					float percentComplete = ((float)(statValue / ad.requiredValueForGameCenter)) * 100;
					int roundedComplete = (int)Mathf.Floor(percentComplete);
					// Floored percentages make small changes send nothing. For example, moving
					// from 22.5% to 22.9% stays at 22 and is not pushed, while reaching 23% is
					// pushed and becomes the new baseline.
					if (roundedComplete > ada.lastPercentCompleteWhenSyncedToGameCenter) {
						ada.lastPercentCompleteWhenSyncedToGameCenter = roundedComplete;
						ada.syncedInGameCenter = false;
						ada.lastValueWhenSyncedToGameCenter = statValue;
						ada.SyncWithGameCenter();
					}
				}
			}
		}
	}

	public GameCenterManagerStatusType GetStatus() {
		return mStatus;
	}

	public string userName {
		get {
			if (gameCenterActive) {
				return Social.localUser.userName;
			}
			// Returns an empty string rather than a stale name when the platform user is not
			// authenticated.
			return string.Empty;
		}
	}

	#endregion

	public void OnEnable() {}
	public void OnDisable() {}
	public void OnDestroy() {}
}
