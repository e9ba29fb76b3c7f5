// Stand-in for the Tapjoy SDK: shows no ads and grants no reward.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tapjoy. Its service is not reachable here, so the connect request fails, no full-screen ad is
/// ever loaded and no offer wall opens. Like the plug-in, it reports to the object named by
/// SetCallbackHandler through SendMessage (TapjoyConnectFail, FullScreenAdError), on a later frame.
/// </summary>
public static class TapjoyPlugin
{
	const string Offline = "the Tapjoy service is not reachable";

	static string handlerName;

	public static void SetCallbackHandler(string handlerName)
	{
		TapjoyPlugin.handlerName = handlerName;
	}

	public static void RequestTapjoyConnect(string appId, string secretKey)
	{
		RequestTapjoyConnect(appId, secretKey, null);
	}

	public static void RequestTapjoyConnect(string appId, string secretKey, Dictionary<string, string> flags)
	{
		PluginCallbacks.PostMessage(handlerName, "TapjoyConnectFail", Offline);
	}

	public static void SetUserID(string userID)
	{
	}

	public static void GetFullScreenAdWithCurrencyID(string currencyID)
	{
		PluginCallbacks.PostMessage(handlerName, "FullScreenAdError", "no ad available: " + Offline);
	}

	public static void ShowFullScreenAd()
	{
		PluginCallbacks.PostMessage(handlerName, "FullScreenAdError", "no ad available: " + Offline);
	}

	public static void ShowOffersWithCurrencyID(string currencyID, bool enableCurrencySelector)
	{
		Debug.Log("Tapjoy: no offers available: " + Offline);
	}
}
