/*
 * Static helpers shared across scenes: random integers, an in-place list shuffle, a pause switch
 * that keeps GAME_TIMESCALE and Time.timeScale in step, a coroutine that waits out a pause, 2D
 * angle and sign math, tk2d text updates and sound playback gated by isSoundEnabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Methods
{

	public static float GAME_TIMESCALE = 1f;
	public static bool isSoundEnabled = true;


	public static int getRandomNumber (int pRange)
	{
		
		return UnityEngine.Random.Range (0, pRange);
	}

	/// <summary>
	/// The upper bound is exclusive: pMin 3 and pMax 7 give diff 4, rand 0 to 3, and a result of 3
	/// to 6.
	/// </summary>
	public static int  getRandomNumber (int pMin, int pMax)
	{
		
		int diff = pMax - pMin;
		int rand = UnityEngine.Random.Range (0, diff);
		return pMin + rand;
	}

	/// <summary>
	/// Fisher–Yates shuffle: n walks down from the end, and each slot is swapped with a random
	/// index at or below it.
	/// </summary>
	public static void Shuffle (List<GameObject> list)
	{
		System.Random rng = new System.Random ();  
		int  n = list.Count;  
		while (n > 1) {  
			n--;  
			int k = rng.Next (n + 1);  
			GameObject value = list [k];  
			list [k] = list [n];  
			list [n] = value;  
		}
	}

	/// <summary>
	/// Returns null at normal scale or when the caller's object is inactive, so no coroutine is
	/// started there.
	/// </summary>
	public static Coroutine _sync (MonoBehaviour onBehaviour)
	{
		if (GAME_TIMESCALE == 1 || !onBehaviour.gameObject.activeSelf)
			return null;
		return onBehaviour.StartCoroutine (PauseRoutine ());
	}

	public static System.Collections.IEnumerator PauseRoutine ()
	{
	
		while (GAME_TIMESCALE != 1) {
			yield return new WaitForFixedUpdate ();
		}
	
		yield return new WaitForEndOfFrame ();
	}


	public static bool isPausedVar = false;
	public static bool isPaused ()
	{
	
		return isPausedVar;
	}

	/// <summary>
	/// Pausing and resuming do nothing when already in that state, and both return the flag
	/// afterwards: true after pausing, false after resuming.
	/// </summary>
	public static bool pauseGame ()
	{

		if (!isPausedVar) {

			isPausedVar = true;
			GAME_TIMESCALE = 0;
			Time.timeScale = GAME_TIMESCALE;
		}

		return isPausedVar;
	}
	
	public static bool resumeGame ()
	{

		if (isPausedVar) {
			isPausedVar = false;
			GAME_TIMESCALE = 1f;
			Time.timeScale = GAME_TIMESCALE;
		}

		return isPausedVar;
	}

	/// <summary>
	/// Angle in radians from start to dest. For example, start (0,0) and dest (0,1) give π/2.
	/// </summary>
	public static float getAngle (Vector2 destVect, Vector2 startVect)
	{
		float diffInX = (destVect.x - startVect.x);
		float diffInY = (destVect.y - startVect.y);
		return Mathf.Atan2 (diffInY, diffInX);

	}

	/// <summary>
	/// Unlike Mathf.Sign, zero maps to 0.
	/// </summary>
	public static  float Sign (float number)
	{
		if (number < 0)
			return -1;
		if (number > 0)
			return 1;
		return 0;
	}
	
	#region SPRITE_CUSTOMIZATION

	public static void UpdateText (tk2dTextMesh txt, string txtStr)
	{
		txt.text = txtStr;
		txt.Commit ();
	}

	#endregion

	#region SOUND_METHODS

	public static void playSound (AudioSource sound)
	{
		if (sound == null) {
			return;
		}
		if (isSoundEnabled) {
			sound.Play ();
		}

	}

	public static void stopSound (AudioSource sound)
	{
		if (sound == null) {
			return;
		}
		sound.Stop ();
	}

	

	#endregion

}
