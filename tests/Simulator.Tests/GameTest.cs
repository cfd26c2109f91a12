using System.IO;
using UnityEngine;
using Xunit;

//the engine's state is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

//each test starts clean on the example's first scene, Android, free edition, with the log captured
public abstract class GameTest
{
	readonly StringWriter log = new StringWriter();

	protected GameTest()
	{
		// Inactive objects are included, so nothing from a previous test survives.
		foreach (GameObject go in Object.FindObjectsOfType<GameObject>(true))
		{
			Object.Destroy(go);
		}
		PlayerPrefs.DeleteAll();
		Application.platform = RuntimePlatform.Android;
		// Console output is captured here, and Log and Count read it.
		System.Console.SetOut(log);
		Scenes.Register();
		Application.LoadLevel("StartScene");
	}

	protected string Log => log.ToString();
	protected static Controller controller => Controller.SharedController();
	protected static GameController Game => GameController.SharedController();
	protected static GoatController Goat => GoatController.SharedController();
	protected static GameObject Find(string name) => GameObject.Find(name);
	protected static string Text(string name) => Find(name).GetComponent<UILabel>().text;
	/// <summary>
	/// Counts non-overlapping occurrences: "a-b-a" split on "a" gives 3 pieces, so 2.
	/// </summary>
	protected static int Count(string text, string part) => text.Split(part).Length - 1;

	protected static void Run(float seconds)
	{
		// Steps are 0.1 s each, and the time is rounded with banker's rounding: Run(1.1f) takes 11
		// steps, Run(0.25f) only 2.
		for (int i = 0; i < System.Math.Round(seconds * 10); i++)
		{
			EngineHost.Step(0.1f);
		}
	}

	/// <summary>
	/// One 0.1 s step with the key down.
	/// </summary>
	protected static void Press(KeyCode key) => EngineHost.Step(0.1f, key);

	//a free round of level 1, its loading tip gone and the clock running
	protected static void Play()
	{
		controller.StartGamePlay(1);
		Run(7.5f);
	}

	protected static void Mission(int env, int mission)
	{
		// Set before StartGamePlay, so the round starts as a mission with these numbers.
		controller.isMissions = true;
		controller.envNumber = env;
		controller.missionNumber = mission;
		controller.StartGamePlay(1);
		Run(0.1f);
	}

	protected static void StartMission() => Find("MissionStartWindow").SendMessage("OnStartButton", null);

	//a message as EasyTouch sends it to the game controller
	protected static void Send(string message, object value) => Find("GameController").SendMessage(message, value);

	protected static void Stick(string message, float axisY)
	{
		MovingJoystick stick = new MovingJoystick();
		stick.joystickAxis = new Vector2(0, axisY);
		// Only the Y axis varies between calls; the value is fixed.
		stick.joystickValue = new Vector2(0, 1);
		Send(message, stick);
	}

	//the leaderboards the Controller uses, fresh for the test
	protected static void Boards(string name)
	{
		// These ids and the stub's best scores are static and outlive a test, so each test gets
		// its own name prefix.
		Controller.androidHighScoreKey = name + "_high";
		Controller.androidTotalKillsKey = name + "_kills";
		Controller.androidTotalScoreKey = name + "_total";
	}
}
