/*
 * Builds each scene in code in place of loaded scene files. Boot registers Build as EngineHost's
 * scene loader and creates the first scene's manager object; Build then makes the menu, the
 * loading object or the gameplay scene by name. The builders create GameObjects with the game's
 * components, wire their fields by hand, and add buttons whose tk2dButton sends a named message to
 * a handler. Fill then uses reflection to give every still-empty GameObject, Transform, text or
 * sound field a fresh child, so the scripts find non-null references. Hand wiring must come before
 * Fill, which keeps set fields, and dialog buttons must come after it, because their parents are
 * Fill's children.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The scenes Unity would load, built in code with the game's own classes and only the objects their fields and
/// lookups need. Screens sit far below the battlefield so that their buttons' colliders never meet it.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Each level gets its own start point and spawn manager, spaced 300 units apart along x.
	/// </summary>
	const int LEVELS = 5;
	/// <summary>
	/// Screens are placed here, far below the battlefield, so their button colliders stay apart
	/// from it.
	/// </summary>
	static readonly Vector3 UI = new Vector3 (0, -10000, 0);

	/// <summary>The first scene's object: Unity creates it, GameState keeps it across loads.</summary>
	public static GameObject Boot ()
	{
		// Registered before anything is built, so every later scene load is routed to Build.
		EngineHost.SceneLoader = Build;
		EngineHost.BeginBuild ();
		// Tagged so code looking the manager up by tag can find it.
		GameObject manager = new GameObject ("UpsightManager") { tag = "UpsightManager" };
		manager.AddComponent<GameState> ();
		manager.AddComponent<InAppHandler> ();
		manager.AddComponent<UpsightAdmanager> ();
		EngineHost.EndBuild ();
		return manager;
	}

	public static void Build (string scene)
	{
		if (scene == Constants.SceneName.Menu) {
			Menus ();
		} else if (scene == Constants.SceneName.Loading) {
			Obj ("Loading", null).AddComponent<SwitchScreenScript> ();
		} else if (scene == Constants.SceneName.Gameplay) {
			Gameplay ();
		} else {
			// An unknown name only logs an error and builds nothing.
			Debug.LogError ("No scene named " + scene);
		}
	}

	static void Menus ()
	{
		MainMenu menu = Add<MainMenu> ("MainMenu", null);
		menu.transform.position = UI;
		menu.btnPlay = Button ("Play", menu, "OnPlayButtonPressed");
		Button ("Store", menu, "OnStoreButtonPressed");
		menu.SigIn_Btn = Button ("Login", menu, "OnLoginPressed");
		Button ("Leaderboard", menu, "OnLeaderBoardPressed");
		Button ("Achievements", menu, "OnAchievementsPressed");
		// The menu keeps the inactive store built by Store.
		menu.StorePrefab = Store ().gameObject;
	}

	/// <summary>The store, inactive, shared by the menu and the gameplay scene.</summary>
	public static StoreScript Store ()
	{
		StoreScript store = Add<StoreScript> ("Store", null, false);
		store.tag = Constants.T_STORE;
		store.transform.position = UI;
		string[] guns = { "Gun1", "Gun2", "Gun3", "Gun4" };
		GameObject[] gunButtons = new GameObject[4];
		store.Locks = new GameObject[4];
		store.Selected = new GameObject[4];
		// Gun i+1 gets a button sending OnGun1 to OnGun4, plus Lock and Selected labels that start
		// shown.
		for (int i = 0; i < 4; i++) {
			gunButtons [i] = Button (guns [i], store, "OnGun" + (i + 1));
			store.Locks [i] = Label ("Lock" + (i + 1), "Lock" + (i + 1), store.transform, true);
			store.Selected [i] = Label ("Selected" + (i + 1), "Selected" + (i + 1), store.transform, true);
		}
		store.btnBuy = Button ("Buy", store, "OnBuy");
		// UpdateBtn holds the tk2dButton itself, not its GameObject.
		store.UpdateBtn = Button ("Upgrade", store, "OnUpdate").GetComponent<tk2dButton> ();
		store.BtnNext = Button ("Next", store, "OnNext");
		store.BtnPrev = Button ("Previous", store, "OnPrevious");
		store.BtnBack = Button ("Back", store, "OnBack");
		// Both Play buttons start hidden and send the same OnBack message as Back.
		store.BtnPlay1 = Button ("Play1", store, "OnBack", false);
		store.BtnPlay2 = Button ("Play2", store, "OnBack", false);
		store.CoinBuyPanel = BuyPanel (store.transform);
		store.tutScript = Add<StoreTutorial> ("StoreTutorial", store.transform, false);
		store.tutorial = store.tutScript.gameObject;
		StoreTutorial tut = store.tutScript;
		tut.health_inc = Button ("Health", store, "OnHealth");
		tut.power_inc = Button ("Power", store, "OnPower");
		tut.power_airstrike = Button ("Airstrike", store, "OnAirStrike");
		tut.power_invul = Button ("Invulnerability", store, "OnInvulnerability");
		tut.power_mine = Button ("Mines", store, "OnMineBomb");
		tut.g1 = gunButtons [0];
		tut.g2 = gunButtons [1];
		tut.g3 = gunButtons [2];
		tut.g4 = gunButtons [3];
		tut.next = store.BtnNext;
		tut.previous = store.BtnPrev;
		tut.back = store.BtnBack;
		tut.btnUpdate = store.UpdateBtn.gameObject;
		tut.play_1 = store.BtnPlay1;
		tut.play_2 = store.BtnPlay2;
		// Fill creates the tutorial's dialogs, so the Continue buttons below can only be placed
		// under them after this call.
		Fill (tut, true);
		Button ("Continue", tut.welcomeDialog, tut, "OnWelcomeContinuePressed");
		Button ("Continue", tut.upgradeGunDialog, tut, "OnUpgradeGuNContinuePressed");
		Button ("Continue", tut.powerUpgradePanel, tut, "onPowerUpgradeContinuePressed");
		Button ("Continue", tut.tutorialCompletePanel, tut, "onCompleteContinue");
		// Filled last, so the hand-wired locks, buttons, panel and tutorial are kept and only the
		// fields still empty get children.
		Fill (store, true);
		return store;
	}

	/// <summary>The coin and cash top-up panel, inactive, with its offer buttons.</summary>
	static GameObject BuyPanel (Transform parent)
	{
		InAppScreenHandler panel = Add<InAppScreenHandler> ("CoinBuyPanel", parent, false);
		// Filled first so CoinsPanel and CashPanel exist as parents for the offer buttons.
		Fill (panel, true);
		// Pairs of button name and message, read two at a time: Coins12 sends OfferCoin0Selected,
		// Cash50000 sends Offer5Selected.
		string[] coins = { "Coins12", "OfferCoin0Selected", "Coins25", "Offer1Selected", "Coins75", "Offer2Selected", "Coins150", "Offer3Selected",
			"Coins275", "Offer4Selected", "Coins600", "OfferCoin5Selected", "Coins1300", "OfferCoin6Selected" };
		string[] cash = { "Cash50000", "Offer5Selected", "Cash150000", "Offer6Selected", "Cash300000", "Offer7Selected", "Cash550000", "Offer8Selected" };
		for (int i = 0; i < coins.Length; i += 2) {
			Button (coins [i], panel.CoinsPanel, panel, coins [i + 1]);
		}
		for (int i = 0; i < cash.Length; i += 2) {
			Button (cash [i], panel.CashPanel, panel, cash [i + 1]);
		}
		Button ("RemoveAds", panel, "removeAdsSelected");
		Button ("ClosePanel", panel, "OnClosePressed");
		return panel.gameObject;
	}

	static void Gameplay ()
	{
		Explosion explosion = EngineHost.MakePrefab (Add<Explosion> ("Explosion", null));
		// This bullet prefab serves the player's four canons and the turret; enemies get a second
		// one built further down.
		Bullet bullet = BulletPrefab (explosion);

		PlayerScript player = Add<PlayerScript> ("Player", null);
		player.tag = Constants.T_PLAYER;
		// The player is a solid 1.5 unit collider; bullets and mines are triggers and react on
		// entering it.
		Collide (player, 1.5f, false);
		player.controlScript = player.gameObject.AddComponent<ControlScript> ();
		player.controlScript.player = player;
		player.guns = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			Canon canon = Add<Canon> ("Gun" + (i + 1), player.transform, false);
			canon.bulletPrefab = bullet;
			canon.bulletSpeed = 60;
			canon.startDelay = 0;
			player.guns [i] = canon.gameObject;
		}
		GameObject cam = Obj ("Main Camera", player.transform);
		cam.tag = "MainCamera";
		// As a child 50 units up, the camera moves with the player; the MainCamera tag lets
		// Camera.main find it.
		cam.transform.localPosition = new Vector3 (0, 50, 0);
		cam.AddComponent<Camera> ();
		player.cameraShake = cam.AddComponent<CameraShake> ();
		Turret turret = Add<Turret> ("Turret", player.transform);
		turret.bulletPrefab = bullet;
		turret.gun = Obj ("TurretGun", turret.transform).transform;

		HudScript hud = Add<HudScript> ("Hud", null);
		hud.tag = Constants.T_HUD;
		hud.transform.position = UI;
		player.hud = hud;
		player.hitDirection = Label ("HitDirection", "HIT", hud.transform, false).transform;
		hud.player = player;
		hud.distanceShot = Label ("DistanceShot", "DISTANCE SHOT!", hud.transform, false);
		hud.airstrike = Obj (Constants.N_A_EXPLOSION, null, false);
		// A trigger of radius 500 that starts inactive; HudScript moves it onto the player and
		// shows it briefly for an airstrike.
		Collide (hud.airstrike.AddComponent<Collider> (), 500, true);
		MineItemScript mine = Add<MineItemScript> (Constants.N_MINE, null);
		Collide (mine, 1.5f, true);
		// HudScript creates the mine pool from this prefab when it starts.
		hud.minePrefab = EngineHost.MakePrefab (mine);
		GameObject airstrike = Button ("HudAirstrike", hud, "OnAirstrike");
		GameObject invul = Button ("HudInvulnerability", hud, "OnInvulnerability");
		GameObject mines = Button ("HudMines", hud, "OnMines");
		GameObject health = Button ("HudHealth", hud, "OnHealthRefill");
		GameObject power = Button ("HudPower", hud, "OnPowerRefill");
		Button ("Pause", hud, "onBackPause");
		hud.pauseMenu = Obj ("PauseMenu", hud.transform, false);
		Button ("Resume", hud.pauseMenu, hud, "OnResumePressed");
		// Each Store call builds a new store, so gameplay gets its own copy rather than the
		// menu's.
		hud.store = Store ().gameObject;
		hud.lvlCompleteObject = Results (hud, player);
		// Done after the hand wiring; the remaining HUD texts become TextMesh children.
		Fill (hud, true);

		LevelSwitchHandler levels = Add<LevelSwitchHandler> ("LevelSwitchHandler", null);
		levels.player = player;
		levels.hud = hud;
		hud.levelSwitchHandler = levels;
		levels.levelStartingPositions = new Transform[LEVELS];
		levels.levelSpawnManagers = new EnemySpawnManager[LEVELS];
		EnemyScript[] enemies = Enemies (BulletPrefab (explosion));
		for (int i = 0; i < LEVELS; i++) {
			// Level i+1 starts at x = 300·i, e.g. the third level at (600, 0, 0).
			Vector3 start = new Vector3 (i * 300, 0, 0);
			levels.levelStartingPositions [i] = Obj ("Start" + (i + 1), null, false).transform;
			levels.levelStartingPositions [i].position = start;
			levels.levelSpawnManagers [i] = SpawnManager (i + 1, start, enemies);
		}

		TutorialScript tutorial = Add<TutorialScript> ("Tutorial", null, false);
		tutorial.transform.position = UI;
		tutorial.player = player;
		tutorial.hud = hud;
		// The tutorial plays on the first level's spawn manager.
		tutorial.spawnManager = levels.levelSpawnManagers [0];
		tutorial.btnAirstrike = airstrike;
		tutorial.btnInVul = invul;
		tutorial.btnMines = mines;
		tutorial.btnHealthUp = health;
		tutorial.btnPowerUp = power;
		Fill (tutorial, true);
		Button ("Continue", tutorial.welcomeDialog, tutorial, "OnWelcomeContinuePressed");
		Button ("Continue", tutorial.moveDialog, tutorial, "OnTouchContinuePressed");
		Button ("Continue", tutorial.moveLeftDialog, tutorial, "moveLeftShootDialogContinue");
		Button ("Continue", tutorial.airstrikeDialog, tutorial, "OnAirstrikeContinuePressed");
		Button ("Continue", tutorial.refillDialog, tutorial, "OnRefillContinuePressed");
		Button ("Continue", tutorial.tutorialCompleteDialog, tutorial, "onTutorialContinuePressed");
		// Built inactive and switched on only after every field and dialog button is in place, so
		// its start-up code sees them all.
		tutorial.gameObject.SetActive (true);
	}

	/// <summary>The four enemy prefabs: soldier, commando, tank with a CPU canon, copter.</summary>
	static EnemyScript[] Enemies (Bullet bullet)
	{
		// The order matters: SpawnManager casts entries 0 to 3 to soldier, commando, tank and
		// copter.
		EnemyScript[] enemies = {
			Enemy<EnemySoldierScript> ("Soldier", 1, true),
			Enemy<EnemyCommandoScript> ("Commando", 2, true),
			Enemy<EnemyTankScript> ("Tank", 3, true),
			Enemy<EnemyCopterScript> ("Copter", 2, false)
		};
		Canon gun = Add<Canon> ("TankGun", enemies [2].transform);
		// Marks the tank's shots as enemy fire, so they hurt the player.
		gun.isFiredByPlayer = gun.isPlayerBullet = false;
		gun.bulletPrefab = bullet;
		gun.bulletSpeed = 30;
		gun.rateOfFire = 3;
		gun.mBulletDamage = 3;
		enemies [2].gun = gun;
		// The copter's crash takes 3 s before it is recycled.
		enemies [3].recycleDelay = 3.5f;
		foreach (EnemyScript e in enemies) {
			// Not a screen, so empty GameObject fields get plain hidden children rather than named
			// labels.
			Fill (e, false);
			EngineHost.MakePrefab (e);
		}
		return enemies;
	}

	static Bullet BulletPrefab (Explosion explosion)
	{
		Bullet bullet = Add<Bullet> ("Bullet", null);
		bullet.explosionPrefab = explosion;
		Collide (bullet, 1, true);
		return EngineHost.MakePrefab (bullet);
	}

	static EnemyScript Enemy<T> (string name, float damage, bool walks) where T : EnemyScript
	{
		T enemy = Add<T> (name, null);
		enemy.tag = Constants.T_ENEMY;
		Collide (enemy, 1.5f, false);
		if (walks) {
			// Only walkers get a NavMeshAgent; the copter is created without one.
			enemy.gameObject.AddComponent<NavMeshAgent> ().speed = 4;
		}
		enemy.moveSpeed = 6;
		enemy.rotationSpeed = 2;
		enemy.fireRate = 2;
		enemy.fireDamage = damage;
		enemy.startDelay = 1;
		// The default recycle delay; Enemies raises the copter's to 3.5 afterwards.
		enemy.recycleDelay = 1.5f;
		return enemy;
	}

	/// <summary>An inactive spawn manager around a level's start point: soldiers and commandos 45 units out, tanks
	/// 50, copters 55, and five tutorial points 30 units ahead.</summary>
	static EnemySpawnManager SpawnManager (int level, Vector3 start, EnemyScript[] enemies)
	{
		EnemySpawnManager manager = Add<EnemySpawnManager> ("SpawnManager" + level, null, false);
		manager.tag = Constants.T_SPAWNMANAGER;
		manager.transform.position = start;
		manager.levelCompleteOrBossShowDelay = 1;
		manager.simpleSoldierPrefab = (EnemySoldierScript)enemies [0];
		manager.commandoPrefab = (EnemyCommandoScript)enemies [1];
		manager.tankPrefab = (EnemyTankScript)enemies [2];
		manager.helicopterPrefab = (EnemyCopterScript)enemies [3];
		// Six points at 45 units for soldiers and commandos, two at 50 for tanks, two at 55 for
		// copters.
		manager.SpawnPointParent = Points ("SpawnPoints", manager.transform, 45, 6, 0);
		manager.TankSpawnPointParent = Points ("TankSpawnPoints", manager.transform, 50, 2, 0);
		manager.CopterSpawnPointParent = Points ("CopterSpawnPoints", manager.transform, 55, 2, 0);
		GameObject tutorialPoints = Points ("TutorialPoints", manager.transform, 30, 5, 0);
		manager.tutorialPoints = new Transform[5];
		for (int i = 0; i < 5; i++) {
			// GetChild follows creation order, so tutorial point i is the i-th arc point from
			// -60°.
			manager.tutorialPoints [i] = tutorialPoints.transform.GetChild (i);
		}
		return manager;
	}

	/// <summary>Points on an arc ahead (+z) of the parent, from -60 to +60 degrees.</summary>
	static GameObject Points (string name, Transform parent, float distance, int count, float height)
	{
		GameObject group = Obj (name, parent);
		for (int i = 0; i < count; i++) {
			// The arc spreads evenly: 5 points give -60, -30, 0, 30 and 60 degrees, and 2 give -60
			// and 60. Math.Max keeps a single point at -60 instead of dividing by zero.
			float angle = (-60 + 120f * i / Math.Max (1, count - 1)) * Mathf.Deg2Rad;
			// The angle is measured from +z, so 0° lands straight ahead at (0, height, distance).
			Obj (name + i, group.transform).transform.localPosition = new Vector3 (Mathf.Sin (angle) * distance, height, Mathf.Cos (angle) * distance);
		}
		return group;
	}

	/// <summary>The results object, inactive, with its rate-us dialog and the one-time offer.</summary>
	static GameObject Results (HudScript hud, PlayerScript player)
	{
		LevelCompleteFailScript results = Add<LevelCompleteFailScript> ("Results", hud.transform, false);
		results.hud = hud;
		results.player = player;
		results.btnRetry = Button ("Retry", results, "OnRetry", false);
		results.btnContinue = Button ("Next", results, "OnNext");
		results.rateUs = Add<RateUsScript> ("RateUs", results.transform, false);
		Button ("Rate", results.rateUs, "OnRateUs");
		Button ("Later", results.rateUs, "OnLater");
		OneTimeScript offer = Add<OneTimeScript> ("OneTimeOffer", results.transform, false);
		results.oneTimeDialog = offer.gameObject;
		GameObject[] guns = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			guns [i] = Obj ("OfferGun" + (i + 1), offer.transform);
		}
		// Set and Get go by field name through reflection, so they reach non-public serialized
		// fields too; a name that matches nothing is ignored.
		Set (offer, "Guns", guns);
		Set (offer, "CoinBuyPanel", BuyPanel (offer.transform));
		Button ("Buy", offer, "OnBuy");
		Button ("Close", offer, "OnClose");
		Fill (offer, true);
		// Called after Fill, which is what creates boughtDialog and warningDialog.
		Button ("Continue", Get (offer, "boughtDialog"), offer, "OnContinue");
		Button ("Yes", Get (offer, "warningDialog"), offer, "OnCloseYes");
		Button ("No", Get (offer, "warningDialog"), offer, "OnCloseNo");
		Fill (results, true);
		// Title, WinText and FailText exist only because Fill created them just above.
		results.Title.text = "LEVEL COMPLETE";
		results.WinText.text = "YOU WIN";
		results.FailText.text = "YOU LOSE";
		results.FailText.gameObject.SetActive (false);
		return results.gameObject;
	}

	public static GameObject Obj (string name, Transform parent, bool active = true)
	{
		GameObject go = new GameObject (name);
		if (parent != null) {
			// With worldPositionStays false the child keeps a zero local position, so it sits at
			// its parent's position, e.g. screen buttons end up at UI.
			go.transform.SetParent (parent, false);
		}
		go.SetActive (active);
		return go;
	}

	static T Add<T> (string name, Transform parent, bool active = true) where T : Component
	{
		return Obj (name, parent, active).AddComponent<T> ();
	}

	static GameObject Label (string name, string text, Transform parent, bool active)
	{
		GameObject go = Obj (name, parent, active);
		go.AddComponent<TextMesh> ().text = text;
		return go;
	}

	static void Collide (Component c, float radius, bool trigger)
	{
		// A Collider passed in is reused, as for the airstrike; any other component gets a new
		// Collider on its object.
		Collider collider = c as Collider ?? c.gameObject.AddComponent<Collider> ();
		collider.radius = radius;
		collider.isTrigger = trigger;
	}

	/// <summary>A button under its handler's object that sends it the message.</summary>
	static GameObject Button (string name, Component handler, string message, bool active = true)
	{
		return Button (name, handler.gameObject, handler, message, active);
	}

	static GameObject Button (string name, GameObject parent, Component handler, string message, bool active = true)
	{
		GameObject go = Obj (name, parent.transform, active);
		// Pressable needs this collider to be enabled before the button can be pressed.
		Collide (go.AddComponent<Collider> (), 0.5f, false);
		tk2dButton button = go.AddComponent<tk2dButton> ();
		// The message goes to the handler's GameObject, which carries the handler component.
		button.targetObject = handler.gameObject;
		button.messageName = message;
		return go;
	}

	static IEnumerable<FieldInfo> Fields (Component c)
	{
		// Walks from the concrete type up to MonoBehaviour, one level at a time with DeclaredOnly,
		// so private fields of base classes are reached and each is yielded once; c must derive
		// from MonoBehaviour.
		for (Type t = c.GetType (); t != typeof(MonoBehaviour); t = t.BaseType) {
			foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				// Only fields that are public or marked SerializeField are kept.
				if (f.IsPublic || f.IsDefined (typeof(SerializeField), false)) {
					yield return f;
				}
			}
		}
	}

	static void Set (Component c, string field, object value)
	{
		foreach (FieldInfo f in Fields (c)) {
			// There is no break, so a name declared on both a subclass and its base sets both
			// fields.
			if (f.Name == field) {
				f.SetValue (c, value);
			}
		}
	}

	static GameObject Get (Component c, string field)
	{
		foreach (FieldInfo f in Fields (c)) {
			if (f.Name == field) {
				// Throws if the named field does not hold a GameObject.
				return (GameObject)f.GetValue (c);
			}
		}
		return null;
	}

	/// <summary>Fills the component's unset GameObject, Transform, text and sound fields with fresh children named
	/// after the fields. A screen's GameObjects start hidden and carry their name as text, so that "show" lists the
	/// dialogs in view; its labels start shown.</summary>
	public static void Fill (Component c, bool screen)
	{
		foreach (FieldInfo f in Fields (c)) {
			Type t = f.FieldType;
			// ReferenceEquals skips UnityEngine.Object's == override, so only fields that hold no
			// reference at all count as empty.
			if (!ReferenceEquals (f.GetValue (c), null)) {
				continue;
			}
			if (t == typeof(GameObject)) {
				// On a screen, a hidden label whose text is the field name; otherwise a plain
				// hidden object.
				f.SetValue (c, screen ? Label (f.Name, f.Name, c.transform, false) : Obj (f.Name, c.transform, false));
			} else if (t == typeof(Transform)) {
				f.SetValue (c, Obj (f.Name, c.transform).transform);
			} else if (t == typeof(TextMesh) || t == typeof(tk2dTextMesh) || t == typeof(AudioSource) || t == typeof(Animation)
			           || t == typeof(Animator) || t == typeof(ParticleEmitter)) {
				// AddComponent(t) creates a component of exactly the field's type, so the
				// assignment fits.
				f.SetValue (c, Obj (f.Name, c.transform).AddComponent (t));
			}
		}
	}
}
