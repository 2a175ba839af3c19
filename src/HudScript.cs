using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Gameplay HUD: starts the level when the store closes, pauses and resumes, shows the results, and runs the
/// specials (airstrike, invulnerability, mines), each for PRIMARY_POWER of the player's power, and the health
/// and power refills, each for its price in coins. The results panel lies over the HUD, so none of these act
/// while it shows.
/// </summary>
public class HudScript : MonoBehaviour
{
	public static event Action OnAirstrikePressed;
	public static event Action OnRefillBtnPressed;

	public PlayerScript player;
	public LevelSwitchHandler levelSwitchHandler;
	public GameObject store;
	public GameObject lvlCompleteObject;
	public GameObject pauseMenu;
	public GameObject distanceShot;
	/// <summary>
	/// A trigger named Constants.N_A_EXPLOSION, wide enough to reach every enemy on the field.
	/// </summary>
	public GameObject airstrike;
	public MineItemScript minePrefab;
	public TextMesh txtHealth, txtPower, txtCoins;

	const float AIRSTRIKE_TIME = 0.5f;
	const float INVULNERABILITY_BASE_TIME = 5f;
	const float MINE_AHEAD = 2f;
	private float power;
	private bool levelStarted;

	void OnEnable ()
	{
		StoreScript.OnStoreClosed += onStoreClosed;
	}

	void OnDisable ()
	{
		StoreScript.OnStoreClosed -= onStoreClosed;
	}

	void Start ()
	{
		// A game entered from the menu starts clean, as Retry and Next do.
		Constants.reset ();
		Constants.isGotHit = false;
		ObjectPool.CreatePool<MineItemScript> (minePrefab);
		resetPowers ();
		Constants.Current_Scene = Constants.Android_Scene.GAMEPLAY;
		// After the gameplay tutorial, every game starts in the store; the tutorial starts the first level itself.
		if (PreferenceManager.getGameTutorialShown ()) {
			Constants.StoreFromMenu = false;
			Constants.Current_Scene = Constants.Android_Scene.STORE;
			store.SetActive (true);
		}
	}

	void Update ()
	{
		txtHealth.text = "HEALTH " + Mathf.Max (0, player.getHealth ());
		txtPower.text = "POWER " + power;
		txtCoins.text = "COINS " + PreferenceManager.getPlayerCoins ();
	}

	public void onStoreClosed ()
	{
		Constants.Current_Scene = Constants.Android_Scene.GAMEPLAY;
		if (!levelStarted) {
			levelStarted = true;
			levelSwitchHandler.startMovement ();
		}
	}

	public void onBackPause ()
	{
		Methods.pauseGame ();
		pauseMenu.SetActive (true);
	}

	public void OnPausePressed ()
	{
		Methods.pauseGame ();
	}

	public void OnResumePressed ()
	{
		Methods.resumeGame ();
		pauseMenu.SetActive (false);
	}

	public void ShowDistanceShot ()
	{
		distanceShot.SetActive (true);
		Invoke ("hideDistanceShot", 1.5f);
	}

	void hideDistanceShot ()
	{
		distanceShot.SetActive (false);
	}

	public void lvlComplete ()
	{
		lvlCompleteObject.SetActive (true);
	}

	public void disableLvlComplete ()
	{
		lvlCompleteObject.SetActive (false);
	}

	public void resetPowers ()
	{
		power = PreferenceManager.getPlayerPower ();
		airstrike.SetActive (false);
		player.isInvulnerable = false;
	}

	bool usePower ()
	{
		if (lvlCompleteObject.activeSelf || power < STATCONSTANTS.PRIMARY_POWER) {
			return false;
		}
		power -= STATCONSTANTS.PRIMARY_POWER;
		return true;
	}

	void OnAirstrike ()
	{
		if (usePower ()) {
			Constants.AIRSTRIKE_DAMAGE = Constants.AIR_STRIKE_BASE_DAMAGE + Constants.SPECIAL_POWER_DAMAGE_UPGRADE * PreferenceManager.getAirStrikeLevel ();
			airstrike.transform.position = player.transform.position;
			airstrike.SetActive (true);
			Invoke ("endAirstrike", AIRSTRIKE_TIME);
			if (OnAirstrikePressed != null) {
				OnAirstrikePressed ();
			}
		}
	}

	void endAirstrike ()
	{
		airstrike.SetActive (false);
	}

	void OnInvulnerability ()
	{
		if (usePower ()) {
			player.isInvulnerable = true;
			Invoke ("endInvulnerability", INVULNERABILITY_BASE_TIME + PreferenceManager.getInvulnerabilityLevel ());
		}
	}

	void endInvulnerability ()
	{
		player.isInvulnerable = false;
	}

	/// <summary>
	/// Lays one mine a little ahead of each live enemy, on its way to the player.
	/// </summary>
	void OnMines ()
	{
		if (usePower ()) {
			int level = PreferenceManager.getMinesLevel ();
			if (level >= SC.P_LEVEL_3) {
				Constants.MINE_DAMAGE = STATCONSTANTS.MINES_LV3_DAMAGE;
			} else if (level >= SC.P_LEVEL_2) {
				Constants.MINE_DAMAGE = STATCONSTANTS.MINES_LV2_DAMAGE;
			} else {
				Constants.MINE_DAMAGE = STATCONSTANTS.MINES_LV1_DAMAGE;
			}
			foreach (EnemyScript enemy in player.spawnManager.getEnemyList ().Distinct ()) {
				if (enemy != null && enemy.gameObject.activeSelf && enemy.collider.enabled) {
					MineItemScript mine = minePrefab.Spawn (Vector3.MoveTowards (enemy.transform.position, player.transform.position, MINE_AHEAD));
					mine.name = Constants.N_MINE;
					mine.Damage = Constants.MINE_DAMAGE;
				}
			}
		}
	}

	void OnHealthRefill ()
	{
		if (!lvlCompleteObject.activeSelf && PreferenceManager.getPlayerCoins () >= STATCONSTANTS.HEALTH_REFILL_PRICE) {
			PreferenceManager.decrementPlayerCoins (STATCONSTANTS.HEALTH_REFILL_PRICE);
			player.refillHealth ();
		}
	}

	void OnPowerRefill ()
	{
		if (!lvlCompleteObject.activeSelf && PreferenceManager.getPlayerCoins () >= STATCONSTANTS.POWER_REFILL_PRICE) {
			PreferenceManager.decrementPlayerCoins (STATCONSTANTS.POWER_REFILL_PRICE);
			power = PreferenceManager.getPlayerPower ();
			if (OnRefillBtnPressed != null) {
				OnRefillBtnPressed ();
			}
		}
	}
}
