// Stand-in for Unity's services and data components: Time, Input, Application, Debug, PlayerPrefs (kept in a
// file), WWW (a real HTTP POST), and the data holders TextMesh, AudioSource, Animator, Animation and
// ParticleEmitter, which keep what they are told (nothing is drawn or heard).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }

		/// <summary>Game time since start-up, unscaled: the host's frames, not the wall clock.</summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }

		internal static void Advance (float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			unscaledTime += dt;
			time += deltaTime;
		}

		internal static void Reset ()
		{
			timeScale = 1;
			deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
		}
	}

	public enum KeyCode
	{
		Escape
	}

	public static class Input
	{
		internal static KeyCode? keyUp;
		internal static bool mouseDown;
		public static Vector3 mousePosition;

		public static bool GetKeyUp (KeyCode key)
		{
			return keyUp == key;
		}

		/// <summary>A tap counts as the left button going down for one frame.</summary>
		public static bool GetMouseButtonDown (int button)
		{
			return button == 0 && mouseDown;
		}
	}

	public enum RuntimePlatform
	{
		Android
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static string loadedLevelName { get { return EngineHost.LoadedLevel; } }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel (string name)
		{
			EngineHost.LoadLevel (name);
		}

		public static void Quit ()
		{
			Debug.Log ("Application.Quit");
			EngineHost.QuitRequested = true;
		}

		public static void OpenURL (string url)
		{
			Debug.Log ("Application.OpenURL " + url);
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			EngineHost.Log (message == null ? "Null" : message.ToString ());
		}

		public static void LogWarning (object message)
		{
			EngineHost.Log ("Warning: " + message);
		}

		public static void LogError (object message)
		{
			EngineHost.Log ("Error: " + message);
		}

		public static void Break ()
		{
		}

		public static void DrawRay (Vector3 start, Vector3 dir, Color color)
		{
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class AudioSource : Component
	{
		public bool isPlaying;

		public void Play ()
		{
			isPlaying = true;
		}

		public void Stop ()
		{
			isPlaying = false;
		}
	}

	/// <summary>Nothing is drawn, so a state set here has nothing to play.</summary>
	public class Animator : Behaviour
	{
		public void SetInteger (string name, int value)
		{
		}
	}

	public class AnimationClip : Object
	{
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool isPlaying;
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip> ();

		/// <summary>A clip of each name asked for; there is no art to load.</summary>
		public AnimationClip GetClip (string name)
		{
			if (!clips.ContainsKey (name))
				clips [name] = new AnimationClip { name = name };
			return clips [name];
		}

		public bool Play ()
		{
			isPlaying = clip != null;
			return isPlaying;
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	/// <summary>Kept in a JSON file when a path is set, else in memory.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string> ();
		static string path;

		public static void Use (string file)
		{
			path = file;
			values = file != null && File.Exists (file)
				? JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (file))
				: new Dictionary<string, string> ();
		}

		public static int GetInt (string key, int defaultValue)
		{
			int v;
			return values.ContainsKey (key) && int.TryParse (values [key], out v) ? v : defaultValue;
		}

		public static void SetInt (string key, int value)
		{
			values [key] = value.ToString ();
		}

		public static void Save ()
		{
			if (path != null)
				File.WriteAllText (path, JsonSerializer.Serialize (values));
		}
	}

	/// <summary>A real HTTP POST; a coroutine that yields it waits until it is done.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds (10) };
		readonly Task task;
		string body;
		string failure;

		public WWW (string url, byte[] postData, Hashtable headers)
		{
			HttpRequestMessage request = new HttpRequestMessage (HttpMethod.Post, url);
			request.Content = new ByteArrayContent (postData);
			foreach (DictionaryEntry h in headers) {
				if (string.Equals ((string)h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
					request.Content.Headers.TryAddWithoutValidation ((string)h.Key, (string)h.Value);
				else
					request.Headers.TryAddWithoutValidation ((string)h.Key, (string)h.Value);
			}
			task = Send (request);
		}

		async Task Send (HttpRequestMessage request)
		{
			try {
				HttpResponseMessage response = await client.SendAsync (request);
				body = await response.Content.ReadAsStringAsync ();
				if (!response.IsSuccessStatusCode)
					failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			} catch (Exception e) {
				failure = e.Message;
			}
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string text { get { return isDone ? body ?? "" : ""; } }
		public string error { get { return isDone ? failure : null; } }

		public static string EscapeURL (string s)
		{
			return Uri.EscapeDataString (s);
		}
	}
}
