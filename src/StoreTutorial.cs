/*
 * Walks the player through the store in fixed steps. Enabling it locks store buttons by disabling
 * their colliders, and each step shows a dialog or a bouncing arrow and unlocks only the collider
 * for the press it expects. Store presses arrive through static StoreScript events subscribed in
 * OnEnable, while dialog buttons call the other handlers. The order is welcome, gun dialog, gun 1,
 * upgrade, power panel, Next, airstrike, upgrade, then the completion panel. Each step logs an
 * analytics path that extends the previous one.
 */
using UnityEngine;

public class StoreTutorial : MonoBehaviour
{
	public GameObject bg;
	public GameObject welcomeDialog;
	public GameObject upgradeGunDialog;
	public GameObject upgradeGunClickerPanel;
	public GameObject powerUpgradePanel;
	public GameObject powerUpgradePanel_Two;
	public GameObject tutorialCompletePanel;


	public GameObject gun1Arrow;
	public GameObject gun1UpgradeArrow;

	public GameObject nextArrow;
	public GameObject selectPowerArrow;
	public GameObject upgradePowerArrow;



	public GameObject g1;
	public GameObject g2;
	public GameObject g3;
	public GameObject g4;



	public GameObject health_inc;
	public GameObject power_inc;
	public GameObject power_airstrike;
	public GameObject power_invul;
	public GameObject power_mine;

	public GameObject play_1;
	public GameObject play_2;
	public GameObject next;
	public GameObject previous;

	public GameObject back;
	public GameObject btnUpdate;



	bool upgradedOnce;

	int nextCounter;
	/// <summary>
	/// g1 is not touched by disableColliders; OnUpgradeGuNContinuePressed unlocks it when the gun
	/// step begins.
	/// </summary>
	void OnEnable ()
	{
		Debug.Log ("enable");
		disableColliders ();
		bg.gameObject.SetActive (true);
		welcomeDialog.gameObject.SetActive (true);
		StoreScript.OnGun1Pressed += gun1pressed;
		StoreScript.OnGun1UpgradePressed += gun1Upgraded;

		StoreScript.OnNextPressed += onNextPressed;
		StoreScript.OnAirstrikePressed += onairstrikePressed;

		StoreScript.OnAirstrikeUpgraded += airstrikeUpgraded;
	}

	/// <summary>
	/// The static events hold references to this instance, so removing the handlers stops a
	/// disabled or destroyed tutorial from reacting to store presses.
	/// </summary>
	void OnDisable ()
	{
		StoreScript.OnGun1Pressed -= gun1pressed;
		StoreScript.OnGun1UpgradePressed -= gun1Upgraded;

		StoreScript.OnNextPressed -= onNextPressed;
		StoreScript.OnAirstrikePressed -= onairstrikePressed;
		StoreScript.OnAirstrikeUpgraded -= airstrikeUpgraded;

	}

	void OnWelcomeContinuePressed ()
	{
		GA.API.Design.NewEvent ("StoreTutorialStart:IntroDialog1:Continue");
		welcomeDialog.gameObject.SetActive (false);

		GA.API.Design.NewEvent ("StoreTutorialStart:IntroDialog1:Continue:GunUpgradeDialog");
		upgradeGunDialog.gameObject.SetActive (true);
	}

	void OnUpgradeGuNContinuePressed ()
	{
		bg.gameObject.SetActive (false);
		upgradeGunDialog.gameObject.SetActive (false);

		GA.API.Design.NewEvent ("StoreTutorialStart:IntroDialog1:Continue:GunUpgradeDialog:Continue");
		upgradeGunClickerPanel.gameObject.SetActive (true);

		enableCollider (g1, true);
		gun1Arrow.gameObject.SetActive (true);

		// The arrow slides between its current local x and 85 without end. Hiding the arrow is
		// what ends the effect visually.
		LeanTween.moveLocalX (gun1Arrow, 85, 0.2f).setLoopPingPong ();



	}


	/// <summary>
	/// Locks every store button except g1. Each listed object must have a collider, or
	/// enableCollider throws.
	/// </summary>
	void disableColliders ()
	{
		enableCollider (play_1, false);
		enableCollider (play_2, false);
		enableCollider (g2, false);
		enableCollider (g3, false);
		enableCollider (g4, false);
		enableCollider (next, false);
		enableCollider (previous, false);
		enableCollider (back, false);
		enableCollider (btnUpdate, false);

		enableCollider (health_inc, false);
		enableCollider (power_inc, false);
		enableCollider (power_airstrike, false);
		enableCollider (power_invul, false);
		enableCollider (power_mine, false);

	}

	/// <summary>
	/// Unlocks every store button, including g1 and both play buttons. Called when the tutorial
	/// completes.
	/// </summary>
	public void enableColliders ()
	{
		enableCollider (g1, true);
		enableCollider (g2, true);
		enableCollider (g3, true);
		enableCollider (g4, true);
		enableCollider (next, true);
		enableCollider (previous, true);
		enableCollider (back, true);
		enableCollider (btnUpdate, true);

		enableCollider (health_inc, true);
		enableCollider (power_inc, true);
		enableCollider (power_airstrike, true);
		enableCollider (power_invul, true);
		enableCollider (power_mine, true);
		
		enableCollider (play_1, true);
		enableCollider (play_2, true);
	}

	void enableCollider (GameObject btn, bool flag)
	{
		btn.collider.enabled = flag;
	}
	/// <summary>
	/// Locks gun 1 again and leaves only the upgrade button pressable.
	/// </summary>
	void gun1pressed ()
	{
		enableCollider (g1, false);
		enableCollider (btnUpdate, true);
		gun1Arrow.gameObject.SetActive (false);

		GA.API.Design.NewEvent ("StoreTutorialStart:IntroDialog1:Continue:GunUpgradeDialog:Continue:GunPressed");

		gun1UpgradeArrow.gameObject.SetActive (true);
		
		LeanTween.moveLocalX (gun1UpgradeArrow, 550f, 0.2f).setLoopPingPong ();
	}

	/// <summary>
	/// After the gun upgrade, the upgrade button is locked and the power panel is shown over the
	/// background.
	/// </summary>
	void gun1Upgraded ()
	{
		GA.API.Design.NewEvent ("StoreTutorialStart:IntroDialog1:Continue:GunUpgradeDialog:Continue:GunPressed:Upgrade");

		upgradedOnce = true;
		enableCollider (btnUpdate, false);
		gun1UpgradeArrow.gameObject.SetActive (false);
		upgradeGunClickerPanel.gameObject.SetActive (false);
		bg.gameObject.SetActive (true);
		GA.API.Design.NewEvent ("StoreTutorialStart:IntroDialog1:Continue:GunUpgradeDialog:Continue:GunPressed:Upgrade:UpdateSuccessDialogUpgradeAirstrike");
		powerUpgradePanel.gameObject.SetActive (true);
	}



	/// <summary>
	/// Last interactive step. It saves the store tutorial as shown before the completion panel is
	/// dismissed, which also lets GameState act on the back key in the store.
	/// </summary>
	void airstrikeUpgraded ()
	{
		GA.API.Design.NewEvent ("StoreTutorialStart:IntroDialog1:Continue:GunUpgradeDialog:Continue:GunPressed:Upgrade:UpdateSuccessDialogUpgradeAirstrike:Continue:Next:Next:AirstrikeClicked:Upgrade");

		Debug.Log ("Call Airstrike upgrade");
		enableCollider (btnUpdate, false);
		bg.gameObject.SetActive (true);
		upgradePowerArrow.gameObject.SetActive (false);
		tutorialCompletePanel.gameObject.SetActive (true);

		GA.API.Design.NewEvent ("StoreTutorialStart:IntroDialog1:Continue:GunUpgradeDialog:Continue:GunPressed:Upgrade:UpdateSuccessDialogUpgradeAirstrike:Continue:Next:Next:AirstrikeClicked:Upgrade:CompleteDialog");

		PreferenceManager.setStoreTutorialShown ();
	}

	/// <summary>
	/// Unlocks only Next and points an arrow at it.
	/// </summary>
	void onPowerUpgradeContinuePressed ()
	{
		GA.API.Design.NewEvent ("StoreTutorialStart:IntroDialog1:Continue:GunUpgradeDialog:Continue:GunPressed:Upgrade:UpdateSuccessDialogUpgradeAirstrike:Continue");

		powerUpgradePanel.gameObject.SetActive (false);
		powerUpgradePanel_Two.gameObject.SetActive (true);
		bg.gameObject.SetActive (false);

		enableCollider (next, true);
		nextArrow.gameObject.SetActive (true);
		LeanTween.moveLocalX (nextArrow, 320, 0.2f).setLoopPingPong ();
	}

	/// <summary>
	/// nextCounter only selects the analytics event: the first and second presses log different
	/// paths, and later presses log nothing. Every press unlocks the airstrike power.
	/// </summary>
	void onNextPressed ()
	{
		enableCollider (next, false);
		nextArrow.gameObject.SetActive (false);

		if (nextCounter == 0) {
			GA.API.Design.NewEvent ("StoreTutorialStart:IntroDialog1:Continue:GunUpgradeDialog:Continue:GunPressed:Upgrade:UpdateSuccessDialogUpgradeAirstrike:Continue:Next");
			nextCounter++;
		} else if (nextCounter == 1) {
			GA.API.Design.NewEvent ("StoreTutorialStart:IntroDialog1:Continue:GunUpgradeDialog:Continue:GunPressed:Upgrade:UpdateSuccessDialogUpgradeAirstrike:Continue:Next:Next");
			nextCounter++;
		}
		enableCollider (power_airstrike, true);
		selectPowerArrow.gameObject.SetActive (true);
		LeanTween.moveLocalX (selectPowerArrow, 100, 0.2f).setLoopPingPong ();
	}

	/// <summary>
	/// Reopens the upgrade button so the airstrike upgrade event can arrive and reach
	/// airstrikeUpgraded.
	/// </summary>
	void onairstrikePressed ()
	{
		GA.API.Design.NewEvent ("StoreTutorialStart:IntroDialog1:Continue:GunUpgradeDialog:Continue:GunPressed:Upgrade:UpdateSuccessDialogUpgradeAirstrike:Continue:Next:Next:AirstrikeClicked");

		selectPowerArrow.gameObject.SetActive (false);
		enableCollider (btnUpdate, true);
		upgradePowerArrow.gameObject.SetActive (true);
		LeanTween.moveLocalX (upgradePowerArrow, 320, 0.2f).setLoopPingPong ();


	}

	/// <summary>
	/// Unlocks all store buttons and clears the overlay. The tutorial object itself stays active.
	/// </summary>
	void onCompleteContinue ()
	{
		GA.API.Design.NewEvent ("StoreTutorialStart:IntroDialog1:Continue:GunUpgradeDialog:Continue:GunPressed:Upgrade:UpdateSuccessDialogUpgradeAirstrike:Continue:Next:Next:AirstrikeClicked:Upgrade:CompleteDialog:Continue");
		enableColliders ();
		tutorialCompletePanel.gameObject.SetActive (false);
		bg.gameObject.SetActive (false);

	}





}
