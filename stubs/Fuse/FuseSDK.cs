// Stands in for the Fuse SDK's analytics calls: each event is accepted and logged.
using System;
using System.Collections;
using System.Linq;
using Prime31;
using UnityEngine;

public static class FuseSDK
{
	public static void RegisterEvent(string name, string paramName, string paramValue, Hashtable variables)
	{
		string values = variables == null ? "" : string.Join(", ", variables.Keys.Cast<object>().Select(k => k + "=" + variables[k]));
		Debug.Log("Fuse stand-in: event \"" + name + "\" " + paramName + "=" + paramValue + " {" + values + "}");
	}

	public static void RegisterAndroidInAppPurchase(GooglePurchase.GooglePurchaseState state, string purchaseToken, string productId, string orderId, DateTime purchaseTime, string developerPayload, double price, string currency)
	{
		Debug.Log("Fuse stand-in: purchase " + productId + " (" + state + ", order " + orderId + ", " + purchaseTime.ToString("u") + ", price " + price + " " + currency + ")");
	}
}
