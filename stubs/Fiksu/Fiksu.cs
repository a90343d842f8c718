// Stands in for the Fiksu SDK (install and purchase tracking): calls are accepted and logged.
using UnityEngine;

public static class Fiksu
{
	public enum FiksuPurchaseEvent { EVENT1, EVENT2, EVENT3, EVENT4, EVENT5 }

	public static bool initialized;

	public static void Initialize()
	{
		initialized = true;
		Debug.Log("Fiksu stand-in: initialised");
	}

	public static void SetClientID(string clientId) { Debug.Log("Fiksu stand-in: client id " + clientId); }

	public static void UploadPurchase(FiksuPurchaseEvent purchaseEvent, double price, string currency)
	{
		Debug.Log("Fiksu stand-in: purchase " + purchaseEvent + " " + price + " " + currency);
	}
}
