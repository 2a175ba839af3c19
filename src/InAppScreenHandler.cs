/*
 * Runs the store screen. It shows the coin or cash panel according to Constants.CashSelected and
 * slides the screen in. While enabled, it listens to InAppHandler's static events to refresh the
 * shown balances and to hide the banner after ad removal. Each offer method starts a purchase
 * through InAppHandler and logs a store analytics event. The balance changes only later, when a
 * verified purchase raises CashPurchased and reloadCash rereads PreferenceManager.
 */
using UnityEngine;

public class InAppScreenHandler : MonoBehaviour {
	
    public TextMesh coinCurrency;
    public TextMesh cashCurrency;
    public GameObject CoinsPanel;
    public GameObject CashPanel;
    void Start()
    {
    	// initialize calls GoogleIAB.init only on its first call, so this does nothing if
    	// InAppHandler already started billing.
    	InAppHandler.initialize();
    	 reloadCash();
    }
    // Use this for initialization
    void OnEnable()
    {


		 Debug.Log(Constants.CashSelected);
		 // Exactly one of the two panels ends up active.
		 if (Constants.CashSelected) {
			 CashPanel.SetActive(true);
			 CoinsPanel.SetActive(false);
		 } else {
			 CoinsPanel.SetActive(true);
			 CashPanel.SetActive(false);			
		}
		
        LeanTween.moveLocalY(gameObject, 20, 1f).setEase(LeanTweenType.easeInBack);
        // These static subscriptions are removed in OnDisable; otherwise the events would keep
        // calling into a hidden screen.
        InAppHandler.AdStatusRecieved += AdStatus;
        InAppHandler.CashPurchased += updateCash;
    }
    
    void OnDisable()
    {
        InAppHandler.AdStatusRecieved -= AdStatus;
        InAppHandler.CashPurchased -= updateCash;
    }
    
    
    /// <summary>
    /// The amount is ignored because CashPurchased fires for both coin and cash products, so both
    /// balances are reread.
    /// </summary>
    void updateCash(int c)
    {
        print("Coins bought" + c);
        reloadCash();
    }
    
    void reloadCash()
    {
        // The null checks let a screen that wires up only one of the two text meshes still work.
        if (coinCurrency != null)
        {
            coinCurrency.text = "" + PreferenceManager.getPlayerCoins();
        }

        if (cashCurrency != null)
        {
            cashCurrency.text = "" + PreferenceManager.getPlayerCash();
        }
    }

    void AdStatus(bool status)
    {
        print("Ad Status = " + status);
        // A false status is only logged; ads are never turned back on here.
        if (status)
        {
            PreferenceManager.AdsRemoved = true;
            AdManager.HideAdmobBanner();
        }
    }

    /// <summary>
    /// Offer1 to Offer4 go through Purchase_Cash1 to Purchase_Cash4, which buy the 25, 75, 150 and
    /// 275 coin products, so these events name coin amounts.
    /// </summary>
    private void Offer1Selected()
    {
        InAppHandler.Purchase_Cash1();
        GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Store:Coins25");
    }

    private void Offer2Selected()
    {
        InAppHandler.Purchase_Cash2();
        GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Store:Coins75");
    }
    
    private void Offer3Selected()
    {
        InAppHandler.Purchase_Cash3();
        GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Store:Coins150");
    }
    
    private void Offer4Selected()
    {
        InAppHandler.Purchase_Cash4();
        GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Store:Coins275");
    }
    
    /// <summary>
    /// Offer5 to Offer8 buy the cash products of 50000, 150000, 300000 and 550000.
    /// </summary>
    private void Offer5Selected()
    {
        InAppHandler.Purchase_Cash5();
        GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Store:Cash50000");
    }
    
    private void Offer6Selected()
    {
        InAppHandler.Purchase_Cash6();
        GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Store:Cash50000");
    }
    
    private void Offer7Selected()
    {
        InAppHandler.Purchase_Cash7();
        GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Store:Cash150000");
    }
    
    private void Offer8Selected()
    {
        InAppHandler.Purchase_Cash8();
        GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Store:Cash350000");
    }

    
    private void OfferCoin0Selected()
    {
    	Debug.Log("Offer Coin 0");
        InAppHandler.Purchase_Coin0();
        GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Store:Coins12");
    }

    private void OfferCoin5Selected()
    {
    	Debug.Log("Offer Coin 5");
        InAppHandler.Purchase_Coin5();
        GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Store:Coins600");
    }
    
    private void OfferCoin6Selected()
    {
        Debug.Log("Offer Coin 6");
        InAppHandler.Purchase_Coin6();
        GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Store:Coins1300");
    }

    private void removeAdsSelected()
    {
        InAppHandler.Purchase_AdRemoval();
        GA.API.Design.NewEvent("Level" + PreferenceManager.getLevelNumber().ToString() + ":Store:RemoveAds");
    }

    public void OnClosePressed()
    {
        LeanTween.moveLocalY(gameObject, 500, 1f).setEase(LeanTweenType.easeSpring);
        // Deactivating runs OnDisable, which drops the event subscriptions, before the banner is
        // shown again.
        gameObject.SetActive(false);
        AdManager.ShowAdmobBanner();
    }

}
