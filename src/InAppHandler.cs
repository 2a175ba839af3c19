/*
 * Wraps the Prime31 Google Play billing plugin. It starts billing once, listens to the plugin's
 * callbacks, and turns a server-verified purchase into coins, cash or ad removal. Every purchase
 * call asks GoogleIAB to buy a product and stores its ID in the shared static packageId. When the
 * plugin reports a purchase awaiting verification, the purchase data and signature are posted as
 * JSON to VerifyUrl, and a coroutine reads the reply. Only a status_code of "001" grants the
 * product named by packageId: the product is consumed, the player's balance is raised, an
 * analytics event is logged and the static events are raised for the screens that subscribe to
 * them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using Prime31;

public class InAppHandler : MonoBehaviour
{
	
	/// <summary>
	/// Raised with true after a verified ad-removal purchase, and with false when an inventory
	/// query fails while ads are still enabled.
	/// </summary>
	public static event Action<bool> AdStatusRecieved;
	/// <summary>
	/// Carries the amount just granted, whether it was added to coins or to cash, so listeners must
	/// reread the balances they show.
	/// </summary>
	public static event Action<int> CashPurchased;
	public static event Action ContinuePurchased;
	public static event Action AirstrikePurchased;
	
	/// <summary>
	/// The only non-consumable product here: updateDataOnInAppSuccess never consumes it, so the
	/// purchase stays owned.
	/// </summary>
	public const string InAppID_AdRemoval = "cfs.removeads";
	
	public const string InAppID_Coins0 = "cfs0000";
	public const string InAppID_Coins1 = "cfs0001";
	public const string InAppID_Coins2 = "cfs0002";
	public const string InAppID_Coins3 = "cfs0003";
	public const string InAppID_Coins4 = "cfs0004";
	public const string InAppID_Coins5 = "cfs00005";
	public const string InAppID_Coins6 = "cfs00006";

   public const string InAppID_Cash1 = "cfs0005";
   public const string InAppID_Cash2 = "cfs0006";
   public const string InAppID_Cash3 = "cfs0007";
   public const string InAppID_Cash4 = "cfs0008";
   
   // business rules for each product
   private const int Coins0 = 12;
   private const int Coins1 = 25;
   private const int Coins2 = 75;
   private const int Coins3 = 150;
   private const int Coins4 = 275;
   private const int Coins5 = 600;
   private const int Coins6 = 1300;

   /// <summary>
   /// Cash products add these amounts to player cash, while the Coins constants above are added to
   /// player coins.
   /// </summary>
   private const int Cash1 = 50000;
   private const int Cash2 = 150000;
   private const int Cash3 = 300000;
   private const int Cash4 = 550000;   	
    /// <summary>
    /// Set after each purchase request and read by WaitForRequest to pick what to grant; it is
    /// cleared to empty only after a successful grant. Because it is a single field, starting a
    /// second purchase before the first reply arrives overwrites it.
    /// </summary>
    public static string packageId;
    public static string VerifyUrl = "http://203.0.113.10/inapp/index.php/api/inapp/verify";
    /// <summary>
    /// Kept in the same order as CoinsQuantityArray so one index pairs an ID with its amount, for
    /// example index 2 pairs "cfs0002" with 75.
    /// </summary>
    public static readonly string[] CoinsInAppIDArray = new string[]
   {
    	InAppID_Coins0,
    	InAppID_Coins1,
    	InAppID_Coins2,
    	InAppID_Coins3,
    	InAppID_Coins4,
    	InAppID_Coins5,
    	InAppID_Coins6
   };
	
	public static readonly string[] CashInAppIDArray = new string[]
   	{
    	InAppID_Cash1,
    	InAppID_Cash2,
    	InAppID_Cash3,
    	InAppID_Cash4
   	};

   public static readonly int[] CoinsQuantityArray = new int[]{
    	Coins0,
    	Coins1,
    	Coins2,
    	Coins3,
    	Coins4,
    	Coins5,
    	Coins6
    };
	
   public static readonly int[] CashQuantityArray = new int[]{
    	Cash1,
    	Cash2,
    	Cash3,
    	Cash4
    };
   /// <summary>
   /// Set once ad removal is verified; queryInventoryFailedEvent checks it so a failed query does
   /// not report ads as enabled again.
   /// </summary>
   public static bool areAdsDisabled = false;
   private bool doneInit;
   private bool shownOnce;
   /// <summary>
   /// Static guard so GoogleIAB.init runs once per process, although both Start and
   /// InAppScreenHandler call initialize.
   /// </summary>
   private static bool initialized = false;
	
	// Use this for initialization
	public void Start () {
		// Keeps this object across scene loads, so its plugin subscriptions and any verification
		// coroutine in flight are not lost on a scene change.
		DontDestroyOnLoad (this);
        initialize();
	}
	
    /// <summary>
    /// Static so screens can start billing without holding an instance; repeated calls only log.
    /// </summary>
    public static void initialize()
    {
		if (!initialized){
			string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
			
			GoogleIAB.init(key);
			Debug.Log("after init");
			initialized = true;
		}
		else
		{
			Debug.Log ("InApp Already initialized.");
		}
    }

	/// <summary>
	/// The plugin events are static, so every handler added here is removed in OnDisable; this
	/// stops a disabled handler from getting callbacks and stops re-enabling from adding handlers
	/// twice.
	/// </summary>
	void OnEnable() {
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

	}

    void AdStatus(bool status)
    {
        print("Ad Status = " + status);
    }

	void OnDisable() 
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;

		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;

		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
	void OnDestroy()
    {
        print("Script was destroyed");
    }

	void itemDataRequestFailedEvent()
	{
		Debug.Log( "itemDataRequestFailedEvent" );
	}


	void purchaseUpdatesRequestFailedEvent()
	{
		Debug.Log( "purchaseUpdatesRequestFailedEvent" );
	}


	void onSdkAvailableEvent( bool isTestMode )
	{
		Debug.Log( "onSdkAvailableEvent. isTestMode: " + isTestMode );
	}


	void onGetUserIdResponseEvent( string userId )
	{
		Debug.Log( "onGetUserIdResponseEvent: " + userId );
	}
	
	#region GoogleIABManager event listeners


	/// <summary>
	/// Once billing is confirmed, only the ad-removal SKU is queried; the result is just logged in
	/// queryInventorySucceededEvent.
	/// </summary>
	void billingSupportedEvent()
	{
		Debug.Log( "billingSupportedEvent" );

		string[] skus = { InAppID_AdRemoval };
		GoogleIAB.queryInventory( skus );
	}


	void billingNotSupportedEvent( string error )
	{
		Debug.Log( "billingNotSupportedEvent: " + error );
	}


	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		Debug.Log( string.Format( "queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
		Prime31.Utils.logObject( purchases );
		Prime31.Utils.logObject( skus );
	}


	void queryInventoryFailedEvent( string error )
	{
		Debug.Log( "queryInventoryFailedEvent: " + error );
        // The null check covers the case where no screen has subscribed yet.
        if (!areAdsDisabled && AdStatusRecieved != null)
        {
            AdStatusRecieved(false);
        }

	}
	/// <summary>
	/// The purchase is not granted here; it waits for the server reply read by WaitForRequest.
	/// </summary>
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature ) {
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
        verifyReceiptForAndroid(purchaseData, signature);
    }

    /// <summary>
    /// Builds the JSON body by hand. The hash is the MD5 of the raw purchaseData, the signature is
    /// sent as given, and signed_data is the URL-escaped purchaseData. Each value is wrapped in
    /// quotes with string.Concat, and the whole list is then wrapped in braces. The returned WWW is
    /// the same object the coroutine waits on.
    /// </summary>
    public WWW verifyReceiptForAndroid(string purchaseData, string signature)
    {
        string hash = CalculateMD5Hash(purchaseData);
        string sendData = WWW.EscapeURL(purchaseData);

        string jsonString = string.Format(@"""api_key"" : {0}, ""game_package"" : {1} , ""hash"" : {2} , ""signature"" : {3} , ""signed_data"" : {4}", string.Concat("\"", "YOUR_API_KEY", "\""),
                   string.Concat("\"", "com.example.game", "\""), string.Concat("\"", hash, "\""), string.Concat("\"", signature, "\""), string.Concat("\"", sendData, "\""));
        // In string.Format, "{{" and "}}" produce literal braces, so the key-value list becomes a
        // JSON object such as {"hash" : "...", ...}.
        jsonString = string.Format("{{{0}}}", jsonString);
        Debug.LogError("verifyReceipt hash: " + hash);

        Hashtable hash_table = new Hashtable();
        hash_table.Add("Content-Type", "application/json");
        UTF8Encoding temp = new UTF8Encoding();

        // Passing a byte body makes WWW send a POST with the given header.
        WWW www = new WWW(VerifyUrl, temp.GetBytes(jsonString), hash_table);

        StartCoroutine(WaitForRequest(www));
        return www;

    }

   /// <summary>
   /// The input is ASCII-encoded, so any non-ASCII character becomes '?' before hashing. Each of
   /// the 16 hash bytes is written as two uppercase hex digits, giving 32 characters; for example,
   /// byte 10 becomes "0A".
   /// </summary>
   public string CalculateMD5Hash(string input)
   {
       using (MD5 md5 = MD5.Create()) {
           byte[] hashBytes = md5.ComputeHash(Encoding.ASCII.GetBytes(input));   
           StringBuilder sb = new StringBuilder();
           for (int i = 0; i < hashBytes.Length; i++)
              {
                 sb.Append(hashBytes[i].ToString("X2"));
              }
           return sb.ToString();
       }
   }

    IEnumerator WaitForRequest(WWW www)
    {
        yield return www;

        Debug.Log("++++++++***********++    " + www.error);
        if (www.error == null)
        {
            var response = www.text;
            Debug.Log("+++++++++++++++++++++++++++    " + response);
            var search = MiniJSON_InAPP.jsonDecode(response) as IDictionary;
            Debug.Log("Debugging for dictionary    " + search["status_code"]);
            // The cast expects status_code to be a JSON string, so "001" matches but a numeric 1
            // would not.
            var statusCode = (string)search["status_code"];
            if (statusCode.Equals("001"))
            {
                Debug.Log("Purchase successful with Product_id: " + packageId); 
                updateDataOnInAppSuccess(packageId);
                // Clearing the ID prevents a later reply from granting the same product again.
                packageId = string.Empty;
            }
            else
            {
                Debug.Log("Fake Purchase"); 
                // Fake purchase -- do nothing
            }
        }
    }

    /// <summary>
    /// A chain of ID comparisons. Every coin or cash branch consumes the product on Google Play,
    /// adds its amount, logs a level-tagged analytics event and raises CashPurchased. For example,
    /// "cfs0003" consumes that product, adds 150 coins, logs "Level&lt;n&gt;:Coins150:Success" and
    /// raises CashPurchased(150). An ID that matches no branch does nothing.
    /// </summary>
    private void updateDataOnInAppSuccess(string productId)
    {
        if (productId.Equals(InAppID_AdRemoval))
        {
            // Listeners are told first, and the static flag is set afterwards.
            AdStatusRecieved(true);
            areAdsDisabled = true;
            GA.API.Design.NewEvent(PreferenceManager.getLevelNumber().ToString() + ":RemoveAds:Success");
        }
        else if (productId.Equals(InAppID_Coins0))
        {
            GoogleIAB.consumeProduct(InAppID_Coins0);
            PreferenceManager.incrementPlayerCoins(Coins0);
            GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Coins12:Success");
            CashPurchased(Coins0);
        }
        else if (productId.Equals(InAppID_Coins1))
        {
            GoogleIAB.consumeProduct(InAppID_Coins1);
            PreferenceManager.incrementPlayerCoins(Coins1);
            GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Coins25:Success");
            CashPurchased(Coins1);
        }
        else if (productId.Equals(InAppID_Coins2))
        {
            GoogleIAB.consumeProduct(InAppID_Coins2);
            PreferenceManager.incrementPlayerCoins(Coins2);
            GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Coins75:Success");
            CashPurchased(Coins2);
        }
        else if (productId.Equals(InAppID_Coins3))
        {
            GoogleIAB.consumeProduct(InAppID_Coins3);
            PreferenceManager.incrementPlayerCoins(Coins3);
            GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Coins150:Success");
            CashPurchased(Coins3);
        }
        else if (productId.Equals(InAppID_Coins4))
        {
            GoogleIAB.consumeProduct(InAppID_Coins4);
            PreferenceManager.incrementPlayerCoins(Coins4);
            GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Coins275:Success");
            CashPurchased(Coins4);
        }
        
        else if (productId.Equals(InAppID_Coins5))
        {
            GoogleIAB.consumeProduct(InAppID_Coins5);
            PreferenceManager.incrementPlayerCoins(Coins5);
            GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Coins600:Success");
            CashPurchased(Coins5);
        }
        
        else if (productId.Equals(InAppID_Coins6))
        {
            GoogleIAB.consumeProduct(InAppID_Coins6);
            PreferenceManager.incrementPlayerCoins(Coins6);
            GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Coins1300:Success");
            CashPurchased(Coins6);
        }
        
        
        else if (productId.Equals(InAppID_Cash1))
        {
            GoogleIAB.consumeProduct(InAppID_Cash1);
            PreferenceManager.incrementPlayerCash(Cash1);
            GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Cash50000:Success");
            CashPurchased(Cash1);
        }
        else if (productId.Equals(InAppID_Cash2))
        {
            GoogleIAB.consumeProduct(InAppID_Cash2);
            PreferenceManager.incrementPlayerCash(Cash2);
            GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Cash150000:Success");
            CashPurchased(Cash2);
        }
        else if (productId.Equals(InAppID_Cash3))
        {
            GoogleIAB.consumeProduct(InAppID_Cash3);
            PreferenceManager.incrementPlayerCash(Cash3);
            GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Cash300000:Success");
            CashPurchased(Cash3);
        }
        else if (productId.Equals(InAppID_Cash4))
        {
            GoogleIAB.consumeProduct(InAppID_Cash4);
            PreferenceManager.incrementPlayerCash(Cash4);
            GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Cash550000:Success");
            CashPurchased(Cash4);
        }

    }


    void purchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "purchaseSucceededEvent: " + purchase );
	}


	/// <summary>
	/// Only an "Item Already Owned" error triggers a new ad-removal inventory query; other errors
	/// are just logged.
	/// </summary>
	void purchaseFailedEvent( string error )
	{
		Debug.Log( "purchaseFailedEvent: " + error );
		if (error.Contains("Item Already Owned")){
			Debug.Log("Item Already Owned, now querying");
			string[] skus = { InAppID_AdRemoval };
			GoogleIAB.queryInventory( skus );
		}
	}


	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "consumePurchaseSucceededEvent: " + purchase );
	}


	void consumePurchaseFailedEvent( string error )
	{
		Debug.Log( "consumePurchaseFailedEvent: " + error );
	}

	#endregion

   /// <summary>
   /// The ID stored in packageId is what WaitForRequest grants once verification succeeds.
   /// </summary>
   public static void Purchase_AdRemoval()
   {
   	Debug.Log("Purchasing ad removal");
      GoogleIAB.purchaseProduct( InAppID_AdRemoval );
      packageId = InAppID_AdRemoval;
   }
   
   public static void Purchase_Coin0()
   {
      GoogleIAB.purchaseProduct(InAppID_Coins0);
      packageId = InAppID_Coins0;
   }
   
   public static void Purchase_Coin5()
   {
      GoogleIAB.purchaseProduct(InAppID_Coins5);
      packageId = InAppID_Coins5;
   }
   
   public static void Purchase_Coin6()
   {
      GoogleIAB.purchaseProduct(InAppID_Coins6);
      packageId = InAppID_Coins6;
   }
   
   /// <summary>
   /// Purchase_Cash1 to Purchase_Cash4 buy the coin products InAppID_Coins1 to InAppID_Coins4.
   /// </summary>
   public static void Purchase_Cash1()
   {
      GoogleIAB.purchaseProduct(InAppID_Coins1);
      packageId = InAppID_Coins1;
   }

   public static void Purchase_Cash2()
   {
      GoogleIAB.purchaseProduct(InAppID_Coins2);
      packageId = InAppID_Coins2;
   }
   
   public static void Purchase_Cash3()
   {
      GoogleIAB.purchaseProduct(InAppID_Coins3);
      packageId = InAppID_Coins3;
   }
   
   public static void Purchase_Cash4()
   {
      GoogleIAB.purchaseProduct(InAppID_Coins4);
      packageId = InAppID_Coins4;
   }
   
   
   /// <summary>
   /// Purchase_Cash5 to Purchase_Cash8 buy the cash products InAppID_Cash1 to InAppID_Cash4.
   /// </summary>
   public static void Purchase_Cash5()
   {
      GoogleIAB.purchaseProduct(InAppID_Cash1);
      packageId = InAppID_Cash1;
   }

   public static void Purchase_Cash6()
   {
      GoogleIAB.purchaseProduct(InAppID_Cash2);
      packageId = InAppID_Cash2;
   }
   
   public static void Purchase_Cash7()
   {
      GoogleIAB.purchaseProduct(InAppID_Cash3);
      packageId = InAppID_Cash3;
   }
   
   public static void Purchase_Cash8()
   {
      GoogleIAB.purchaseProduct(InAppID_Cash4);
      packageId = InAppID_Cash4;
   }
   
   
   public static void RestorePurchases()
   {

   }

	private void purchaseSuccessfulEvent_iOS(string productID)
	{
	
	}
	
	private void purchaseFailureEvent_iOS(string productID)
	{
		Debug.Log("IOS: ******Store purchase fail");
	}

	/// <summary>
	/// Restore purchase.
	/// </summary>
	public void restorePurchase()
	{		
		// Queries only the ad-removal SKU, and the result is just logged by
		// queryInventorySucceededEvent.
		string[] skus = { InAppID_AdRemoval };
		GoogleIAB.queryInventory( skus );
	}

    /// <summary>
    /// Any ID can be bought this way, but a grant follows only if updateDataOnInAppSuccess has a
    /// branch for it.
    /// </summary>
    public static void showCustomInApp(string pInAppId)
    {
        Debug.Log("********************* PURCHASE INAPP CALL ***********" + pInAppId);
        GoogleIAB.purchaseProduct(pInAppId);
        packageId = pInAppId;
    }
    
}
