/// <summary>
/// Contract for a game service backend covering sign-in, achievements, leaderboard scores and the
/// user name. It also has Update, OnEnable, OnDisable and OnDestroy methods that mirror the Unity
/// lifecycle.
/// </summary>
public interface IGameCenterManager {
	void Init();
	void SignIn();
	void SignOut();
	bool gameCenterActive { get; }
	void ReportAchievementComplete(DefAchievement achievementDef);
	void ReportAchievementProgress(DefAchievement achievementDef, float progressPercentage);
	void ShowAchievements();
	void ShowLeaderboards();
	void ReportScoreForCategory(int score, string categoryName);
	void Update();
	GameCenterManagerStatusType GetStatus();
	string userName { get; }
	void OnEnable();
	void OnDisable();
	void OnDestroy();
}
