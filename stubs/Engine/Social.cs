// Stand-in for Unity's Social API and the sign-in service behind it: it answers signed in, keeps reported
// achievements and scores in memory, lists them and logs what a UI would show.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
	}

	public interface ILocalUser
	{
		void Authenticate (Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		sealed class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
		}

		sealed class LocalUser : ILocalUser
		{
			/// <summary>
			/// Sign-in always succeeds here without any prompt, unlike Unity, where the active
			/// social platform decides and can report failure.
			/// </summary>
			public void Authenticate (Action<bool> callback)
			{
				Debug.Log ("Social: signed in");
				callback (true);
			}
		}

		static readonly ILocalUser user = new LocalUser ();
		public static readonly List<IAchievement> Achievements = new List<IAchievement> ();
		public static readonly Dictionary<string, long> Scores = new Dictionary<string, long> ();

		public static ILocalUser localUser { get { return user; } }

		public static void LoadAchievements (Action<IAchievement[]> callback)
		{
			callback (Achievements.ToArray ());
		}

		public static void ReportProgress (string id, double progress, Action<bool> callback)
		{
			Achievement a = (Achievement)Achievements.Find (x => x.id == id);
			if (a == null)
				Achievements.Add (a = new Achievement { id = id });
			a.percentCompleted = Math.Max (a.percentCompleted, progress);
			Debug.Log ("Social: achievement " + id + " " + a.percentCompleted + "%");
			callback (true);
		}

		public static void ReportScore (long score, string board, Action<bool> callback)
		{
			long best;
			if (!Scores.TryGetValue (board, out best) || score > best)
				Scores [board] = score;
			Debug.Log ("Social: score " + score + " on " + board);
			callback (true);
		}

		/// <summary>
		/// Only writes the list to the log here, while Unity opens the social platform's own
		/// achievements screen.
		/// </summary>
		public static void ShowAchievementsUI ()
		{
			Debug.Log ("Social UI: achievements (" + Achievements.Count + ")");
			foreach (IAchievement a in Achievements)
				Debug.Log ("  " + a.id + " " + a.percentCompleted + "%");
		}

		public static void ShowLeaderboardUI ()
		{
			Debug.Log ("Social UI: leaderboards (" + Scores.Count + ")");
			foreach (KeyValuePair<string, long> s in Scores)
				Debug.Log ("  " + s.Key + " best " + s.Value);
		}
	}
}
