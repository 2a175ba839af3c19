using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One short test for each job of JOBS.md, through the host's scenes, pressing buttons and stepping
/// frames.</summary>
public class JobTests
{
	[Fact]
	public void StartUp ()
	{
		Game g = new Game ();
		Assert.True (g.Logged ("GA: SplashStart") && g.Logged ("PlayGames: activated") && g.Logged ("Upsight: content game_launch"));
		Assert.True (g.Logged ("AdMob: banner requested") && g.Logged ("AdMob: interstitial requested") && g.Logged ("Tapjoy: connect"));
		Assert.Equal (Constants.SceneName.Menu, Application.loadedLevelName);
	}

	[Fact]
	public void BackKeyInMenuQuits ()
	{
		Game g = new Game ();
		g.Back ();
		Assert.True (EngineHost.QuitRequested);
	}

	[Fact]
	public void ResumeAd ()
	{
		Game g = new Game ();
		g.Wait (26);
		for (int i = 0; i < 3; i++) {
			EngineHost.ApplicationPause (true);
			EngineHost.ApplicationPause (false);
		}
		// Three pause and resume pairs, with no frame stepped between them, must request
		// game_resume exactly twice, not once per resume.
		Assert.Equal (2, g.Count ("Upsight: content game_resume"));
	}

	[Fact]
	public void MainMenu ()
	{
		Game g = new Game ();
		g.Press ("Leaderboard");
		g.Press ("Achievements");
		Assert.True (g.Logged ("Social UI: leaderboards") && g.Logged ("Social UI: achievements"));
		// Opening either social UI leaves the Login object hidden and the login flag saved.
		Assert.False (g.Object ("Login").activeSelf);
		Assert.True (PreferenceManager.HasLogIn);
		g.Press ("Store");
		Assert.True (g.Get<StoreScript> ().gameObject.activeSelf);
		Assert.Equal (Constants.Android_Scene.STORE, Constants.Current_Scene);
		g.Back ();
		g.Play ();
		Assert.True (g.Logged ("Loaded level LoadingScene"));
		Assert.Equal (Constants.SceneName.Gameplay, Application.loadedLevelName);
	}

	[Fact]
	public void StorePages ()
	{
		Game g = new Game ();
		g.Press ("Store");
		StoreScript store = g.Get<StoreScript> ();
		Assert.Equal ("SELECT GUNS", store.Title.text);
		g.Wait (1);
		Assert.Equal (store.transform.position.y, store.GunSection.transform.position.y);
		g.Press ("Next");
		Assert.Equal ("UPGRADE PLAYER", store.Title.text);
		g.Press ("Next");
		Assert.Equal ("UPGRADE SPECIALS", store.Title.text);
		g.Press ("Previous");
		Assert.Equal ("UPGRADE PLAYER", store.Title.text);
		// The store's Back leads into the gameplay scene, where the store is open again without
		// Back or Previous; two Next presses reach the specials page, whose Play1 starts the
		// level.
		g.Press ("Back");
		g.Frames (2);
		Assert.Equal (Constants.SceneName.Gameplay, Application.loadedLevelName);
		Assert.DoesNotContain (Program.Pressable (), b => b.name == "Back" || b.name == "Previous");
		g.Press ("Next");
		g.Press ("Next");
		Assert.True (g.Press ("Play1"));
		Assert.True (g.Get<EnemySpawnManager> ().gameObject.activeSelf);
	}

	[Fact]
	public void GunUpgradeTakesCashAndRaisesRate ()
	{
		Game g = new Game ();
		g.Press ("Store");
		StoreScript store = g.Get<StoreScript> ();
		g.Press ("Gun1");
		// Price and rate are read after selecting Gun1 and before upgrading; the save's 100 cash
		// pays for it.
		int price = store.getGunUpgradePrice (1), rate = PreferenceManager.getAirGunRate1 ();
		g.Press ("Upgrade");
		Assert.Equal (100 - price, PreferenceManager.getPlayerCash ());
		Assert.Equal (rate + 1, PreferenceManager.getAirGunRate1 ());
	}

	[Fact]
	public void BuyingAGunUnlocksSelectsAndTakesCoins ()
	{
		Game g = new Game ();
		// The 10 starting coins plus 100 make 110; Gun2 costs 70, leaving the 40 checked in the
		// save and the label.
		PreferenceManager.incrementPlayerCoins (100);
		g.Press ("Store");
		g.Press ("Gun2");
		StoreScript store = g.Get<StoreScript> ();
		Assert.Equal ("70", store.txtPrice.text);
		g.Press ("Buy");
		Assert.True (PreferenceManager.getIsGunUnLocked (2));
		Assert.Equal (40, PreferenceManager.getPlayerCoins ());
		Assert.Equal ("40", store.txtCoin.text);
		g.Press ("Gun2");
		Assert.Equal (2, PreferenceManager.getSelectedGun ());
		// Locks is indexed from zero, so Locks[1] is gun 2's lock.
		Assert.False (store.Locks [1].activeSelf);
	}

	[Fact]
	public void PlayerUpgrades ()
	{
		Game g = new Game ();
		g.Press ("Store");
		g.Press ("Next");
		g.Press ("Health");
		g.Press ("Upgrade");
		// The health upgrade costs 50 of the 100 cash and the next is priced 100; the power
		// upgrade below is paid in coins and takes all 10.
		Assert.Equal (110, PreferenceManager.getPlayerHealth ());
		Assert.Equal (50, PreferenceManager.getPlayerCash ());
		Assert.Equal ("100", g.Get<StoreScript> ().txtPrice.text);
		g.Press ("Power");
		g.Press ("Upgrade");
		Assert.Equal (120, PreferenceManager.getPlayerPower ());
		Assert.Equal (0, PreferenceManager.getPlayerCoins ());
	}

	[Fact]
	public void SpecialUpgrades ()
	{
		Game g = new Game ();
		g.Press ("Store");
		g.Press ("Next");
		g.Press ("Next");
		g.Press ("Airstrike");
		g.Press ("Upgrade");
		// The first airstrike level costs 7 of the 10 coins; the next is priced 9.
		Assert.Equal (1, PreferenceManager.getAirStrikeLevel ());
		Assert.Equal (3, PreferenceManager.getPlayerCoins ());
		Assert.Equal ("9", g.Get<StoreScript> ().txtPrice.text);
	}

	[Fact]
	public void TopUpOfferAsksBillingForTheSmallestCoveringPack ()
	{
		Game g = new Game ();
		g.Press ("Store");
		g.Press ("Gun2");
		g.Press ("Buy");
		// Gun2's 70 coins exceed the 10 held, so Buy opens the coin panel and at once asks billing
		// for cfs0002.
		Assert.True (g.Get<StoreScript> ().CoinBuyPanel.activeSelf);
		Assert.True (g.Logged ("Billing: purchaseProduct cfs0002"));
		Assert.True (g.Object ("CoinsPanel").activeSelf);
	}

	[Fact]
	public void StoreTutorial ()
	{
		Game g = new Game (false);
		g.Press ("Store");
		string[] steps = { "Continue", "Continue", "Gun1", "Upgrade", "Continue", "Next", "Next", "Airstrike", "Upgrade" };
		foreach (string step in steps) {
			// Menu buttons stay pressable under the store and are filtered out; of the rest at
			// most two may be pressable and the expected step must be one of them.
			string[] pressable = Program.Pressable ().Select (b => b.name).Where (n => n != "Play" && n != "Store" && n != "Leaderboard" && n != "Achievements").ToArray ();
			Assert.True (pressable.Length <= 2 && pressable.Contains (step), step + ": " + string.Join (",", pressable));
			g.Press (step);
		}
		Assert.True (PreferenceManager.getStoreTutorialShown ());
		g.Press ("Continue");
		Assert.True (g.Press ("Back"));
	}

	[Fact]
	public void UnpaidBillingCreditsNothing ()
	{
		Game g = new Game ();
		g.Press ("Store");
		g.Press ("Gun2");
		g.Press ("Buy");
		// Billing answers unpaid because Game resets AnswerPaid, so coins stay at 10 and ads stay
		// on.
		g.Press ("Coins1300");
		g.Press ("RemoveAds");
		g.Wait (1);
		Assert.Equal (10, PreferenceManager.getPlayerCoins ());
		Assert.False (PreferenceManager.AdsRemoved);
		Assert.True (g.Logged ("purchaseFailedEvent"));
	}

	[Fact]
	public void AdsShowUntilRemoved ()
	{
		Game g = new Game ();
		Assert.True (g.Logged ("AdMob: banner shown") && g.Logged ("Upsight: content main_menu"));
		PreferenceManager.AdsRemoved = true;
		// Clearing drops the boot's ad lines, so only calls made with ads removed are checked.
		g.Log.Clear ();
		g.Press ("Store");
		AdManager.ShowAdmobInterstitial ();
		AdManager.initTapJoy ();
		Assert.DoesNotContain (g.Log, l => l.StartsWith ("AdMob") || l.StartsWith ("Upsight") || l.StartsWith ("Tapjoy"));
	}

	[Fact]
	public void LevelSpawnsItsEnemiesAndCompletes ()
	{
		Game g = new Game ();
		g.StartLevel ();
		EnemySpawnManager manager = g.Get<EnemySpawnManager> ();
		int total = manager.getLevelManager ().getCurrentLevelTotalEnemies ();
		bool completed = false;
		EnemySpawnManager.OnLevelCompleted += () => completed = true;
		g.Fight ();
		Assert.True (completed);
		// The four kill counters must add up to the total read before fighting, and the saved
		// level moves from 1 to 2.
		Assert.Equal (total, Constants.kill_count_soldier + Constants.kill_count_rocket + Constants.kill_count_tank + Constants.kill_count_copter);
		Assert.Equal (2, PreferenceManager.getLevelNumber ());
	}

	[Fact]
	public void EnemyFireHurtsTheShakesCameraAndFailsTheLevel ()
	{
		Game g = new Game ();
		// Twenty seconds without fighting let enemies hit the player; two more minutes kill the
		// player and fail the level.
		g.StartLevel (20);
		PlayerScript player = g.Get<PlayerScript> ();
		Assert.True (player.getHealth () < 100);
		Assert.True (Constants.isGotHit);
		g.Wait (120);
		Assert.True (player.isPlayerDead ());
		Assert.Equal ("LEVEL FAILED", g.Get<LevelCompleteFailScript> ().Title.text);
	}

	[Fact]
	public void SpecialsInPlay ()
	{
		Game g = new Game ();
		// The 10 added coins make 20; using the five specials leaves 18.
		PreferenceManager.incrementPlayerCoins (10);
		g.StartLevel (8);
		int before = g.Enemies ().Count;
		g.Press ("HudMines");
		g.Frames (2);
		Assert.True (g.Enemies ().Count < before);
		// Six seconds let more enemies spawn, so the airstrike has some to clear, and it must
		// clear all of them.
		g.Wait (6);
		before = g.Enemies ().Count;
		g.Press ("HudAirstrike");
		g.Frames (2);
		Assert.True (before > 0 && g.Enemies ().Count == 0);
		g.Press ("HudInvulnerability");
		Assert.True (g.Get<PlayerScript> ().isInvulnerable);
		g.Press ("HudHealth");
		g.Press ("HudPower");
		Assert.Equal (18, PreferenceManager.getPlayerCoins ());
		Assert.Equal ("POWER 100", g.Get<HudScript> ().txtPower.text);
	}

	[Fact]
	public void PauseAndResume ()
	{
		Game g = new Game ();
		g.StartLevel ();
		g.Press ("Pause");
		Assert.Equal (0, Time.timeScale);
		Assert.True (g.Object ("PauseMenu").activeSelf);
		int spawned = Constants.totalSpawn;
		g.Wait (20);
		// No enemy spawns during 20 seconds at timeScale 0, and some do within 10 seconds of
		// resuming.
		Assert.Equal (spawned, Constants.totalSpawn);
		g.Press ("Resume");
		Assert.Equal (1, Time.timeScale);
		g.Wait (10);
		Assert.True (Constants.totalSpawn > spawned);
	}

	[Fact]
	public void ResultsPayAndNextMovesOn ()
	{
		Game g = new Game ();
		g.StartLevel ();
		g.Fight ();
		LevelCompleteFailScript results = g.Get<LevelCompleteFailScript> ();
		Assert.Equal ("LEVEL COMPLETE", results.Title.text);
		// Cash is the save's 100 plus the amount shown; the enemy score shows the soldier kill
		// count.
		Assert.Equal (100 + int.Parse (results.CashText.text), PreferenceManager.getPlayerCash ());
		Assert.Equal (results.EnemyScoreText.text, Constants.kill_count_soldier.ToString ());
		g.Press ("Next");
		Assert.False (results.gameObject.activeSelf);
		Assert.Equal (new Vector3 (300, 0, 0), g.Get<PlayerScript> ().transform.position);
	}

	[Fact]
	public void OneTimeOfferBuysGun2AtHalfPrice ()
	{
		Game g = new Game ();
		PreferenceManager.setLevelNumber (2);
		// From level 2 with 40 coins, finishing leads to the one-time offer, where gun 2 costs 35,
		// half its store price of 70.
		PreferenceManager.incrementPlayerCoins (30);
		g.StartLevel ();
		g.Fight ();
		Assert.Equal (Constants.Android_Scene.ONETIMEOFFER, Constants.Current_Scene);
		int coins = PreferenceManager.getPlayerCoins ();
		g.Press ("Buy");
		Assert.True (PreferenceManager.getIsGunUnLocked (2));
		Assert.Equal (coins - 35, PreferenceManager.getPlayerCoins ());
		g.Press ("Continue");
		Assert.False (g.Object ("OneTimeOffer").activeSelf);
	}

	[Fact]
	public void GameplayTutorial ()
	{
		Game g = new Game (false);
		PreferenceManager.setStoreTutorialShown ();
		g.Play ();
		g.Press ("Continue");
		g.Wait (4);
		g.Press ("Continue");
		// Up to 60 rounds: press Continue if offered, else the special its arrow points at, else
		// fight two seconds, until the tutorial is saved as shown.
		for (int i = 0; i < 60 && !PreferenceManager.getGameTutorialShown (); i++) {
			if (!g.Press ("Continue") && !(g.Object ("airstrikeArrow").activeSelf && g.Press ("HudAirstrike"))
			    && !(g.Object ("refillArrow").activeSelf && g.Press ("HudPower"))) {
				g.Fight (2);
			}
		}
		Assert.True (g.Object ("tutorialCompleteDialog").activeSelf);
		// The tutorial completes with exactly seven soldiers killed.
		Assert.Equal (7, Constants.kill_count_soldier);
		g.Press ("Continue");
		g.Wait (3);
		Assert.True (g.Object ("Results").activeSelf);
	}

	[Fact]
	public void PlayerCanonFiresOneBulletWithTheGunsDamage ()
	{
		Game g = new Game ();
		// Starting after 0.1 seconds with the turret off leaves the tapped cannon as the only
		// shooter, hence a single bullet.
		g.StartLevel (0.1f);
		g.Get<Turret> ().enabled = false;
		EnemyScript soldier = g.SpawnAtTutorialPoint (false);
		g.Tap (soldier.transform.position);
		Assert.Single (g.Bullets ());
		g.Wait (1);
		// The health bar's x scale is the health fraction left: 1 minus the first gun's attack
		// over LMC.BASE_HEALTH_ENEMY_T1, to three decimals.
		Assert.Equal (1 - STATCONSTANTS.gunAttack [0] / LMC.BASE_HEALTH_ENEMY_T1, soldier.healthBar.transform.localScale.x, 3);
	}

	[Fact]
	public void TurretTurnsTowardTheTapAndFires ()
	{
		Game g = new Game ();
		g.StartLevel (0.5f);
		// With the player's control off, only the turret answers the tap; its bullet must start
		// within 3 units of the gun.
		g.Get<PlayerScript> ().controlScript.enabled = false;
		Turret turret = g.Get<Turret> ();
		g.Tap (new Vector3 (20, 0, 0));
		Assert.Contains (g.Bullets (), b => Vector3.Distance (b.transform.position, turret.gun.position) < 3);
		g.Wait (1);
		// A dot product above 0.9 means the turret faces within about 26 degrees of +x, toward the
		// tap at x = 20.
		Assert.True (Vector3.Dot (turret.transform.forward, Vector3.right) > 0.9f);
	}

	[Fact]
	public void CameraShakesThenReturns ()
	{
		Game g = new Game ();
		g.StartLevel (0.5f);
		CameraShake shake = g.Get<CameraShake> ();
		Vector3 rest = shake.transform.localPosition;
		// One point of damage shakes the camera on the next frame; within a second it is back
		// exactly at rest.
		g.Get<PlayerScript> ().setDamage (1);
		g.Frames (1);
		Assert.NotEqual (rest, shake.transform.localPosition);
		g.Wait (1);
		Assert.Equal (rest, shake.transform.localPosition);
	}

	[Fact]
	public void DistanceShot ()
	{
		Game g = new Game ();
		g.StartLevel (3.2f);
		EnemyScript far = g.Enemies ().First ();
		// Killing the first enemy in scene order with 1000 damage must make the DistanceShot
		// object active.
		far.setDamage (1000);
		Assert.True (g.Object ("DistanceShot").activeSelf);
	}
}
