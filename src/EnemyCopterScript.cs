using UnityEngine;
using System.Collections;

public class EnemyCopterScript: EnemyScript
{
	public ParticleEmitter particles;
	private const float speed =5f;

	public override void playDeathAnimation ()
	{
		PlayServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_2");		
		Constants.killBonus += Methods.getRandomNumber (STATCONSTANTS.BONUS_COPTER_MIN, STATCONSTANTS.BONUS_COPTER_MAX);
		Constants.kill_count_copter++;
		#if UNITY_EDITOR
		#else
		GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber ().ToString () + ":CopterKilled" + Constants.kill_count_copter.ToString ());
		#endif
		StopCoroutine ("rotateAroundPlayer");
		LeanTween.rotateY (this.gameObject, 1080, 3);
		LeanTween.moveY (this.gameObject, -10, 3);
		StartCoroutine ("showParticles");
		Invoke ("crashSound", 2);		
	}

	private void crashSound ()
	{
		Methods.playSound (deathSound);
	}

	private IEnumerator showParticles ()
	{
		yield return new WaitForSeconds (2);
		Methods.playSound (deathSound);		
		particles.emit = true;
	}

	public override void OnStartingFire ()
	{
		StartCoroutine ("rotateAroundPlayer");
	}

	private IEnumerator rotateAroundPlayer ()
	{
		while (true) {
			transform.RotateAround (getTarget ().transform.position, Vector3.up, speed * Time.deltaTime);
			yield return new WaitForEndOfFrame ();
		}
	}

	public void onCopterSpawn (float pHealth, float pStopDistance)
	{
		onSpawn (pHealth, pStopDistance);
		particles.emit = false;
	}
}
