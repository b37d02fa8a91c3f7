// Stand-in for Prime31's Google Play billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo). Billing is supported and the inventory holds no purchases. A purchase fails as
// unpaid unless a test's own call sets Paid; then it reports awaiting verification, succeeded, and
// consumed.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased, Canceled, Refunded }

	public string productId;
	public string orderId;
	public GooglePurchaseState purchaseState;
	public string originalJson;
	public string signature;

	public override string ToString()
	{
		return "<GooglePurchase> " + productId + " " + orderId + " " + purchaseState;
	}
}

public class GoogleSkuInfo
{
	public string productId;
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
	internal static void InventoryQueried(List<GooglePurchase> _p, List<GoogleSkuInfo> _s) { queryInventorySucceededEvent?.Invoke(_p, _s); }
	internal static void AwaitingVerification(string _data, string _sig) { purchaseCompleteAwaitingVerificationEvent?.Invoke(_data, _sig); }
	internal static void PurchaseSucceeded(GooglePurchase _p) { purchaseSucceededEvent?.Invoke(_p); }
	internal static void PurchaseFailed(string _error, int _response) { purchaseFailedEvent?.Invoke(_error, _response); }
	internal static void Consumed(GooglePurchase _p) { consumePurchaseSucceededEvent?.Invoke(_p); }
	internal static void ConsumeFailed(string _error) { consumePurchaseFailedEvent?.Invoke(_error); }
}

public static class GoogleIAB
{
	const int USER_CANCELED = 1;

	static readonly Dictionary<string, GooglePurchase> mOwned = new Dictionary<string, GooglePurchase>();

	/// <summary>Only a test's own call sets this; the store answers unpaid otherwise.</summary>
	public static bool Paid { get; set; }

	/// <summary>
	/// Billing is reported supported at once for any key, while the plug-in reports it only after
	/// it connects to Google Play.
	/// </summary>
	public static void init(string _publicKey) { GoogleIABManager.BillingSupported(); }
	public static void enableLogging(bool _enable) { }
	public static void setAutoVerifySignatures(bool _verify) { }
	public static void unbindService() { }

	/// <summary>
	/// Each sku comes back with only productId set, whereas the plug-in fills in details such as
	/// price and title from Google Play.
	/// </summary>
	public static void queryInventory(string[] _skus)
	{
		List<GoogleSkuInfo> skus = new List<GoogleSkuInfo>();
		foreach (string sku in _skus) skus.Add(new GoogleSkuInfo { productId = sku });
		GoogleIABManager.InventoryQueried(new List<GooglePurchase>(mOwned.Values), skus);
	}

	public static void purchaseProduct(string _sku)
	{
		if (!Paid)
		{
			GoogleIABManager.PurchaseFailed("Payment declined: unpaid", USER_CANCELED);
			return;
		}
		string orderId = "GPA." + Guid.NewGuid().ToString("N");
		string json = "{\"orderId\":\"" + orderId + "\",\"productId\":\"" + _sku + "\",\"purchaseState\":0}";
		// signature is a fixed text rather than one made by Google Play, and purchaseState keeps
		// its default, Purchased.
		GooglePurchase purchase = new GooglePurchase { productId = _sku, orderId = orderId, originalJson = json, signature = "unsigned" };
		mOwned[_sku] = purchase;
		GoogleIABManager.AwaitingVerification(json, purchase.signature);
		GoogleIABManager.PurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string _sku)
	{
		if (mOwned.Remove(_sku, out GooglePurchase purchase)) GoogleIABManager.Consumed(purchase);
		else GoogleIABManager.ConsumeFailed("Item not owned: " + _sku);
	}
}
