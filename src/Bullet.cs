using UnityEngine;

/// <summary>
/// A pooled bullet. It flies along transform.forward at shootSpeed (turning toward its target
/// after startFollowShot), hurts what it meets on the other side, then explodes and recycles; it
/// also recycles once it is farther than range from where it spawned.
/// </summary>
public class Bullet : MonoBehaviour
{
	public float shootSpeed = 60f;
	public Explosion explosionPrefab;
	public float range = 150;

	// Turret spawns bullets without onSpawn: they count as the player's, with the default damage.
	bool isPlayerBullet = true;
	float damage = Constants.WeaponDamage.DEFAULT;
	Vector3 spawnPosition;
	bool hasSpawnPosition;
	GameObject target;
	float followTolerance;

	void OnEnable ()
	{
		isPlayerBullet = true;
		damage = Constants.WeaponDamage.DEFAULT;
		hasSpawnPosition = false;
		target = null;
	}

	public void onSpawn (bool pIsPlayerBullet, float pDamage)
	{
		isPlayerBullet = pIsPlayerBullet;
		damage = pDamage;
		spawnPosition = transform.position;
		hasSpawnPosition = true;
		target = null;
	}

	public void fire ()
	{
		target = null;
	}

	public void startFollowShot (GameObject pTarget, float speed, float tolerance)
	{
		target = pTarget;
		shootSpeed = speed;
		followTolerance = tolerance;
	}

	void Update ()
	{
		if (!hasSpawnPosition) {
			spawnPosition = transform.position;
			hasSpawnPosition = true;
		}
		// A follow shot keeps looking at a live target until it is within the tolerance, then
		// flies on straight through it.
		if (target != null && target.activeInHierarchy) {
			if (Vector3.Distance (target.transform.position, transform.position) > followTolerance) {
				transform.LookAt (target.transform);
			}
		}
		transform.position += transform.forward * shootSpeed * Time.deltaTime;
		if (Vector3.Distance (spawnPosition, transform.position) > range) {
			this.Recycle ();
		}
	}

	void OnTriggerEnter (Collider other)
	{
		if (!gameObject.activeSelf) {
			return;
		}
		if (isPlayerBullet) {
			EnemyScript enemy = other.GetComponent<EnemyScript> ();
			if (enemy == null) {
				return;
			}
			enemy.setDamage (damage);
		} else {
			if (other.tag != Constants.T_PLAYER) {
				return;
			}
			PlayerScript player = other.GetComponent<PlayerScript> ();
			if (player == null) {
				return;
			}
			player.setDamage (damage);
		}
		if (explosionPrefab != null) {
			explosionPrefab.Spawn (transform.position);
		}
		this.Recycle ();
	}
}
