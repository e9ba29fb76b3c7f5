// Stand-in for the Prime31 plug-ins (Google in-app billing, StoreKit, Flurry, AdMob, ChartBoost, MonoBehaviourGUI): billing answers unpaid, ads show nothing.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
	/// <summary>The plug-in's MonoBehaviour base for its demo GUI; the project's subclass adds nothing.</summary>
	public class MonoBehaviourGUI : MonoBehaviour { }

	/// <summary>The plug-in's JSON helpers on strings.</summary>
	public static class JsonStringExtensions
	{
		/// <summary>Parses a JSON object into a Dictionary&lt;string, object&gt;; null when the text is not a JSON object.</summary>
		public static object dictionaryFromJson(this string json)
		{
			return JsonValues.Parse(json) as Dictionary<string, object>;
		}
	}
}

/// <summary>
/// Google Play in-app billing. There is no store account here, so nothing can be paid: init reports
/// billing supported, the inventory holds the asked skus and no purchases, and every purchase ends
/// in purchaseFailedEvent as a declined payment. Only a test's own call (TestCompletePurchase)
/// completes a purchase. Every answer arrives on a later frame, as from the native plug-in.
/// </summary>
public static class GoogleIAB
{
	/// <summary>Purchases owned and not yet consumed (only those a test completed).</summary>
	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
	static bool autoVerifySignatures;
	static bool initialised;

	public static void setAutoVerifySignatures(bool shouldVerify)
	{
		autoVerifySignatures = shouldVerify;
	}

	public static void init(string publicKey)
	{
		initialised = true;
		PluginCallbacks.Post(GoogleIABManager.RaiseBillingSupported);
	}

	public static void queryInventory(string[] skus)
	{
		if (!initialised)
		{
			PluginCallbacks.Post(() => GoogleIABManager.RaiseQueryInventoryFailed("Billing service is not set up; call init first"));
			return;
		}
		// The store lists its products over the network: with the device off line the query fails.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			PluginCallbacks.Post(() => GoogleIABManager.RaiseQueryInventoryFailed("Error refreshing inventory (querying prices of items): no connection"));
			return;
		}
		List<GooglePurchase> purchases = new List<GooglePurchase>(owned);
		List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
		foreach (string sku in skus ?? new string[0])
		{
			skuInfos.Add(new GoogleSkuInfo(sku));
		}
		PluginCallbacks.Post(() => GoogleIABManager.RaiseQueryInventorySucceeded(purchases, skuInfos));
	}

	public static void purchaseProduct(string sku)
	{
		string error = initialised
			? "Unable to buy item (response: 6:Error): the payment for " + sku + " was declined"
			: "Billing service is not set up; call init first";
		PluginCallbacks.Post(() => GoogleIABManager.RaisePurchaseFailed(error));
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = owned.Find(p => p.productId == sku);
		if (purchase == null)
		{
			PluginCallbacks.Post(() => GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku + " (response: 8:Item not owned)"));
			return;
		}
		owned.Remove(purchase);
		PluginCallbacks.Post(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase));
	}

	/// <summary>
	/// Test-only: completes a purchase as the store would after a payment. The purchase becomes
	/// owned (until consumed); with signature verification on, purchaseCompleteAwaitingVerificationEvent
	/// carries its JSON and signature first, then purchaseSucceededEvent follows.
	/// </summary>
	public static void TestCompletePurchase(GooglePurchase purchase)
	{
		if (string.IsNullOrEmpty(purchase.originalJson))
		{
			purchase.originalJson = purchase.ToJSONString();
		}
		owned.Add(purchase);
		PluginCallbacks.Post(() =>
		{
			if (autoVerifySignatures)
			{
				GoogleIABManager.RaisePurchaseCompleteAwaitingVerification(purchase.originalJson, purchase.signature);
			}
			GoogleIABManager.RaisePurchaseSucceeded(purchase);
		});
	}
}

/// <summary>The billing plug-in's events, raised by GoogleIAB's answers.</summary>
public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void RaiseBillingSupported() { billingSupportedEvent?.Invoke(); }
	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { queryInventorySucceededEvent?.Invoke(purchases, skus); }
	internal static void RaiseQueryInventoryFailed(string error) { queryInventoryFailedEvent?.Invoke(error); }
	internal static void RaisePurchaseCompleteAwaitingVerification(string purchaseData, string signature) { purchaseCompleteAwaitingVerificationEvent?.Invoke(purchaseData, signature); }
	internal static void RaisePurchaseSucceeded(GooglePurchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
	internal static void RaisePurchaseFailed(string error) { purchaseFailedEvent?.Invoke(error); }
	internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase) { consumePurchaseSucceededEvent?.Invoke(purchase); }
	internal static void RaiseConsumePurchaseFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
}

/// <summary>A Google Play purchase, read from the store's purchase JSON.</summary>
public class GooglePurchase
{
	public string packageName;
	public string orderId;
	public string productId;
	public string developerPayload;
	public long purchaseTime;
	/// <summary>0 purchased, 1 cancelled, 2 refunded (the store's codes).</summary>
	public int purchaseState;
	public string purchaseToken;
	public string signature;
	public string originalJson;

	public GooglePurchase(Dictionary<string, object> dict)
	{
		if (dict == null)
		{
			return;
		}
		packageName = Text(dict, "packageName");
		orderId = Text(dict, "orderId");
		productId = Text(dict, "productId");
		developerPayload = Text(dict, "developerPayload");
		purchaseToken = Text(dict, "purchaseToken");
		signature = Text(dict, "signature");
		originalJson = Text(dict, "originalJson");
		object value;
		if (dict.TryGetValue("purchaseTime", out value) && value != null)
		{
			purchaseTime = Convert.ToInt64(value);
		}
		if (dict.TryGetValue("purchaseState", out value) && value != null)
		{
			purchaseState = Convert.ToInt32(value);
		}
		if (originalJson == null)
		{
			originalJson = ToJSONString();
		}
	}

	static string Text(Dictionary<string, object> dict, string key)
	{
		object value;
		return dict.TryGetValue(key, out value) && value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : null;
	}

	/// <summary>The purchase as the store's JSON (the keys the constructor reads).</summary>
	public string ToJSONString()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>
		{
			["packageName"] = packageName,
			["orderId"] = orderId,
			["productId"] = productId,
			["developerPayload"] = developerPayload,
			["purchaseTime"] = purchaseTime,
			["purchaseState"] = purchaseState,
			["purchaseToken"] = purchaseToken,
		};
		return JsonSerializer.Serialize(dict);
	}

	public override string ToString()
	{
		return string.Format("<GooglePurchase> packageName: {0}, orderId: {1}, productId: {2}, purchaseState: {3}, purchaseTime: {4}", packageName, orderId, productId, purchaseState, purchaseTime);
	}
}

/// <summary>A product as the store lists it: the game only counts them, so it holds the sku id alone.</summary>
public class GoogleSkuInfo
{
	public string productId;

	internal GoogleSkuInfo(string sku)
	{
		productId = sku;
	}
}

/// <summary>Apple StoreKit (the iOS store): no purchase ever happens here, so no transaction is ever pending.</summary>
public static class StoreKitBinding
{
	public static void finishPendingTransaction(string transactionIdentifier)
	{
		Debug.Log("StoreKit: no pending transaction " + transactionIdentifier);
	}
}

public class StoreKitTransaction
{
	public string productIdentifier;
	public string transactionIdentifier;
	public string base64EncodedTransactionReceipt;
}

/// <summary>Flurry analytics and ads (Android): events are logged to the console; no ad is ever available.</summary>
public static class FlurryAndroid
{
	static bool logEnabled;

	public static void onStartSession(string apiKey, bool initializeAds, bool enableTestAds, bool enableCrashReporting) { }

	public static void onEndSession() { }

	public static void setLogEnabled(bool enable)
	{
		logEnabled = enable;
	}

	public static void addUserCookie(string key, string value) { }

	public static void logEvent(string eventName)
	{
		if (logEnabled)
		{
			Debug.Log("Flurry event: " + eventName);
		}
	}

	public static void fetchAdsForSpace(string adSpace, FlurryAdPlacement adSize) { }

	public static bool checkIfAdIsAvailable(string adSpace, FlurryAdPlacement adSize, long timeout)
	{
		return false;
	}

	public static void displayAd(string adSpace, FlurryAdPlacement adSize, long timeout)
	{
		Debug.Log("Flurry: no ad available for " + adSpace);
	}
}

public enum FlurryAdPlacement
{
	FullScreen,
	RewardAdUnit
}

/// <summary>AdMob banners (Android): no banner is ever shown.</summary>
public static class AdMobAndroid
{
	public static void init(string publisherId) { }

	public static void setTestDevices(string[] testDevices) { }

	public static void createBanner(AdMobAndroidAd type, AdMobAdPlacement placement)
	{
		Debug.Log("AdMob: no ad available");
	}

	public static void destroyBanner() { }
}

public enum AdMobAndroidAd
{
	phone320x50
}

public enum AdMobAdPlacement
{
	TopRight,
	BottomLeft,
	BottomCenter
}

/// <summary>ChartBoost interstitials (Android): none is ever cached or shown.</summary>
public static class ChartBoostAndroid
{
	public static void init(string appId, string appSignature) { }

	public static void onStart() { }

	public static void cacheInterstitial() { }

	public static bool hasCachedInterstitial()
	{
		return false;
	}

	public static void showInterstitial()
	{
		Debug.Log("ChartBoost: no ad available");
	}
}
