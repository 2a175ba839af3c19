using UnityEngine;
using System.Collections;

public class EnemyCommandoScript:EnemyScript
{
	private const float speed = 200f;
	public Animator animator;
	public GameObject gunObject;
	private Vector3 baseGunScale;

	public override void OnStartingFire ()
	{		
		baseGunScale = gunObject.transform.localScale;
		animator.SetInteger ("State", ANIMSTATES.SOLDIER.FIRE);
		StartCoroutine ("moveHead");

	}

	public override void OnGunFired ()
	{
		base.OnGunFired ();
		gunObject.transform.localScale = new Vector3 (baseGunScale.x * 0.7f, baseGunScale.y * 1.3f, baseGunScale.z);
		LeanTween.scale (gunObject, baseGunScale, 0.3f);
	}
	
	public override void playDeathAnimation ()
	{
		Constants.killBonus += Methods.getRandomNumber (STATCONSTANTS.BONUS_COMANDER_MIN, STATCONSTANTS.BONUS_COMANDER_MAX);
		Constants.kill_count_rocket++;
		#if UNITY_EDITOR
		#else
		GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber ().ToString () + ":RocketSoldierKilled" + Constants.kill_count_rocket.ToString ());
		#endif
		StopCoroutine ("moveHead");
		animator.SetInteger ("State", ANIMSTATES.SOLDIER.DEATH);
	}
	
	private IEnumerator moveHead ()
	{
		while (true) {
			yield return new WaitForEndOfFrame ();
			Quaternion q = Quaternion.LookRotation(getTarget().transform.position - transform.position);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, q, speed * Time.deltaTime);
			yield return Methods._sync (this);
		}

	}
}
