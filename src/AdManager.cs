/*
 * Routes the game's ad and offer calls through static methods; the AdMob, Tapjoy and Upsight show
 * and request methods first check PreferenceManager.AdsRemoved and do nothing once ads are
 * removed. A banner is created by loadBanner or RequestAdmobBanner and only afterwards shown or
 * hidden through the shared bannerView field. The interstitial works the same way, and a show
 * attempt that finds nothing loaded starts a fresh load instead. loadBanner, showAdmob, hideAdmob
 * and showInterstitial catch and discard any exception from the calls they wrap. showClosestOffer
 * maps an amount of coins or cash the player lacks onto a purchasable pack that covers it.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdManager
{
    public const string PACKAGE_NAME = "com.mountain.sniper.shooting.commandoe";

    /*For Game Analytics*/
    public static string GA_GameplayTutorial_String = string.Empty;

    /*For Tapjoy*/
    public const string TAPJOY_APP_SECRET_KEY = "YOUR_TAPJOY_SECRET_KEY";
    public const string TAPJOY_APP_ID = "YOUR_TAPJOY_APP_ID";

    /*Facebook Like*/
    public const string FB_LIKE = "https://www.facebook.com";

  

    /*Chartboost*/
    public const string CB_APPID = "YOUR_CHARTBOOST_APP_ID";
    public const string CB_APPSIGNATURE = "YOUR_CHARTBOOST_APP_SIGNATURE";

    public const string PH_GAMELAUNCH = "game_launch";
    public const string PH_GAMERESUME = "game_resume";
    public const string PH_LEVELCOMPLETE = "level_complete";
    public const string PH_STOREOPEN = "store_open";
    public const string PH_MAINMENU = "main_menu";

    public static void cacheChartBoost()
    {
    }
    public static void showChartBoost()
    {
    }

    public static bool Islaunched = false;

    public static bool isRateUsShowing = false;

    public const string AdMob_BannerAd = "YOUR_ADMOB_BANNER_UNIT_ID";
    public const string AdMob_AllInterstitial = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

    /// <summary>
    /// Hides the banner last created by RequestAdmobBanner, so bannerView must already be set;
    /// hideAdmob wraps this call in a catch for when it is not.
    /// </summary>
    public static void HideAdmobBanner()
    {
        bannerView.Hide();
    }
    /// <summary>
    /// Shared by every banner method and replaced with a new BannerView on each RequestAdmobBanner
    /// call.
    /// </summary>
    private static BannerView bannerView;
    /// <summary>
    /// Set by RequestAdMobInterstitial and read by ShowAdmobInterstitial, which needs it assigned
    /// before its first call.
    /// </summary>
    private static InterstitialAd interstitial;


    public static void initTapJoy()
    {
        if (!PreferenceManager.AdsRemoved)
        {
            TapjoyPlugin.RequestTapjoyConnect(AdManager.TAPJOY_APP_ID, AdManager.TAPJOY_APP_SECRET_KEY);
        }
    }
    public static bool TAPJOY_INIT = false;

    public static bool areAdsInit = false;

    public static bool isBannerLoaded = false;
    /// <summary>
    /// Sets isBannerLoaded before requesting, so the flag records that a request was made, not that
    /// an ad arrived; the banner is not shown here.
    /// </summary>
    public static void loadBanner()
    {
        if (!PreferenceManager.AdsRemoved)
        {
            try
            {
                isBannerLoaded = true;
                RequestAdmobBanner();
            }
            catch
            {
            }
        }
    }

    public static void showAdmob()
    {
        Debug.Log("Constants,adsremoves");
        Debug.Log(PreferenceManager.AdsRemoved);

        if (!PreferenceManager.AdsRemoved)
        {
            try
            {
                ShowAdmobBanner();
            }
            catch
            {
            }
        }
    }


    public static void hideAdmob()
    {
        try
        {
            HideAdmobBanner();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Goes through ShowAdmobInterstitial, so a call made before an ad has loaded only starts
    /// loading one and shows nothing.
    /// </summary>
    public static void showInterstitial()
    {
        if (!PreferenceManager.AdsRemoved)
        {
            try
            {
                ShowAdmobInterstitial();
            }
            catch
            {
            }

        }
    }

    /// <summary>
    /// Passes the placement tag, such as one of the PH_ constants, to the UpsightAdmanager found in
    /// the scene.
    /// </summary>
    public static void ShowPHContent(string tag)
    {
        if (!PreferenceManager.AdsRemoved)
        {
            Debug.Log("+++++++++++++++++++++++++++++++++++++ showing PH tag : " + tag);
            upSightAdmanager.SendContentRequest(tag);
        }
    }

    public static bool areAdsInitialized = false;

    public static bool isExitPressed = false;

    /// <summary>
    /// Searches the scene by tag on every read rather than caching, so the active scene must hold
    /// an object tagged UpsightManager carrying an UpsightAdmanager component.
    /// </summary>
    public static UpsightAdmanager upSightAdmanager
    {
        get
        {
            return GameObject.FindGameObjectWithTag("UpsightManager").GetComponent<UpsightAdmanager>();
        }
    }


    public static bool isAdmobCalled=false;
    public static bool showInterstatialWhenLoaded = false;

    /// <summary>
    /// Builds a standard-size banner anchored at the top of the screen and starts loading it with
    /// an empty request; bannerView is assigned before loading, so ShowAdmobBanner can reach it
    /// right away.
    /// </summary>
    public static void RequestAdmobBanner()
    {
        bannerView = new BannerView(AdMob_BannerAd, AdSize.Banner, AdPosition.Top);

        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
    }

    /// <summary>
    /// Shows the banner only if one has been requested; with no bannerView the call does nothing.
    /// </summary>
    public static void ShowAdmobBanner()
    {
        if (!PreferenceManager.AdsRemoved)
        {
            Debug.Log("BannerShow");
            if (bannerView != null)
            {
                bannerView.Show();
            }
        }
    }

    /// <summary>
    /// Creates a new InterstitialAd on every call, so each request replaces the one
    /// ShowAdmobInterstitial would show.
    /// </summary>
    public static void RequestAdMobInterstitial()
    {
        if (!PreferenceManager.AdsRemoved)
        {

            // Initialize an InterstitialAd.
            interstitial = new InterstitialAd(AdMob_AllInterstitial);
            // Create an empty ad request.
            AdRequest request = new AdRequest.Builder().Build();
            // Load the interstitial with the request.
            interstitial.LoadAd(request);
            Debug.Log("RequestAdMobInterstitial");
        }
    }

    /// <summary>
    /// A loaded interstitial is shown; otherwise a new load starts and the caller has to try again
    /// later, as nothing is set up here to show it once it arrives.
    /// </summary>
    public static void ShowAdmobInterstitial()
    {
        if (!PreferenceManager.AdsRemoved)
        {
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
                Debug.Log("ShowAdmonInterstitial");
            }
            else
            {
                RequestAdMobInterstitial();
            }
        }

    }
	
	
	/// <summary>
	/// Shows a loaded banner straight away, still subject to the AdsRemoved check in
	/// ShowAdmobBanner; the other handlers below only log.
	/// </summary>
	public void HandleAdLoaded(object sender, System.EventArgs args)
	{
		Debug.Log("HandleAdLoaded event received.");
		ShowAdmobBanner();
	}
	
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("HandleFailedToReceiveAd event received with message: " + args.Message);
		
	}
	
	public void HandleAdOpened(object sender, System.EventArgs args)
	{
		Debug.Log("HandleAdOpened event received");
	}

	void HandleAdClosing(object sender, System.EventArgs args)
	{
		Debug.Log("HandleAdClosing event received");
	}

	public void HandleAdClosed(object sender, System.EventArgs args)
	{
		Debug.Log("HandleAdClosed event received");
	}

	public void HandleAdLeftApplication(object sender, System.EventArgs args)
	{
		Debug.Log("HandleAdLeftApplication event received");
	}

	//##########################  INTERSTITIAL EVENTS #################################
	
	public void HandleInterstitialLoaded(object sender, System.EventArgs args)
	{
		Debug.Log("HandleInterstitialLoaded event received.");
	}
	
	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("HandleInterstitialFailedToLoad event received with message: "
		                    + args.Message);
		
	}
	
	public void HandleInterstitialOpened(object sender, System.EventArgs args)
	{
		Debug.Log("HandleInterstitialOpened event received");
	}

	void HandleInterstitialClosing(object sender, System.EventArgs args)
	{
		Debug.Log("HandleInterstitialClosing event received");
	}

	public void HandleInterstitialClosed(object sender, System.EventArgs args)
	{
		Debug.Log("HandleInterstitialClosed event received");
	}

	public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
	{
		Debug.Log("HandleInterstitialLeftApplication event received");
	}   
	

    public const int P_ANDROID = 0;
    public const int P_AMAZON = 1;

    /// <summary>
    /// Selects between the two platform codes above and is set to P_ANDROID.
    /// </summary>
    public const int PLATFORM = P_ANDROID;

    public const string MP_BannerAd = "YOUR_MOPUB_BANNER_UNIT_ID";
    public const string MP_AllInterstitial = "YOUR_MOPUB_INTERSTITIAL_UNIT_ID";

    /// <summary>
    /// Logs GA Event
    /// </summary>
    /// <param name="eventString"> Event String Name</param>
    public static void LogGAEvent(string eventString)
    {
        Debug.Log("%%%% LOGGED EVENT %%%%%% " + eventString);
        GA.API.Design.NewEvent(eventString);
    }
	
    /// <summary>
    /// Finds the first pack whose quantity reaches pNeeded, falls back to the last pack when none
    /// does, then opens that pack's purchase. With coin quantities 100, 500 and 1000, a need of 300
    /// picks 500 and a need of 2000 picks 1000. The quantity arrays must be non-empty and in
    /// ascending order for the smallest covering pack to be chosen, and index-aligned with the
    /// matching in-app ID arrays.
    /// </summary>
    public static void showClosestOffer(bool isCoin, int pNeeded)
    {
       int tempIndex = -1;
       if (isCoin)
       {
        
           for(int i=0;i<InAppHandler.CoinsQuantityArray.Length;i++)
           {
               int val = InAppHandler.CoinsQuantityArray[i];

               if (val >= pNeeded)
               {
                   tempIndex = i;
                   break;
               }
           }

           if (tempIndex == -1)
           {
               tempIndex = InAppHandler.CoinsQuantityArray.Length - 1;
           }





           Debug.Log("Showing Coin Offer " + InAppHandler.CoinsQuantityArray[tempIndex] + "\t Required Were " + pNeeded);
           InAppHandler.showCustomInApp(InAppHandler.CoinsInAppIDArray[tempIndex]);
       }
       else
       {
           // Cash follows the same first-match-then-last-pack rule over the cash arrays.
           for (int i = 0; i < InAppHandler.CashQuantityArray.Length; i++)
           {
               int val = InAppHandler.CashQuantityArray[i];

               if (val >= pNeeded)
               {
                   tempIndex = i;
                   break;
               }
           }

           if (tempIndex == -1)
           {
               tempIndex = InAppHandler.CashQuantityArray.Length - 1;
           }

           Debug.Log("Showing Cash Offer " + InAppHandler.CashQuantityArray[tempIndex] + "\t Required Were " + pNeeded);
           InAppHandler.showCustomInApp(InAppHandler.CashInAppIDArray[tempIndex]);
       }

      
      
    }
}
