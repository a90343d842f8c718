using System.Collections;
using System.Collections.Generic;
#if UNITY_EDITOR || UNITY_ANDROID
using Prime31;
#endif
using System;
using System.Diagnostics;
using UnityEngine;
public static class IAPAgent
{	
	private static string ourPurchase;
	
	private static bool isInited = false;
	private static bool isRequestProductDataSuccessful = false;
	
	public static bool isPurchaseHappening=false;
	public static bool shouldWeShowPurchaseSuccessDialog=false;
	public static bool shouldWeShowValidationServerUnavailable=false;
	public static bool shouldWeShowIapValidationFailed=false;

	
	private static Dictionary<string, string> purchasesInOurServerValidation=new Dictionary<string, string>();
	
	#if UNITY_ANDROID
	private static List<GoogleSkuInfo> googlePlayProductList;
	#endif
	
	private static bool billingSupportedChecked=false;
	private static bool billingDenied=false;
	#if UNITY_ANDROID
	public static bool shouldWeSendFuseInfo =false;
	private static GooglePurchase infoForFuse=null;
	//used GooglePurchase for that, so i can deserialize GSON json
	#endif

	public static bool shouldWeStartPurchase =false;
	public static bool shouldWeStartConsume =false;
	private static string skuForConsume =string.Empty;

	private static bool isSpecialOfferPurchase=false;

	#region Public functions
	
	public static void InitIfNeeded()
	{
		if(!isInited)
		{
			isInited=true;
#if UNITY_ANDROID
            if (!BuildHelper.isReleaseMode)
            {
                GoogleIAB.enableLogging(true);
            }
            GoogleIABManager.billingSupportedEvent += () =>
            {
                billingSupportedChecked = true;
                GoogleIAB.setAutoVerifySignatures(false);

                GoogleIAB.queryInventory(GVar.Instance.iapProducts);
            };

            GoogleIABManager.billingNotSupportedEvent += (errorMessage) =>
            {
                UnityEngine.Debug.Log("Google Play billing not supported because: " + errorMessage);
                billingSupportedChecked = true;
                billingDenied = true;
            };

            GoogleIABManager.queryInventorySucceededEvent += (gPlayerPurchases, gShopInventory) =>
            {
                UnityEngine.Debug.Log("received total products: " + gShopInventory.Count);

                //THIS IS FOR CASE WE FAIL TO SEND PURCHASE AFTER FIRST PURCHASE
                //SO THEY HAVE TO BE SENT AGAIN HERE
                if(gPlayerPurchases !=null && gPlayerPurchases.Count >0)
                {
                    for(int i=0; i<gPlayerPurchases.Count;i++)
                    {
                        if(gPlayerPurchases[i].purchaseState==GooglePurchase.GooglePurchaseState.Purchased)
                        {
                            UnityEngine.Debug.Log("Sending item "+gPlayerPurchases[i].productId+" to server since it hasn't been consumed yet");
                            NetClient.SendGooglePlayIABPurchase(gPlayerPurchases[i].productId,gPlayerPurchases[i].originalJson, gPlayerPurchases[i].signature, false);
                        }
                    }
                }

                
                

                googlePlayProductList = gShopInventory;
                isRequestProductDataSuccessful = true;
            };

            GoogleIABManager.queryInventoryFailedEvent += (errorMessage) =>
            {
                UnityEngine.Debug.Log("Google Play query inventory failed because: " + errorMessage);
            };

            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += PurchaseAwaitingConfirmation;
            GoogleIABManager.purchaseFailedEvent += PurchaseFail;

            GoogleIABManager.consumePurchaseSucceededEvent += (gp) =>
            {
                UnityEngine.Debug.Log("Consume of " + gp + " done successfully");

                infoForFuse = gp;
                shouldWeSendFuseInfo = true;
            };

            GoogleIABManager.consumePurchaseFailedEvent += (errorMessage) =>
            {
                UnityEngine.Debug.Log("Google Play consume failed because: " + errorMessage);
            };
			
			GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
#endif
		}
	}
	
	public static bool CanPurchasesBeDone()
	{
		if(!isInited)
		{
			UnityEngine.Debug.Log("IAP/IAB AGENT not inited yet!");
			return false;
		}
		
		if(!billingSupportedChecked)
		{
			UnityEngine.Debug.Log("Billing supported check NOT done YET!");
			return false;
		}
		
		if(billingSupportedChecked && billingDenied)
		{
			UnityEngine.Debug.Log("Billing is denied!");
			return false;
		}
		
		if(!isRequestProductDataSuccessful)
		{
			UnityEngine.Debug.Log("product list not received yet");
			return false;
		}
		
		return true;
		
	}
	
	public static string GetFormattedPrice(string productIdentifier)
	{
		if(!isRequestProductDataSuccessful)
		{
			return "-";
		}
#if UNITY_ANDROID
		return googlePlayProductList.Find(x=>x.productId==productIdentifier).price;
#elif UNITY_EDITOR
		return "DUMMY";
#endif
	}
	
	public static void PuchaseMedals(int packageId)
	{	
		Purchase(GVar.Instance.iapProducts[packageId-1]);
	}

    public static bool IsPurchaseHappening()
    {
        return isPurchaseHappening;
    }
	#endregion
	
	
	#region Private functions
	
	private static void Purchase(string item)
	{
		isSpecialOfferPurchase=false;
		
		isPurchaseHappening=true;

        ourPurchase = item;
		
		//we check first that the server is up
		//that way the player won't get billed
		//if there is verification problems + loss of money
		NetClient.SendCommand("CheckGooglePlayServerConnection",0);

#if UNITY_ANDROID		
		NetClient.waitingForInAppPurchase=true;
#endif
		if(GVar.Instance.user.IsOneTimeOfferOn(GVar.Instance.timestamp))
		{
			UnityEngine.Debug.Log("Trying special offer");
			isSpecialOfferPurchase=true;
		}
	}
	
	public static void StartPurchaseAfterServerOk()
	{
		shouldWeStartPurchase=true;
	}
	
	public static void StartPurchaseFromShopSubMenu()
	{
		#if UNITY_ANDROID
		GoogleIAB.purchaseProduct(ourPurchase);
		#endif
	}

	public static void DontStartPurchaseAfterServerFail()
	{
		isPurchaseHappening=false;
		shouldWeShowValidationServerUnavailable=true;
		UnityEngine.Debug.Log("IAB verification server is down!");
#if UNITY_ANDROID		
		ResetNetclientWaiting();
#endif
	}

	#if UNITY_ANDROID
	//A delegate action i hooked on since myself coded GOOGLE billing and wanted to send data with params
	private static void PurchaseAwaitingConfirmation(string purchaseData, string signature)
	{
		var purchase = purchaseData.dictionaryFromJson();
		
		NetClient.SendGooglePlayIABPurchase(purchase["productId"].ToString(), purchaseData, signature, isSpecialOfferPurchase);
	}
	#endif
	
	public static void OurServerValidationSuccess(string skuIdentifier)
	{
		UnityEngine.Debug.Log("OUR server validation SUCCESS! "+skuIdentifier);
		AddMedalsToPlayer(skuIdentifier);
		GVar.Instance.user.skipAfterBattleAds=1;
		skuForConsume=skuIdentifier;
		shouldWeStartConsume=true;
		shouldWeShowPurchaseSuccessDialog=true;
		isPurchaseHappening=false;
		#if UNITY_ANDROID	
		ResetNetclientWaiting();
		#endif		
		
	}
	
	public static void OurServerValidationFailed(string skuIdentifier, bool didIAPserverFail)
	{
		UnityEngine.Debug.Log("OUR server validation FAIL!");

		if(didIAPserverFail)
		{
			UnityEngine.Debug.Log("SERVER could not connect to Google Play IAB verification system!");
			shouldWeShowValidationServerUnavailable=true;
		}
		else
		{
			UnityEngine.Debug.Log("Verification FAILED for "+skuIdentifier);
			skuForConsume=skuIdentifier;
			shouldWeStartConsume=true;
			shouldWeShowIapValidationFailed=true;
		}


		isPurchaseHappening=false;
	}

	public static void StartConsume()
	{
		#if UNITY_ANDROID
		GoogleIAB.consumeProduct(skuForConsume);
		#endif
	}

#if UNITY_ANDROID	
	public static void PurchaseFail(string errorMessage, int errorCode)
	{
		if(errorCode == 7)
		{
			//we purchased sometime in the past
			//but the transaction wasn't send to the server
			return;
		}
		
		isPurchaseHappening=false;
		UnityEngine.Debug.Log("Purchase failed because: " + errorMessage);
#if UNITY_ANDROID
		ResetNetclientWaiting();
#endif		
	}
#endif	
	
#if UNITY_ANDROID	
	private static void AddMedalsToPlayer(string iapBundleId)
	{


         int multiplier=1;

         if(isSpecialOfferPurchase && !GVar.Instance.user.alreadyUsedSpecialOffer)
         {
            multiplier=2;
            GVar.Instance.user.currentSpecialOfferId=-1;
            GVar.Instance.user.alreadyUsedSpecialOffer=true;
            isSpecialOfferPurchase=false;
         }

        GVar.Instance.user.GiveResource( new GameResource(GVar.Instance.GetMedalsAmountWithIapBundleId(iapBundleId)*multiplier,GameResource.ResourceType.Medals));
	}
#endif	
	
#if UNITY_ANDROID	
	private static void ResetNetclientWaiting()
	{
		//was paused for google play
		NetClient.lastSyncTime=System.DateTime.UtcNow;
		
		NetClient.waitingForInAppPurchase=false;
		
		ControllerHelper.resourceGUI.ResetPauseTime();
	}
#endif	
	
	private static string GetMedalPackPriceInCents(int tier)
	{
		string r="0";
		
		switch(tier)
		{
		case 1:
			r="499";
			break;
		case 2:
			r="999";
			break;
		case 3:
			r="1999";
			break;
		case 4:
			r="4999";
			break;
		case 5:
			r="9999";
			break;
		}
		
		return r;
	}

	private static Fiksu.FiksuPurchaseEvent GetFiksuEventNumber(int tier)
    {
        Fiksu.FiksuPurchaseEvent e=Fiksu.FiksuPurchaseEvent.EVENT1;

        switch(tier)
        {
            case 1:
            e=Fiksu.FiksuPurchaseEvent.EVENT1;
            break;
            case 2:
            e=Fiksu.FiksuPurchaseEvent.EVENT2;
            break;
            case 3:
            e=Fiksu.FiksuPurchaseEvent.EVENT3;
            break;
            case 4:
            e=Fiksu.FiksuPurchaseEvent.EVENT4;
            break;
            case 5:
            e=Fiksu.FiksuPurchaseEvent.EVENT5;
            break;

        }

        return e;
    }
	
	public static void DoAndroidReportsAfterPurchase()
	{
		//flurry
		Dictionary<string,string> customParameters= new Dictionary<string, string>();
		customParameters.Add("PurchaseType", skuForConsume);
		FlurryAgent.LogEventWithParameters("InAppBilling",customParameters);

        //fiksu, nanigans

        //can reorder products in google play w/o changing in github so we have to use tier info

        int tierFromProductName= Convert.ToInt32(skuForConsume.Substring(skuForConsume.Length-1,1));

        string priceInCents= GetMedalPackPriceInCents(tierFromProductName);

        Fiksu.FiksuPurchaseEvent fiksuEventNumber=GetFiksuEventNumber(tierFromProductName);

        int index= tierFromProductName-1;
        
        double actuallPrice=0;
        string actuallPriceCurrency="FAIL";

        if(googlePlayProductList!=null && index>-1 && index<googlePlayProductList.Count)
        {
            actuallPrice=googlePlayProductList[index].priceAmountMicros/1000000d;
            actuallPriceCurrency=googlePlayProductList[index].priceCurrencyCode;
        }

        UnityEngine.Debug.Log("Android nanigans: "+skuForConsume+" - tier: "+tierFromProductName+" in cents: "+priceInCents);

        UnityEngine.Debug.Log("Android fiksu: "+actuallPrice+" - "+actuallPriceCurrency);

        Fiksu.UploadPurchase(fiksuEventNumber, actuallPrice, actuallPriceCurrency);

        Nanigans.PostData("main", "purchase", priceInCents);
		
		if(BuildHelper.usingFuseBoxx)
		{
			Hashtable h=new Hashtable();
			h.Add("Total Sessions Played",GVar.Instance.user.totalSessionsPlayed.ToString());
			h.Add("Days Since Install",(System.DateTime.UtcNow-GVar.Instance.user.gameStartedTime).TotalDays.ToString());
			h.Add("Player Level",GVar.Instance.user.level);
			
			FuseSDK.RegisterEvent("Purchase IAP Pack","Pack ID",skuForConsume,h);
			
			if(!GVar.Instance.user.spender)
			{
				FuseSDK.RegisterEvent("Purchase first IAP Pack","Pack ID",skuForConsume,h);
				GVar.Instance.user.spender=true;
			}
		}
	}

    public static void SendPurchaseInfoToFuse()
	{

        DateTime time=new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(infoForFuse.purchaseTime);

		FuseSDK.RegisterAndroidInAppPurchase(
        infoForFuse.purchaseState,
        infoForFuse.purchaseToken,
        infoForFuse.productId,
        infoForFuse.orderId,
        time,
        infoForFuse.developerPayload,GetGooglePurchasePrice(infoForFuse.productId),null
		);
	}

    private static double GetGooglePurchasePrice(string productId)
    {
        double r=0;
        if(googlePlayProductList!=null)
        {
            for(int i=0; i<googlePlayProductList.Count; i++)
            {
                if(googlePlayProductList[i].productId==productId)
                {
                    r= googlePlayProductList[i].priceAmountMicros/1000000d;
                    break;
                }
            }
        }

        UnityEngine.Debug.Log("price is: "+r);

        return r;
    }
	
	#endregion //#Private functions
	
	
}
