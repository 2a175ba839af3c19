using UnityEngine;
using System.Collections;

/// <summary>
/// A pooled explosion that goes back to its pool LIFETIME seconds after each spawn.
/// </summary>
public class Explosion : MonoBehaviour
{
	const float LIFETIME = 0.5f;

	void OnEnable ()
	{
		StartCoroutine (recycleSelf ());
	}

	IEnumerator recycleSelf ()
	{
		yield return new WaitForSeconds (LIFETIME);
		this.Recycle ();
	}
}
