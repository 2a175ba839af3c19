// Stand-in for the GameAnalytics SDK: logs each design event.
using UnityEngine;

public static class GA
{
	public static class API
	{
		public static class Design
		{
			public static void NewEvent(string eventName)
			{
				Debug.Log("GA: " + eventName);
			}
		}
	}
}
