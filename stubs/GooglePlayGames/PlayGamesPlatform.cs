// Stand-in for the Google Play Games plug-in (GooglePlayGames.PlayGamesPlatform, not available here): the social
// platform that Activate makes active; the local player signs in, reports are recorded and printed.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : Local {
		static PlayGamesPlatform sInstance;

		public static PlayGamesPlatform Instance {
			get { return sInstance ?? (sInstance = new PlayGamesPlatform()); }
		}

		public static PlayGamesPlatform Activate() {
			Social.Active = Instance;
			return Instance;
		}

		protected override string platformName { get { return "PlayGames"; } }

		public void SignOut() {
			SignOutLocalUser();
		}
	}
}
