// Stand-in for Unity Ads' UnityEngine.Advertisements (ad network not available here): a plain ad service that is
// ready once initialised; a shown video plays through and reports Finished to the caller's result callback.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback { get; set; }
	}

	public class MetaData {
		public string category { get; private set; }
		readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

		public MetaData(string category) { this.category = category; }

		public void Set(string key, object value) { mValues[key] = value; }

		internal string Describe() {
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, object> kv in mValues) parts.Add(category + "." + kv.Key + "=" + kv.Value);
			return string.Join(", ", parts);
		}
	}

	public static class Advertisement {
		static string sGameId;

		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get { return sGameId != null; } }

		public static void Initialize(string gameId, bool testMode = false) {
			sGameId = gameId;
			Debug.Log("Advertisement: initialised for game " + gameId);
		}

		/// <summary>
		/// The placement is ignored here. Every placement is ready once Initialize has been given a
		/// non-null game id.
		/// </summary>
		public static bool IsReady(string placementId = null) {
			return isInitialized;
		}

		/// <summary>
		/// The result callback runs before Show returns. Unity Ads reports it once the ad closes.
		/// </summary>
		public static void Show(string placementId, ShowOptions showOptions = null) {
			ShowResult result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
			Debug.Log("Advertisement: showed video " + placementId + ": " + result);
			if (showOptions != null && showOptions.resultCallback != null) {
				showOptions.resultCallback(result);
			}
		}

		public static void SetMetaData(MetaData metaData) {
			Debug.Log("Advertisement: meta data " + metaData.Describe());
		}
	}
}
