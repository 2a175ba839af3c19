using UnityEngine;

/// <summary>
/// A tank: fires its CPU canon while in range and stops it on death.
/// </summary>
public class EnemyTankScript : EnemyScript
{
	public void onTankSpawn (float pHealth, float pStopDistance)
	{
		onSpawn (pHealth, pStopDistance);
	}

	public override void OnStartingFire ()
	{
		if (gun != null) {
			// Stopped first so firing again after a pause does not run two fire loops.
			gun.stopCPUFire ();
			gun.setFire (firePosition != null ? firePosition : transform);
		}
	}

	public override void playDeathAnimation ()
	{
		if (gun != null) {
			gun.stopCPUFire ();
		}
		base.playDeathAnimation ();
		Constants.killBonus += Methods.getRandomNumber (STATCONSTANTS.BONUS_TANK_MIN, STATCONSTANTS.BONUS_TANK_MAX);
		Constants.kill_count_tank++;
		#if UNITY_EDITOR
		#else
		GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber ().ToString () + ":TankKilled" + Constants.kill_count_tank.ToString ());
		#endif
	}
}
