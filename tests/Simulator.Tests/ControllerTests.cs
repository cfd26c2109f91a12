using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ControllerTests : GameTest
{
	[Fact]
	public void StartUpKeepsOneControllerAndSignsInAfterAMoment()
	{
		Controller first = controller;
		Assert.False(first.isProVersion);
		Assert.Equal(480, first.refillTime);
		Assert.Equal("board_high_score", Controller.androidHighScoreKey);
		Application.LoadLevel("StartScene");
		Application.LoadLevel("MainMenuScene");
		Assert.Same(first, controller);
		Assert.Single(Object.FindObjectsOfType<Controller>(true));
		// Loading the start scenes again must not add a second Controller, and sign-in waits for
		// later frames: one success appears only after 0.3 seconds have run.
		Assert.DoesNotContain("authenticationSucceededEvent", Log);
		Run(0.3f);
		Assert.Equal(1, Count(Log, "authenticationSucceededEvent"));
	}

	[Fact]
	public void AmazonCountsAsProWithTheProIdsAndRefillTime()
	{
		// A fresh Controller is built on an inactive object, so isAmazon and the pro id are set
		// before it wakes on activation.
		Object.Destroy(controller.gameObject);
		GameObject go = new GameObject("Controller");
		go.SetActive(false);
		Controller amazon = go.AddComponent<Controller>();
		amazon.isAmazon = true;
		amazon.proHighScoreGCId = "pro_high";
		go.SetActive(true);
		Assert.True(amazon.isProVersion);
		Assert.Equal(360, amazon.refillTime);
		Assert.Equal("pro_high", Controller.highScoreId);
	}

	[Fact]
	public void EnergyIsSpentWithTheFullReminderAndShownOnTheMenu()
	{
		Application.LoadLevel("MainMenuScene");
		Run(0.1f);
		// A fresh store holds a full eight; spending one schedules the full-energy reminder one
		// free refill time ahead, 480 seconds, hence the 470 to 481 second window around now.
		Assert.Equal(8, controller.GetEnergyCount());
		Assert.True(controller.DecreaseEnergy());
		Assert.Equal(7, controller.GetEnergyCount());
		LocalNotification[] notes = NotificationServices.scheduledLocalNotifications;
		LocalNotification note = notes[notes.Length - 1];
		Assert.Contains("Your energy is full", note.alertBody);
		Assert.InRange((note.fireDate - System.DateTime.Now).TotalSeconds, 470, 481);
		controller.SetCustomEnergy(5);
		Assert.Equal("5", Text("EnergyLabel"));
	}

	[Fact]
	public void EnergyRefillsOnePerRefillTimeUpToEightAndStopsAtZero()
	{
		controller.SetCustomEnergy(2);
		// With 2 energy and the last refill 970 seconds ago, 970 / 480 gives 2 whole refills, so
		// 4; at 48000 seconds, 100 refills are capped at 8.
		Backdate(2 * 480 + 10);
		Assert.Equal(4, controller.GetEnergyCount());
		Backdate(100 * 480);
		Assert.Equal(8, controller.GetEnergyCount());
		controller.SetCustomEnergy(1);
		Backdate(100 * 480);
		// UpdateEnergy is expected to move the stored refill time to now, so the difference reads
		// near zero.
		controller.UpdateEnergy();
		Assert.InRange(controller.GetTimeDiff(), 0, 5);
		Assert.Equal(8, controller.GetEnergyCount());
		// Values above eight read back as eight, and at zero DecreaseEnergy refuses and leaves
		// zero.
		controller.SetCustomEnergy(12);
		Assert.Equal(8, controller.GetEnergyCount());
		controller.SetCustomEnergy(0);
		Assert.False(controller.DecreaseEnergy());
		Assert.Equal(0, controller.GetEnergyCount());
	}

	//the last refill time, stored as the Controller stores it
	static void Backdate(int seconds)
	{
		// The entry's key is this string followed by its hash code, and its value is the hash,
		// then the time twice, joined by $. String hash codes can differ between .NET processes,
		// so the key only matches within one run.
		string key = "lTklqwkedaslklk";
		// Seconds since 1970 in UTC, minus the wanted age, truncated to an int.
		int time = (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds - seconds;
		PlayerPrefs.SetString(key + key.GetHashCode(), key.GetHashCode() + "$" + time + "$" + time);
	}

	[Fact]
	public void EnergyRefillPurchaseFailsUnpaidAndFillsWhenPaid()
	{
		Object.Destroy(controller.gameObject);
		// The controller is rebuilt for the iPhone platform from StartScene. The KTInApp stub
		// fails every purchase, so energy stays 2. Calling the KTPurchaseSuccessful delegate,
		// which the controller must have hooked, stands for a paid refill and fills to eight.
		Application.platform = RuntimePlatform.IPhonePlayer;
		Application.LoadLevel("StartScene");
		Run(1.1f);
		controller.SetCustomEnergy(2);
		controller.PurchaseEnergy();
		Assert.Contains("purchase failed", Log);
		Assert.Equal(2, controller.GetEnergyCount());
		KTInApp.SharedController().KTPurchaseSuccessful(Controller.energyRefillId);
		Assert.Equal(8, controller.GetEnergyCount());
	}

	[Fact]
	public void PlayerRecordsAddUpAndOnlyAHigherScoreCounts()
	{
		// A high score counts only when higher. Totals add: 4000 + 2000 = 6000, which is level 3.
		// Kills add to 12, and each addition raises the kills achievement by that amount, 7 here.
		// After adding 4 rainmakers the total reads 5, and after 1 snowman it reads 2.
		Assert.True(controller.SetHighScore(500));
		Assert.False(controller.SetHighScore(300));
		Assert.Equal(500, controller.GetHighScore());
		controller.SetTotalScore(4000);
		controller.SetTotalScore(2000);
		Assert.Equal(6000, controller.GetTotalScore());
		Assert.Equal(3, controller.GetLevel());
		controller.SetTotalKills(5);
		controller.SetTotalKills(7);
		Assert.Equal(12, controller.GetTotalKills());
		Assert.Contains("PLAY_GAMES_ACHIEVEMENT_KILLS_1 up 7 steps", Log);
		controller.SetTotalRainmaker(4);
		Assert.Equal(5, controller.GetTotalRainmaker());
		controller.SetTotalSnowman(1);
		Assert.Equal(2, controller.GetTotalSnowman());
		Assert.True(controller.SetScore(10));
		Assert.False(controller.SetScore(5));
		Assert.Equal(10, controller.GetScore());
	}

	[Fact]
	public void LevelAndAchievementThresholds()
	{
		// The level is 1 + total / 3000 by these checks: 2999 gives 1 and 3000 gives 2. Then 3000
		// + 97000 = 100000 reaches the first score achievement and 100 kills reach SMASH_100.
		// Adding 101500 makes 201500, past 200000, and 650 kills pass 500.
		Assert.Equal(1, controller.GetLevel());
		Assert.False(controller.SetHighScore(0));
		controller.SetTotalScore(2999);
		Assert.Equal(1, controller.GetLevel());
		controller.SetTotalScore(1);
		Assert.Equal(2, controller.GetLevel());
		Assert.DoesNotContain("ACHIEVEMENT_SCORE_100000", Log);
		controller.SetTotalScore(97000);
		controller.SetTotalKills(100);
		Assert.Contains("GAMECENTER_ACHIEVEMENT_SCORE_100000", Log);
		Assert.Contains("GAMECENTER_ACHIEVEMENT_SMASH_100", Log);
		controller.SetTotalScore(101500);
		controller.SetTotalKills(550);
		Assert.Contains("GAMECENTER_ACHIEVEMENT_SCORE_200000", Log);
		Assert.Contains("GAMECENTER_ACHIEVEMENT_SMASH_500", Log);
	}

	[Fact]
	public void LevelsUnlockOneByOne()
	{
		// Unlocking one level opens that level alone, not those before or after it.
		controller.UnlockLevel(3);
		Assert.True(controller.IsLevelUnlocked(3));
		Assert.False(controller.IsLevelUnlocked(2));
		Assert.False(controller.IsLevelUnlocked(4));
	}

	[Fact]
	public void MissionsUnlockPerEnvironmentAndStarsAreNeverLowered()
	{
		// Unlocks are kept per environment. Stars for the current mission keep their highest
		// value, and a mission with none reads 0. Mission 2 of environment 2 gives 180 seconds;
		// environment 6 gives 60 seconds free and 120 seconds pro.
		controller.envNumber = 1;
		Assert.True(controller.IsMissionUnlocked(1));
		Assert.False(controller.IsMissionUnlocked(2));
		controller.UnlockMission(2);
		Assert.True(controller.IsMissionUnlocked(2));
		controller.envNumber = 2;
		Assert.False(controller.IsMissionUnlocked(2));
		controller.missionNumber = 2;
		controller.SetStars(3);
		controller.SetStars(1);
		Assert.Equal(3, controller.GetStars(2));
		Assert.Equal(0, controller.GetStars(3));
		Assert.Equal(10, controller.GetMissionCount());
		Assert.Equal("Rally Racing\nSmash 10 Cars", controller.GetMissionInfo());
		Assert.Equal(180, controller.GetMissionTime());
		controller.envNumber = 6;
		Assert.Equal(60, controller.GetMissionTime());
		controller.isProVersion = true;
		Assert.Equal(120, controller.GetMissionTime());
	}

	[Fact]
	public void RiderOptionAndPurchasesRead()
	{
		Assert.False(controller.GetRiderValue());
		controller.SetRiderValue(true);
		Assert.True(controller.GetRiderValue());
		controller.SetRiderValue(false);
		Assert.False(controller.GetRiderValue());
		Assert.False(controller.IsUnlimitedTimePurchased());
		Assert.False(controller.IsUnlimitedDynamitePurchased());
	}

	[Fact]
	public void StartGamePlayLoadsTheLevel()
	{
		controller.StartGamePlay(1);
		Assert.Equal("GamePlayScene1", Application.loadedLevelName);
		Assert.True(Game);
	}

	[Fact]
	public void SignInLoadsTheBoardsAndShowsTheRankOnTheMainMenu()
	{
		// Boards prefixes the leaderboard ids, as the names used below show. The rank label first
		// shows the stored rank 0, then the stub's rank 1 once the boards load after sign-in.
		Boards("menu");
		PlayGameServices.authenticate();
		PlayGameServices.submitScore("menu_high", 700);
		KTGameCenter.SharedCenter().highScoreRank = 0;
		Application.LoadLevel("MainMenuScene");
		Run(0.1f);
		Assert.Equal("Rank: 0", Text("RankLabel"));
		Run(0.2f);
		Assert.Equal("Rank: 1", Text("RankLabel"));
	}

	[Fact]
	public void FinishedRoundsAddUpOnTheCumulativeBoards()
	{
		Boards("add");
		Dictionary<string, long> best = new Dictionary<string, long>();
		// Records each board's best as the stub reports it: the high score keeps the larger round
		// (200), the total adds 100 + 200 = 300, and kills add 1 + 1 = 2.
		System.Action<string, Dictionary<string, object>> record = (id, report) => best[id] = (long)report["best"];
		GPGManager.submitScoreSucceededEvent += record;
		Run(0.3f);
		for (int round = 1; round <= 2; round++)
		{
			controller.StartGamePlay(1);
			Run(0.1f);
			Game.UpdateScore(100 * round, "Car");
			Game.IncreaseKillings();
			Game.CalculateAndSubmitScore();
		}
		GPGManager.submitScoreSucceededEvent -= record;
		Assert.Equal(200, best["add_high"]);
		Assert.Equal(300, best["add_total"]);
		Assert.Equal(2, best["add_kills"]);
	}

	[Fact]
	public void UnknownSignInErrorIsRetriedOnceAndRefreshesTheProfile()
	{
		Boards("profile");
		PlayGameServices.authenticate();
		PlayGameServices.submitScore("profile_kills", 3);
		// The profile scene is built here so that ProfileScript gets its three rank labels.
		EngineHost.RegisterScene("ProfileScene", () =>
		{
			ProfileScript profile = new GameObject("Profile").AddComponent<ProfileScript>();
			profile.highScoreRankLabel = new GameObject("High").AddComponent<UILabel>();
			profile.totalScoreRankLabel = new GameObject("Total").AddComponent<UILabel>();
			profile.killsRankLabel = new GameObject("Kills").AddComponent<UILabel>();
		});
		Application.LoadLevel("ProfileScene");
		// The count is already 1 from the direct sign-in. A network error is not retried, and two
		// unknown errors bring only one more sign-in. The profile then shows the kills rank, 1.
		GPGManager.authenticationFailedEvent("Network error");
		Assert.Equal(1, Count(Log, "authenticationSucceededEvent"));
		GPGManager.authenticationFailedEvent("Unknown error");
		GPGManager.authenticationFailedEvent("Unknown error");
		Assert.Equal(2, Count(Log, "authenticationSucceededEvent"));
		Assert.Equal("Rank: 1", Text("Kills"));
	}

	[Fact]
	public void VideoAdOfferOpensTheWindowFirstThenTheAdUntilTheFifth()
	{
		controller.StartGamePlay(1);
		// After six checks 0.6 seconds apart, two offer windows exist and four ads have been asked
		// for. OK on the first window asks for a fifth ad and closes it. Once pro, no ad is asked
		// for and no window opens.
		for (int i = 0; i < 6; i++)
		{
			controller.CheckForChartboostVideo();
			Run(0.6f);
		}
		Window[] windows = Object.FindObjectsOfType<Window>(true);
		Assert.Equal(2, windows.Length);
		Assert.Equal(4, Count(Log, "Chartboost video asked for"));
		Assert.Same(GameObject.FindWithTag("CenterAnchor").transform, windows[0].transform.parent);
		Assert.Equal("Watch a short video?", windows[0].messageLabel.text);
		windows[0].gameObject.SendMessage("OnOkButton", null);
		Assert.Equal(5, Count(Log, "Chartboost video asked for"));
		Assert.Single(Object.FindObjectsOfType<Window>(true));
		controller.isProVersion = true;
		controller.CheckForChartboostVideo();
		Run(0.6f);
		Assert.Equal(5, Count(Log, "Chartboost video asked for"));
		Assert.Single(Object.FindObjectsOfType<Window>(true));
	}

	[Fact]
	public void IOSVersionIsTheMajorVersion()
	{
		// Only the major number is taken from the OS string: "iPhone OS 7.1.2" gives 7.
		SystemInfo.operatingSystem = "iPhone OS 7.1.2";
		Assert.Equal(7f, controller.iOSVersion);
	}
}
