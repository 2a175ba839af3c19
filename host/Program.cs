/*
 * Runs the game's scripts without the Unity player, driven from the console. Main points
 * PlayerPrefs at a file, sets the receipt-check URL, builds the first scene through Scenes.Boot
 * and runs 15 frames. It then echoes and runs one command per line until the game asks to quit,
 * input ends or "quit" arrives, and saves the prefs on the way out. Every recognised command
 * except "quit" advances the game by at least one frame through EngineHost.Step, so its effect can
 * show before the next line is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: plays the Unity player's part. It keeps PlayerPrefs in a file, creates the first scene's object,
/// runs frames of 1/30 s of game time and takes typed commands, one a line (see README.md).
/// Settings: PREFS_PATH (default player.prefs), VERIFY_URL (the receipt check, default on this machine).
/// </summary>
public static class Program
{
	/// <summary>
	/// A fixed step of game time; "wait" turns seconds into frames with it, e.g. wait 1 gives 30
	/// frames.
	/// </summary>
	public const float FRAME = 1f / 30;

	public static void Main (string[] args)
	{
		// Set before the first scene is built and stepped, so any preference read during those
		// frames comes from this file.
		PlayerPrefs.Use (Environment.GetEnvironmentVariable ("PREFS_PATH") ?? "player.prefs");
		InAppHandler.VerifyUrl = Environment.GetEnvironmentVariable ("VERIFY_URL") ?? "http://127.0.0.1:8080/inapp/index.php/api/inapp/verify";
		Scenes.Boot ();
		// Half a second of game time, so the first scene's start-up work runs before any command
		// is read.
		Frames (15);
		string line;
		// A null line means the input has ended; Run returning false (the quit command) is the
		// third way out.
		while (!EngineHost.QuitRequested && (line = Console.ReadLine ()) != null) {
			Console.WriteLine ("> " + line);
			// Empty entries are dropped, so a blank or all-space line gives no words and is
			// skipped without running a frame.
			string[] words = line.Trim ().Split (' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length > 0 && !Run (words)) {
				break;
			}
		}
		// Reached on every way out of the loop, so the prefs file is written even after a quit
		// requested by the game.
		PlayerPrefs.Save ();
	}

	static void Frames (int count)
	{
		// Stops early if a step requests quit, leaving the remaining frames unrun.
		for (int i = 0; i < count && !EngineHost.QuitRequested; i++) {
			EngineHost.Step (FRAME);
		}
	}

	static bool Run (string[] words)
	{
		// The command word is matched ignoring case; unknown words print the help and run no
		// frame.
		switch (words [0].ToLowerInvariant ()) {
		case "buttons":
			Console.WriteLine ("Buttons: " + string.Join (", ", Pressable ().ConvertAll (b => b.name)));
			Frames (1);
			break;
		case "press":
			// The rest of the line is rejoined with single spaces, so "press Hud Mines" looks for
			// a button named "Hud Mines"; with no name it searches for an empty one.
			string name = words.Length > 1 ? string.Join (" ", words, 1, words.Length - 1) : "";
			tk2dButton button = Pressable ().Find (b => string.Equals (b.name, name, StringComparison.OrdinalIgnoreCase));
			if (button == null) {
				Console.WriteLine ("No pressable button " + name);
			} else {
				button.Press ();
			}
			Frames (1);
			break;
		case "back":
			// Back is sent as a release of the Escape key.
			EngineHost.KeyUp (KeyCode.Escape);
			Frames (1);
			break;
		case "tap":
			// A missing or unparsable coordinate becomes 0.
			EngineHost.Tap (Number (words, 1), Number (words, 2));
			Frames (1);
			break;
		case "wait":
			// Seconds are rounded to the nearest frame with at least one: wait 0.5 gives 15
			// frames, and wait 0 or an unreadable number gives 1.
			Frames (Math.Max (1, (int)Math.Round (Number (words, 1) / FRAME)));
			break;
		case "pause":
		case "resume":
			EngineHost.ApplicationPause (words [0] == "pause");
			Frames (1);
			break;
		case "show":
			Show ();
			Frames (1);
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine ("Commands: buttons, press NAME, back, tap X Y, wait SECONDS, pause, resume, show, quit");
			break;
		}
		return true;
	}

	static float Number (string[] words, int index)
	{
		float value;
		// The invariant culture makes "1.5" parse the same on every machine; a missing word or bad
		// text yields 0.
		return words.Length > index && float.TryParse (words [index], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
	}

	/// <summary>Buttons a touch can reach now: active, with their collider enabled.</summary>
	public static List<tk2dButton> Pressable ()
	{
		List<tk2dButton> list = new List<tk2dButton> ();
		foreach (GameObject go in EngineHost.SceneObjects) {
			tk2dButton b = go.GetComponent<tk2dButton> ();
			// The same tests a touch would need, so "buttons" and "press" offer only what can be
			// reached now.
			if (b != null && go.activeInHierarchy && go.collider != null && go.collider.enabled) {
				list.Add (b);
			}
		}
		return list;
	}

	static void Show ()
	{
		Console.WriteLine ("Scene: " + Application.loadedLevelName + " (" + Constants.Current_Scene + ")" + (Methods.isPaused () ? " paused" : ""));
		List<string> texts = new List<string> ();
		foreach (GameObject go in EngineHost.SceneObjects) {
			TextMesh text = go.GetComponent<TextMesh> ();
			tk2dTextMesh tk2d = go.GetComponent<tk2dTextMesh> ();
			if (go.activeInHierarchy && (text != null || tk2d != null)) {
				// When an object has both kinds of text, the TextMesh is used.
				string value = text != null ? text.text : tk2d.text;
				// A text equal to its object's name prints once; Scenes.Fill gives placeholder
				// dialogs their own name as text, so they show as just that name.
				texts.Add (value == go.name ? value : go.name + ": " + value);
			}
		}
		Console.WriteLine ("Texts: " + string.Join (" | ", texts));
		Console.WriteLine ("Level " + PreferenceManager.getLevelNumber () + ", coins " + PreferenceManager.getPlayerCoins () + ", cash " + PreferenceManager.getPlayerCash ());
		GameObject player = GameObject.FindGameObjectWithTag (Constants.T_PLAYER);
		if (player != null) {
			Console.WriteLine ("Player health " + player.GetComponent<PlayerScript> ().getHealth () + " at " + player.transform.position);
			foreach (GameObject go in EngineHost.SceneObjects) {
				EnemyScript enemy = go.GetComponent<EnemyScript> ();
				// Only enemies that are active with their collider enabled are listed, each with
				// its screen point from the main camera.
				if (enemy != null && go.activeInHierarchy && go.collider.enabled) {
					Vector3 screen = Camera.main.WorldToScreenPoint (go.transform.position);
					Console.WriteLine (string.Format (CultureInfo.InvariantCulture, "Enemy {0} at screen {1:F0} {2:F0}, {3:F0} units away", go.name,
						screen.x, screen.y, Vector3.Distance (go.transform.position, player.transform.position)));
				}
			}
		}
	}
}
