// Stand-in for the Google Play Games plugin: activation only logs.
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;

		public static void Activate()
		{
			Debug.Log("PlayGames: activated");
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	// Only here so that `using GooglePlayGames.BasicApi;` in the game compiles; the game uses nothing from it.
	public static class NamespaceAnchor
	{
	}
}
