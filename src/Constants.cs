/*
 * Holds shared static game state and lookup values: scene ids, per-run kill counts, cash and
 * bonuses, preference key strings, tags and collider names, plus small helpers. Gameplay scripts
 * write counters and bonuses here directly, and reset clears them between runs. getStore and
 * getHud find components by tag.
 */
using UnityEngine;

public class Constants
{
	public enum Android_Scene : int
	{
		SPLASH = 0,
		MENU = 1,
		LOADING = 2,
		STORE = 3,
		GAMEPLAY = 4,
		LEVELFAILCOMPLETE = 5,
		ONETIMEOFFER = 6
	}

	public static Android_Scene Current_Scene;
	public static bool StoreFromMenu;
	/// <summary>
	/// EnemyScript deals this damage for each airstrike-explosion trigger; as a static float it is
	/// zero until it is assigned.
	/// </summary>
	public static float AIRSTRIKE_DAMAGE;
	public static float MINE_DAMAGE;
	/// <summary>
	/// Each enemy spawn increments totalSpawn and compares it with totalEnemies; a spawn that
	/// pushes the count past totalEnemies destroys that enemy's object.
	/// </summary>
	public static int totalSpawn;
	public static int totalEnemies;
	public static bool isGameOver;
	public static bool CashSelected;
	public static bool isGotHit;
	public static bool isAmazonBuild;
	public static int kill_count_soldier;
	public static int kill_count_rocket;
	public static int kill_count_tank;
	public static int kill_count_copter;
	public static int currentCash;
	public static int currentCoin;
	public static int stageBonus;
	public static int killBonus;
	public static int LV_AIRSTRIKE_1 = 1;
	public static int LV_AIRSTRIKE_2 = 6;
	public static int LV_AIRSTRIKE_3 = 12;
	//Get Gun Attacks
	public static int CurrentGun = 3;
	/// <summary>
	/// These are preference key strings; currentSelectedGunAttack is the key Canon passes to read
	/// player bullet damage.
	/// </summary>
	public static string GunAttack1 = "AirGunAttack1";
	public static string GunAttack2 = "AirGunAttack2";
	public static string GunAttack3 = "AirGunAttack3";
	public static string GunAttack4 = "AirGunAttack4";
	public static string currentSelectedGunAttack = "AirGunAttack1";
	//Get Gun Rates
	public static string GunRate1 = "AirGunRate1";
	public static string GunRate2 = "AirGunRate2";
	public static string GunRate3 = "AirGunRate3";
	public static string GunRate4 = "AirGunRate4";
	public static string currentSelectedGunRate = "AirGunRate1";
	public const string T_PLAYER = "Player";
	public const string T_ENEMY = "enemy";
	public const string T_SPAWNMANAGER = "SpawnManager";
	public const string T_STORE = "Store";
	public const string T_HUD = "Hud";
	/// <summary>
	/// EnemyScript.OnTriggerEnter matches colliders by these names, not by tag.
	/// </summary>
	public const string N_A_EXPLOSION = "A_Explosion";
	public const string N_MINE = "Mine";
	public const string PACKAGE_NAME = "com.example.sniper.shooting.commando";
	public const int AIR_STRIKE_BASE_DAMAGE = 30;
	public const int GUN_ID = 2;

	private static StoreScript store;
	private static HudScript hud;

	/// <summary>
	/// Canon's Fire switches on these values to choose straightFire or followFire.
	/// </summary>
	public enum Bullet_Pattern : int
	{
		STRAIGHT = 0,
		FOLLOW = 1
	}
	
	public const int SPECIAL_POWER_DAMAGE_UPGRADE = 5;
		

	/// <summary>
	/// Returns, in radians between -π and π, the angle of the vector from startVect to destVect;
	/// for example, start (0,0) and dest (0,1) give π/2.
	/// </summary>
	public static float getAngle (Vector2 destVect, Vector2 startVect)
	{
		float diffInX = destVect.x - startVect.x;
		float diffInY = destVect.y - startVect.y;
		
		float angle = Mathf.Atan2 (diffInY, diffInX);
		
		return angle;
	}

	/// <summary>
	/// Clears the game-over flag, kill counts, cash, coin, stage bonus and kill bonus.
	/// </summary>
	public static void reset ()
	{
		Constants.isGameOver = false;
		Constants.kill_count_copter = 0;
		Constants.kill_count_rocket = 0;
		Constants.kill_count_soldier = 0;
		Constants.kill_count_tank = 0;
		Constants.currentCash = Constants.currentCoin = 0;
		Constants.stageBonus = 0;
		Constants.killBonus = 0;
	}
	
	public static StoreScript getStore ()
	{
		// While the cached field is null, each call looks the component up by tag again, because
		// the result is returned without being stored.
		if (store == null) {
			return GameObject.FindGameObjectWithTag (T_STORE).GetComponent<StoreScript> ();
		}
		return store;
	}

	public static HudScript getHud ()
	{
		if (hud == null) {
			return GameObject.FindGameObjectWithTag (T_HUD).GetComponent<HudScript> ();
		}
		return hud;
	}
	#region WeaponDamage
	public static class WeaponDamage {
		public const float DEFAULT = 5f;
	}
	#endregion WeaponDamage
	#region SceneName
	public static class SceneName {
		public const string Gameplay = "Zombies Driving 01";
		public const string Loading = "LoadingScene";
		public const string Menu = "Menus";
	}
	#endregion SceneName

	public static int RATEUS_COUNTER = 0;
	public static bool IsFirstTime = true;
	public static int SHOW_RATEUS_VALUE = 3;
}
