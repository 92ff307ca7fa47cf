/*
 * A persistent singleton that creates the Android manager in Awake, initialises it, and forwards
 * Unity's enable, disable, destroy and Update calls to it. Other code reaches that manager through
 * the static manager property.
 */
using UnityEngine;

public class GameCenterManagerBase : PersistentSingleton<GameCenterManagerBase> {
	protected IGameCenterManager mManager;

	#region Properties
	public static IGameCenterManager manager {
		get {
			return Singleton<GameCenterManagerBase>.Instance.mManager;
		}
	}
	#endregion

	#region Init
	public override void Awake() {
		base.Awake();
		// Init runs immediately, before any caller can use the static manager accessor.
		Singleton<GameCenterManagerBase>.Instance.mManager = new GameCenterManagerAndroid();
		Singleton<GameCenterManagerBase>.Instance.mManager.Init();
	}
	#endregion
	
	#region GameLoop
	public void OnEnable() {
		mManager.OnEnable();
	}

	public void OnDisable() {
		mManager.OnDisable();
	}

	public void OnDestroy() {
		mManager.OnDestroy();
	}

	public void Update() {
		mManager.Update();
	}
	#endregion

	#region Notifications
	/// <summary>
	/// Loads the notification prefab from Resources, gives the new instance the achievement
	/// definition, then passes it to NotificationManager together with the two timing values.
	/// </summary>
	public void ShowAchievementCompleteNotification(DefAchievement achievementDef) {
		GameObject prefab = Resources.Load("NotificationAchievementComplete") as GameObject;
		GameObject go = Instantiate(prefab);
		NotificationAchievementComplete nac = go.GetComponent<NotificationAchievementComplete>();
		nac.SetAchievementDef(achievementDef);
		Singleton<NotificationManager>.Instance.ShowNotification(nac, 0.5f, 2.5f);
	}
	#endregion

}
