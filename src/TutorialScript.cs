/*
 * Runs the first-play gameplay tutorial as a chain of dialogs, arrows and scripted spawns, driven
 * by kill counts from EnemyScript and power presses from HudScript. Each dialog pauses the game
 * through the HUD, each continue resumes it, and power buttons stay locked by their colliders
 * until the step that needs them. Steps append to AdManager.GA_GameplayTutorial_String and log the
 * whole string, so each event carries the path so far. Delayed steps use Invoke with method names,
 * so renaming a target method silently breaks the chain.
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour {


	public PlayerScript player;
	public HudScript hud;

	public GameObject bg;
	
	public GameObject welcomeDialog;
	public GameObject moveDialog;
	public GameObject airstrikeDialog;
	public GameObject refillDialog;
	public GameObject tutorialCompleteDialog;
	public GameObject instructionDialogue;
	


	public GameObject airstrikeArrow;
	public GameObject refillArrow;
	public GameObject instructionArrow;


	public GameObject btnAirstrike;
	public GameObject btnInVul;
	public GameObject btnMines;
	public GameObject btnHealthUp;
	public GameObject btnPowerUp;

	public EnemySpawnManager spawnManager;


	public GameObject moveLeftDialog;
	public GameObject moveArrows ;
	int killCounter;
	void  Start ()
	{
	
	}
	
	void OnEnable ()
	{
		// Runs only until the tutorial is saved as shown. Otherwise the object disables itself,
		// and the unsubscriptions in OnDisable are harmless for handlers that were never added.
		if (!PreferenceManager.getGameTutorialShown ()) {
			AdManager.GA_GameplayTutorial_String += ":IntroDialog1";
			AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);




			welcomeDialog.gameObject.SetActive (true);
			HudScript.OnAirstrikePressed += OnAirStrikePressed;
			HudScript.OnRefillBtnPressed += OnRefillPressed;
			EnemyScript.OnEnemyKilled += OnEnemyKilled;
		}
		else {
			gameObject.SetActive (false);
		}
	}

	void OnDisable ()
	{
		
		     HudScript.OnAirstrikePressed -= OnAirStrikePressed;
		     HudScript.OnRefillBtnPressed -= OnRefillPressed;
		     EnemyScript.OnEnemyKilled -= OnEnemyKilled;
		
	}


	/// <summary>
	/// killCounter picks the next step. Kill 1 spawns another soldier. Kill 2 opens the move-left
	/// dialog after 1 s. Kill 3 spawns three soldiers and schedules the airstrike prompt. Kills 4
	/// and 5 only log. Kill 6 opens the refill dialog after 3 s, and kill 7 opens the completion
	/// dialog after 3 s. Later kills do nothing.
	/// </summary>
	void OnEnemyKilled ()
	{
		killCounter++;
		switch (killCounter) {
		case 1:
			AdManager.GA_GameplayTutorial_String += ":MgSoldierKilled1";
			AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);
			spawnManager.tutorialSpawn (1.0f, LMC.SOLDIER, 2,true,false);
			break;

		case 2:
			AdManager.GA_GameplayTutorial_String += ":MgSoldierKilled2";
			AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);

			Invoke ("showMoveLeftDialog", 1.0f);
			break;

		case 3:
			AdManager.GA_GameplayTutorial_String += ":MgSoldierKilled3";
			AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);

			spawnManager.tutorialSpawn (1.0f, LMC.SOLDIER, 2,false,true);
			spawnManager.tutorialSpawn (1.0f, LMC.SOLDIER, 3,false,true);
			spawnManager.tutorialSpawn (1.0f, LMC.SOLDIER, 4,false,true);
			showAirstrikeDialog ();
			break;
		case 4:
			AdManager.GA_GameplayTutorial_String += ":MgSoldierKilled4";
			AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);

			break;
		case 5:
			AdManager.GA_GameplayTutorial_String += ":MgSoldierKilled5";
			AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);

			break;

		case 6:
			AdManager.GA_GameplayTutorial_String += ":MgSoldierKilled6";
			AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);

			Invoke ("showRefillDialog", 3.0f);
			break;
		case 7:
			AdManager.GA_GameplayTutorial_String += ":MgSoldierKilled7";
			AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);

			Invoke ("showTutorialCompleteDialog", 3.0f);
			break;
			
		}
	}

	public void OnWelcomeContinuePressed ()
	{
		AdManager.GA_GameplayTutorial_String +=":Continue";
		AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);
		welcomeDialog.gameObject.SetActive (false);
		bg.gameObject.SetActive (false);
		hud.onStoreClosed ();

		// The movement prompt appears 3 s after the welcome dialog closes.
		Invoke ("showMovementDialog", 3.0f);

	}


	public void showMovementDialog ()
	{
		AdManager.GA_GameplayTutorial_String +=":TouchMoveDialog";
		AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);
		bg.gameObject.SetActive (true);
		moveDialog.gameObject.SetActive (true);
		     // Pauses the game and locks all power buttons while the prompt is shown.
		     hud.OnPausePressed ();
		     disableAllBtns ();
	}
	public void OnTouchContinuePressed ()
	{
		AdManager.GA_GameplayTutorial_String +=":Continue";
		AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);
		bg.gameObject.SetActive (false);
		moveDialog.gameObject.SetActive (false);
		// Clears the player's movement lock once the touch prompt is dismissed.
		player.controlScript.isMovementDisabled=false;
		hud.OnResumePressed();

		spawnManager.tutorialSpawn (0.75f, LMC.SOLDIER, 2,true,false);



	}

	public void showMoveLeftDialog ()
	{
		AdManager.GA_GameplayTutorial_String +=":MoveLeftAndShootDialog";
		AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);
		moveLeftDialog.gameObject.SetActive (true);
		// setRepeat(-1) loops the arrow slide forever, and estimated time keeps it moving while
		// the game is paused.
		LeanTween.moveX(moveArrows,-220f ,0.25f).setRepeat(-1).setUseEstimatedTime(true);

		bg.gameObject.SetActive (true);
		hud.OnPausePressed ();
		disableAllBtns ();
	}
	void moveLeftShootDialogContinue ()
	{
		AdManager.GA_GameplayTutorial_String +=":Continue";
		AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);


		moveLeftDialog.gameObject.SetActive (false);
		bg.gameObject.SetActive (false);
		hud.OnResumePressed ();
		spawnManager.tutorialSpawn (1.0f, LMC.SOLDIER, 0,true,false);

	}

	public void showAirstrikeDialog ()
	{

		// Only schedules useAirStrike 5 s later; the dialog itself opens there.
		Invoke ("useAirStrike", 5.0f);



	}
	public void useAirStrike ()
	{
		AdManager.GA_GameplayTutorial_String +=":AirstrikeDialog";
		AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);
		bg.gameObject.SetActive (true);
		hud.OnPausePressed ();
		airstrikeDialog.gameObject.SetActive (true);

	}


	public void OnAirstrikeContinuePressed ()
	{
		AdManager.GA_GameplayTutorial_String +=":Continue";
		AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);
		// Unlocks only the airstrike button; the other power buttons stay locked from the earlier
		// prompts.
		enableCollider (btnAirstrike, true);
		bg.gameObject.SetActive (false);
		airstrikeDialog.gameObject.SetActive (false);
		airstrikeArrow.gameObject.SetActive (true);
		LeanTween.moveX (airstrikeArrow, 0.25f, 0.25f).setLoopPingPong ().setUseEstimatedTime(true);
	}


	/// <summary>
	/// Raised by HudScript when the airstrike is used. It resumes play and locks the button again.
	/// </summary>
	public void OnAirStrikePressed ()
	{
		AdManager.GA_GameplayTutorial_String +=":AirstrikePressed";
		AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);
		hud.OnResumePressed ();
		airstrikeArrow.gameObject.SetActive (false);
		enableCollider (btnAirstrike, false);

	}




	public void showRefillDialog ()
	{
		AdManager.GA_GameplayTutorial_String +=":PowerRefillDialog";
		AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);
		bg.gameObject.SetActive (true);
		hud.OnPausePressed ();
		refillDialog.gameObject.SetActive (true);
		// The power-up button is unlocked here and again on continue, so the refill press works
		// once the dialog closes.
		enableCollider (btnPowerUp, true);

	}
	public void OnRefillContinuePressed ()
	{
		AdManager.GA_GameplayTutorial_String +=":Continue";
		AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);
		enableCollider (btnPowerUp, true);
		bg.gameObject.SetActive (false);
		refillDialog.gameObject.SetActive (false);
		refillArrow.gameObject.SetActive (true);
		LeanTween.moveX (refillArrow, 0.25f, 0.25f).setLoopPingPong ().setUseEstimatedTime(true);
	}
	public void OnRefillPressed ()
	{
		AdManager.GA_GameplayTutorial_String +=":RefillPressed";
		AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);
		hud.OnResumePressed ();
		refillArrow.gameObject.SetActive (false);
		// The refill press resumes play and spawns one more soldier.
		spawnManager.tutorialSpawn (1.0f, LMC.SOLDIER, 2,true,false);
	}
	public void showInsctructionDialog ()
	{
	}



	public void OnRojerThat ()
	{
	}

	public void showTutorialCompleteDialog ()
	{
		AdManager.GA_GameplayTutorial_String +=":TutorialCompleteDialog";
		AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);
		bg.gameObject.SetActive (true);
		// Saved as shown when this dialog opens, before continue is pressed, so quitting here does
		// not bring the tutorial back.
		PreferenceManager.setGameTutorialShown ();
		hud.OnPausePressed ();
		tutorialCompleteDialog.gameObject.SetActive (true);
	}

	void levelComplete ()
	{
		spawnManager.callLevelComplete ();
	}

	public void onTutorialContinuePressed ()
	{
		AdManager.GA_GameplayTutorial_String +=":Continue";
		AdManager.LogGAEvent (AdManager.GA_GameplayTutorial_String);
		bg.gameObject.SetActive (false);
		hud.OnResumePressed ();
		tutorialCompleteDialog.gameObject.SetActive (false);

		enableAllBtns ();


		
		// All power buttons are restored first, and the level ends 2 s later through
		// levelComplete.
		Invoke ("levelComplete", 2.0f);
	}

	void disableAllBtns ()
	{
		enableCollider (btnInVul, false);
		enableCollider (btnMines, false);
		enableCollider (btnHealthUp, false);
		enableCollider (btnPowerUp, false);
		enableCollider (btnAirstrike, false);
		
	}

	public void enableAllBtns ()
	{
		enableCollider (btnInVul, true);
		enableCollider (btnMines, true);
		enableCollider (btnHealthUp, true);
		enableCollider (btnPowerUp, true);
		enableCollider (btnAirstrike, true);
		
	}
	/// <summary>
	/// Each button must have a collider; a missing one throws.
	/// </summary>
	void enableCollider (GameObject btn, bool flag)
	{
		btn.collider.enabled = flag;
	}
}
