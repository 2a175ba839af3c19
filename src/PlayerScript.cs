using UnityEngine;

/// <summary>
/// The player's turret: health, damage with camera shake and a hit-direction marker, and the four guns of which
/// the selected one is shown at each level's start point.
/// </summary>
public class PlayerScript : MonoBehaviour
{
	public ControlScript controlScript;
	public HudScript hud;
	public CameraShake cameraShake;
	public GameObject[] guns;
	public Transform hitDirection;
	public EnemySpawnManager spawnManager;
	public bool isInvulnerable;
	public float shakeTime = 0.3f;
	private float health;

	void Awake ()
	{
		refillHealth ();
	}

	public bool isPlayerDead ()
	{
		return health <= 0;
	}

	public float getHealth ()
	{
		return health;
	}

	public void refillHealth ()
	{
		health = PreferenceManager.getPlayerHealth ();
	}

	/// <summary>
	/// Invulnerability and death block further damage; the hit that takes health to zero ends the level as
	/// failed.
	/// </summary>
	public void setDamage (float damage)
	{
		if (isInvulnerable || isPlayerDead ()) {
			return;
		}
		health -= damage;
		Constants.isGotHit = true;
		cameraShake.shake = shakeTime;
		if (isPlayerDead ()) {
			Constants.isGameOver = true;
			controlScript.enabled = false;
			hud.lvlComplete ();
		}
	}

	/// <summary>
	/// Turns the marker to the enemy's bearing on the ground, in degrees from +x, and hides it a moment later.
	/// </summary>
	public void CalculateEnemyDirection (Transform enemy)
	{
		float angle = Constants.getAngle (new Vector2 (enemy.position.x, enemy.position.z), new Vector2 (transform.position.x, transform.position.z));
		hitDirection.localRotation = Quaternion.Euler (0, 0, angle * Mathf.Rad2Deg);
		hitDirection.gameObject.SetActive (true);
		Invoke ("hideHitDirection", 1f);
	}

	void hideHitDirection ()
	{
		hitDirection.gameObject.SetActive (false);
	}

	public void moveplayer (Transform startPos, EnemySpawnManager pSpawnManager)
	{
		transform.position = startPos.position;
		transform.rotation = startPos.rotation;
		startPos.gameObject.SetActive (true);
		spawnManager = pSpawnManager;
		refillHealth ();
		isInvulnerable = false;
		// The selected gun's keys are set before its Canon starts, since Canon reads its damage in Start.
		int gun = PreferenceManager.getSelectedGun ();
		Constants.currentSelectedGunAttack = new[] { Constants.GunAttack1, Constants.GunAttack2, Constants.GunAttack3, Constants.GunAttack4 } [gun - 1];
		Constants.currentSelectedGunRate = new[] { Constants.GunRate1, Constants.GunRate2, Constants.GunRate3, Constants.GunRate4 } [gun - 1];
		hideGuns ();
		guns [gun - 1].SetActive (true);
		pSpawnManager.gameObject.SetActive (true);
	}

	public void hideGuns ()
	{
		for (int i = 0; i < guns.Length; i++) {
			guns [i].SetActive (false);
		}
	}

	public Canon getSelectedGun ()
	{
		return guns [PreferenceManager.getSelectedGun () - 1].GetComponent<Canon> ();
	}
}
