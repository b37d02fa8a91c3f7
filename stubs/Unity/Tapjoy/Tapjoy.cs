// Stand-in for the Tapjoy SDK (ads and offer-wall currency). Connect succeeds, placements report
// no content, the currency balance is 0 and nothing can be spent or awarded; push and tracking
// settings are recorded.
using System;
using System.Collections.Generic;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;
		public static event Action<string, int> OnAwardCurrencyResponse;
		public static event Action<string> OnAwardCurrencyResponseFailure;
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<string> OnSpendCurrencyResponseFailure;
		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string> OnGetCurrencyBalanceResponseFailure;
		public static event Action<string, int> OnEarnedCurrency;

		public static bool IsConnected { get; private set; }
		public static bool PushNotificationDisabled { get; private set; }
		public static readonly List<string> Tracked = new List<string>();

		public static void Connect()
		{
			IsConnected = true;
			OnConnectSuccess?.Invoke();
		}

		public static void GetCurrencyBalance() { OnGetCurrencyBalanceResponse?.Invoke("Gem", 0); }
		public static void SpendCurrency(int _amount) { OnSpendCurrencyResponseFailure?.Invoke("Balance too low"); }
		public static void AwardCurrency(int _amount) { OnAwardCurrencyResponseFailure?.Invoke("No currency to award"); }
		public static void SetPushNotificationDisabled(bool _disabled) { PushNotificationDisabled = _disabled; }

		/// <summary>
		/// Only a line is added to Tracked, and _campaignId is not kept; nothing is sent to Tapjoy
		/// as the SDK does.
		/// </summary>
		public static void TrackPurchase(string _productId, string _currency, double _price, string _campaignId)
		{
			Tracked.Add("purchase " + _productId + " " + _price + " " + _currency);
		}

		/// <summary>
		/// _value is not recorded.
		/// </summary>
		public static void TrackEvent(string _category, string _name, long _value)
		{
			Tracked.Add("event " + _category + " " + _name);
		}
	}

	public class TJActionRequest
	{
		public bool IsCompleted { get; private set; }

		public void Completed() { IsCompleted = true; }
	}

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
		public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;
		public static event Action<TJPlacement> OnVideoStart;
		public static event Action<TJPlacement, string> OnVideoError;
		public static event Action<TJPlacement> OnVideoComplete;

		public string Name { get; private set; }

		public static TJPlacement CreatePlacement(string _name) { return new TJPlacement { Name = _name }; }

		/// <summary>
		/// Success is reported at once, with no network request as the SDK makes.
		/// </summary>
		public void RequestContent() { OnRequestSuccess?.Invoke(this); }
		public bool IsContentAvailable() { return false; }
		public bool IsContentReady() { return false; }
		public void ShowContent() { }
	}
}
