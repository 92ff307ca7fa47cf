// Stand-in for the AppsFlyer plug-in (install attribution service not available here): each call is printed.
using System.Collections.Generic;
using System.Linq;

public static class AppsFlyer {
	static string sAppId;

	public static void setAppsFlyerKey(string key) { } // the dev key matters only to the real service

	public static void setAppID(string appId) { sAppId = appId; }

	public static void init(string devKey, string callbackObjectName) {
		UnityEngine.Debug.Log("AppsFlyer: init app " + sAppId + " (callbacks to " + callbackObjectName + ")");
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) {
		UnityEngine.Debug.Log("AppsFlyer: " + eventName + " {" + string.Join(", ", eventValues.Select(kv => kv.Key + "=" + kv.Value)) + "}");
	}
}
