using UnityEngine;

/// <summary>
/// A tap turns the player toward the tapped ground point and fires the selected gun, no faster than its rate in
/// shots a minute.
/// </summary>
public class ControlScript : MonoBehaviour
{
	public PlayerScript player;
	public bool isMovementDisabled;
	private float nextShotTime;

	void Start ()
	{
		// The gameplay tutorial frees turning only once its touch dialog is dismissed.
		isMovementDisabled = !PreferenceManager.getGameTutorialShown ();
	}

	void Update ()
	{
		if (!Input.GetMouseButtonDown (0) || Methods.isPaused ()) {
			return;
		}
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		Plane ground = new Plane (Vector3.up, player.transform.position);
		float distance;
		if (!ground.Raycast (ray, out distance)) {
			return;
		}
		if (!isMovementDisabled) {
			player.transform.LookAt (ray.GetPoint (distance));
		}
		if (Time.time >= nextShotTime) {
			nextShotTime = Time.time + 60f / PreferenceManager.getAirGunRate (Constants.currentSelectedGunRate);
			Canon gun = player.getSelectedGun ();
			gun.setFire (gun.transform);
		}
	}
}
