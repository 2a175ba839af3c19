/*
 * Runs an in-game store split into three sliding sections (guns, player upgrades, special powers),
 * with CurrentScreen tracking which one OnNext and OnPrevious have tweened into view. Tapping an
 * item sets SelectedGun or SelectedValue and fills the title, price and current/next labels.
 * OnUpdate and OnBuy then read that selection and check the balance in PreferenceManager. If it is
 * enough they spend coins or cash, apply the upgrade and refresh the labels; otherwise they open
 * the coin-buy panel with the shortfall. Awake must capture section positions before OnEnable's
 * reset uses them.
 */
using UnityEngine;
using System;

public class StoreScript : MonoBehaviour
{
	/// <summary>
	/// Currency flags for setPriceAndImage: COIN (true) shows the coin icon and CASH (false) shows
	/// the cash icon.
	/// </summary>
	public const bool CASH = false;
	public const bool COIN = true;
	public GameObject GunSection,HealthAndPower,SpecialPowerSection;
	public TextMesh Title;
	/// <summary>
	/// Filled once in Awake. Only the gun section's y is read later, as the target when OnPrevious
	/// returns to screen 1.
	/// </summary>
	private Vector3 OriginalGunSection,OriginalHealthSection,OriginalSpecialPower;

	/// <summary>
	/// Static events are shared by every store instance, and each is null-checked before it is
	/// raised. Apart from OnStoreClosed, they are raised only while PreferenceManager reports the
	/// store tutorial as not yet shown.
	/// </summary>
	public static event Action OnStoreClosed;
	public static event Action OnGun1Pressed;
	public static event Action OnGun1UpgradePressed;
	public static event Action OnNextPressed;
	public static event Action OnAirstrikePressed;
	public static event Action OnAirstrikeUpgraded;

	public TextMesh txtCoin, txtCash;
	public GameObject ImagePricePanel, imgCoin, imgCash;
	public TextMesh txtPrice;

	public GameObject CurrentTitle, NextTitle;
	public TextMesh txtTitle, txtItemDetail;

	public GameObject btnBuy;

	public GameObject CoinBuyPanel;
	public GameObject[] Locks;
	public GameObject[] Selected;

	public GameObject tutorial;
	public StoreTutorial tutScript;
	/// <summary>
	/// Counts Next presses during the tutorial. Only the field initializer sets it, so it keeps
	/// counting across store reopenings while this component lives.
	/// </summary>
	int tutorialNextPresses = 0;
	// Use this for initialization
	void Awake ()
	{
		// These are the scene positions captured once, before the first OnEnable slides the sections.
		// The gun section's y is what OnPrevious slides back to.
		OriginalGunSection = GunSection.gameObject.transform.position;
		OriginalHealthSection = HealthAndPower.gameObject.transform.position;
		OriginalSpecialPower = SpecialPowerSection.gameObject.transform.position;
	}

	void OnEnable ()
	{
		// Rebuilds the store state each time it is shown. It hides the buy panel and Buy button,
		// refreshes lock and selection markers and balances, then reset brings the gun section
		// into view.
		CoinBuyPanel.SetActive (false);
		AdManager.ShowPHContent (AdManager.PH_STOREOPEN);
		// Once the tutorial is marked shown, the tutorial object is hidden, its colliders are
		// re-enabled and analytics events are sent. Before that, the tutorial object is turned on
		// instead.
		if (PreferenceManager.getStoreTutorialShown ()) {
			tutorial.SetActive (false);
			tutScript.enableColliders ();
			GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber () + ":Store");
			GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber () + ":Store:Guns");
		} else {
			tutorial.SetActive (true);
			GA.API.Design.NewEvent ("StoreTutorialStart");
			GA.API.Design.NewEvent ("StoreTutorialStart:IntroDialog1");
		}
		// When the store is opened outside the menu, Prev and Back start hidden; OnNext and
		// OnPrevious then toggle Prev, Next and the two Play buttons per screen.
		if (!Constants.StoreFromMenu) {
			BtnPrev.gameObject.SetActive (false);
			BtnBack.SetActive (false);
		}
		Constants.IsFirstTime = true;
		btnBuy.SetActive (false);
		checkGunsUnlocked ();
		checkGunSelected ();
		updateCashCoin ();
		reset ();
	}

	void reset ()
	{
		// Setting 2 and then calling OnPrevious lands on screen 1. OnPrevious slides the gun
		// section back to its captured y, moves HealthAndPower away and sets the title, while the
		// two lines before the call park the other sections.
		CurrentScreen = 2;
		LeanTween.moveLocalY (SpecialPowerSection, 400, 0.6f);
		LeanTween.moveLocalY (HealthAndPower, -292, 0);
		NextTitle.gameObject.SetActive (false);
		CurrentTitle.gameObject.SetActive (false);
		OnPrevious ();
	}

	/// <summary>
	/// Hides the store before raising OnStoreClosed, so listeners see it inactive. From the menu it
	/// then loads the Loading scene; otherwise it only marks the current scene as gameplay and logs
	/// the play event.
	/// </summary>
	public void OnBack ()
	{
		this.gameObject.SetActive (false);
		disableDetails ();
		if (OnStoreClosed != null)
			OnStoreClosed ();
		if (Constants.StoreFromMenu) {
			Constants.Current_Scene = Constants.Android_Scene.LOADING;
			Application.LoadLevel (Constants.SceneName.Loading);
		} else {
			Constants.Current_Scene = Constants.Android_Scene.GAMEPLAY;
			GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber () + ":Store:PlayButton");
		}
	}

	/// <summary>
	/// Section in view: 1 guns, 2 player upgrades, 3 specials. OnEnable's reset moves it to 1
	/// regardless of this initial value.
	/// </summary>
	int CurrentScreen = 1;
	/// <summary>
	/// SelectedValue routes OnUpdate's non-gun branch (2 airstrike, 3 invulnerability, 4 mines, 5
	/// health, 6 power, -1 none). SelectedGun is 1 to 4, or -1 after a screen change.
	/// </summary>
	int SelectedValue, SelectedGun;
	public GameObject BtnPlay1, BtnPlay2, BtnNext, BtnPrev, BtnBack;
	public tk2dButton UpdateBtn;
	public TextMesh Current, Next;
	string CurrentGun;

	/// <summary>
	/// reqValue keeps the required amount of the current purchase so the else branch can compute
	/// the shortfall from it.
	/// </summary>
	int reqValue = 0, reqCoins = 0;

	/// <summary>
	/// Handles the Update button. Both the SelectedValue chain and the SelectedGun chain are
	/// checked on every press. disableDetails clears SelectedValue and screen changes clear
	/// SelectedGun, so only the current screen's selection acts. Each purchase checks the balance,
	/// upgrades, spends, then recomputes the price from the new level.
	/// </summary>
	public void OnUpdate ()
	{
		if (SelectedValue == 1) {
			Debug.Log ("Upgrade gun1 attack");
			PreferenceManager.upgradeAirGunAttack (CurrentGun, 10);
			Current.text = PreferenceManager.getAirGunAttack (CurrentGun) + "";
			Next.text = (PreferenceManager.getAirGunAttack (CurrentGun) + 10) + "";

		} else if (SelectedValue == 2) {
			// With enough coins, the level rises by SPECIAL_POWER_STEP before the price is
			// recomputed, so the panel then shows the next level's cost.
			reqValue = getAirstrikeCost ();
			if (PreferenceManager.getPlayerCoins () >= reqValue) {
				PreferenceManager.upgradeAirStrikeLevel (SC.SPECIAL_POWER_STEP);
				PreferenceManager.decrementPlayerCoins (reqValue);
				setPriceAndImage (StoreScript.COIN, getAirstrikeCost ());
				updateCashCoin ();
				setCurrentAndNext (PreferenceManager.getAirStrikeLevel (), SC.SPECIAL_POWER_STEP);

				// During the tutorial the upgrade is reported to OnAirstrikeUpgraded listeners;
				// afterwards it goes to analytics instead.
				if (!PreferenceManager.getStoreTutorialShown ()) {
					Debug.Log ("Call Airstrike upgrade");
					if (OnAirstrikeUpgraded != null) {
						Debug.Log ("Call Airstrike upgrade");
						OnAirstrikeUpgraded ();
					}
				} else {
					GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber () + ":Store:UpgradePlayer:Upgrade:Airstrike");

				}

			} else {
				// Not enough coins: CashSelected false marks coins as the missing currency, and
				// the offer receives the shortfall. For example, a cost of 500 with 320 coins asks
				// for 180.
				Constants.CashSelected = false;
				CoinBuyPanel.SetActive (true);
				int finalCoins = reqValue - PreferenceManager.getPlayerCoins ();

				AdManager.showClosestOffer (true, finalCoins);

			}
		} else if (SelectedValue == 3) {
			reqValue = getInvulCost ();
			if (PreferenceManager.getPlayerCoins () >= reqValue) {
				PreferenceManager.upgradeInvulnerabilityLevel (SC.SPECIAL_POWER_STEP);
				PreferenceManager.decrementPlayerCoins (reqValue);
				setPriceAndImage (StoreScript.COIN, getInvulCost ());
				updateCashCoin ();
				setCurrentAndNext (PreferenceManager.getInvulnerabilityLevel (), SC.SPECIAL_POWER_STEP);
				GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber () + ":Store:UpgradePlayer:Upgrade:Invulnerability");

			} else {
				Constants.CashSelected = false;
				CoinBuyPanel.SetActive (true);
				int finalCoins = reqValue - PreferenceManager.getPlayerCoins ();
		
				AdManager.showClosestOffer (true, finalCoins);
			}

		} else if (SelectedValue == 4) {
				reqValue = getMineCost ();
				if (PreferenceManager.getPlayerCoins () >= reqValue) {
					GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber () + ":Store:UpgradePlayer:Upgrade:Mines");
					PreferenceManager.upgradeMinesLevel (SC.SPECIAL_POWER_STEP);
					PreferenceManager.decrementPlayerCoins (reqValue);
					setPriceAndImage (StoreScript.COIN, getMineCost ());
					updateCashCoin ();
					setCurrentAndNext (PreferenceManager.getMinesLevel (), SC.SPECIAL_POWER_STEP);

				} else {
					Constants.CashSelected = false;
					CoinBuyPanel.SetActive (true);
					int finalCoins = reqValue - PreferenceManager.getPlayerCoins ();
			
					AdManager.showClosestOffer (true, finalCoins);
				}
				
		} else if (SelectedValue == 5) {
			// Health is the one non-gun item priced in cash, so it checks and charges cash and
			// sets CashSelected true on a shortfall.
			reqValue = getHealthCost ();
				if (PreferenceManager.getPlayerCash () >= reqValue) {
					GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber () + ":Store:UpgradePlayer:Upgrade:Health");
					PreferenceManager.UpdatePlayerHealth (SC.HEALTH_STEP);
					PreferenceManager.decrementPlayerCash (reqValue);
					setPriceAndImage (StoreScript.CASH, getHealthCost ());
					updateCashCoin ();
					setCurrentAndNext (PreferenceManager.getPlayerHealth (), SC.HEALTH_STEP);
				} else {
				Constants.CashSelected = true;
					CoinBuyPanel.SetActive (true);

					int finalCash = reqValue - PreferenceManager.getPlayerCash ();

					AdManager.showClosestOffer (false, finalCash);
				}
				
		} else if (SelectedValue == 6) {
				reqValue = getPowerCost ();
				if (PreferenceManager.getPlayerCoins () >= reqValue) {
					GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber () + ":Store:UpgradePlayer:Upgrade:PowerCapacity");
					PreferenceManager.UpdatePlayerPower (SC.POWER_STEP);
					PreferenceManager.decrementPlayerCoins (reqValue);
					setPriceAndImage (StoreScript.COIN, getPowerCost ());
					updateCashCoin ();
					setCurrentAndNext (PreferenceManager.getPlayerPower (), SC.POWER_STEP);
				} else {

				Constants.CashSelected = false;
					CoinBuyPanel.SetActive (true);

					int finalCoins = reqValue - PreferenceManager.getPlayerCoins ();

					AdManager.showClosestOffer (true, finalCoins);
				}
				
		}

		// Gun upgrades cost cash, priced by getGunUpgradePrice from the gun's current rate. The
		// rate rises by the gun's GunLevelStep entry, while the label's next value shows current +
		// 1.
		if (SelectedGun != -1) {
			int reqCash = 0;
			// Gun 1 has no unlock check here. Guns 2 to 4 do nothing while locked; OnBuy unlocks
			// those.
			if (SelectedGun == 1) {
				btnBuy.SetActive (false);
				reqCash = getGunUpgradePrice (SelectedGun);

				if (PreferenceManager.getPlayerCash () >= reqCash) {
					PreferenceManager.decrementPlayerCash (reqCash);
					PreferenceManager.upgradeAirGunRate1 (STATCONSTANTS.GunLevelStep [SelectedGun - 1]);
					GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber () + ":Store:Guns:Upgrade:Gun1");

					setCurrentAndNext (PreferenceManager.getAirGunRate1 (), 1);
					updateCashCoin ();
					setPriceAndImage (StoreScript.CASH, getGunUpgradePrice (SelectedGun));
					// Gun 1 is the only gun whose upgrade raises a tutorial event.
					if (!PreferenceManager.getStoreTutorialShown ()) {
						if (OnGun1UpgradePressed != null) {
							OnGun1UpgradePressed ();
						}
					}
				} else {
				Constants.CashSelected = true;
					CoinBuyPanel.SetActive (true);
					int finalCash = reqCash - PreferenceManager.getPlayerCash ();

					AdManager.showClosestOffer (false, finalCash);
				}

			} else if (SelectedGun == 2) {

					if (PreferenceManager.getIsGunUnLocked (SelectedGun)) {
						reqCash = getGunUpgradePrice (SelectedGun);
						
						if (PreferenceManager.getPlayerCash () >= reqCash) {
							btnBuy.SetActive (false);
							PreferenceManager.decrementPlayerCash (reqCash);
							PreferenceManager.upgradeAirGunRate2 (STATCONSTANTS.GunLevelStep [SelectedGun - 1]);
							GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber () + ":Store:Guns:Upgrade:Gun2");
							

							setCurrentAndNext (PreferenceManager.getAirGunRate2 (), 1);
							updateCashCoin ();
							setPriceAndImage (StoreScript.CASH, getGunUpgradePrice (SelectedGun));
						} else {
						Constants.CashSelected = true;
							CoinBuyPanel.SetActive (true);
							int finalCash = reqCash - PreferenceManager.getPlayerCash ();

							AdManager.showClosestOffer (false, finalCash);
						}
					}
				
			} else if (SelectedGun == 3) {

					if (PreferenceManager.getIsGunUnLocked (SelectedGun)) {
						reqCash = getGunUpgradePrice (SelectedGun);
						if (PreferenceManager.getPlayerCash () >= reqCash) {
							btnBuy.SetActive (false);
							PreferenceManager.decrementPlayerCash (reqCash);
							PreferenceManager.upgradeAirGunRate3 (STATCONSTANTS.GunLevelStep [SelectedGun - 1]);
							GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber () + ":Store:Guns:Upgrade:Gun3");
							

							setCurrentAndNext (PreferenceManager.getAirGunRate3 (), 1);
							updateCashCoin ();
							setPriceAndImage (StoreScript.CASH, getGunUpgradePrice (SelectedGun));
						} else {
							Constants.CashSelected = true;
							CoinBuyPanel.SetActive (true);
							int finalCash = reqCash - PreferenceManager.getPlayerCash ();

							AdManager.showClosestOffer (false, finalCash);
						}
					}
				
			} else if (SelectedGun == 4) {
				

					if (PreferenceManager.getIsGunUnLocked (SelectedGun)) {
								reqCash = getGunUpgradePrice (SelectedGun);
						
						if (PreferenceManager.getPlayerCash () >= reqCash) {
							btnBuy.SetActive (false);
							PreferenceManager.decrementPlayerCash (reqCash);
							PreferenceManager.upgradeAirGunRate4 (STATCONSTANTS.GunLevelStep [SelectedGun - 1]);
							GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber () + ":UpgradeGun4");
							

							setCurrentAndNext (PreferenceManager.getAirGunRate4 (), 1);
							updateCashCoin ();
							setPriceAndImage (StoreScript.CASH, getGunUpgradePrice (SelectedGun));
						} else {
							Constants.CashSelected = true;
							CoinBuyPanel.SetActive (true);
							int finalCash = reqCash - PreferenceManager.getPlayerCash ();

							AdManager.showClosestOffer (false, finalCash);
						}
					}
				
			}
		}

	}

	/// <summary>
	/// Unlocks the selected gun for its gunCoinPrice entry in coins; if the gun is already unlocked
	/// this does nothing. After paying, it hides the gun's lock and the price panel but does not
	/// select the gun; tapping the gun again selects it and shows its upgrade price.
	/// </summary>
	public void OnBuy ()
	{
		if (!PreferenceManager.getIsGunUnLocked (SelectedGun)) {
			if (PreferenceManager.getPlayerCoins () >= STATCONSTANTS.gunCoinPrice [SelectedGun - 1]) {
				GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber () + ":Buy:Gun" + SelectedGun);
				btnBuy.SetActive (false);
				PreferenceManager.setIsGunUnLocked (SelectedGun, true);
				PreferenceManager.decrementPlayerCoins (STATCONSTANTS.gunCoinPrice [SelectedGun - 1]);
				updateCashCoin ();
				Locks [SelectedGun - 1].SetActive (false);
				onGunBoughtUIChanges ();
				// The achievement checks guns 2, 3 and 4 only; gun 1 is not part of the test.
				if (PreferenceManager.getIsGunUnLocked (2) && PreferenceManager.getIsGunUnLocked (3) && PreferenceManager.getIsGunUnLocked (4)) {
					PlayServicesManager.UnlockAchievement ("ACHIEVEMENT_ID_ALL_GUNS");
				}
			
			} else {
				Constants.CashSelected = false;
				CoinBuyPanel.SetActive (true);
				int finalCoins = STATCONSTANTS.gunCoinPrice [SelectedGun - 1] - PreferenceManager.getPlayerCoins ();

				AdManager.showClosestOffer (true, finalCoins);
			}
		}
	}

	/// <summary>
	/// Moves forward one section, capped by the check below. Only screens 2 and 3 have tween and
	/// title cases, each sliding the previous section down to -292 and the new one into place.
	/// </summary>
	public void OnNext ()
	{
		
		if (!PreferenceManager.getStoreTutorialShown ()) {
			// OnNextPressed fires only on the second Next press of the tutorial.
			tutorialNextPresses++;
			if (tutorialNextPresses == 2) {
				if (OnNextPressed != null) {
					OnNextPressed ();
				}
			}
		} 
		// Leaving a screen drops the gun selection so OnUpdate's gun chain stops acting.
		// disableDetails in each case below clears SelectedValue.
		SelectedGun = -1;
		if (CurrentScreen < 4)
			CurrentScreen++;
		Debug.Log ("StoreFromMenu:" + Constants.StoreFromMenu);
		if (!Constants.StoreFromMenu) {
			switch (CurrentScreen) {
			case 1:
				break;
			case 2:
				BtnPlay2.SetActive (false);
				BtnPrev.SetActive (true);
				break;
			case 3:
				BtnPlay1.SetActive (true);
				BtnNext.SetActive (false);
				break;
			}
		}

		switch (CurrentScreen) {
		case 2:
			if (PreferenceManager.getStoreTutorialShown ()) {
				GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber () + ":Store:UpgradePlayer");
			}
			LeanTween.moveLocalY (GunSection, -292, 0.6f);
			LeanTween.moveLocalY (HealthAndPower, 70, 0.6f);
			Title.text = "UPGRADE PLAYER";
			disableDetails ();
			btnBuy.SetActive (false);
			break;
		case 3:
			if (PreferenceManager.getStoreTutorialShown ()) {
				GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber () + ":Store:UpgradeSpecialPower");
			}
			LeanTween.moveLocalY (HealthAndPower, -292, 0.6f);
			LeanTween.moveLocalY (SpecialPowerSection, -96, 0.6f);
			Title.text = "UPGRADE SPECIALS";
			disableDetails ();
			btnBuy.SetActive (false);
			break;
		}
	}

	/// <summary>
	/// Moves back one section. Screen 1 uses world-space moveY toward the world y captured in
	/// Awake, while the screen 2 case uses local y.
	/// </summary>
	public void OnPrevious ()
	{
		SelectedGun = -1;
		if (CurrentScreen > 0)
			CurrentScreen--;

		Debug.Log ("StoreFromMenu:" + Constants.StoreFromMenu);
		
		// Outside the menu flow, each screen sets its full button layout here: Next on screens 1
		// and 2, Prev on screens 2 and 3, and Play only on screen 3.
		if (!Constants.StoreFromMenu) {
			switch (CurrentScreen) {
			case 1:
				BtnPrev.SetActive (false);
				BtnNext.SetActive (true);
				BtnPlay1.SetActive (false);
				break;
			case 2:
				BtnPlay2.SetActive (false);
				BtnPrev.SetActive (true);
				BtnPlay1.SetActive (false);
				BtnNext.SetActive (true);
				break;
			case 3:
				BtnPlay1.SetActive (true);
				BtnNext.SetActive (false);
				BtnPrev.SetActive (true);
				BtnPlay2.SetActive (false);
				break;

			}
		}
		switch (CurrentScreen) {
		case 1:
			if (PreferenceManager.getStoreTutorialShown ()) {
				GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber () + ":Store:Guns");
			}
			LeanTween.moveY (HealthAndPower, 400, 0.6f);
			LeanTween.moveY (GunSection, OriginalGunSection.y, 0.6f);
			Title.text = "SELECT GUNS";
			disableDetails ();
			break;
		case 2:
			if (PreferenceManager.getStoreTutorialShown ()) {
				GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber () + ":Store:UpgradePlayer");
			}
			LeanTween.moveLocalY (SpecialPowerSection, 400, 0.6f);
			LeanTween.moveLocalY (HealthAndPower, 70, 0.6f);
			Title.text = "UPGRADE PLAYER";
			disableDetails ();
			break;
		}
	}

	/// <summary>
	/// Gun 1 is treated as always owned. It is selected and persisted at once, and Update is shown
	/// with its cash upgrade price.
	/// </summary>
	public void OnGun1 ()
	{
		if (!PreferenceManager.getStoreTutorialShown ()) {
			if (OnGun1Pressed != null) {
				OnGun1Pressed ();
			}
		}
		SelectedGun = 1;
		setTitleAndDetail ("Barrel Machine Gun", "Upgrade Attack and Fire rate");
		setGunSelected (SelectedGun);
		btnBuy.SetActive (false);
		setPriceAndImage (StoreScript.CASH, getGunUpgradePrice (1));
		setCurrentAndNext (PreferenceManager.getAirGunRate1 (), 1);
		UpdateBtn.gameObject.SetActive (true);
		btnBuy.SetActive (false);
	}

	public void OnGun2 ()
	{
		SelectedGun = 2;
		setTitleAndDetail ("Vicker M2", "Upgrade Attack and Fire rate");
		// A locked gun shows the Buy button, the coin unlock price and dashes for current/next. An
		// unlocked gun is persisted as the selected gun and shows its cash upgrade price.
		if (!PreferenceManager.getIsGunUnLocked (SelectedGun)) {
			btnBuy.SetActive (true);
			setTitleAndDetail ("Vicker M2", "Buy to Use");
			UpdateBtn.gameObject.SetActive (false);
			setPriceAndImage (StoreScript.COIN, STATCONSTANTS.gunCoinPrice [SelectedGun - 1]);
			Current.text = Next.text = "-";
		} else {
			setCurrentAndNext (PreferenceManager.getAirGunRate2 (), 1);
			setGunSelected (SelectedGun);
			UpdateBtn.gameObject.SetActive (true);
			btnBuy.SetActive (false);
			setTitleAndDetail ("Vicker M2", "Upgrade Attack and Fire rate");
			setPriceAndImage (StoreScript.CASH, getGunUpgradePrice (2));
			Debug.Log ("Gun Selected :  " + PreferenceManager.getSelectedGun ());
		}
	}

	public void OnGun3 ()
	{
		SelectedGun = 3;
		// This title is overwritten by whichever branch below runs.
		setTitleAndDetail ("GUN 3", "");
		if (!PreferenceManager.getIsGunUnLocked (SelectedGun)) {
			btnBuy.SetActive (true);
			setTitleAndDetail ("Twin FallOut Machine", "Buy to Use");
			UpdateBtn.gameObject.SetActive (false);
			setPriceAndImage (StoreScript.COIN, STATCONSTANTS.gunCoinPrice [SelectedGun - 1]);
			Current.text = Next.text = "-";
		} else {
			setCurrentAndNext (PreferenceManager.getAirGunRate3 (), 1);
			setGunSelected (3);
			UpdateBtn.gameObject.SetActive (true);
			btnBuy.SetActive (false);
			setTitleAndDetail ("Twin FallOut Machine", "Upgrade Attack and Fire rate");
			setPriceAndImage (StoreScript.CASH, getGunUpgradePrice (3));
		}
	}

	public void OnGun4 ()
	{
		SelectedGun = 4;
		setTitleAndDetail ("GUN 4", "");
		if (!PreferenceManager.getIsGunUnLocked (SelectedGun)) {
			btnBuy.SetActive (true);
			setTitleAndDetail ("Double Barrel Ultimate", "Buy to Use");
			UpdateBtn.gameObject.SetActive (false);
			setPriceAndImage (StoreScript.COIN, STATCONSTANTS.gunCoinPrice [SelectedGun - 1]);
			Current.text = Next.text = "-";
		} else {
			setCurrentAndNext (PreferenceManager.getAirGunRate4 (), 1);
			setGunSelected (4);
			setTitleAndDetail ("Double Barrel Ultimate", "Upgrade Attack and Fire rate");
			UpdateBtn.gameObject.SetActive (true);
			btnBuy.SetActive (false);
			setPriceAndImage (StoreScript.CASH, getGunUpgradePrice (4));

		}
	}

	/// <summary>
	/// Specials show coin prices and the level with its SPECIAL_POWER_STEP increment. SelectedValue
	/// is set last and routes the next Update press.
	/// </summary>
	public void OnAirStrike ()
	{
		setPriceAndImage (StoreScript.COIN, getAirstrikeCost ());
		setTitleAndDetail ("AIRSTRIKE", "");
		UpdateBtn.gameObject.SetActive (true);
		btnBuy.SetActive (false);
		setCurrentAndNext (PreferenceManager.getAirStrikeLevel (), SC.SPECIAL_POWER_STEP);
		SelectedValue = 2;
		if (!PreferenceManager.getStoreTutorialShown ()) {
			if (OnAirstrikePressed != null) {
				OnAirstrikePressed ();
			}
		}
	}

	public void OnInvulnerability ()
	{
		setPriceAndImage (StoreScript.COIN, getInvulCost ());
		setTitleAndDetail ("INVULNERABILITY", "Enemy hit has no\neffect");
		UpdateBtn.gameObject.SetActive (true);
		btnBuy.SetActive (false);
		setCurrentAndNext (PreferenceManager.getInvulnerabilityLevel (), SC.SPECIAL_POWER_STEP);
		SelectedValue = 3;
	}

	public void OnMineBomb ()
	{
		setPriceAndImage (StoreScript.COIN, getMineCost ());
		setTitleAndDetail ("MINES", "");
		UpdateBtn.gameObject.SetActive (true);
		btnBuy.SetActive (false);
		setCurrentAndNext (PreferenceManager.getMinesLevel (), SC.SPECIAL_POWER_STEP);
		SelectedValue = 4;
	}

	/// <summary>
	/// Health shows its cash price, and the next value is raised by HEALTH_STEP.
	/// </summary>
	public void OnHealth ()
	{
		setPriceAndImage (StoreScript.CASH, getHealthCost ());
		setTitleAndDetail ("Player Health", "Increase in-game player\nhealth");
		UpdateBtn.gameObject.SetActive (true);
		btnBuy.SetActive (false);
		setCurrentAndNext (PreferenceManager.getPlayerHealth (), SC.HEALTH_STEP);
		SelectedValue = 5;
	}

	public void OnPower ()
	{
		setPriceAndImage (StoreScript.COIN, getPowerCost ());
		setTitleAndDetail ("Power Capacity", "Increase in-game power\ncapacity");
		UpdateBtn.gameObject.SetActive (true);
		btnBuy.SetActive (false);
		setCurrentAndNext (PreferenceManager.getPlayerPower (), SC.POWER_STEP);
		SelectedValue = 6;
	}

	public void updateCashCoin ()
	{
		txtCash.text = PreferenceManager.getPlayerCash () + "";
		txtCoin.text = PreferenceManager.getPlayerCoins () + "";
	}

	/// <summary>
	/// Shows the price panel with exactly one of the coin or cash icons, chosen by the COIN/CASH
	/// flag.
	/// </summary>
	public void setPriceAndImage (bool coinItem, int price)
	{
		ImagePricePanel.SetActive (true);
		imgCoin.SetActive (coinItem);
		imgCash.SetActive (!coinItem);
		txtPrice.text = "" + price;
	}

	/// <summary>
	/// Called after a gun unlock. It hides the Buy button and price panel until another item is
	/// tapped.
	/// </summary>
	public void onGunBoughtUIChanges ()
	{
		btnBuy.SetActive (false);
		ImagePricePanel.SetActive (false);
		imgCoin.SetActive (false);
	}

	/// <summary>
	/// Cost grows by HEALTH_STEP_COST for each whole HEALTH_STEP bought above INITIAL_HEALTH, and
	/// integer division drops partial steps. At initial health the cost is HEALTH_BASE_COST; two
	/// steps above it, the cost is the base plus two step costs.
	/// </summary>
	public int getHealthCost ()
	{
		return SC.HEALTH_BASE_COST + (((PreferenceManager.getPlayerHealth () - SC.INITIAL_HEALTH) / SC.HEALTH_STEP) * SC.HEALTH_STEP_COST);
	}

	/// <summary>
	/// Same scheme as getHealthCost, counted in POWER_STEP units above INITIAL_POWER with
	/// POWER_STEP_COST per step.
	/// </summary>
	public int getPowerCost ()
	{
		return SC.POWER_BASE_COST + (((PreferenceManager.getPlayerPower () - SC.INITIAL_POWER) / SC.POWER_STEP) * SC.POWER_STEP_COST);
	}
	
	/// <summary>
	/// The whole level is multiplied by the step for the level's tier from getPowerCoinStep, so the
	/// price jumps when the level crosses P_LEVEL_2 or P_LEVEL_3. At level 0 the cost is the base
	/// price.
	/// </summary>
	public int getAirstrikeCost ()
	{
		return SC.BASE_PRICE_AIRSTRIKE + (PreferenceManager.getAirStrikeLevel () * getPowerCoinStep (PreferenceManager.getAirStrikeLevel ()));
	}
	
	/// <summary>
	/// Mines use the same tiered formula as the airstrike, with their own base price and level.
	/// </summary>
	public int getMineCost ()
	{
		return SC.BASE_PRICE_MINE + (PreferenceManager.getMinesLevel () * getPowerCoinStep (PreferenceManager.getMinesLevel ()));
	}
	
	public int getInvulCost ()
	{
		return SC.BASE_PRICE_INVUL + (PreferenceManager.getInvulnerabilityLevel () * getPowerCoinStep (PreferenceManager.getInvulnerabilityLevel ()));
	}
	
	public void setTitleAndDetail (string title, string detail)
	{
		txtTitle.gameObject.SetActive (true);
		txtItemDetail.gameObject.SetActive (true);
		txtTitle.text = title;
		txtItemDetail.text = detail;
	}

	/// <summary>
	/// Clears the detail area and sets SelectedValue to -1, which makes OnUpdate's non-gun chain do
	/// nothing until another item is tapped.
	/// </summary>
	void disableDetails ()
	{
		UpdateBtn.gameObject.SetActive (false);
		ImagePricePanel.SetActive (false);
		SelectedValue = -1;
		Current.text = Next.text = "-";
		Current.gameObject.SetActive (false);
		Next.gameObject.SetActive (false);
		txtTitle.gameObject.SetActive (false);
		txtItemDetail.gameObject.SetActive (false);
	}

	/// <summary>
	/// next is an increment, not a value: (10, 5) shows 10 and 15.
	/// </summary>
	void setCurrentAndNext (int current, int next)
	{
		NextTitle.gameObject.SetActive (true);
		CurrentTitle.gameObject.SetActive (true);
		Current.gameObject.SetActive (true);
		Next.gameObject.SetActive (true);
	
		Current.text = current + "";
		Next.text = (current + next) + "";
	}

	/// <summary>
	/// Three tiers: levels below P_LEVEL_2, levels below P_LEVEL_3, and every level above those.
	/// </summary>
	int getPowerCoinStep (int powerLevel)
	{
		if (powerLevel < SC.P_LEVEL_2)
			return SC.PRICE_STEPPING_POWER_PRIMARY;
		else if (powerLevel < SC.P_LEVEL_3)
			return SC.PRICE_STEPPING_POWER_INTERMEDIATE;
		else
			return SC.PRICE_STEPPING_POWER_ADVANCED;
	}

	/// <summary>
	/// Locks[i] belongs to gun i+1 and is shown while that gun is locked, so Locks needs at least
	/// TOTAL_GUNS entries.
	/// </summary>
	public void checkGunsUnlocked ()
	{
		for (int i = 0; i < STATCONSTANTS.TOTAL_GUNS; i++) {
			Locks [i].SetActive (!PreferenceManager.getIsGunUnLocked (i + 1));
		}
	}

	/// <summary>
	/// Turns on only the Selected marker whose gun id matches the stored selection. If no id
	/// matches, all markers are off.
	/// </summary>
	public void checkGunSelected ()
	{

		bool find = false;
		for (int i = 0; i < STATCONSTANTS.TOTAL_GUNS; i++) {
			if (PreferenceManager.getSelectedGun () == (i + 1)) {
				Selected [i].SetActive (true);
				find = true;
			} else {
				Selected [i].SetActive (false);
			}
		}
	}

	public void setGunSelected (int id)
	{
		// Persists the choice first, so checkGunSelected reads the new value.
		PreferenceManager.setSelectedGun (id);
		checkGunSelected ();
	}

	/// <summary>
	/// The upgrade price rises linearly with levels bought above the gun's base rate: base price
	/// plus levels times the price step, with the product truncated to int. id is 1-based and
	/// indexes the STATCONSTANTS arrays at id - 1.
	/// </summary>
	public int  getGunUpgradePrice (int id)
	{
		int puLevel = getAirgunRate (id) - (int)STATCONSTANTS.GunBaseRate [id - 1];
		return (int)STATCONSTANTS.GunRateBasePrice [id - 1] + (int)(puLevel * STATCONSTANTS.GunRatePriceStep [id - 1]);
	}

	/// <summary>
	/// Maps a 1-based gun id to its stored rate; any other id returns -1.
	/// </summary>
	public int getAirgunRate (int id)
	{
		if (id == 1)
			return PreferenceManager.getAirGunRate1 ();
		if (id == 2)
			return PreferenceManager.getAirGunRate2 ();
		if (id == 3)
			return PreferenceManager.getAirGunRate3 ();
		if (id == 4)
			return PreferenceManager.getAirGunRate4 ();
		return -1;
	}
}
