// Stands in for the Tapjoy SDK (ads), namespace TapjoyUnity: it never connects (OnConnectSuccess is never raised), currency calls
// fail as not connected, and placements find no content.
using System;
#pragma warning disable 67 // events that only a connected SDK raises

namespace TapjoyUnity {
	public static class Tapjoy {
		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;
		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string> OnGetCurrencyBalanceResponseFailure;
		public static event Action<string, int> OnEarnedCurrency;
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<string> OnSpendCurrencyResponseFailure;

		/// <summary>
		/// Does nothing here; the real SDK turns its debug logging on or off.
		/// </summary>
		public static void SetDebugEnabled(bool enable) {
		}

		public static void GetCurrencyBalance() {
			if (OnGetCurrencyBalanceResponseFailure != null)
				OnGetCurrencyBalanceResponseFailure("not connected");
		}

		public static void SpendCurrency(int amount) {
			if (OnSpendCurrencyResponseFailure != null)
				OnSpendCurrencyResponseFailure("not connected");
		}
	}

	public class TJPlacement {
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

		readonly string name;

		TJPlacement(string name) {
			this.name = name;
		}

		public static TJPlacement CreatePlacement(string placementName) {
			return new TJPlacement(placementName);
		}

		public string GetName() {
			return name;
		}

		// The request is answered at once: no content.
		public void RequestContent() {
			if (OnRequestSuccess != null)
				OnRequestSuccess(this);
		}

		public bool IsContentAvailable() {
			return false;
		}

		/// <summary>
		/// Shows nothing, so OnContentShow and OnContentDismiss never fire, unlike Tapjoy, which
		/// shows a placement's loaded content.
		/// </summary>
		public void ShowContent() {
		}
	}

	public class TJActionRequest {
		public void Completed() {
		}
	}
}
