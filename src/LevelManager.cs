using UnityEngine;

/// <summary>
/// Enemy counts, health and rewards for the saved level. Made each time a spawn manager is
/// activated; the counts of units still to spawn are taken off as generateEnemySpawnId draws them.
/// Growth: soldiers BASE_ENEMY_UNITS_T1 + 1 per level after the first; rockets (commandos),
/// copters and tanks start at their BASE_ENEMY_UNITS_Tn on their BASE_LEVEL_ENEMY_Tn and gain 1
/// every ENEMY_UNIT_ROTATION levels after it (0 below it); health grows 10% a level.
/// </summary>
public class LevelManager
{
	int level;
	int soldiersLeft, rocketsLeft, tanksLeft, coptersLeft;

	public LevelManager ()
	{
		level = Mathf.Max (1, PreferenceManager.getLevelNumber ());
		soldiersLeft = getEnemySoldierCount ();
		rocketsLeft = getEnemyCommandoCount ();
		tanksLeft = getEnemyTankCount ();
		coptersLeft = getEnemyCopterCount ();
	}

	int unitsFromLevel (int firstLevel, int baseUnits)
	{
		if (level < firstLevel) {
			return 0;
		}
		return baseUnits + (level - firstLevel) / LMC.ENEMY_UNIT_ROTATION;
	}

	public int getEnemySoldierCount ()
	{
		return LMC.BASE_ENEMY_UNITS_T1 + (level - 1);
	}

	public int getEnemyCommandoCount ()
	{
		return unitsFromLevel (LMC.BASE_LEVEL_ENEMY_T4, LMC.BASE_ENEMY_UNITS_T4);
	}

	public int getEnemyCopterCount ()
	{
		return unitsFromLevel (LMC.BASE_LEVEL_ENEMY_T3, LMC.BASE_ENEMY_UNITS_T3);
	}

	public int getEnemyTankCount ()
	{
		return unitsFromLevel (LMC.BASE_LEVEL_ENEMY_T2, LMC.BASE_ENEMY_UNITS_T2);
	}

	public int getCurrentLevelTotalEnemies ()
	{
		return getEnemySoldierCount () + getEnemyCommandoCount () + getEnemyTankCount () + getEnemyCopterCount ();
	}

	/// <summary>
	/// Base health of the unit type times (1 + 0.1 per level after the first); level 1 soldiers
	/// have 10.
	/// </summary>
	public float getEnemyHealth (int unitId)
	{
		float baseHealth;
		switch (unitId) {
		case LMC.ROCKET:
			baseHealth = LMC.BASE_HEALTH_ENEMY_T4;
			break;
		case LMC.COPTER:
			baseHealth = LMC.BASE_HEALTH_ENEMY_T3;
			break;
		case LMC.TANK:
			baseHealth = LMC.BASE_HEALTH_ENEMY_T2;
			break;
		case LMC.BOSS:
			baseHealth = LMC.BASE_HEALTH_ENEMY_BOSS;
			break;
		default:
			baseHealth = LMC.BASE_HEALTH_ENEMY_T1;
			break;
		}
		return baseHealth * (1 + 0.1f * (level - 1));
	}

	/// <summary>
	/// A squad (ENEMY_SQUAD_CYCLE in ENEMY_COMPLETE_CYCLE draws, while enough soldiers remain) or
	/// one still-to-spawn type, weighted by how many of each remain. With nothing left it answers
	/// SOLDIER; the spawn manager's cap stops that spawn.
	/// </summary>
	public int generateEnemySpawnId ()
	{
		if (soldiersLeft >= LMC.SQUAD_BASE_SIZE_T1 && Random.Range (0, LMC.ENEMY_COMPLETE_CYCLE) < LMC.ENEMY_SQUAD_CYCLE) {
			soldiersLeft -= LMC.SQUAD_BASE_SIZE_T1;
			return LMC.SQUAD;
		}
		int total = soldiersLeft + rocketsLeft + tanksLeft + coptersLeft;
		if (total <= 0) {
			return LMC.SOLDIER;
		}
		int pick = Random.Range (0, total);
		if (pick < soldiersLeft) {
			soldiersLeft--;
			return LMC.SOLDIER;
		}
		pick -= soldiersLeft;
		if (pick < rocketsLeft) {
			rocketsLeft--;
			return LMC.ROCKET;
		}
		pick -= rocketsLeft;
		if (pick < tanksLeft) {
			tanksLeft--;
			return LMC.TANK;
		}
		coptersLeft--;
		return LMC.COPTER;
	}

	public int[] getEnemySquad ()
	{
		int[] squad = new int[LMC.SQUAD_BASE_SIZE_T1];
		for (int i = 0; i < squad.Length; i++) {
			squad [i] = LMC.SOLDIER;
		}
		return squad;
	}

	public bool getBossStatus ()
	{
		return false;
	}

	/// <summary>
	/// One cash per kill of each type (copters, tanks, soldiers) plus 1.5 times the player's health
	/// at the end, truncated, e.g. 3 + 2 + 10 + 80 health gives 135; bosses add boss health.
	/// </summary>
	public int calculateStageCompletionCash ()
	{
		int returnCash = Constants.kill_count_copter + Constants.kill_count_tank + Constants.kill_count_soldier + (int)(Constants.getHud ().player.getHealth () * 1.5f);
		if (getBossStatus ()) {
			returnCash += (int)getEnemyHealth (LMC.BOSS);
		}
		return returnCash;
	}

	/// <summary>
	/// Coins for the stage: BONUS_LEVEL_COMPLETION, plus BONUS_GOOD_HEALTH when the player ends
	/// with at least half of the full health.
	/// </summary>
	public int calculateStagebonus (float playerHealth)
	{
		int coins = STATCONSTANTS.BONUS_LEVEL_COMPLETION;
		if (playerHealth >= PreferenceManager.getPlayerHealth () / 2f) {
			coins += STATCONSTANTS.BONUS_GOOD_HEALTH;
		}
		return coins;
	}
}
