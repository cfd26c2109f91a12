// the game's scenes and its "Window2" prefab as the Unity editor holds them: only the objects that the scripts'
// fields and lookups name, with their inspector values; clips, skyboxes and art are blank placeholders
using UnityEngine;

/// <summary>
/// Only registers the builders. A scene's builder runs when Application.LoadLevel loads that scene,
/// and Window2's builder runs on its first Resources.Load. While a builder runs, EngineHost holds
/// back Awake, so every field set below is already in place when the script's Awake and Start run.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		EngineHost.RegisterScene("StartScene", BuildStart);
		EngineHost.RegisterScene("MainMenuScene", BuildMainMenu);
		EngineHost.RegisterScene("GamePlayScene1", BuildGamePlay);
		EngineHost.RegisterPrefab("Window2", BuildWindow);
	}

	//the first scene: the persistent controller, free edition
	static void BuildStart()
	{
		GameObject go = new GameObject("Controller");
		Controller controller = go.AddComponent<Controller>();
		controller.source = go.AddComponent<AudioSource>();
		controller.listener = go.AddComponent<AudioListener>();
		controller.androidHighScore = "board_high_score";
		controller.androidTotalScore = "board_total_score";
		controller.androidTotalKills = "board_total_kills";
	}

	static void BuildMainMenu()
	{
		GameObject menu = new GameObject("MainMenu");
		MainMenuScript script = menu.AddComponent<MainMenuScript>();
		// Both labels are children of MainMenu, and MainMenuScript.Start fills them in the first
		// frame after the load.
		script.energyLabel = Label("EnergyLabel", menu);
		script.rankLabel = Label("RankLabel", menu);
	}

	static void BuildGamePlay()
	{
		//the game controller also receives the joystick's and buttons' messages
		GameController game = new GameObject("GameController").AddComponent<GameController>();
		game.mainLight = new GameObject("Light").AddComponent<Light>();
		game.energyGroup = new GameObject("EnergyGroup");
		for (int i = 1; i <= 8; i++)
		{
			Child("Energy" + i, game.energyGroup).AddComponent<UISprite>();
		}

		GameObject hud = new GameObject("CenterAnchor");
		hud.tag = "CenterAnchor";
		game.scoreLabel = Label("ScoreLabel", hud);
		game.timeLabel = Label("TimeLabel", hud);
		game.msgLabel = Label("MessageLabel", hud);
		game.bonusLabel = Label("BonusLabel", hud);
		game.cheerLabel = Label("CheerLabel", hud);
		game.loadingLabel = Label("LoadingLabel", hud);
		game.countingLabel = Label("CountingLabel", hud);
		game.killsLabel = Label("KillsLabel", hud);
		game.missionsBox = Child("MissionsBox", hud);
		// The bombs label is named MissionCountLabel and sits under MissionsBox, so it counts as
		// shown only while both MissionsBox and the HUD are active.
		game.bombsLabel = Label("MissionCountLabel", game.missionsBox);
		game.pausePanel = Child("PausePanel", hud);
		// The box is switched off right after it is built. GameObject.Find skips inactive objects,
		// so Program's RunUntil("GameOverBox") keeps stepping frames until the game turns this box
		// on.
		game.gameOverBox = Child("GameOverBox", hud);
		game.gameOverBox.SetActive(false);

		// Program sends OnStartButton to this object by its name, so the name has to stay
		// MissionStartWindow.
		GameObject start = Child("MissionStartWindow", hud);
		game.missionStartWindow = start.AddComponent<MissionStartWindow>();
		game.missionStartWindow.titleLabel = Label("MissionTitleLabel", start);
		game.missionStartWindow.messageLabel = Label("MissionInfoLabel", start);

		GameObject end = Child("MissionEndWindow", hud);
		game.missionEndWindow = end.AddComponent<MissionEnd>();
		game.missionEndWindow.titleLabel = Label("ResultLabel", end);
		game.missionEndWindow.killedLabel = Label("KilledLabel", end);
		game.missionEndWindow.objectsLabel = Label("ObjectsLabel", end);
		game.missionEndWindow.scoreLabel = Label("TotalScoreLabel", end);
		game.missionEndWindow.leftStar = Child("LeftStar", end);
		game.missionEndWindow.middleStar = Child("MiddleStar", end);
		game.missionEndWindow.rightStar = Child("RightStar", end);

		game.explosionEffect = new GameObject("Explosion");
		GameObject bomb = new GameObject("Bomb");
		bomb.AddComponent<GoatBombScript>();
		bomb.AddComponent<Rigidbody>();
		// EngineHost.Prefab takes the bomb out of the live list, so no frame runs its
		// GoatBombScript and Find never sees it. Instantiate puts copies into the scene, each with
		// a new Transform and fresh components whose fields are copied from these.
		game.goatBomb = EngineHost.Prefab(bomb);

		game.gastroid = Body("Gastaroid").AddComponent<Gastaroid>();
		game.rocket = Body("Rocket").AddComponent<RocketScript>();

		game.successTone = new AudioClip[] { new AudioClip(1) };
		game.failTone = new AudioClip[] { new AudioClip(1) };
		game.timesUpClip = new AudioClip(1);
		game.seconds30Clip = new AudioClip(1);
		game.nightSkybox = new Material();
		RenderSettings.skybox = new Material();

		GameObject goat = Body("Goat");
		GoatController goatController = goat.AddComponent<GoatController>();
		// The goat's two effects are child objects, built inactive.
		goatController.rainEffect = Child("RainEffect", goat);
		goatController.rainEffect.SetActive(false);
		goatController.fireRainEffect = Child("FireRainEffect", goat);
		goatController.fireRainEffect.SetActive(false);

		GameObject mainCamera = new GameObject("Main Camera");
		// It is tagged MainCamera, the tag that Unity's Camera.main looks for.
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<CameraScript>();

		SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
		sound.cheerClip = new AudioClip(1);
		sound.gameOverClip = new AudioClip(1);
		sound.timeIncrementClip = new AudioClip(1);

		// Window's OK button reaches the ad code through AdManager.SharedController(), so the
		// gameplay scene holds one AdManager.
		new GameObject("AdManager").AddComponent<AdManager>();
	}

	/// <summary>
	/// Runs inside LoadPrefab, which takes the result out of the scene, so any Window2 that shows
	/// is a copy made by Instantiate.
	/// </summary>
	static GameObject BuildWindow()
	{
		GameObject window = new GameObject("Window2");
		window.AddComponent<Window>().messageLabel = Label("WindowLabel", window);
		return window;
	}

	//an object moved by its rigidbody and animated
	static GameObject Body(string name)
	{
		// GoatController and RocketScript reach their rigidbody and animation through
		// GetComponent, which gives null when these components are missing.
		GameObject go = new GameObject(name);
		go.AddComponent<Rigidbody>();
		go.AddComponent<Animation>();
		return go;
	}

	static GameObject Child(string name, GameObject parent)
	{
		GameObject child = new GameObject(name);
		// Setting the parent keeps the world position. Parent and child both start at the origin,
		// so the child's local position is zero as well.
		child.transform.parent = parent.transform;
		return child;
	}

	static UILabel Label(string name, GameObject parent)
	{
		return Child(name, parent).AddComponent<UILabel>();
	}
}
