/*
 * Boots the game from the first scene: Awake logs launch analytics, activates Google Play Games,
 * requests ads and TapJoy, keeps this object alive across scene loads and then hands off to the
 * menu. Because the object survives every load, its OnApplicationPause and Update keep running in
 * later scenes, and Update maps the Android back key onto whatever screen Constants.Current_Scene
 * records.
 */
using UnityEngine;


using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GameState : MonoBehaviour
{
	/// <summary>
	/// Seconds of real time since startup during which pause and resume events are ignored.
	/// </summary>
	const float INIT_TIME = 25.0f;
	bool doneInit;
	bool shownOnce;
	
	
	void Awake ()
	{


		GA.API.Design.NewEvent ("SplashStart");
		GA.API.Design.NewEvent ("SplashStart:LoadingStart");
		PlayGamesPlatform.DebugLogEnabled = false;
		PlayGamesPlatform.Activate ();
		AdManager.ShowPHContent (AdManager.PH_GAMELAUNCH);
		AdManager.RequestAdmobBanner ();
		AdManager.RequestAdMobInterstitial ();

		DontDestroyOnLoad (gameObject);
		// Invoke finds loadMenuScene by its name string, so renaming that method breaks the
		// hand-off.
		Invoke ("loadMenuScene", 0.1f);



		AdManager.initTapJoy ();

	}

	void loadMenuScene ()
	{
		Application.LoadLevel (Constants.SceneName.Menu);
	}

	void OnApplicationPause (bool pauseStatus)
	{

		// Before 25 s nothing happens. The first event after that only sets doneInit. After that,
		// resumes alternate: the first shows the resume placement, the second resets shownOnce,
		// and the third shows it again.
		if (Time.realtimeSinceStartup < INIT_TIME) {
			return;
		}
		if (!doneInit) {
		
			doneInit = true;
		} else {
			if (pauseStatus == false) {

				if (shownOnce == false) {
					shownOnce = true;
					AdManager.ShowPHContent (AdManager.PH_GAMERESUME);
					
				} else {
					shownOnce = false;
				}
				

			}
		}
	}

	// Update is called once per frame
	void Update ()
	{

		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKeyUp (KeyCode.Escape)) {
				if (Constants.Current_Scene == Constants.Android_Scene.LOADING) {
					
				} else if (Constants.Current_Scene == Constants.Android_Scene.SPLASH) {
					
				} else if (Constants.Current_Scene == Constants.Android_Scene.MENU) {
					
					Application.Quit ();
					
				} else if (Constants.Current_Scene == Constants.Android_Scene.STORE) {
					
					// Back does nothing in the store until the store tutorial is saved as shown,
					// which StoreTutorial does on its last step.
					if (PreferenceManager.getStoreTutorialShown ()) {
						if (Constants.StoreFromMenu == true) {
							Constants.Current_Scene = Constants.Android_Scene.MENU;
							
							Constants.getStore ().gameObject.SetActive (false);
						} else {
							Constants.getHud ().onStoreClosed ();
							
							Constants.getStore ().gameObject.SetActive (false);
						}
					}
	
					
				} else if (Constants.Current_Scene == Constants.Android_Scene.LOADING) {
					
				} else if (Constants.Current_Scene == Constants.Android_Scene.GAMEPLAY) {
					
					if (!Methods.isPaused ()) {
						Methods.pauseGame ();
						Constants.getHud ().onBackPause ();
					}
					
				} else if (Constants.Current_Scene == Constants.Android_Scene.LEVELFAILCOMPLETE) {
					
				} else {
					// Any scene not matched above, such as ONETIMEOFFER set by OneTimeScript,
					// returns to the menu scene.
					Application.LoadLevel (Constants.SceneName.Menu);
				}
			}
		}
	}
   
}
