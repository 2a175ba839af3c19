// Stand-in for the Tapjoy plugin: the connect request is only logged.
using UnityEngine;

public static class TapjoyPlugin
{
	public static void RequestTapjoyConnect(string appId, string secretKey)
	{
		Debug.Log("Tapjoy: connect " + appId);
	}
}
