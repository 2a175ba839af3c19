/*
 * Reads and writes each piece of progress under its own fixed key, with each getter giving the
 * value a missing key should read as. Counters and upgrade levels change by read, add and write,
 * so an update with step n stores the current or default value plus n. Gun rates and attacks are
 * keyed by the Constants gun key passed in, whose last digit also picks the STATCONSTANTS default.
 */
using UnityEngine;

/// <summary>
/// The player's saved progress, over PlayerPrefs. Every set is saved at once so progress lasts.
/// Bools are kept as ints 0/1. A fresh store starts at level 1 with gun 1 unlocked and selected,
/// 100 cash and 10 coins: enough for the store tutorial's gun 1 upgrade (100 cash) and airstrike
/// upgrade (7 coins), with coins left for a power refill.
/// </summary>
public static class PreferenceManager
{
	const int FIRST_CASH = 100;
	const int FIRST_COINS = 10;

	/// <summary>
	/// These strings are the saved names; changing one makes an existing save read back as that
	/// key's default.
	/// </summary>
	const string K_LEVEL = "LevelNumber";
	const string K_CASH = "PlayerCash";
	const string K_COINS = "PlayerCoins";
	const string K_HEALTH = "PlayerHealth";
	const string K_POWER = "PlayerPower";
	const string K_SELECTED_GUN = "SelectedGun";
	/// <summary>
	/// A prefix: gun n is kept under this string with n appended, so gun 3's flag lives under
	/// GunUnlocked3.
	/// </summary>
	const string K_GUN_UNLOCKED = "GunUnlocked";
	const string K_AIRSTRIKE = "AirStrikeLevel";
	const string K_INVULNERABILITY = "InvisiabilityLevel";
	const string K_MINES = "MinesLevel";
	const string K_UNTOUCHABLE = "Untouchable";
	const string K_STORE_TUTORIAL = "StoreTutorialShown";
	const string K_GAME_TUTORIAL = "GameTutorialShown";
	const string K_OTO_AVAILED = "OTOAvailed";
	const string K_OTO_COUNTER = "OTOCounter";
	const string K_ADS_REMOVED = "AdsRemoved";
	const string K_HAS_LOG_IN = "HasLogIn";
	const string K_HAS_RATED_US = "HasRatedUs";

	static int getInt (string key, int def)
	{
		return PlayerPrefs.GetInt (key, def);
	}

	/// <summary>
	/// PlayerPrefs.Save flushes to disk on each call, so code that sets several values in a row
	/// pays for one flush per value.
	/// </summary>
	static void setInt (string key, int value)
	{
		PlayerPrefs.SetInt (key, value);
		PlayerPrefs.Save ();
	}

	static bool getBool (string key, bool def)
	{
		// A missing key yields def turned into 1 or 0, so the result is def; any stored nonzero
		// value reads as true.
		return PlayerPrefs.GetInt (key, def ? 1 : 0) != 0;
	}

	static void setBool (string key, bool value)
	{
		setInt (key, value ? 1 : 0);
	}

	#region Flags
	public static bool AdsRemoved {
		get {
			return getBool (K_ADS_REMOVED, false);
		}
		set {
			setBool (K_ADS_REMOVED, value);
		}
	}

	public static bool HasLogIn {
		get {
			return getBool (K_HAS_LOG_IN, false);
		}
		set {
			setBool (K_HAS_LOG_IN, value);
		}
	}

	public static bool HasRatedUs {
		get {
			return getBool (K_HAS_RATED_US, false);
		}
		set {
			setBool (K_HAS_RATED_US, value);
		}
	}

	public static int OTOCounter {
		get {
			return getInt (K_OTO_COUNTER, 0);
		}
		set {
			setInt (K_OTO_COUNTER, value);
		}
	}

	public static bool getOTOAvailed ()
	{
		return getBool (K_OTO_AVAILED, false);
	}

	/// <summary>
	/// The flag can only be set to true here; nothing in this class clears it again. The tutorial
	/// flags below work the same way.
	/// </summary>
	public static void setOTOAvailed ()
	{
		setBool (K_OTO_AVAILED, true);
	}

	public static bool getStoreTutorialShown ()
	{
		return getBool (K_STORE_TUTORIAL, false);
	}

	public static void setStoreTutorialShown ()
	{
		setBool (K_STORE_TUTORIAL, true);
	}

	public static bool getGameTutorialShown ()
	{
		return getBool (K_GAME_TUTORIAL, false);
	}

	public static void setGameTutorialShown ()
	{
		setBool (K_GAME_TUTORIAL, true);
	}
	#endregion

	#region Level and currencies
	public static int getLevelNumber ()
	{
		return getInt (K_LEVEL, 1);
	}

	public static void setLevelNumber (int level)
	{
		setInt (K_LEVEL, level);
	}

	public static int getPlayerCash ()
	{
		return getInt (K_CASH, FIRST_CASH);
	}

	public static void incrementPlayerCash (int amount)
	{
		setInt (K_CASH, getPlayerCash () + amount);
	}

	/// <summary>
	/// No lower bound is checked, so a caller must test getPlayerCash first; 100 - 150 would store
	/// -50. decrementPlayerCoins works alike.
	/// </summary>
	public static void decrementPlayerCash (int amount)
	{
		setInt (K_CASH, getPlayerCash () - amount);
	}

	public static int getPlayerCoins ()
	{
		return getInt (K_COINS, FIRST_COINS);
	}

	public static void incrementPlayerCoins (int amount)
	{
		setInt (K_COINS, getPlayerCoins () + amount);
	}

	public static void decrementPlayerCoins (int amount)
	{
		setInt (K_COINS, getPlayerCoins () - amount);
	}
	#endregion

	#region Player
	public static int getPlayerHealth ()
	{
		// PlayerScript.refillHealth reads this as the turret's full health for each level, so an
		// UpdatePlayerHealth step raises the health every later level starts with.
		return getInt (K_HEALTH, SC.INITIAL_HEALTH);
	}

	public static void UpdatePlayerHealth (int step)
	{
		setInt (K_HEALTH, getPlayerHealth () + step);
	}

	public static int getPlayerPower ()
	{
		return getInt (K_POWER, SC.INITIAL_POWER);
	}

	public static void UpdatePlayerPower (int step)
	{
		setInt (K_POWER, getPlayerPower () + step);
	}

	public static int getUntouchable ()
	{
		return getInt (K_UNTOUCHABLE, 0);
	}

	public static void upgradeUntouchable (int step)
	{
		setInt (K_UNTOUCHABLE, getUntouchable () + step);
	}
	#endregion

	#region Special powers
	public static int getAirStrikeLevel ()
	{
		return getInt (K_AIRSTRIKE, 0);
	}

	public static void upgradeAirStrikeLevel (int step)
	{
		setInt (K_AIRSTRIKE, getAirStrikeLevel () + step);
	}

	public static int getInvulnerabilityLevel ()
	{
		return getInt (K_INVULNERABILITY, 0);
	}

	public static void upgradeInvulnerabilityLevel (int step)
	{
		setInt (K_INVULNERABILITY, getInvulnerabilityLevel () + step);
	}

	public static int getMinesLevel ()
	{
		return getInt (K_MINES, 0);
	}

	public static void upgradeMinesLevel (int step)
	{
		setInt (K_MINES, getMinesLevel () + step);
	}
	#endregion

	#region Guns
	public static bool getIsGunUnLocked (int gunId)
	{
		// The default is gunId == 1, so an unsaved gun 1 reads unlocked and any other unsaved id
		// reads locked.
		return getBool (K_GUN_UNLOCKED + gunId, gunId == 1);
	}

	public static void setIsGunUnLocked (int gunId, bool unlocked)
	{
		setBool (K_GUN_UNLOCKED + gunId, unlocked);
	}

	public static int getSelectedGun ()
	{
		// The id is 1-based: PlayerScript subtracts 1 to index its guns array, so the saved value
		// must stay between 1 and that array's length.
		return getInt (K_SELECTED_GUN, 1);
	}

	public static void setSelectedGun (int gunId)
	{
		setInt (K_SELECTED_GUN, gunId);
	}

	/// <summary>
	/// The gun index (0 to 3) from the last digit of a key such as "AirGunRate2"; 0 for any other
	/// key.
	/// </summary>
	static int gunIndex (string key)
	{
		// Subtracting the character '1' maps a last digit '1' to '4' onto 0 to 3, so "AirGunRate2"
		// gives 1. A last character '0' gives -1, which falls back to 0, as does any result at or
		// above TOTAL_GUNS.
		int index = key [key.Length - 1] - '1';
		return (index >= 0 && index < STATCONSTANTS.TOTAL_GUNS) ? index : 0;
	}

	/// <summary>
	/// key is one of Constants.GunRate1..4 ("AirGunRate1".."AirGunRate4"); shots a minute.
	/// </summary>
	public static int getAirGunRate (string key)
	{
		// A saved rate wins; otherwise the gun's STATCONSTANTS.GunBaseRate entry, cast to int, is
		// returned.
		return getInt (key, (int)STATCONSTANTS.GunBaseRate [gunIndex (key)]);
	}

	/// <summary>
	/// Private, so only the four numbered wrappers below raise a rate, each passing its
	/// Constants.GunRate key.
	/// </summary>
	static void upgradeAirGunRate (string key, int step)
	{
		setInt (key, getAirGunRate (key) + step);
	}

	public static int getAirGunRate1 ()
	{
		return getAirGunRate (Constants.GunRate1);
	}

	public static int getAirGunRate2 ()
	{
		return getAirGunRate (Constants.GunRate2);
	}

	public static int getAirGunRate3 ()
	{
		return getAirGunRate (Constants.GunRate3);
	}

	public static int getAirGunRate4 ()
	{
		return getAirGunRate (Constants.GunRate4);
	}

	public static void upgradeAirGunRate1 (int step)
	{
		upgradeAirGunRate (Constants.GunRate1, step);
	}

	public static void upgradeAirGunRate2 (int step)
	{
		upgradeAirGunRate (Constants.GunRate2, step);
	}

	public static void upgradeAirGunRate3 (int step)
	{
		upgradeAirGunRate (Constants.GunRate3, step);
	}

	public static void upgradeAirGunRate4 (int step)
	{
		upgradeAirGunRate (Constants.GunRate4, step);
	}

	/// <summary>
	/// key is one of Constants.GunAttack1..4 ("AirGunAttack1".."AirGunAttack4").
	/// </summary>
	public static int getAirGunAttack (string key)
	{
		return getInt (key, STATCONSTANTS.gunAttack [gunIndex (key)]);
	}

	/// <summary>
	/// Public, unlike the rate upgrade, so callers pass a Constants.GunAttack key directly; the new
	/// value is the saved or default attack plus step.
	/// </summary>
	public static void upgradeAirGunAttack (string key, int step)
	{
		setInt (key, getAirGunAttack (key) + step);
	}
	#endregion
}
