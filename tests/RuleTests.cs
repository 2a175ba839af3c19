/*
 * Checks the game's rules through a scripted harness. Each test builds a new Game, drives it with
 * button presses, frame steps and waits, then asserts on PreferenceManager, the static Constants
 * fields and the harness log. The tests cover store prices, spawning, kill counting, damage,
 * results payouts, Back handling and offers. Purchase tests chain OpenCoinPanel or OpenStore with
 * Buy inside a VerifyServer block, so receipt checks go to a local HTTP listener. Much of the
 * asserted state is static, so the order of setup calls inside a test decides what a later call
 * sees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests
{
	/// <summary>
	/// Presses the Store button, then fetches the StoreScript, so callers get the store component
	/// only after it has been opened.
	/// </summary>
	static StoreScript OpenStore (Game g)
	{
		g.Press ("Store");
		return g.Get<StoreScript> ();
	}

	[Fact]
	public void StorePricesStepWithTheLevel ()
	{
		StoreScript store = OpenStore (new Game ());
		Assert.Equal (50, store.getHealthCost ());
		Assert.Equal (10, store.getPowerCost ());
		Assert.Equal (100, store.getGunUpgradePrice (1));
		// The values 20, 40 and 3 raise the asserted prices from 50, 10 and 100 to 150, 30 and
		// 800. The 800 is written as a 200 base plus 200 for each of the 3 air-gun rate upgrades.
		PreferenceManager.UpdatePlayerHealth (20);
		PreferenceManager.UpdatePlayerPower (40);
		PreferenceManager.upgradeAirGunRate2 (3);
		Assert.Equal (150, store.getHealthCost ());
		Assert.Equal (30, store.getPowerCost ());
		Assert.Equal (200 + 3 * 200, store.getGunUpgradePrice (2));
		// The expected costs at upgrade levels 5, 6 and 12 keep mines 2 above airstrike and
		// invulnerability 4 above it, for example 17, 19 and 21 at level 5.
		int[] levels = { 5, 6, 12 };
		int[] airstrike = { 17, 25, 55 }, mines = { 19, 27, 57 }, invul = { 21, 29, 59 };
		for (int i = 0; i < 3; i++) {
			// Upgrades are applied as steps from the previous level, so the calls reach levels 5,
			// 6 and 12. For i=1 the step is 6-5=1, and for i=2 it is 12-6=6.
			int step = levels [i] - (i == 0 ? 0 : levels [i - 1]);
			PreferenceManager.upgradeAirStrikeLevel (step);
			PreferenceManager.upgradeMinesLevel (step);
			PreferenceManager.upgradeInvulnerabilityLevel (step);
			// Comparing all three costs as one array makes a failure report every cost for that
			// level together.
			Assert.Equal (new[] { airstrike [i], mines [i], invul [i] }, new[] { store.getAirstrikeCost (), store.getMineCost (), store.getInvulCost () });
		}
	}

	/// <summary>
	/// The coin cases and the cash cases each cover a need that some pack meets and a need too
	/// large for any pack. The 900000 cash case expects the largest pack.
	/// </summary>
	[Theory]
	[InlineData (true, 12, "cfs0000")]
	[InlineData (true, 5000, "cfs00006")]
	[InlineData (false, 60000, "cfs0006")]
	[InlineData (false, 900000, "cfs0008")]
	public void ClosestOfferIsTheSmallestCoveringPackElseTheLargest (bool coins, int needed, string sku)
	{
		Game g = new Game ();
		AdManager.showClosestOffer (coins, needed);
		// Both the billing log line and InAppHandler.packageId must name the chosen SKU.
		Assert.True (g.Logged ("Billing: purchaseProduct " + sku + " "));
		Assert.Equal (sku, InAppHandler.packageId);
	}

	[Fact]
	public void LevelManagerCountsTypesByLevelAndGrowsHealth ()
	{
		new Game ();
		// Sets the stored level before constructing, because each LevelManager is asserted against
		// the level it was built at.
		Func<int, LevelManager> at = level => {
			PreferenceManager.setLevelNumber (level);
			return new LevelManager ();
		};
		LevelManager l1 = at (1), l2 = at (2), l4 = at (4), l6 = at (6), l7 = at (7);
		// The commando count is expected by level 2 and copters by level 4. Tanks are expected to
		// be absent at level 6 and present at level 7.
		Assert.Equal (LMC.BASE_ENEMY_UNITS_T4, l2.getEnemyCommandoCount ());
		Assert.Equal (LMC.BASE_ENEMY_UNITS_T3, l4.getEnemyCopterCount ());
		Assert.Equal (0, l6.getEnemyTankCount ());
		Assert.Equal (LMC.BASE_ENEMY_UNITS_T2, l7.getEnemyTankCount ());
		Assert.True (l7.getEnemySoldierCount () > l1.getEnemySoldierCount ());
		Assert.Equal (LMC.BASE_HEALTH_ENEMY_T1, l1.getEnemyHealth (LMC.SOLDIER));
		Assert.True (l7.getEnemyHealth (LMC.TANK) > LMC.BASE_HEALTH_ENEMY_T2);
	}

	[Fact]
	public void SpawnIdsDrawEachTypesCountThenSoldiers ()
	{
		new Game ();
		PreferenceManager.setLevelNumber (8);
		LevelManager level = new LevelManager ();
		// Keyed by the four unit types. A SQUAD id is expanded into its members, so each drawn
		// unit is counted under its own type.
		Dictionary<int, int> drawn = new Dictionary<int, int> { { LMC.SOLDIER, 0 }, { LMC.ROCKET, 0 }, { LMC.TANK, 0 }, { LMC.COPTER, 0 } };
		// Draws until the tallies reach the level total. Each type's tally must then equal its
		// configured count.
		while (drawn.Values.Sum () < level.getCurrentLevelTotalEnemies ()) {
			int id = level.generateEnemySpawnId ();
			if (id == LMC.SQUAD) {
				foreach (int s in level.getEnemySquad ()) {
					drawn [s]++;
				}
			} else {
				drawn [id]++;
			}
		}
		Assert.Equal (level.getEnemySoldierCount (), drawn [LMC.SOLDIER]);
		Assert.Equal (level.getEnemyCommandoCount (), drawn [LMC.ROCKET]);
		Assert.Equal (level.getEnemyTankCount (), drawn [LMC.TANK]);
		Assert.Equal (level.getEnemyCopterCount (), drawn [LMC.COPTER]);
		// Once every count is used up, the generator is expected to return SOLDIER.
		Assert.Equal (LMC.SOLDIER, level.generateEnemySpawnId ());
	}

	[Fact]
	public void SpawningStopsPastTheLevelTotal ()
	{
		Game g = new Game ();
		g.StartLevel (0.1f);
		// Puts totalSpawn one past the level total, so 15 seconds later no enemy may exist.
		Constants.totalSpawn = g.Get<EnemySpawnManager> ().getLevelManager ().getCurrentLevelTotalEnemies () + 1;
		g.Wait (15);
		Assert.Empty (g.Enemies ());
	}

	[Fact]
	public void CopterAndTankDeathsCountAndPay ()
	{
		Game g = new Game ();
		PreferenceManager.setLevelNumber (7);
		g.StartLevel (0.1f);
		EnemySpawnManager manager = g.Get<EnemySpawnManager> ();
		manager.tutorialSpawn (0, LMC.COPTER, 0, false, false);
		manager.tutorialSpawn (0, LMC.TANK, 0, false, false);
		g.Frames (2);
		EnemyCopterScript copter = g.Get<EnemyCopterScript> ();
		EnemyTankScript tank = g.Get<EnemyTankScript> ();
		// Both units get 12 seconds after spawning before they take lethal damage.
		g.Wait (12);
		copter.setDamage (1000);
		tank.setDamage (1000);
		g.Wait (3);
		Assert.Equal (1, Constants.kill_count_copter);
		Assert.Equal (1, Constants.kill_count_tank);
		// The kill bonus must lie between the summed minimums and the summed maximums for one
		// copter plus one tank.
		Assert.InRange (Constants.killBonus, STATCONSTANTS.BONUS_COPTER_MIN + STATCONSTANTS.BONUS_TANK_MIN, STATCONSTANTS.BONUS_COPTER_MAX + STATCONSTANTS.BONUS_TANK_MAX);
		Assert.True (copter.deathSound.isPlaying);
		Assert.False (g.Logged ("couldn't be called"));
	}

	[Fact]
	public void InvulnerableEnemyTakesNoDamage ()
	{
		Game g = new Game ();
		g.StartLevel (0.1f);
		EnemyScript enemy = g.SpawnAtTutorialPoint (true);
		// With the true argument, neither a 1000 hit nor an airstrike may disable the enemy's
		// collider. The collider stays enabled as the sign that it survived.
		enemy.setDamage (1000);
		Assert.True (enemy.collider.enabled);
		g.Press ("HudAirstrike");
		g.Frames (2);
		Assert.True (enemy.collider.enabled);
	}

	[Fact]
	public void AirstrikeClearsInvulnerabilityBeforeTheTutorialIsShown ()
	{
		Game g = new Game (false);
		PreferenceManager.setStoreTutorialShown ();
		g.Play ();
		g.Press ("Continue");
		// The same invulnerable spawn as the previous test, but here the airstrike must disable
		// the collider.
		EnemyScript enemy = g.SpawnAtTutorialPoint (true);
		g.Press ("HudAirstrike");
		g.Frames (2);
		Assert.False (enemy.collider.enabled);
	}

	[Fact]
	public void ASecondHitOnADyingEnemyCountsOnceAndNearKillsAreNoDistanceShot ()
	{
		Game g = new Game ();
		g.StartLevel (0.1f);
		EnemyScript enemy = g.SpawnAtTutorialPoint (false);
		int remaining = LMC.g_enemyUnitsRemaining;
		// The second 1000 hit lands on an already dying enemy. It must not decrement the remaining
		// count or the soldier kills a second time.
		enemy.setDamage (1000);
		enemy.setDamage (1000);
		Assert.Equal (remaining - 1, LMC.g_enemyUnitsRemaining);
		Assert.Equal (1, Constants.kill_count_soldier);
		Assert.False (g.Object ("DistanceShot").activeSelf);
	}

	/// <summary>A receipt-check server on 127.0.0.1 that answers each request with the given status.</summary>
	sealed class VerifyServer : IDisposable
	{
		/// <summary>
		/// Started in the constructor and closed in Dispose, so it listens only inside the test's
		/// using block.
		/// </summary>
		readonly HttpListener listener = new HttpListener ();
		/// <summary>
		/// Written on the listener's callback thread with the posted request body. The test reads
		/// it after Buy's polling loop.
		/// </summary>
		public string Body;

		public VerifyServer (string status)
		{
			// The port is drawn from [20000, 40000). The same port is used for the prefix and for
			// VerifyUrl.
			int port = new System.Random ().Next (20000, 40000);
			listener.Prefixes.Add ("http://127.0.0.1:" + port + "/");
			listener.Start ();
			// Redirects the purchase flow's receipt check to this listener.
			InAppHandler.VerifyUrl = "http://127.0.0.1:" + port + "/verify";
			// Handles the context passed to this callback: records the body, writes
			// {"status_code":"<status>"} and closes the response. The tests treat "001" as
			// credited and "002" as not.
			listener.BeginGetContext (r => {
				HttpListenerContext c = listener.EndGetContext (r);
				Body = new System.IO.StreamReader (c.Request.InputStream).ReadToEnd ();
				byte[] answer = Encoding.UTF8.GetBytes ("{\"status_code\":\"" + status + "\"}");
				c.Response.OutputStream.Write (answer, 0, answer.Length);
				c.Response.Close ();
			}, null);
		}

		public void Dispose ()
		{
			listener.Close ();
		}
	}

	static void Buy (Game g, string button)
	{
		// Sets GoogleIAB.AnswerPaid before pressing the purchase button.
		GoogleIAB.AnswerPaid = true;
		g.Press (button);
		// Verification goes over real HTTP, so this polls up to 500 times. Each pass sleeps 10 ms
		// and steps a frame, about 5 seconds in all, until either outcome is logged.
		for (int i = 0; i < 500 && !g.Logged ("Purchase successful") && !g.Logged ("Fake Purchase"); i++) {
			Thread.Sleep (10);
			g.Frames (1);
		}
	}

	/// <summary>
	/// Opens the store and presses Buy on gun 2. With the starting 10 coins, the purchase tests
	/// then press coin and ad packs.
	/// </summary>
	static Game OpenCoinPanel ()
	{
		Game g = new Game ();
		OpenStore (g);
		g.Press ("Gun2");
		g.Press ("Buy");
		return g;
	}

	[Fact]
	public void PaidCoinPurchaseIsCredited ()
	{
		Game g = OpenCoinPanel ();
		using (VerifyServer server = new VerifyServer ("001")) {
			Buy (g, "Coins25");
			// The posted body must carry signed_data.
			Assert.Contains ("signed_data", server.Body);
		}
		// Starting coins 10 plus the 25-coin pack; starting cash 100 is untouched. The coin label
		// shows the same total.
		Assert.Equal (10 + 25, PreferenceManager.getPlayerCoins ());
		Assert.Equal (100, PreferenceManager.getPlayerCash ());
		Assert.Equal ((10 + 25).ToString (), g.Get<InAppScreenHandler> ().coinCurrency.text);
	}

	[Fact]
	public void PaidCashPurchaseIsCredited ()
	{
		Game g = new Game ();
		OpenStore (g);
		g.Press ("Next");
		g.Press ("Health");
		// Cash drops from 100 to 0 before Upgrade is pressed. The final 50000 is then exactly the
		// bought pack.
		PreferenceManager.decrementPlayerCash (100);
		g.Press ("Upgrade");
		using (new VerifyServer ("001")) {
			Buy (g, "Cash50000");
		}
		Assert.Equal (50000, PreferenceManager.getPlayerCash ());
	}

	[Fact]
	public void TopUpBoughtThroughTheClosestOfferIsCredited ()
	{
		Game g = new Game ();
		OpenStore (g);
		g.Press ("Gun2");
		using (new VerifyServer ("001")) {
			// Buy on gun 2 here goes through the closest-offer path, and the credit comes out as
			// 10 + 75 coins.
			Buy (g, "Buy");
		}
		Assert.Equal (10 + 75, PreferenceManager.getPlayerCoins ());
	}

	[Fact]
	public void PaidAdRemovalHidesAds ()
	{
		Game g = OpenCoinPanel ();
		using (new VerifyServer ("001")) {
			Buy (g, "RemoveAds");
		}
		Assert.True (PreferenceManager.AdsRemoved);
		Assert.True (g.Logged ("AdMob: banner hidden"));
	}

	[Fact]
	public void AnyOtherStatusCreditsNothing ()
	{
		Game g = OpenCoinPanel ();
		using (new VerifyServer ("002")) {
			// A "002" status logs "Fake Purchase" and leaves the coins at 10.
			Buy (g, "Coins600");
		}
		Assert.True (g.Logged ("Fake Purchase"));
		Assert.Equal (10, PreferenceManager.getPlayerCoins ());
	}

	[Fact]
	public void ResumeAdIgnoredBefore25Seconds ()
	{
		Game g = new Game ();
		// Only 10 seconds pass before the pause and resume pair, so no game_resume ad may be
		// logged.
		g.Wait (10);
		EngineHost.ApplicationPause (true);
		EngineHost.ApplicationPause (false);
		Assert.False (g.Logged ("game_resume"));
	}

	[Fact]
	public void BackInTheStoreWaitsForItsTutorialThenCloses ()
	{
		Game g = new Game (false);
		StoreScript store = OpenStore (g);
		// The first Back is ignored while the store tutorial is unshown. After it is marked shown,
		// Back closes the store and returns to MENU.
		g.Back ();
		Assert.True (store.gameObject.activeSelf);
		PreferenceManager.setStoreTutorialShown ();
		g.Back ();
		Assert.False (store.gameObject.activeSelf);
		Assert.Equal (Constants.Android_Scene.MENU, Constants.Current_Scene);
	}

	[Fact]
	public void BackInGameplayStartsTheLevelThenPauses ()
	{
		Game g = new Game ();
		g.Play ();
		// The first Back in gameplay starts the level (the spawn manager becomes active). The
		// second Back pauses and opens the pause menu.
		g.Back ();
		Assert.Equal (Constants.Android_Scene.GAMEPLAY, Constants.Current_Scene);
		Assert.True (g.Get<EnemySpawnManager> ().gameObject.activeSelf);
		g.Back ();
		Assert.True (Methods.isPaused () && g.Object ("PauseMenu").activeSelf);
		// Paused without the menu, as the gameplay tutorial pauses, Back leaves the menu closed.
		g.Press ("Resume");
		g.Get<HudScript> ().OnPausePressed ();
		g.Back ();
		Assert.False (g.Object ("PauseMenu").activeSelf);
	}

	[Fact]
	public void BackDoesNothingWhileLoadingOrOnResults ()
	{
		Game g = new Game ();
		g.Press ("Play");
		// Back during the scene load and Back on the results screen must both leave the Gameplay
		// scene loaded.
		g.Back ();
		g.Frames (2);
		Assert.Equal (Constants.SceneName.Gameplay, Application.loadedLevelName);
		g.Back ();
		g.Get<HudScript> ().lvlComplete ();
		g.Back ();
		g.Frames (2);
		Assert.True (g.Object ("Results").activeSelf);
		Assert.Equal (Constants.SceneName.Gameplay, Application.loadedLevelName);
	}

	[Fact]
	public void OneTimeOfferShowsOnceAfterLevel2 ()
	{
		Game g = new Game ();
		PreferenceManager.setLevelNumber (2);
		g.StartLevel ();
		g.Fight ();
		Assert.True (g.Object ("OneTimeOffer").activeSelf);
		// Close, then Yes, keeps the offer open. Close, then No, hides it and moves to
		// LEVELFAILCOMPLETE.
		g.Press ("Close");
		g.Press ("Yes");
		Assert.True (g.Object ("OneTimeOffer").activeSelf);
		g.Press ("Close");
		g.Press ("No");
		Assert.False (g.Object ("OneTimeOffer").activeSelf);
		Assert.Equal (Constants.Android_Scene.LEVELFAILCOMPLETE, Constants.Current_Scene);
		HudScript hud = g.Get<HudScript> ();
		// A second results screen after the offer was declined must not show the offer again.
		hud.disableLvlComplete ();
		hud.lvlComplete ();
		g.Frames (1);
		Assert.False (g.Object ("OneTimeOffer").activeSelf);
	}

	[Fact]
	public void OneTimeOfferIsNotShownWithGun2Owned ()
	{
		Game g = new Game ();
		// With gun 2 unlocked, completing level 3 must not show the offer.
		PreferenceManager.setIsGunUnLocked (2, true);
		PreferenceManager.setLevelNumber (3);
		g.StartLevel (0.1f);
		g.Get<HudScript> ().lvlComplete ();
		Assert.False (g.Object ("OneTimeOffer").activeSelf);
	}

	[Fact]
	public void OneTimeOfferWithoutCoinsOpensTheTopUp ()
	{
		Game g = new Game ();
		PreferenceManager.setLevelNumber (2);
		g.StartLevel ();
		g.Fight ();
		// Without enough coins, Buy leaves gun 2 locked and logs the 25-coin offer. Back from
		// there loads the Menu scene.
		g.Press ("Buy");
		Assert.False (PreferenceManager.getIsGunUnLocked (2));
		Assert.True (g.Logged ("Showing Coin Offer 25"));
		g.Back ();
		g.Frames (2);
		Assert.Equal (Constants.SceneName.Menu, Application.loadedLevelName);
	}

	[Fact]
	public void ResultsPayOnlyThisLevelsKillBonus ()
	{
		Game g = new Game ();
		g.StartLevel ();
		g.Fight ();
		// Next after the first results must reset killBonus to 0. The second results then show
		// that level's bonus plus the stage cash, and nothing carried over.
		g.Press ("Next");
		Assert.Equal (0, Constants.killBonus);
		g.Wait (4);
		g.Fight ();
		LevelCompleteFailScript results = g.Get<LevelCompleteFailScript> ();
		int stage = g.Get<EnemySpawnManager> ().getLevelManager ().calculateStageCompletionCash ();
		Assert.Equal (Constants.killBonus + stage, int.Parse (results.CashText.text));
	}

	[Fact]
	public void FailedLevelPaysNoCoinsNorAnEarlierKillBonusAndRetryReloads ()
	{
		Game g = new Game ();
		// The preset 50 must be replaced. After one soldier kill, killBonus lies within the
		// soldier range alone.
		Constants.killBonus = 50;
		g.StartLevel ();
		g.Enemies ().First ().setDamage (1000);
		Assert.InRange (Constants.killBonus, STATCONSTANTS.BONUS_SOLDIER_MIN, STATCONSTANTS.BONUS_SOLDIER_MAX);
		g.Get<PlayerScript> ().setDamage (1000);
		// A failed level shows "0" coins and pays only the kill bonus: cash is 100 plus the bonus,
		// and coins stay at 10.
		Assert.Equal ("0", g.Get<LevelCompleteFailScript> ().CoinsText.text);
		Assert.Equal (Constants.killBonus.ToString (), g.Get<LevelCompleteFailScript> ().CashText.text);
		Assert.Equal (10, PreferenceManager.getPlayerCoins ());
		Assert.Equal (100 + Constants.killBonus, PreferenceManager.getPlayerCash ());
		g.Press ("Retry");
		g.Frames (3);
		// Retry must clear isGameOver and land on the STORE scene.
		Assert.False (Constants.isGameOver);
		Assert.Equal (Constants.Android_Scene.STORE, Constants.Current_Scene);
	}

	[Fact]
	public void SpecialsNeedPowerAndRefillsNeedCoins ()
	{
		Game g = new Game ();
		// Coins go to 0, so the health and power refills in the button list cannot be paid.
		PreferenceManager.decrementPlayerCoins (10);
		g.StartLevel (0.1f);
		PlayerScript player = g.Get<PlayerScript> ();
		player.setDamage (10);
		foreach (string button in new[] { "HudMines", "HudMines", "HudMines", "HudInvulnerability", "HudHealth", "HudPower" }) {
			g.Press (button);
		}
		Assert.False (player.isInvulnerable);
		// Of the starting 100 power, 1 remains after the three mines. Invulnerability stays off
		// and health stays at 90.
		Assert.Equal ("POWER 1", g.Get<HudScript> ().txtPower.text);
		Assert.Equal (90, player.getHealth ());
	}

	[Fact]
	public void InvulnerableOrDeadPlayerTakesNoDamage ()
	{
		Game g = new Game ();
		g.StartLevel (0.1f);
		PlayerScript player = g.Get<PlayerScript> ();
		g.Press ("HudInvulnerability");
		player.setDamage (10);
		// Damage while invulnerable leaves 100. After invulnerability is cleared, the 1000 hit
		// takes health to -900, and the later 10 is ignored because the player is dead.
		Assert.Equal (100, player.getHealth ());
		player.isInvulnerable = false;
		player.setDamage (1000);
		player.setDamage (10);
		Assert.Equal (-900, player.getHealth ());
	}

	[Fact]
	public void HudChangesNothingOnceTheResultsShow ()
	{
		Game g = new Game ();
		// Adds 10 coins so that HUD purchases could be afforded. After results show, no button may
		// change health, coins, power, invulnerability or the explosion.
		PreferenceManager.incrementPlayerCoins (10);
		g.StartLevel (0.1f);
		PlayerScript player = g.Get<PlayerScript> ();
		player.setDamage (10);
		g.Get<HudScript> ().lvlComplete ();
		int coins = PreferenceManager.getPlayerCoins ();
		foreach (string button in new[] { "HudHealth", "HudPower", "HudAirstrike", "HudInvulnerability", "HudMines" }) {
			g.Press (button);
		}
		Assert.Equal (90, player.getHealth ());
		Assert.Equal (coins, PreferenceManager.getPlayerCoins ());
		Assert.Equal ("POWER 100", g.Get<HudScript> ().txtPower.text);
		Assert.False (player.isInvulnerable || g.Object (Constants.N_A_EXPLOSION).activeSelf);
	}

	[Fact]
	public void StageCashIsOnePerKillPlusOneAndAHalfTimesHealth ()
	{
		Game g = new Game ();
		g.StartLevel (0.1f);
		// Worked example: 10 + 2 + 3 = 15 kills, plus 1.5 × 80 health (100 - 20) = 120, gives 135.
		Constants.kill_count_soldier = 10;
		Constants.kill_count_tank = 2;
		Constants.kill_count_copter = 3;
		g.Get<PlayerScript> ().setDamage (20);
		g.Get<HudScript> ().lvlComplete ();
		Assert.Equal ("135", g.Get<LevelCompleteFailScript> ().CashText.text);
	}

	[Fact]
	public void TheSpawnManagerUsedAgainAfterTheLastSpawnsItsLevel ()
	{
		Game g = new Game ();
		g.StartLevel (0.1f);
		// Five complete-and-Next cycles end on level 6. After 4 seconds, a positive totalSpawn
		// shows the reused manager spawning that level.
		for (int i = 0; i < 5; i++) {
			g.Get<EnemySpawnManager> ().callLevelComplete ();
			g.Press ("Next");
		}
		g.Wait (4);
		Assert.Equal (6, PreferenceManager.getLevelNumber ());
		Assert.True (Constants.totalSpawn > 0);
	}

	[Fact]
	public void TurretBulletReusedAfterACanonShotHasTheDefaultDamage ()
	{
		Game g = new Game ();
		g.StartLevel (0.1f);
		Canon canon = g.Get<Canon> ();
		// Fires and recycles one canon bullet first. A later turret shot then expects a half-full
		// health bar, that is, the default damage.
		canon.setFire (canon.transform);
		g.Bullets ().First ().Recycle ();
		EnemyScript enemy = g.SpawnAtTutorialPoint (false);
		// Disables the player's control script before the turret is aimed at the enemy and the
		// enemy is tapped.
		g.Get<PlayerScript> ().controlScript.enabled = false;
		Turret turret = g.Get<Turret> ();
		turret.transform.LookAt (enemy.transform);
		g.Tap (enemy.transform.position);
		g.Wait (1);
		Assert.Equal (0.5f, enemy.healthBar.transform.localScale.x, 3);
	}

	[Fact]
	public void RateUsEveryThirdResults ()
	{
		Game g = new Game ();
		g.StartLevel (0.1f);
		HudScript hud = g.Get<HudScript> ();
		List<bool> shown = new List<bool> ();
		// Results one and two hide RateUs, and the third shows it. Once Rate is pressed, three
		// further results must all hide it.
		for (int i = 0; i < 3; i++) {
			hud.lvlComplete ();
			shown.Add (g.Object ("RateUs").activeSelf);
			hud.disableLvlComplete ();
		}
		Assert.Equal (new[] { false, false, true }, shown);
		hud.lvlComplete ();
		g.Press ("Rate");
		Assert.True (PreferenceManager.HasRatedUs && g.Logged ("market://details?id=" + Constants.PACKAGE_NAME));
		for (int i = 0; i < 3; i++) {
			hud.disableLvlComplete ();
			hud.lvlComplete ();
			Assert.False (g.Object ("RateUs").activeSelf);
		}
	}

	[Fact]
	public void CpuCanonFiresEveryRateUntilStoppedAndFollowShotsHome ()
	{
		Game g = new Game ();
		g.StartLevel (0.1f);
		Canon canon = g.Get<Canon> ();
		GameObject target = new GameObject ("Target");
		target.transform.position = new Vector3 (30, 0, 30);
		target.tag = Constants.T_ENEMY;
		// With the FOLLOW pattern, the bullet must point toward the enemy-tagged target at (30, 0,
		// 30) within a dot product of 0.99 after 0.3 seconds.
		canon.mBulletPattern = Constants.Bullet_Pattern.FOLLOW;
		canon.setFire (canon.transform);
		g.Wait (0.3f);
		Bullet follow = g.Bullets ().First ();
		Assert.True (Vector3.Dot (follow.transform.forward, target.transform.position.normalized) > 0.99f);
		follow.Recycle ();
		g.Get<EnemySpawnManager> ().tutorialSpawn (0, LMC.TANK, 0, false, false);
		g.Wait (10);
		Canon tankGun = g.Get<EnemyTankScript> ().gun;
		// Steps seconds × 30 frames and counts bullets not in the previous frame's list, so each
		// shot is counted once while it flies.
		Func<float, int> shots = seconds => {
			int count = 0;
			List<Bullet> live = new List<Bullet> ();
			for (int i = 0; i < seconds * 30; i++) {
				g.Frames (1);
				List<Bullet> now = g.Bullets ();
				count += now.Count (b => !live.Contains (b));
				live = now;
			}
			return count;
		};
		// A window of 3 × rateOfFire seconds must hold exactly 3 tank shots, and none after
		// stopCPUFire.
		Assert.Equal (3, shots (3 * tankGun.rateOfFire));
		tankGun.stopCPUFire ();
		Assert.Equal (0, shots (3 * tankGun.rateOfFire));
	}
}
