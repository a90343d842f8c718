// Stands in for Prime31's Google Play billing plugin: there is no store on this machine, so billing
// answers unpaid. init reports billing as not supported; an inventory query, a purchase or a
// consume fails through GoogleIABManager's events. No purchase ever completes.
using UnityEngine;

namespace Prime31
{
	public static class GoogleIAB
	{
		const string NoStore = "Google Play billing is not available on this device";

		public static void enableLogging(bool shouldEnable) { Debug.Log("Billing stand-in: logging " + shouldEnable); }

		public static void setAutoVerifySignatures(bool shouldVerify) { }

		public static void init(string publicKey)
		{
			Debug.Log("Billing stand-in: " + NoStore);
			GoogleIABManager.Raise(GoogleIABManager.billingNotSupportedEvent, NoStore);
		}

		public static void queryInventory(string[] skus)
		{
			GoogleIABManager.Raise(GoogleIABManager.queryInventoryFailedEvent, NoStore);
		}

		public static void purchaseProduct(string sku)
		{
			Debug.Log("Billing stand-in: purchase of " + sku + " refused");
			if (GoogleIABManager.purchaseFailedEvent != null) GoogleIABManager.purchaseFailedEvent(NoStore, 3);
		}

		public static void consumeProduct(string sku)
		{
			GoogleIABManager.Raise(GoogleIABManager.consumePurchaseFailedEvent, NoStore);
		}
	}
}
