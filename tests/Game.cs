using System;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// A fresh game as the host starts it: new prefs in memory, the first scene's object, the menu loaded. The engine
/// is static, so the tests run one at a time.
/// </summary>
public class Game
{
	public readonly List<string> Log = new List<string> ();

	public Game (bool tutorialsShown = true)
	{
		EngineHost.Reset ();
		EngineHost.LogSink = Log.Add;
		GoogleIAB.AnswerPaid = false;
		Constants.reset ();
		Constants.isGotHit = false;
		Constants.totalSpawn = Constants.totalEnemies = Constants.RATEUS_COUNTER = 0;
		Constants.StoreFromMenu = false;
		Methods.resumeGame ();
		AdManager.GA_GameplayTutorial_String = "";
		if (tutorialsShown) {
			PreferenceManager.setStoreTutorialShown ();
			PreferenceManager.setGameTutorialShown ();
		}
		Scenes.Boot ();
		Wait (0.5f);
	}

	public void Frames (int count)
	{
		for (int i = 0; i < count; i++) {
			EngineHost.Step (Program.FRAME);
		}
	}

	public void Wait (float seconds)
	{
		Frames ((int)Math.Round (seconds / Program.FRAME));
	}

	public bool Press (string name)
	{
		tk2dButton button = Program.Pressable ().Find (b => b.name == name);
		bool pressed = button != null && button.Press ();
		Frames (1);
		return pressed;
	}

	public void Back ()
	{
		EngineHost.KeyUp (KeyCode.Escape);
		Frames (1);
	}

	public void Tap (Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint (world);
		EngineHost.Tap (p.x, p.y);
		Frames (1);
	}

	public bool Logged (string text)
	{
		return Log.Any (l => l.Contains (text));
	}

	public int Count (string text)
	{
		return Log.Count (l => l.Contains (text));
	}

	/// <summary>The first active one, else the first.</summary>
	public T Get<T> () where T : Component
	{
		List<T> all = EngineHost.SceneObjects.Select (go => go.GetComponent<T> ()).Where (c => c != null).ToList ();
		return all.FirstOrDefault (c => c.gameObject.activeInHierarchy) ?? all.FirstOrDefault ();
	}

	public List<EnemyScript> Enemies ()
	{
		return EngineHost.SceneObjects.Select (go => go.GetComponent<EnemyScript> ())
			.Where (e => e != null && e.gameObject.activeInHierarchy && e.collider.enabled).ToList ();
	}

	/// <summary>The active bullets, in creation order.</summary>
	public List<Bullet> Bullets ()
	{
		return EngineHost.SceneObjects.Select (go => go.GetComponent<Bullet> ()).Where (b => b != null && b.gameObject.activeSelf).ToList ();
	}

	/// <summary>A soldier at the middle tutorial point of the active spawn manager, 30 units ahead.</summary>
	public EnemyScript SpawnAtTutorialPoint (bool invulnerable)
	{
		Get<EnemySpawnManager> ().tutorialSpawn (0, LMC.SOLDIER, 2, false, invulnerable);
		Frames (2);
		return Enemies ().Last ();
	}

	public GameObject Object (string name)
	{
		return EngineHost.SceneObjects.Find (go => go.name == name);
	}

	/// <summary>Play from the menu into the gameplay scene; with the tutorials shown the store opens there.</summary>
	public void Play ()
	{
		Press ("Play");
		Frames (3);
	}

	/// <summary>Play, close the store and wait for the level's first enemies.</summary>
	public void StartLevel (float seconds = 4)
	{
		Play ();
		Back ();
		Wait (seconds);
	}

	/// <summary>Taps the nearest enemy until the results show.</summary>
	public void Fight (float maxSeconds = 300)
	{
		for (int i = 0; i < maxSeconds * 10 && !Object ("Results").activeSelf; i++) {
			EnemyScript near = Enemies ().OrderBy (e => Vector3.Distance (e.transform.position, Get<PlayerScript> ().transform.position)).FirstOrDefault ();
			if (near != null) {
				Tap (near.transform.position);
			}
			Wait (0.1f);
		}
		Frames (1);
	}
}
