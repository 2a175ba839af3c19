using UnityEngine;

public class EnemySoldierScript:EnemyScript
{
	public Animation anim;
	private AnimationClip clip;
	public GameObject gunObject;
	private Vector3 baseGunScale;
	public AudioSource fireSound;
	public AudioSource stepsSound;
	public GameObject HeadArea;
	public GameObject arrow;

	public void playStepSound ()
	{
		Methods.playSound (stepsSound);	
	}

	public void onSpawn (bool pShowArrow)
	{
		fireSound.Stop ();
		HeadArea.SetActive (true);
		clip = anim.GetClip ("soldierRun");
		anim.clip = clip;
		anim.Play ();
		if (pShowArrow) {
			arrow.SetActive (true);
			LeanTween.cancel (arrow);
			LeanTween.moveLocalY (arrow, 3, 0.25f).setLoopPingPong ();			
		}
	}

	public override void OnStartingFire ()
	{	
		stepsSound.Stop ();
		baseGunScale = gunObject.transform.localScale;
		clip = anim.GetClip ("soldierFiring");
		anim.clip = clip;
		anim.Play ();

	}

	public override void OnGunFired ()
	{
		base.OnGunFired ();
		Methods.playSound (fireSound);
		gunObject.transform.localScale = new Vector3 (baseGunScale.x * 0.7f, baseGunScale.y * 1.3f, baseGunScale.z);
		LeanTween.scale (gunObject, baseGunScale, 0.3f);
	}
	
	public override void playDeathAnimation ()
	{
		arrow.SetActive (false);
		fireSound.Stop ();
		base.playDeathAnimation ();
		HeadArea.SetActive (false);
		Constants.killBonus += Methods.getRandomNumber (STATCONSTANTS.BONUS_SOLDIER_MIN, STATCONSTANTS.BONUS_SOLDIER_MAX);
		Constants.kill_count_soldier++;
		if (PreferenceManager.getGameTutorialShown ()) {
			#if UNITY_EDITOR
			#else
			GA.API.Design.NewEvent ("Level" + PreferenceManager.getLevelNumber ().ToString () + ":MgSoldierKilled" + Constants.kill_count_soldier.ToString ());
			#endif
		}
		clip = anim.GetClip ("soldierDieFront");
		anim.clip = clip;
		anim.Play ();
	}
}
