/*
 * Spawns pooled bullets from a given transform, once per call for player guns or on a repeating
 * coroutine for CPU guns. Start creates the bullet pool and, for player guns, reads damage from
 * saved preferences. setFire must hand over the spawn transform before any shot, because getBullet
 * reads its position and rotation. Each shot flies straight or follows a target, chosen by
 * mBulletPattern.
 */
using UnityEngine;
using System.Collections;

public class Canon : MonoBehaviour
{
	public Bullet bulletPrefab;
	public bool isFiredByPlayer = true;
	public float rateOfFire = 0.25f;
	public float angleOfFire = 90f;
	public int numberOfBullets = 2;
	public float bulletSpeed = 10f;
	public Constants.Bullet_Pattern mBulletPattern;
	public float startDelay = 1f;
	public float followShotTolerance = 2.0f;
	
	public bool isPlayerBullet = true;
	public bool isTriggerOn;
	private Transform BulletTransform;
	public float mBulletDamage;
	private bool isFiring;

	private void Start()
	{
		if (isFiredByPlayer) {
			setBulletDamage ();
		}
		if (isTriggerOn) {
			triggerOn ();
		}
		ObjectPool.CreatePool<Bullet> (bulletPrefab);
	}

	private void Update()
	{	
	}
	
	/** Sets the Canon Trigger to ON
	 */
	public void triggerOn()
	{
		isTriggerOn = true;
		if (!isFiring) {
			isFiring = true;
		}
	}
	
	/** Sets the Canon Trigger OFF
	 */
	public void triggerOff()
	{
		isTriggerOn = false;
	}
	
	public void setFire(Transform posTransform)
	{
		BulletTransform = posTransform;
		if (isFiredByPlayer) {
			Fire ();
		} else {
			// Started by name so that stopCPUFire can stop it with StopCoroutine using the same
			// string.
			StartCoroutine("continuousFire", startDelay);
		}
	}

	public void stopCPUFire()
	{
		StopCoroutine ("continuousFire");
	}
	
	/** Starts Firing a shot
	 */
	private void Fire()
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		// A pattern other than STRAIGHT or FOLLOW fires nothing.
		switch (mBulletPattern)
		{
		case Constants.Bullet_Pattern.STRAIGHT:
			straightFire();
			break;
		case Constants.Bullet_Pattern.FOLLOW:		
			followFire();
			break;
		}
		if (!isTriggerOn)
		{
			isFiring = false;
		}
	}

	private IEnumerator continuousFire()
	{	
		while (true) {	
			Fire ();
			yield return new WaitForSeconds (rateOfFire);
		}	
	}
	
	/** Creates a Bullet in a Straight Line
	 */
	private void straightFire()
	{		
		Bullet bullet = getBullet();	
		bullet.shootSpeed = bulletSpeed;
		bullet.fire();
	}
	
	/** Creates a Bullet which follows a target
	 */
	private void followFire()
	{
		GameObject target;				
		// A player gun skips the shot when no object is tagged as an enemy; a CPU gun always aims
		// at the player-tagged object.
		if (isFiredByPlayer) {
			target = GameObject.FindGameObjectWithTag(Constants.T_ENEMY);
			if(target == null)
				return;
		} else {
			target = GameObject.FindGameObjectWithTag(Constants.T_PLAYER);
		}
		
		Bullet bullet = getBullet();
		bullet.shootSpeed = bulletSpeed;
		bullet.startFollowShot(target, bulletSpeed, followShotTolerance);
	}

	private Bullet getBullet()
	{
		// Bullets come from the pool created in Start; onSpawn sets ownership and damage, and the
		// caller then sets the speed.
		Bullet bullet = bulletPrefab.Spawn (BulletTransform.position, BulletTransform.rotation);
		bullet.onSpawn (isPlayerBullet, mBulletDamage);
		return bullet;
	}

	private void setBulletDamage()
	{
		// Damage is read under the currently selected gun-attack key, so changing
		// currentSelectedGunAttack changes it on the next Start.
		mBulletDamage = PreferenceManager.getAirGunAttack (Constants.currentSelectedGunAttack);
	}
}
