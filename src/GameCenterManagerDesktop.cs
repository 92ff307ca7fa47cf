public class GameCenterManagerDesktop : IGameCenterManager {
	#region Init
	public void Init() {
		//Do Nothing
	}
	#endregion

	#region Authentication
	public void SignIn() {
		//Do Nothing
	}

	public void SignOut() {
		//Do Nothing
	}

	public bool gameCenterActive {
		get {
			return false;
		}
	}
	#endregion

	public void OnEnable() {}
	public void OnDisable() {}

	#region Achievements
	public void ReportAchievementComplete(DefAchievement achievementDef) {
		Singleton<GameCenterManagerBase>.Instance.ShowAchievementCompleteNotification(achievementDef);
		achievementDef.achievementData.syncedInGameCenter = true;
	}

	public void ReportAchievementProgress(DefAchievement achievementDef, float progressPercentage) {
		achievementDef.achievementData.syncedInGameCenter = true;
	}

	public void ShowAchievements() {
		return;
	}

	public void ResetAchievements() {
		return;
	}

	/// <summary>
	/// Only achievements not yet flagged as synced reach SyncWithGameCenter; since both report
	/// methods here set the flag, any achievement already reported is skipped.
	/// </summary>
	public void SyncAllAchievements() {
		foreach (DefAchievement ad in Singleton<DefDataManager>.Instance.GetAchievementDefs()) {
			DataAchievement ada = ad.achievementData;
			if (!ada.syncedInGameCenter) {
				ada.SyncWithGameCenter();
			}
		}
	}

	public bool showAchievementButton {
		get {
			return false;
		}
	}
	#endregion

	#region Leaderboards
	public void ShowLeaderboards() {
	}

	public void ReportScoreForCategory(int score, string categoryName) {
	}
	#endregion

	#region GameLoop
	public void Update() {
	}

	public GameCenterManagerStatusType GetStatus() {
		return GameCenterManagerStatusType.SignedOut;
	}

	public string userName {
		get {
			return string.Empty;
		}
	}
	#endregion

	public void OnDestroy() {}
}
