// Stand-in for Unity's UnityEngine.Social and UnityEngine.SocialPlatforms (platform game services not available
// here): the active platform signs in as the local player and records and prints achievement and score reports.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		string userName { get; }
		string id { get; }
	}

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public class LocalUser : ILocalUser {
		public bool authenticated { get; internal set; }
		public string userName { get { return Environment.UserName; } }
		public string id { get { return "local-" + Environment.UserName; } }

		// Like a platform's sign-in, the answer comes in a later frame.
		public void Authenticate(Action<bool> callback) {
			SocialCallbacks.Post(() => {
				authenticated = true;
				Debug.Log("Social: signed in as local player " + userName);
				if (callback != null) callback(true);
			});
		}
	}

	class SocialCallbacks : MonoBehaviour {
		static SocialCallbacks sInstance;
		readonly Queue<Action> mPending = new Queue<Action>();

		public static void Post(Action action) {
			if (sInstance == null) {
				GameObject go = new GameObject("SocialPlatformCallbacks");
				DontDestroyOnLoad(go);
				sInstance = go.AddComponent<SocialCallbacks>();
			}
			sInstance.mPending.Enqueue(action);
		}

		void Update() {
			while (mPending.Count > 0) mPending.Dequeue()();
		}
	}

	public class Local : ISocialPlatform {
		readonly LocalUser mLocalUser = new LocalUser();
		public readonly Dictionary<string, double> achievementProgress = new Dictionary<string, double>();
		public readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		public ILocalUser localUser { get { return mLocalUser; } }

		protected virtual string platformName { get { return "Social"; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			bool ok = mLocalUser.authenticated;
			if (ok) {
				double old;
				achievementProgress.TryGetValue(achievementID, out old);
				achievementProgress[achievementID] = Math.Max(old, progress);
				Debug.Log(platformName + ": achievement " + achievementID + " at " + progress + "%");
			}
			if (callback != null) callback(ok);
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			bool ok = mLocalUser.authenticated;
			if (ok) {
				long old;
				scores[board] = scores.TryGetValue(board, out old) ? Math.Max(old, score) : score;
				Debug.Log(platformName + ": score " + score + " on leaderboard " + board);
			}
			if (callback != null) callback(ok);
		}

		public void ShowAchievementsUI() {
			Debug.Log(platformName + ": achievements");
			foreach (KeyValuePair<string, double> kv in achievementProgress) Debug.Log("  " + kv.Key + ": " + kv.Value + "%");
		}

		public void ShowLeaderboardUI() {
			Debug.Log(platformName + ": leaderboards");
			foreach (KeyValuePair<string, long> kv in scores) Debug.Log("  " + kv.Key + ": " + kv.Value);
		}

		protected void SignOutLocalUser() {
			mLocalUser.authenticated = false;
			Debug.Log(platformName + ": signed out");
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter { }

namespace UnityEngine {
	public static class Social {
		static ISocialPlatform sActive;

		public static ISocialPlatform Active {
			// This always falls back to Local. Unity picks a platform-specific default, such as
			// Game Center on iOS.
			get { return sActive ?? (sActive = new Local()); }
			set { sActive = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void ReportScore(long score, string board, Action<bool> callback) {
			Active.ReportScore(score, board, callback);
		}

		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }

		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}
