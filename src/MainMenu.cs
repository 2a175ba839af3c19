/*
 * Runs the main menu. On start it pulses the play button, logs analytics funnel events, marks the
 * current scene, shows ad content and tries to sign the player in to the social platform. Each
 * button logs its own funnel step, then opens the loading scene, the store overlay, sign-in, the
 * leaderboard or achievements.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class MainMenu : MonoBehaviour
{
	
	public GameObject StorePrefab;
	
	public GameObject SigIn_Btn;
	public GameObject btnPlay;
	
	float playbtnScale = 1.25f;
	float playbtnAnimTime = 0.7f;
    // Use this for initialization
    void Start()
    {
		// Scales the button between normal size and 1.25 times over 0.7 seconds, back and forth
		// without end.
		LeanTween.scale(btnPlay,new Vector3(playbtnScale,playbtnScale,playbtnScale),playbtnAnimTime).setLoopPingPong();
		// Event names are colon-separated paths, and each screen or button adds one step to the
		// previous path.
		GA.API.Design.NewEvent( "SplashStart:LoadingStart:LoadingEnd");
		
        Constants.Current_Scene = Constants.Android_Scene.MENU;
        // Only shows a banner AdManager has already requested; no request is made here.
        AdManager.ShowAdmobBanner();
        AdManager.ShowPHContent(AdManager.PH_MAINMENU);
		// Signing in at start lets a returning player in without pressing the login button;
		// OnAuthCB handles the result.
		Social.localUser.Authenticate((bool result) => {
		OnAuthCB(result);	
		});
		GA.API.Design.NewEvent( "SplashStart:LoadingStart:LoadingEnd:MainMenuScreen");
		
    }


    // Update is called once per frame
    void Update()
    {
		
    }
    public void OnPlayButtonPressed()
    {
		GA.API.Design.NewEvent( "SplashStart:LoadingStart:LoadingEnd:MainMenuScreen:PlayButtonMainMenu");
        Constants.Current_Scene = Constants.Android_Scene.LOADING;
        Application.LoadLevel(Constants.SceneName.Loading);
    }
    public void OnStoreButtonPressed()
    {
		GA.API.Design.NewEvent( "SplashStart:LoadingStart:LoadingEnd:MainMenuScreen:StoreButtonMainMenu");
        Constants.StoreFromMenu = true;
        Constants.Current_Scene = Constants.Android_Scene.STORE;
		// The store opens as an object in this scene rather than through a scene load, and
		// StoreFromMenu is set before it appears.
		StorePrefab.SetActive(true);
    }

    public void OnLoginPressed()
    {
		GA.API.Design.NewEvent( "SplashStart:LoadingStart:LoadingEnd:MainMenuScreen:LoginButtonMainMenu");
		Social.localUser.Authenticate((bool result) => {
		OnAuthCB(result);	
		});
    }

    public void OnLeaderBoardPressed()
    {
		GA.API.Design.NewEvent( "SplashStart:LoadingStart:LoadingEnd:MainMenuScreen:LeaderboardButtonMainMenu");
		PlayServicesManager.ShowLeaderboard();
    }
    public void OnAchievementsPressed()
    {
		GA.API.Design.NewEvent("SplashStart:LoadingStart:LoadingEnd:MainMenuScreen:AchievementButtonMainMenu");
		PlayServicesManager.ShowAchievement();
    }
	
	
	
 void OnAuthCB(bool result)
 {
     Debug.Log("GPGUI: Got Login Response: " + result);
     // A failed sign-in changes nothing, so the sign-in button stays visible for a retry through
     // OnLoginPressed.
     if (result == true )
     {
         //load achievements for already logged users
		 
		 PreferenceManager.HasLogIn = true;
		 
         Social.LoadAchievements(OnLoadAC);

         SigIn_Btn.SetActive(false);
     }
 }

 public void OnLoadAC(IAchievement[] achievements)
 {
     Debug.Log("GPGUI: Loaded Achievements: " + achievements.Length);
 }


}
