// Stand-in for the Tapjoy SDK (TapjoyUnity; the offerwall service is not available here): connects, holds the
// player's offerwall currency (a balance of 0, since no offer can be completed here) and shows an empty offerwall
// that the player closes at once.
namespace TapjoyUnity {
	public static class Tapjoy {
		public delegate void OnConnectSuccessHandler();
		public delegate void OnConnectFailureHandler();
		public delegate void OnCurrencyResponseHandler(string currencyName, int balance);
		public delegate void OnCurrencyResponseFailureHandler(string errorMessage);

		public static event OnConnectSuccessHandler OnConnectSuccess;
		public static event OnConnectFailureHandler OnConnectFailure;
		public static event OnCurrencyResponseHandler OnGetCurrencyBalanceResponse;
		public static event OnCurrencyResponseFailureHandler OnGetCurrencyBalanceResponseFailure;
		public static event OnCurrencyResponseHandler OnSpendCurrencyResponse;
		public static event OnCurrencyResponseFailureHandler OnSpendCurrencyResponseFailure;

		const string CURRENCY_NAME = "Diamonds";
		static int sBalance;

		public static bool IsConnected { get; private set; }

		/// <summary>
		/// Connects at once for any non-empty key and raises its event before returning. The real
		/// SDK connects over the network and reports later.
		/// </summary>
		public static void Connect(string sdkKey) {
			IsConnected = !string.IsNullOrEmpty(sdkKey);
			UnityEngine.Debug.Log("Tapjoy: connect " + (IsConnected ? "succeeded" : "failed"));
			if (IsConnected) {
				if (OnConnectSuccess != null) OnConnectSuccess();
			} else if (OnConnectFailure != null) {
				OnConnectFailure();
			}
		}

		public static void GetCurrencyBalance() {
			if (!IsConnected) {
				if (OnGetCurrencyBalanceResponseFailure != null) OnGetCurrencyBalanceResponseFailure("Not connected");
				return;
			}
			if (OnGetCurrencyBalanceResponse != null) OnGetCurrencyBalanceResponse(CURRENCY_NAME, sBalance);
		}

		public static void SpendCurrency(int amount) {
			if (!IsConnected || amount > sBalance) {
				if (OnSpendCurrencyResponseFailure != null) OnSpendCurrencyResponseFailure(IsConnected ? "Balance too low" : "Not connected");
				return;
			}
			sBalance -= amount;
			if (OnSpendCurrencyResponse != null) OnSpendCurrencyResponse(CURRENCY_NAME, sBalance);
		}
	}

	public class TJPlacement {
		public delegate void OnContentDismissHandler(TJPlacement placement);
		public delegate void OnVideoCompleteHandler(TJPlacement placement);

		public static event OnContentDismissHandler OnContentDismiss;
		public static event OnVideoCompleteHandler OnVideoComplete;

		public readonly string placementName;
		bool mContentReady;

		TJPlacement(string placementName) { this.placementName = placementName; }

		public static TJPlacement CreatePlacement(string placementName) {
			return new TJPlacement(placementName);
		}

		public void RequestContent() {
			mContentReady = Tapjoy.IsConnected;
		}

		public bool IsContentReady() {
			return mContentReady;
		}

		/// <summary>
		/// Dismisses at once and never raises OnVideoComplete. Readiness comes only from the
		/// connection state when RequestContent was called, with no request made.
		/// </summary>
		public void ShowContent() {
			if (!mContentReady) return;
			mContentReady = false;
			UnityEngine.Debug.Log("Tapjoy: " + placementName + " shown (no offers), closed");
			if (OnContentDismiss != null) OnContentDismiss(this);
		}
	}
}
