/*
 * Sells a single gun at half price. Start fills the panel from STATCONSTANTS entry 1 and pulses
 * the price labels, while OnEnable and the closing handlers switch Constants.Current_Scene to
 * ONETIMEOFFER and back. Buying either deducts coins and unlocks gun 2, or opens the coin panel
 * with the shortfall.
 */
using UnityEngine;

public class OneTimeScript : MonoBehaviour
{
	private const int DISCOUNT_PERCENTAGE = 50;
	private const float tweenScale = 1.2f;
	private const float tweenTime = 0.25f;
	[SerializeField]
	GameObject[] Guns;
	[SerializeField]
	TextMesh txtDamage;
	[SerializeField]
	TextMesh txtDiscountPercent;
	[SerializeField]
	TextMesh txtOriginalPrice;
	[SerializeField]
	TextMesh txtDiscountedPrice;
	[SerializeField]
	GameObject boughtDialog;
	[SerializeField]
	GameObject warningDialog;
	[SerializeField]
	GameObject CoinBuyPanel;
	int discountPrice;

	/// <summary>
	/// Screen that was active before the offer opened. It is restored on close so the back-key
	/// handling resumes for that screen.
	/// </summary>
	private Constants.Android_Scene Prev_Scene;

	void OnEnable ()
	{
		Prev_Scene = Constants.Current_Scene;
		Constants.Current_Scene = Constants.Android_Scene.ONETIMEOFFER;
	}

	void Start ()
	{
		setDetails ();
	}
	void setDetails ()
	{
		// Guns needs at least two entries, because only index 1 is left visible.
		for (int i = 0; i < Guns.Length; i++) {
			Guns [i].SetActive (false);
		}
		
		Guns [1].SetActive (true);
		// For example, a price of 1500 gives 750, and odd halves round down.
		discountPrice = Mathf.FloorToInt (STATCONSTANTS.gunCoinPrice [1] * DISCOUNT_PERCENTAGE / 100);
		txtDamage.text = "DAMAGE : " + STATCONSTANTS.gunAttack [1];
		txtDiscountPercent.text = DISCOUNT_PERCENTAGE + "% OFF";
		txtOriginalPrice.text = (STATCONSTANTS.gunCoinPrice [1]).ToString ();
		txtDiscountedPrice.text = discountPrice.ToString ();
		applyTweens ();
	}
	void OnBuy ()
	{
		if (PreferenceManager.getPlayerCoins () >= discountPrice) {
			GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber ().ToString () + ":Buy:Gun2");
			
			PreferenceManager.setIsGunUnLocked (2, true);
			PreferenceManager.decrementPlayerCoins (discountPrice);

			// The achievement needs guns 2, 3 and 4 all unlocked, so this purchase can complete
			// the set.
			if (PreferenceManager.getIsGunUnLocked (2) && PreferenceManager.getIsGunUnLocked (3) && PreferenceManager.getIsGunUnLocked (4)) {
				PlayServicesManager.UnlockAchievement ("YOUR_ACHIEVEMENT_ID");
			}


			boughtDialog.gameObject.SetActive (true);
		} else {
			Constants.CashSelected = false;
			
			CoinBuyPanel.gameObject.SetActive (true);
			// Shortfall passed to the offer: a price of 750 with 300 coins asks for 450.
			int finalCoins = discountPrice - PreferenceManager.getPlayerCoins ();
			AdManager.showClosestOffer (true, finalCoins);
		}
	}
	void OnClose ()
	{

		warningDialog.gameObject.SetActive (true);
	}

	/// <summary>
	/// Only dismisses the warning and leaves the offer open. OnCloseNo and OnContinue close the
	/// panel and restore the previous scene.
	/// </summary>
	void OnCloseYes ()
	{
		warningDialog.gameObject.SetActive (false);
	}
	void OnCloseNo ()
	{
		warningDialog.gameObject.SetActive (false);
		gameObject.SetActive (false);
		Constants.Current_Scene = Prev_Scene;
	}
	void OnContinue ()
	{

		warningDialog.gameObject.SetActive (false);
		gameObject.SetActive (false);
		Constants.Current_Scene = Prev_Scene;
	}

	void applyTweens ()
	{
		upDownTween (txtDiscountedPrice.gameObject);
		upDownTween (txtDiscountPercent.gameObject);
	}

	void upDownTween (GameObject go)
	{
		// Scales to 1.2 over 0.25 s and back, repeating without end.
		LeanTween.scale (go, new Vector3 (tweenScale, tweenScale, tweenScale), tweenTime).setLoopPingPong ();
	}

}
