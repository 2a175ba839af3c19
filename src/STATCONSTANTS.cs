/*
 * Balance tables and limits for stats, guns, mines and kill bonuses. The multi-gun arrays run in
 * parallel, each holding TOTAL_GUNS entries, so index i describes the same gun in every array.
 */
using UnityEngine;

public class STATCONSTANTS
{
    public const int POWER_REFILL_PRICE = 1;
	public const int HEALTH_REFILL_PRICE = 1;
	public const float MAX_POWER = 100;
	public const float MAX_HEALTH = 100;
	public const int PRIMARY_POWER = 33;
	public const int INTERMEDIATE_POWER = 66;
	public const int ADVANCED_POWER = 99;
	public const int LV_POWER_PRIMARY = 1;
	public const int LV_POWER_INTERMEDIATE = 6;
	public const int LV_POWER_ADVANCED = 12;
	//multi-gun Constants
	public static readonly int[] gunCoinPrice = new[] {0, 70, 120, 200};
	public static readonly float[] GunRateUpgrade = new[] {1.0f,1.75f,2.5f,3.25f};
	public static readonly float[] GunRateBasePrice = new[] {1*100f, 2*100f, 3*100f, 4*100f};
	public static readonly float[] GunRatePriceStep = new[] {100f, 2*100f, 3*100f, 4*100f};
	public static readonly float[] GunBaseRate = new[] {70f, 120f, 200f, 3*100f};
	public static readonly int[] GunLevelStep = new[] {1, 1, 1, 1 };
	public static readonly int[] baseGunRate = new []{20,35,45,55};
	public static readonly int[] gunAttack = new []{6,9,12,14};
	//end multi-gun Constants
	public const int MINES_LV1_DAMAGE = 12;
	public const int MINES_LV2_DAMAGE = 18;
	public const int MINES_LV3_DAMAGE = 24;
	/// <summary>
	/// Enemy death handlers pass these min/max pairs to Methods.getRandomNumber and add the result
	/// to Constants.killBonus; a soldier kill, for example, draws from the 5 to 7 pair.
	/// </summary>
	public const int BONUS_COPTER_MIN = 17;
	public const int BONUS_COPTER_MAX = 20;
	public const int BONUS_SOLDIER_MIN = 5;
	public const int BONUS_SOLDIER_MAX = 7;
	public const int BONUS_TANK_MIN = 10;
	public const int BONUS_TANK_MAX = 16;
	public const int BONUS_COMANDER_MIN = 8;
	public const int BONUS_COMANDER_MAX = 12;
	public const int BONUS_LEVEL_COMPLETION = 1;
	public const int BONUS_GOOD_HEALTH = 1;
	public const int BONUS_BOSS_LEVEL = 2;
	public const int MIN_LIMIT = 500;
	public const int MAX_LIMIT = 700;
	public const float DIVIDER = 1000f;
	public const int TOTAL_GUNS = 4;
	public const int BASE_GRENADE_GUN_RATE = 10;
}
