/*
 * Drives one enemy from spawn to recycle. onSpawn resets health and state and starts a movement
 * coroutine, which approaches the player until within stopDistance and then starts a firing
 * coroutine that raycasts at the player every fireRate seconds. Damage arrives through setDamage
 * from bullets, airstrikes and mines; at zero health the enemy raises OnEnemyKilled, stops moving
 * and firing, plays the overridable death animation and is recycled after recycleDelay. Subclasses
 * hook in through OnStartingFire, OnGunFired and playDeathAnimation. Coroutines are started and
 * stopped by string name, so those strings must match the method names.
 */
using UnityEngine;
using System.Collections;

public class EnemyScript : MonoBehaviour
{
	/// <summary>
	/// Raised once per death, when health first reaches zero while the enemy is alive.
	/// </summary>
	public static event System.Action OnEnemyKilled;
	private float MAX_HEALTH;
	public Canon gun;
	public GameObject healthBar;
	public float rotationSpeed;
	public float moveSpeed;
	private GameObject target;
	private float health;
	private float stopDistance;
	private Bullet hitBullet;
	private PlayerScript playerScript;
	private bool isFiring;
	private bool isAlive;
	private Transform targetTransform;
	private NavMeshAgent self;
	private float distance;
	public float fireRate;
	public float fireDamage;
	public float startDelay;
	private RaycastHit hit;
	public Transform firePosition;
	public GameObject MuzzleFlash;
	public GameObject fireComponent;
	public GameObject Head;
	/// <summary>
	/// The movement loops flip this sign every frame, so the enemy jitters by ±0.000001 units along
	/// its local x axis.
	/// </summary>
	private float offsetForShake = -1;
	public float recycleDelay;
	private Vector3 MuzzleScale;
	public AudioSource deathSound;
	private HudScript hud;
	private bool isInVul;
	public bool Invulnerable {
		get {
			return isInVul;
		}
		set {
			isInVul = value;
		}
	}

	private void Start ()
	{
	}

	public void onSpawn (float pHealth, float pStopDistance)
	{
		Constants.totalSpawn++;
		// For example, with totalEnemies at 10 the 11th spawn destroys the object; the rest of
		// onSpawn still runs, because Destroy takes effect at the end of the frame.
		if (Constants.totalEnemies < Constants.totalSpawn) {
			Destroy (this.gameObject);
		}

		// MAX_HEALTH keeps the spawn value so that updateHealthBar can scale the bar by health /
		// MAX_HEALTH.
		MAX_HEALTH = health = pHealth;
		stopDistance = pStopDistance;
		isAlive = true;
		isFiring = false;
		healthBar.transform.localScale = Vector3.one;
		this.gameObject.collider.enabled = true;
		if (Head != null) {
			Head.SetActive (true);
		}
		hud = GameObject.FindGameObjectWithTag (Constants.T_HUD).GetComponent<HudScript> ();
		// These lookups run while self is null: once for an enemy with a NavMeshAgent, and on
		// every spawn for one without.
		if (self == null) {
			self = this.gameObject.GetComponent<NavMeshAgent> ();
			target = GameObject.FindGameObjectWithTag (Constants.T_PLAYER);
			targetTransform = target.transform;
			playerScript = target.GetComponent<PlayerScript> ();
			if (MuzzleFlash != null) {
				MuzzleScale = MuzzleFlash.transform.localScale;
			}
		}
		// With an agent, pathfinding moves the enemy; without one, the enemy steers itself by
		// rotating and moving forward.
		if (self != null) {
			self.enabled = true;
			self.stoppingDistance = stopDistance;
			StartCoroutine ("moveToTargetNavMesh");
		} else {
			transform.LookAt (target.transform);
			StartCoroutine ("moveToTargetSimple");
		}	
	}

	private IEnumerator moveToTargetNavMesh ()
	{
		while (true) {
			yield return new WaitForEndOfFrame ();
			offsetForShake = offsetForShake * -1;
			transform.Translate (offsetForShake * 0.000001f, 0, 0);
			if (target != null) {
				if (!playerScript.isPlayerDead ()) {
					distance = Vector3.Distance (targetTransform.position, transform.position);
					// Beyond stopDistance the agent's destination is refreshed each frame; inside
					// it, firing starts once, guarded by isFiring. If the player dies, firing
					// stops but the loop keeps running.
					if (distance > stopDistance) {
						self.destination = targetTransform.position;
					} else if (!isFiring) {
						startFiring ();
					}
				} else if (isFiring) {
					stopFiring ();
				}
			}
			yield return Methods._sync (this);
		}
	}
	
	private IEnumerator moveToTargetSimple ()
	{
		while (true) {
			yield return new WaitForEndOfFrame ();
			offsetForShake = offsetForShake * -1;
			transform.Translate (offsetForShake * 0.000001f, 0, 0);
			if (target != null) {
				if (!playerScript.isPlayerDead ()) {
					distance = Vector3.Distance (targetTransform.position, transform.position);
					if (distance > stopDistance) {
						// Slerp with rotationSpeed * deltaTime turns the enemy partway toward the
						// player each frame, and it then moves along its new forward at moveSpeed
						// units per second.
						transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (target.transform.position - transform.position), rotationSpeed * Time.deltaTime);
						transform.position += transform.forward * moveSpeed * Time.deltaTime;
					} else if (!isFiring) {
						transform.LookAt (targetTransform.position);
						startFiring ();
					}
				} else if (isFiring) {
					stopFiring ();
				}
			}
			yield return Methods._sync (this);
		}
	}

	private void stopFiring ()
	{
		isFiring = false;
		// This name-based stop only affects a coroutine that startFiring started through the
		// string overload.
		StopCoroutine ("startFire");	
	}

	private void startFiring ()
	{
		isFiring = true;
		// OnStartingFire runs before the firing coroutine starts, so subclasses can switch
		// animation and record the gun scale first.
		OnStartingFire ();
		StartCoroutine ("startFire");	
	}
	
	private void OnTriggerEnter (Collider collider)
	{
		// Hits are identified by collider name, not tag. When getGameTutorialShown() is false, an
		// airstrike clears invulnerability first so its damage lands.
		if (collider.name.Equals (Constants.N_A_EXPLOSION)) {
			if (!PreferenceManager.getGameTutorialShown ()) {
				Invulnerable = false;
			}
			setDamage (Constants.AIRSTRIKE_DAMAGE);
		} else if (collider.name.Equals (Constants.N_MINE)) {
			MineItemScript mineCollider = collider.GetComponent<MineItemScript> ();
			// Mine damage comes from the mine's own component, and onRecycle is then called on
			// that mine.
			setDamage (mineCollider.Damage);
			mineCollider.onRecycle ();
		}
	}

	private void updateHealthBar ()
	{
		// At zero health or below, the bar keeps its last scale. For example, 25 of 100 health
		// sets the bar's x scale to 0.25.
		if (health > 0) {
			float perRatio = health / MAX_HEALTH;
			Vector3 healthScale = healthBar.transform.localScale;
			healthBar.transform.localScale = new Vector3 (perRatio, healthScale.y, healthScale.z);
		}
	}

	public void setDamage (float damage)
	{
		// Invulnerability blocks only the loss of health; the bar update and the death check still
		// run.
		if (!Invulnerable) {
			health -= damage;
		}
	
		updateHealthBar ();

		// Checking isAlive makes the death branch run only once, even if more damage arrives
		// before recycling.
		if ((health <= 0) && isAlive) {	
			// Decrements the level's remaining-unit count in LMC once per death.
			LMC.g_enemyUnitsRemaining--;
			if (Head != null) {
				Head.SetActive (false);
			}
			if (OnEnemyKilled != null) {
				OnEnemyKilled ();
			}
			isAlive = false;
			transform.collider.enabled = false;
			stopFiring ();
			stopMovement ();
			if (self != null) {
				self.enabled = false;
			}
			float distance = Vector3.Distance (playerScript.gameObject.transform.position, gameObject.transform.position);
			// A kill farther than 35 units from the player triggers the HUD's distance-shot
			// display.
			if (distance > 35) {
				hud.ShowDistanceShot ();
			}
			playDeathAnimation ();
			StartCoroutine ("recycleSelf");
		}
	}

	private void stopMovement ()
	{
		if (self != null) {
			StopCoroutine ("moveToTargetNavMesh");
		} else {
			StopCoroutine ("moveToTargetSimple");
		}
	}

	private IEnumerator recycleSelf ()
	{
		// Waits recycleDelay seconds, leaving time for the death animation before Recycle is
		// called.
		yield return new WaitForSeconds (recycleDelay);
		this.Recycle ();
	}
	
	public virtual void playDeathAnimation ()
	{
		Methods.playSound (deathSound);		
		PlayServicesManager.UnlockAchievement("YOUR_ACHIEVEMENT_ID_1");
	}
	
	private IEnumerator startFire ()
	{
		// The first shot waits startDelay seconds, and the loop ends once the player is dead.
		yield return new WaitForSeconds (startDelay);
		while (!playerScript.isPlayerDead()) {
			// Falls back to the enemy's own position when no firePosition is set.
			Vector3 firePos = firePosition == null ? transform.position : firePosition.position;					
			OnGunFired ();
			// The ray is 1.5 × stopDistance long, so 20 gives 30 units. Only a hit on a transform
			// tagged Player deals fireDamage and reports this enemy's direction.
			if (Physics.Raycast (firePos, fireComponent.transform.forward, out hit, stopDistance * 1.5f)) {
				if (hit.transform.tag.Equals (Constants.T_PLAYER)) {
					playerScript.setDamage (fireDamage);
					playerScript.CalculateEnemyDirection (this.gameObject.transform);
				}
			}
			Debug.DrawRay (firePos, fireComponent.transform.forward * stopDistance * 1.5f, Color.yellow);
			yield return new WaitForSeconds (fireRate);
		}
	}

	public virtual void OnGunFired ()
	{
		// Turns to face the player on every shot.
		transform.LookAt (playerScript.transform.position);
		if (MuzzleFlash != null) {
			animateMuzzle ();
		}
	}

	public virtual void OnStartingFire ()
	{	
	}

	private void animateMuzzle ()
	{
		MuzzleFlash.SetActive (true);
		// Restores the scale saved at first spawn, then shrinks the flash to zero over 0.1 s; the
		// completion callback hides it.
		MuzzleFlash.transform.localScale = MuzzleScale;
		LeanTween.scale (MuzzleFlash, Vector3.zero, 0.1f).setOnComplete (onMuzzleComplete);
	}

	private void onMuzzleComplete ()
	{
		MuzzleFlash.SetActive (false);
	}

	public GameObject getTarget ()
	{
		return this.target;
	}
}
