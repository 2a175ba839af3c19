/*
 * Loading step on the way to gameplay. Start logs the level being entered, marks the LOADING
 * screen so GameState ignores the back key, and loads the gameplay scene.
 */
using UnityEngine;

public class SwitchScreenScript : MonoBehaviour
{
	//->Awake, Start etc

	void Start ()
	{
		GA.API.Design.NewEvent ("SplashStart:LoadingStart:LoadingEnd:MainMenuScreen:PlayButtonMainMenu:Level" + PreferenceManager.getLevelNumber ().ToString () + ":LoadingStart");
		Constants.Current_Scene = Constants.Android_Scene.LOADING;
		Application.LoadLevel (Constants.SceneName.Gameplay);
	}

	//->Update
	void Update ()
	{
	}

}
