/*
 * Shows the end-of-level panel, which serves as both the failure and the completion result, chosen
 * by Constants.isGameOver. On enable it pops in, counts levels finished without a hit toward
 * achievements, computes and credits the cash and coin rewards, and shows ads. At level 3 it may
 * show a one-time offer dialog once; otherwise it shows the rate-us dialog on every few results.
 * Retry reloads the loading scene, while Next raises OnContinuePressed for LevelSwitchHandler to
 * move the player on.
 */
using UnityEngine;
using System;
using Prime31;

public class LevelCompleteFailScript : MonoBehaviour
{
    public RateUsScript rateUs;
    public HudScript hud;
    public PlayerScript player;
    public AudioSource failSound;
    public AudioSource completeSound;
    private EnemySpawnManager spawnManager;

    public TextMesh Title;
    public TextMesh CashText;
    public TextMesh CoinsText;
    public TextMesh PlayerHealthText;
    public TextMesh EnemyScoreText;
    public TextMesh TankScoreText;
    public TextMesh HelicopterScoreText;
    public TextMesh rocketText;

    public tk2dTextMesh WinText;
    public tk2dTextMesh FailText;
    public GameObject btnRetry;
    public GameObject btnContinue;
    public GameObject oneTimeDialog;

    private bool IslevelFail = true;
    private int Cash = 200;
    private int Coins = 3;
    private int PlayerHealth = 100;
    private int EnemyScore = 20;
    private int TankScore = 3;
    private int HelicopterScore = 2;

    public static event Action OnContinuePressed;

    void Start()
    {

    }

    void OnEnable()
    {
        transform.localScale = Vector3.zero;
        // Estimated time makes the pop-in run on real time instead of scaled game time.
        LeanTween.scale(gameObject, Vector3.one, 0.25f).setEase(LeanTweenType.easeOutBack).setUseEstimatedTime(true);
        Constants.totalEnemies = 0; Constants.totalSpawn = 0;
        
        // A level ended without a hit adds to a stored count, and achievements unlock only when
        // that count equals exactly 1, 5, 10 or 50.
        if (!Constants.isGotHit){
        	PreferenceManager.upgradeUntouchable(1);
        	int untouchCount = PreferenceManager.getUntouchable ();
        
			switch (untouchCount){
				case 1:
					PlayServicesManager.UnlockAchievement ("ACHIEVEMENT_UNTOUCHABLE_1");
					break;
				case 5:
					PlayServicesManager.UnlockAchievement ("ACHIEVEMENT_UNTOUCHABLE_5");
					break;
				case 10:
					PlayServicesManager.UnlockAchievement ("ACHIEVEMENT_UNTOUCHABLE_10");
					break;
				case 50:
					 PlayServicesManager.UnlockAchievement ("ACHIEVEMENT_UNTOUCHABLE_50");
	     			break;			
			}
		}
        // Must run before the counters below are reset elsewhere, since it reads the kill counts
        // and bonuses from Constants.
        setValues();
        AdManager.ShowPHContent(AdManager.PH_LEVELCOMPLETE);
        AdManager.ShowAdmobInterstitial();
        Constants.Current_Scene = Constants.Android_Scene.LEVELFAILCOMPLETE;
		int newlevel = PreferenceManager.getLevelNumber();
		// The offer is marked as availed at level 3 even when gun 2 is already unlocked, so it is
		// considered only once. The rate-us check in the else branch is skipped on that visit.
		if (!PreferenceManager.getOTOAvailed() && newlevel == 3){
			PreferenceManager.setOTOAvailed();
			if (!PreferenceManager.getIsGunUnLocked(2)){
				oneTimeDialog.SetActive(true);
			}
		}else{
			if (!PreferenceManager.HasRatedUs)
	        {
	            Constants.RATEUS_COUNTER++;
	            // Rate-us appears on every SHOW_RATEUS_VALUE-th result; with a value of 3 it shows
	            // at counts 3, 6 and 9.
	            if (Constants.RATEUS_COUNTER % Constants.SHOW_RATEUS_VALUE == 0)
	            {
	                rateUs.gameObject.SetActive(true);
	            }
	        }		
		}
		PreferenceManager.OTOCounter ++;
    }

    private void ShowMopub()
    {
        Debug.Log("****************Mopub");
        Debug.Break();
        AdManager.ShowAdmobInterstitial();
    }

    /// <summary>
    /// Cash is killBonus plus the stage completion cash, which is added only when the level was not
    /// failed. The coin bonus is computed from the unclamped health. Health is clamped to 0 only
    /// for display. On failure, coins are shown and then overwritten with 0, so a failed level
    /// credits cash but no coins. Both rewards are credited once per enable.
    /// </summary>
    private void setValues()
    {
        float pHealth = player.getHealth();

        spawnManager = GameObject.FindGameObjectWithTag(Constants.T_SPAWNMANAGER).GetComponent<EnemySpawnManager>();
        var tempCashValue = Constants.killBonus + (Constants.isGameOver ? 0 : spawnManager.getLevelManager().calculateStageCompletionCash());
        var tempCoinValue = spawnManager.getLevelManager().calculateStagebonus(pHealth);
		
		CashText.text = tempCashValue.ToString();
        CoinsText.text = tempCoinValue.ToString();
		
        if (pHealth < 0) pHealth = 0;
        PlayerHealthText.text = pHealth.ToString();

		
		
        if (Constants.isGameOver)
        {
            // Analytics uses the stored level number minus one.
            GA.API.Design.NewEvent("Level" + (PreferenceManager.getLevelNumber()-1).ToString() + ":Fail");
            Methods.playSound(failSound);
            tempCoinValue = 0;
            Title.text = "LEVEL FAILED";

            WinText.gameObject.SetActive(false);
            btnRetry.SetActive(true);
            btnContinue.SetActive(false);
            FailText.gameObject.SetActive(true);

            CoinsText.text = tempCoinValue.ToString();
        }
        else
        {
            GA.API.Design.NewEvent("Level" + (PreferenceManager.getLevelNumber()-1).ToString() + ":Success");
            Methods.playSound(completeSound);
            PlayServicesManager.SubmitScore(PreferenceManager.getLevelNumber());
        }

        PreferenceManager.incrementPlayerCoins(tempCoinValue);
        PreferenceManager.incrementPlayerCash(tempCashValue);




        EnemyScoreText.text = Constants.kill_count_soldier.ToString();
        TankScoreText.text = Constants.kill_count_tank.ToString();
        HelicopterScoreText.text = Constants.kill_count_copter.ToString();
        rocketText.text = Constants.kill_count_rocket.ToString();
    }

    /// <summary>
    /// Clears the hit flag and shared Constants, resumes the game and preloads an interstitial
    /// before reloading the loading scene.
    /// </summary>
    public void OnRetry()
    {
        Constants.isGotHit = false;
        Constants.reset();
        Methods.resumeGame();
        Constants.Current_Scene = Constants.Android_Scene.LOADING;
        AdManager.RequestAdMobInterstitial();
        Application.LoadLevel(Constants.SceneName.Loading);
    }

    public void OnNext()
    {
        Constants.isGotHit = false;
        // Nothing happens, and the hit flag is only cleared, when no listener such as
        // LevelSwitchHandler is subscribed.
        if (OnContinuePressed != null){
            AdManager.RequestAdMobInterstitial();
            Constants.Current_Scene = Constants.Android_Scene.GAMEPLAY;
            OnContinuePressed();
        }
    }
}
