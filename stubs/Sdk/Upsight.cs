// Stand-in for the Upsight ad manager script: content requests are only logged.
using UnityEngine;

public class UpsightAdmanager : MonoBehaviour
{
	public void SendContentRequest(string tag)
	{
		Debug.Log("Upsight: content " + tag);
	}
}
