// Stand-in for the GameAnalytics SDK: keeps and logs each design event.
using System.Collections.Generic;
using UnityEngine;

public static class GA
{
	// Every design event sent so far, oldest first (tests may read or clear it).
	public static readonly List<string> Events = new List<string>();

	public static class API
	{
		public static class Design
		{
			public static void NewEvent(string eventName)
			{
				Events.Add(eventName);
				Debug.Log("GA: " + eventName);
			}
		}
	}
}
