/*
 * Aims the turret at the mouse's point on a horizontal plane through it and fires pooled bullets
 * on left click. Start must create both pools before Spawn is used.
 */
using UnityEngine;

public class Turret : MonoBehaviour
{
	public Bullet bulletPrefab;
	public Transform gun;

	void Start ()
	{
		ObjectPoolExtensions.CreatePool<Bullet> (bulletPrefab);
		ObjectPoolExtensions.CreatePool<Explosion> (bulletPrefab.explosionPrefab);
	}
	
	// Update is called once per frame
	void Update ()
	{
		Plane groundPlane = new Plane (Vector3.up, transform.position);
		Ray cameraPointer = Camera.main.ScreenPointToRay (Input.mousePosition);
		float distance;
		
		if (groundPlane.Raycast (cameraPointer, out distance)) {
			Vector3 target = Vector3.Normalize (cameraPointer.GetPoint (distance) - transform.position);
			Quaternion targetrotation = Quaternion.LookRotation (target);
			
			// Quaternion.Lerp clamps t at 1. At 60 fps, t is about 0.17 per frame, so the turn
			// eases in rather than snapping.
			transform.rotation = Quaternion.Lerp (transform.rotation, targetrotation, 10.0f * Time.deltaTime);
			
			if (Input.GetMouseButtonDown (0)) {
				bulletPrefab.Spawn (gun.position, gun.rotation);
			}
		}
	}
}
