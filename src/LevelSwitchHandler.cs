/*
 * Moves the player through stages by walking one index, moveCounter, over the parallel arrays
 * levelStartingPositions and levelSpawnManagers, wrapping back to 0. Completing a level raises the
 * stored level number, hides guns and locks controls. Pressing continue deactivates the current
 * stage, moves the player to the next one and restores control.
 */
using UnityEngine;
using System;

public class LevelSwitchHandler : MonoBehaviour {


	public PlayerScript player;
	public HudScript hud;
	public Transform[] levelStartingPositions;
	public EnemySpawnManager[] levelSpawnManagers;

	private Transform currentStartPos;
	private EnemySpawnManager currentSpawnManager;
	private int moveCounter = 1;

	// Use this for initialization
	void OnEnable () {
		EnemySpawnManager.OnLevelCompleted += OnLevelComplete;
		LevelCompleteFailScript.OnContinuePressed += onContinuePressed;
	}
	
	void OnDisable() {
		EnemySpawnManager.OnLevelCompleted -= OnLevelComplete;
		LevelCompleteFailScript.OnContinuePressed -= onContinuePressed;
	}
	void Start () {
	
	}

	/// <summary>
	/// Must run before onContinuePressed, which deactivates currentSpawnManager and
	/// currentStartPos. This starts at stage 0 and leaves moveCounter pointing at stage 1.
	/// </summary>
	public void startMovement()
	{
		moveCounter = 0;


        currentStartPos = levelStartingPositions[moveCounter];
		currentSpawnManager = levelSpawnManagers[moveCounter];
		player.moveplayer(currentStartPos,currentSpawnManager);
		incrementCounter();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnLevelComplete()
	{
		player.hideGuns();
		hud.resetPowers();
		PreferenceManager.setLevelNumber(PreferenceManager.getLevelNumber()+1);
        player.controlScript.enabled = false;
		hud.lvlComplete();
	}



	private void incrementCounter(){
		moveCounter++;
		// Wraps the index using only levelSpawnManagers.Length, so levelStartingPositions needs at
		// least as many entries; with 3 stages the index goes 0, 1, 2, 0.
		moveCounter = moveCounter >= levelSpawnManagers.Length ? 0 : moveCounter;
	}

	private int getRandomStartingPosition(){
		return UnityEngine.Random.Range(0,levelSpawnManagers.Length);
	}
	
	private void onContinuePressed(){
		hud.disableLvlComplete();
		Constants.reset();
        
		currentSpawnManager.gameObject.SetActive(false);
		currentStartPos.gameObject.SetActive(false);
		var tempTransform = levelStartingPositions[moveCounter];
		var tempSpawnManager = levelSpawnManagers[moveCounter];

		player.moveplayer(tempTransform,tempSpawnManager);
		incrementCounter();
		currentSpawnManager = tempSpawnManager;
		currentStartPos = tempTransform;
        player.controlScript.enabled = true;
    }
}
