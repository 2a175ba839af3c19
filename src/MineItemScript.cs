using UnityEngine;

/// <summary>
/// A pooled mine (named Constants.N_MINE); EnemyScript takes Damage from it and then recycles it.
/// </summary>
public class MineItemScript : MonoBehaviour
{
	public float Damage;

	public void onRecycle ()
	{
		this.Recycle ();
	}
}
