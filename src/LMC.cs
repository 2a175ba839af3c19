/// <summary>
/// Level manager numeric constants: timing, enemy spawn intervals, unit counts, health, squad sizes
/// and unlock levels for each enemy tier, and integer ids for enemy kinds.
/// </summary>
public class LMC//LevelManagerConstants
{
	public const float TIME_INTERVAL_CONSTANT = 0.01f;
	public const float LEVEL_TOTAL_TIME = 60;
	
	public const int ENEMY_INTERVAL_MIN = 300;
	public const int ENEMY_INTERVAL_MAX = 550;
	public const float LEVEL_COMPLETION_DELAY = 0.5f;
	//enemy constants
	public const int BASE_ENEMY_UNITS_T1 = 13;
	public const float BASE_HEALTH_ENEMY_T1 = 10;
	public const int SQUAD_BASE_SIZE_T1 = 5;
	
	public const int BASE_ENEMY_UNITS_T4 = 3;
	public const float BASE_HEALTH_ENEMY_T4 = 20;
	public const int SQUAD_BASE_SIZE_T4 = 1;
	public const int BASE_LEVEL_ENEMY_T4 = 2;
	
	public const int BASE_ENEMY_UNITS_T3 = 1;
	public const float BASE_HEALTH_ENEMY_T3 = 60;
	public const int SQUAD_BASE_SIZE_T3 = 1;
	public const int BASE_LEVEL_ENEMY_T3 = 4;
	
	public const int BASE_ENEMY_UNITS_T2 = 1;
	public const float BASE_HEALTH_ENEMY_T2 = 100;
	public const int SQUAD_BASE_SIZE_T2 = 1;
	public const int BASE_LEVEL_ENEMY_T2 = 7;
	public const int ENEMY_UNIT_ROTATION = 4;
	
	public const int ENEMY_COMPLETE_CYCLE = 100;
	public const int ENEMY_SQUAD_CYCLE = 20;
	public const float RANDOM_SPACE = 1000;
	/// <summary>
	/// The only mutable member here; EnemyScript decrements it once for each enemy death.
	/// </summary>
	public static int g_enemyUnitsRemaining = 0;
	public const float BASE_HEALTH_ENEMY_BOSS = 400;
	
	/// <summary>
	/// Integer ids for enemy kinds; SQUAD is negative and so differs from every single-unit id.
	/// </summary>
	public const int SOLDIER = 1;
	public const int ROCKET = 4;
	public const int TANK = 2;
	public const int COPTER = 3;
	public const int SQUAD = -1;
	public const int BOSS = 5;
}
