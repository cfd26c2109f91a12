// the start: does Unity's part for the game's scripts (Android, free edition), builds the scenes, runs the frames,
// plays a free round and a mission as a player would, and prints what the player would see as it changes
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Program
{
	static Dictionary<string, string> shown = new Dictionary<string, string>();
	static List<string> open = new List<string>();
	static string[] windows = { "Bomb", "Explosion", "GameOverBox", "MissionStartWindow", "MissionEndWindow", "Window2" };
	static GoatController.GoatState goatState;

	public static void Main()
	{
		Application.platform = RuntimePlatform.Android;
		Scenes.Register();
		Application.LoadLevel("StartScene");
		Application.LoadLevel("MainMenuScene");
		Run(1);

		//a free round: keys at once, the joystick and buttons once the loading tip has gone
		Controller.SharedController().StartGamePlay(1);
		Frame(KeyCode.UpArrow);
		Frame(KeyCode.RightArrow);
		Frame(KeyCode.B);
		Run(8);
		MovingJoystick stick = new MovingJoystick();
		stick.joystickValue = new Vector2(0, 1);
		stick.joystickAxis = new Vector2(0, 0.8f);
		Send("GameController", "On_JoystickMove", stick);
		stick.joystickAxis = new Vector2(0, 0.2f);
		Send("GameController", "On_JoystickMove", stick);
		Send("GameController", "On_JoystickMoveEnd", stick);
		foreach (string button in new string[] { "JumpButton", "JumpButton2", "FireButton", "AttackButton" })
		{
			Send("GameController", "On_ButtonDown", button);
		}

		//what the goat smashes, as the town's scripts report it
		GameController.SharedController().UpdateScore(150, "Car");
		GameController.SharedController().IncreaseKillings();

		//three more bombs, then one too many
		for (int i = 0; i < 4; i++)
		{
			Send("GameController", "On_ButtonDown", "BombButton");
			Run(5);
		}
		RunUntil("GameOverBox");

		//mission 1 of environment 1, as the missions menu sets it
		Controller.SharedController().isMissions = true;
		Controller.SharedController().envNumber = 1;
		Controller.SharedController().missionNumber = 1;
		Controller.SharedController().StartGamePlay(1);
		Run(1);
		Send("MissionStartWindow", "OnStartButton", null);
		RunUntil("MissionEndWindow");
	}

	static void Send(string objectName, string message, object value)
	{
		System.Console.WriteLine("> " + message + (value is string ? " " + value : string.Empty));
		GameObject.Find(objectName).SendMessage(message, value);
		Frame();
	}

	static void Run(float seconds)
	{
		for (int i = 0; i < seconds * 10; i++)
		{
			Frame();
		}
	}

	static void RunUntil(string windowName)
	{
		while (GameObject.Find(windowName) == null)
		{
			Frame();
		}
		Run(1);
	}

	//prints a shown text when it changes
	static void Show(string name, string text)
	{
		string old;
		if (text != string.Empty && (!shown.TryGetValue(name, out old) || old != text))
		{
			System.Console.WriteLine("  " + name + ": " + text);
		}
		shown[name] = text;
	}

	static void Frame(params KeyCode[] keys)
	{
		EngineHost.Step(0.1f, keys);

		foreach (UILabel label in Object.FindObjectsOfType<UILabel>(true))
		{
			Show(label.gameObject.name, label.gameObject.activeInHierarchy ? label.text.Replace("\n", " ") : string.Empty);
		}
		foreach (string name in windows)
		{
			bool isOpen = GameObject.Find(name) != null;
			if (isOpen != open.Contains(name))
			{
				System.Console.WriteLine((isOpen ? "  shows: " : "  hides: ") + name);
				open.Remove(name);
				if (isOpen)
				{
					open.Add(name);
				}
			}
		}
		//the bombs left, which the bomb button shows
		if (GameController.SharedController())
		{
			Show("Bombs", string.Empty + typeof(GameController).GetField("maxBombCount", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameController.SharedController()));
		}
		if (GoatController.SharedController() && GoatController.SharedController().State != goatState)
		{
			goatState = GoatController.SharedController().State;
			System.Console.WriteLine("  goat: " + goatState);
		}
	}
}
