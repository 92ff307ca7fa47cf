// Stand-in for Unity's UnityEngine.Analytics (analytics service not available here): each event is printed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics {
	public static class Analytics {
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			string data = eventData == null ? string.Empty : string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value));
			Debug.Log("Analytics: " + customEventName + " {" + data + "}");
		}

		public static void Transaction(string productId, decimal amount, string currency) {
			Debug.Log("Analytics: Transaction " + productId + " " + amount + " " + currency);
		}
	}
}
