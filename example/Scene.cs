// Stands in for the game's Unity scene: lays out in code the objects that the scene would hold and joins
// them as their fields say. Art and sounds are blank placeholders: named materials and clips.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public partial class Host
{
	/// <summary>
	/// Layer numbers; masks are built from them as 1 &lt;&lt; layer, so BirdLayer 8 gives the mask
	/// 256.
	/// </summary>
	const int BirdLayer = 8, VisionLayer = 9, BulletLayer = 10, ButtonLayer = 11;

	void build()
	{
		// The root stays inactive until the end of build, so the scripts start only after every
		// field below is filled in.
		var root = new GameObject("Scene");
		root.SetActive(false);
		Transform scene = root.transform;
		GameController controller = make("GameController", scene).AddComponent<GameController>();
		GameObject musicPlayer = make("MusicPlayer", scene);
		music = musicPlayer.AddComponent<AudioSource>();
		musicPlayer.AddComponent<MusicController>();
		make("Purchaser", scene).AddComponent<Purchaser>();
		GameObject viewer = make("GvrViewer", scene);
		viewer.AddComponent<GvrViewer>();
		// Its OnVrToggle is wired below to the VrToggle button on the game screen.
		CardboardManager cardboard = viewer.AddComponent<CardboardManager>();

		controller.UI = make("UI", scene);
		Transform ui = controller.UI.transform;
		UIController menus = controller.UI.AddComponent<UIController>();
		menus.MenuMusic = new AudioClip("MenuMusic", 120);
		GameObject tint = make("Tint", ui);
		tint.AddComponent<UISprite>();
		tint.AddComponent<SpriteColorUpdate>();

		// Title is the only menu screen that starts active; screen() makes the others inactive.
		menus.Title = screen("Title", ui, true);
		button("TitleButton", menus.Title.transform, menus.OnTitleClick);
		LaserEye laserEye = make("LaserEye", menus.Title.transform).AddComponent<LaserEye>();
		laserEye.HideChance = 90;
		laserEye.ShowChance = 30;
		laserEye.Eye = make("Eye", laserEye.transform);
		GameObject video = make("Video", menus.Title.transform);
		video.AddComponent<MediaPlayerCtrl>().enabled = false;
		SetVideoQuality quality = video.AddComponent<SetVideoQuality>();
		quality.LowQualityVideo = "intro_480.mp4";
		quality.MediumQualityVideo = "intro_720.mp4";
		quality.HighQualityVideo = "intro_1080.mp4";
		// The cut-offs are screen heights, 720 and 1080, paired with the three video files above.
		quality.CutOffMediumHeight = 720;
		quality.CutOffHighHeight = 1080;

		menus.MainMenu = screen("MainMenu", ui);
		button("Play", menus.MainMenu.transform, menus.OnPlayClick);
		button("Options", menus.MainMenu.transform, menus.OnOptionsClick);
		button("Share", menus.MainMenu.transform, menus.OnShareClick);

		menus.Options = screen("Options", ui);
		Transform optionsScreen = menus.Options.transform;
		Options options = menus.Options.AddComponent<Options>();
		options.Music = button("Music", optionsScreen, options.OnMusicClick);
		options.MusicOff = button("MusicOff", optionsScreen, options.OnMusicOffClick);
		options.Fx = button("Fx", optionsScreen, options.OnFxClick);
		options.FxOff = button("FxOff", optionsScreen, options.OnFxOffClick);
		button("Dev", optionsScreen, options.OnDevClick);
		GameObject iosOnly = make("IosOnly", optionsScreen);
		iosOnly.AddComponent<IosOnly>();
		button("Restore", iosOnly.transform, options.OnRestoreClick);
		// Each back button also gets ButtonBackAndroid; the same is done for LevelSelectBack and
		// VrScreenBack.
		button("OptionsBack", optionsScreen, menus.OnOptionsBackClick).AddComponent<ButtonBackAndroid>();

		menus.LevelSelect = screen("LevelSelect", ui);
		Transform levelSelect = menus.LevelSelect.transform;
		controller.LevelTiles = new LevelTile[3];
		controller.UpgradeTiles = new UpgradeTile[3];
		// Three level tiles and three upgrade tiles; LevelTiles[i] and UpgradeTiles[i] hold tile
		// i.
		for (int i = 0; i < 3; i++)
		{
			LevelTile level = make("LevelTile" + i, levelSelect).AddComponent<LevelTile>();
			level.LevelNum = i;
			// Only PlayLevel0 starts active, and only levels 1 and 2 start with an active unlock
			// button.
			level.PlayButton = button("PlayLevel" + i, level.transform, level.Play, i == 0);
			// level is declared inside the loop, so each lambda calls Unlock on its own tile
			// rather than on the last one.
			level.UnlockButton = button("UnlockLevel" + i, level.transform, () => level.Unlock(), i > 0);
			controller.LevelTiles[i] = level;
			UpgradeTile upgrade = make("UpgradeTile" + i, levelSelect).AddComponent<UpgradeTile>();
			upgrade.UpgradeNum = i;
			upgrade.UpgradeButton = button("Upgrade" + i, upgrade.transform, upgrade.Upgrade);
			// The arm button and the Armed marker start hidden.
			upgrade.ArmButton = button("Arm" + i, upgrade.transform, upgrade.Arm, false);
			upgrade.Armed = make("Armed" + i, upgrade.transform, false);
			upgrade.Armed.AddComponent<UISprite>();
			controller.UpgradeTiles[i] = upgrade;
		}
		button("LevelSelectBack", levelSelect, menus.OnLevelSelectBackClick).AddComponent<ButtonBackAndroid>();

		menus.VrScreen = screen("VrScreen", ui);
		button("VR", menus.VrScreen.transform, menus.OnVrScreenVR);
		button("Regular", menus.VrScreen.transform, menus.OnVrScreenRegular);
		button("VrScreenBack", menus.VrScreen.transform, menus.OnVrScreenBackClick).AddComponent<ButtonBackAndroid>();
		menus.VrPrepare = screen("VrPrepare", ui);

		// Game is a screen and starts inactive; Host keeps it to decide whether Show prints the
		// meter, charge, sky and head lines.
		game = controller.Game = screen("Game", scene);
		button("VrToggle", game.transform, cardboard.OnVrToggle);
		GameObject playerObject = make("Player", game.transform);
		Player player = playerObject.AddComponent<Player>();
		// Only birds, on layer 8, are hit by the player's raycast: 1 << 8 is 256.
		player.RaycastLayerMask = 1 << BirdLayer;
		GameObject body = make("Body", playerObject.transform);
		body.AddComponent<Rigidbody>();
		CameraMouseLook mouseLook = body.AddComponent<CameraMouseLook>();
		// The head sits 1.6 units above the body; the MainCamera tag is what Camera.main finds,
		// and frame turns this transform for the look command.
		GameObject camera = at("Head", body.transform, 0, 1.6f, 0);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		head = mouseLook.PlayerCamera = camera.transform;

		Weapon weapon = make("Weapon", head).AddComponent<Weapon>();
		weapon.BirdLayer = 1 << BirdLayer;
		weapon.Eye = at("Eye", weapon.transform, 0, 0.1f, 0.1f).transform;
		weapon.ShotClip = new AudioClip("Shot", 0.5f);
		weapon.DeathClip = new AudioClip("Quack", 1);
		// Indexed by upgrade number: charge times of 1, 0.6 and 0.3 seconds, and only upgrade 2
		// shoots through birds; Weapon.reset picks one by the UpgradeArmed preference.
		weapon.Upgrades = new[] { upgrade(1, false), upgrade(0.6f, false), upgrade(0.3f, true) };
		GameObject flare = make("ChargeFlare", weapon.Eye);
		// thisTm is a non-public field, so it is set by reflection to the flare's own transform; a
		// rename of that field makes GetField return null and this line throw.
		typeof(ChargeFlare).GetField("thisTm", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(flare.AddComponent<ChargeFlare>(), flare.transform);
		controller.RegularCrosshair = make("RegularCrosshair", head);
		// fill and vrFill are both named Fill but get different materials from renderer(); Show
		// reads the charge from vrFill while its object is active, else from fill.
		player.CrosshairFill = fill = renderer("Fill", controller.RegularCrosshair.transform);
		// The VR crosshair starts hidden, so the regular fill is the one read at first.
		controller.CrosshairVrResult = make("CrosshairVrResult", head, false);
		vrFill = renderer("Fill", controller.CrosshairVrResult.transform);
		meter = make("ProgressMeter", head).transform;

		controller.RegularResultScreen = screen("ResultScreen", head);
		// Parented to the head and two units in front of it, so the screen moves with the player's
		// view.
		controller.RegularResultScreen.transform.localPosition = new Vector3(0, 0, 2);
		// x runs -1.5, -0.5, 0.5, 1.5 for Retry, Next, Home and Skip, so the buttons sit at x
		// -0.6, -0.2, 0.2 and 0.6, 0.3 below the centre, each with a radius of 0.15.
		results(controller.RegularResultScreen.AddComponent<ResultScreen>(), "", (name, x) =>
		{
			Button touched = target(name, controller.RegularResultScreen.transform, x * 0.4f, -0.3f, 0.15f).AddComponent<Button>();
			touched.PressedMaterial = new Material("Pressed");
			touched.ReleasedMaterial = new Material("Released");
			return touched;
		});
		controller.VrResultScreen = screen("VrResultScreen", head);
		// Scaled by 0.1 the VR buttons sit at x -0.15 to 0.15, 0.05 below, radius 0.04; each is
		// pressed after 1.5 seconds and shares vrFill with the VR crosshair.
		results(controller.VrResultScreen.AddComponent<ResultScreenVr>(), "Vr", (name, x) =>
		{
			VrButton gazed = target(name, controller.VrResultScreen.transform, x * 0.1f, -0.05f, 0.04f).AddComponent<VrButton>();
			gazed.Duration = 1.5f;
			gazed.NormalMaterial = new Material("Normal");
			gazed.PressingMaterial = new Material("Pressing");
			gazed.CrosshairFill = vrFill;
			return gazed;
		});
		controller.WinnerScreen = screen("WinnerScreen", head);
		controller.WinnerScreen.AddComponent<WinnerScreen>();
		text("Winner", controller.WinnerScreen.transform, "You won!");
		// The same animator is the controller's countdown and the one whose Restart trigger Show
		// and Command read.
		countdown = controller.CountdownAnimator = make("Countdown", game.transform).AddComponent<Animator>();

		// The templates sit under an inactive parent, so they do nothing themselves; only their
		// instantiated copies, the (Clone) objects Show counts, run.
		GameObject prefabs = make("Prefabs", scene, false);
		GameObject flock = make("Flock", prefabs.transform);
		flock.tag = "Flock";
		flock.AddComponent<BirdFlock>();
		GameObject bird = make("Bird", prefabs.transform);
		bird.tag = "Duck";
		bird.layer = BirdLayer;
		BirdBehavior birdBehavior = bird.AddComponent<BirdBehavior>();
		birdBehavior.Speed = 2;
		birdBehavior.FlyTime = 12;
		// The bird's own collider has a radius of 1 and is what the player's and weapon's
		// bird-mask raycasts hit; the vision sphere, radius 2, is a trigger on its own layer.
		bird.AddComponent<SphereCollider>().radius = 1;
		GameObject vision = make("Vision", bird.transform);
		vision.layer = VisionLayer;
		SphereCollider visionTrigger = vision.AddComponent<SphereCollider>();
		visionTrigger.radius = 2;
		visionTrigger.isTrigger = true;
		vision.AddComponent<BirdVisionCollider>().Bird = birdBehavior;
		GameObject explosion = make("Explosion", prefabs.transform);
		// An explosion is destroyed one second after it is made.
		explosion.AddComponent<TimedDestroy>().Time = 1;
		controller.OneShotClipPrefab = make("OneShotClip", prefabs.transform);
		controller.OneShotClipPrefab.tag = "OneShotClip";
		controller.OneShotClipPrefab.AddComponent<GvrAudioSource>();
		controller.OneShotClipPrefab.AddComponent<DestroyOnClipStop>();
		weapon.BulletPrefab = make("Bullet", prefabs.transform);
		weapon.BulletPrefab.layer = BulletLayer;
		// Bullets carry a 0.3-radius trigger on layer 10 and fly at 60 units a second for at most
		// 2 seconds.
		Bullet bullet = weapon.BulletPrefab.AddComponent<Bullet>();
		bullet.BirdLayer = 1 << BirdLayer;
		bullet.Speed = 60;
		bullet.Lifetime = 2;
		SphereCollider bulletTrigger = weapon.BulletPrefab.AddComponent<SphereCollider>();
		bulletTrigger.radius = 0.3f;
		bulletTrigger.isTrigger = true;
		// With this, the physics step sends no trigger messages between a bullet and a bird's
		// vision sphere.
		Physics.IgnoreLayerCollision(BulletLayer, VisionLayer);

		BirdSpawner spawner = make("BirdSpawner", game.transform).AddComponent<BirdSpawner>();
		spawner.FlockPrefab = flock;
		// Around the player, half of them behind; each bird flies across the player's view.
		spawner.spawns = Enumerable.Range(0, 8).Select(i =>
		{
			// Eight directions 45 degrees apart, starting at 22.5: 22.5, 67.5 and so on up to
			// 337.5.
			Quaternion direction = Quaternion.Euler(0, 22.5f + 45 * i, 0);
			Transform spawn = make("Spawn" + i, spawner.transform).transform;
			// 25 units out, 4 up for even i and 6 for odd; i = 0 lands near (9.57, 4, 23.10).
			spawn.position = direction * Vector3.forward * 25 + Vector3.up * (4 + i % 2 * 2);
			// Each spawn faces 90 degrees clockwise of its outward direction, so a bird flying
			// forward passes sideways across the player's view rather than toward or away from it.
			spawn.rotation = direction * Quaternion.Euler(0, 90, 0);
			return spawn;
		}).ToArray();

		sky = make("SkyCamera", game.transform).AddComponent<Camera>();
		Color[] skies = { new Color(0.5f, 0.7f, 1), new Color(1, 0.6f, 0.3f), new Color(0.2f, 0.1f, 0.3f) };
		// One array per level, one inner array per spawn event, listing spawn indices: level 1
		// spawns at 0 and 1, then at 7 and 4.
		int[][][] spawns = { new[] { new[] { 0, 1 }, new[] { 7, 4 } }, new[] { new[] { 0, 1, 7 }, new[] { 6, 3 } }, new[] { new[] { 0, 7 }, new[] { 1 } } };
		controller.Levels = new Level[3];
		for (int i = 0; i < 3; i++)
		{
			Level level = controller.Levels[i] = make("Level" + (i + 1), game.transform, false).AddComponent<Level>();
			// Goals are 2, 3 and 2 for levels 1 to 3.
			level.Goal = i == 1 ? 3 : 2;
			level.ProgressMeter = meter;
			level.BirdPrefab = bird;
			level.BirdExplosionPrefab = explosion;
			level.SkyColor = skies[i];
			level.SkyCamera = sky;
			level.Music = new AudioClip("Level" + (i + 1) + "Music", 180);
			level.LastLevel = i == 2;
			// The first event of a level waits 2 seconds and each later one 8, so level 1 gets {2,
			// [0, 1]} and {8, [7, 4]}.
			level.SpawnEvents = spawns[i].Select((ids, k) => new Level.SpawnEvent { Delay = k == 0 ? 2 : 8, Spawns = ids }).ToArray();
			// Each level's city is a screen, so Show lists it while it is active.
			level.LevelContainer = screen("City" + (i + 1), game.transform);
			GameObject building = make("Building", level.LevelContainer.transform);
			building.AddComponent<Animator>();
			building.AddComponent<BurningBuilding>().Level = i + 1;
		}

		root.SetActive(true);
	}

	/// <summary>
	/// The parent setter keeps the world pose, which for a new object at the origin leaves it at
	/// the parent's world origin rather than its local one.
	/// </summary>
	static GameObject make(string name, Transform parent, bool active = true)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.SetActive(active);
		return go;
	}

	static GameObject at(string name, Transform parent, float x, float y, float z)
	{
		GameObject go = make(name, parent);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// Registers the object in screens for Show; it starts inactive unless active is set.
	/// </summary>
	GameObject screen(string name, Transform parent, bool active = false)
	{
		GameObject go = make(name, parent, active);
		screens.Add(go);
		return go;
	}

	static GameObject button(string name, Transform parent, Action click, bool active = true)
	{
		GameObject go = make(name, parent, active);
		go.AddComponent<UIButton>().onClick.Add(click);
		return go;
	}

	static MeshRenderer renderer(string name, Transform parent)
	{
		MeshRenderer meshRenderer = make(name, parent).AddComponent<MeshRenderer>();
		// The material's name joins the parent's name and the object's, so the two Fill renderers
		// get RegularCrosshairFill and CrosshairVrResultFill.
		meshRenderer.material = new Material(parent.name + name);
		return meshRenderer;
	}

	static TextMesh text(string name, Transform parent, string value)
	{
		TextMesh textMesh = make(name, parent).AddComponent<TextMesh>();
		textMesh.text = value;
		return textMesh;
	}

	/// <summary>A 3D button: a mesh with a collider on the buttons' layer.</summary>
	static GameObject target(string name, Transform parent, float x, float y, float radius)
	{
		// The button lies in its parent's plane, at z = 0.
		GameObject go = at(name, parent, x, y, 0);
		go.layer = ButtonLayer;
		go.AddComponent<MeshRenderer>().material = new Material(name);
		go.AddComponent<SphereCollider>().radius = radius;
		return go;
	}

	static Weapon.Upgrade upgrade(float chargeTime, bool passThroughBirds) => new Weapon.Upgrade { ChargeTime = chargeTime, PassThroughBirds = passThroughBirds };

	/// <summary>Fills the fields that ResultScreen and ResultScreenVr share; their buttons differ in kind.</summary>
	static void results(Component screen, string prefix, Func<string, float, Component> button)
	{
		Transform t = screen.transform;
		// Fields are found by name on the screen's own type; a name that type lacks makes GetField
		// return null and the call throw.
		void set(string field, object value) => screen.GetType().GetField(field).SetValue(screen, value);
		set("DucksText", text(prefix + "Ducks", t, ""));
		set("TotalDucksText", text(prefix + "TotalDucks", t, ""));
		set("FreeUpgradeText", text(prefix + "FreeUpgrade", t, "A free upgrade at 500 ducks").gameObject);
		set("BgRenderer", screen.gameObject.AddComponent<MeshRenderer>());
		set("WonMaterial", new Material("Won"));
		set("LostMaterial", new Material("Lost"));
		// Each name gives the field NameButton, such as RetryButton, and the object Name or
		// VrName, such as VrRetry.
		string[] names = { "Retry", "Next", "Home", "Skip" };
		for (int i = 0; i < names.Length; i++)
		{
			set(names[i] + "Button", button(prefix + names[i], i - 1.5f));
		}
	}
}
