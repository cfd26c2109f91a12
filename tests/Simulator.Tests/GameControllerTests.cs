/*
 * Drives whole rounds of the game through the simulated engine and checks what a player would see:
 * labels, goat states, spawned objects, saved stats and the captured log. Each test starts a round
 * through the Controller and moves time forward in 0.1 s steps with Run or Press. Input arrives as
 * key presses or as the button and joystick messages that EasyTouch would send. Mission rounds
 * need StartMission after Mission, because their clock stays at 03:00 until the start window is
 * closed. Stats from an earlier round in the same test carry over, and the submit test's second
 * round relies on that.
 */
using UnityEngine;
using Xunit;
using State = GoatController.GoatState;

public class GameControllerTests : GameTest
{
	[Fact]
	public void FreeRoundShowsTheLoadingTipThenStartsTheClock()
	{
		controller.StartGamePlay(1);
		// one second in, the clock still reads its full three minutes because the loading tip is
		// showing.
		Run(1);
		Assert.Equal("03:00", Text("TimeLabel"));
		Assert.Equal("The more you PLAY,\nthe more you will GROW!", Text("LoadingLabel"));
		Assert.Null(Find("MissionsBox"));
		Assert.Equal("GreenBar", Find("Energy8").GetComponent<UISprite>().spriteName);
		// eight seconds in total are enough for the tip to go and for the clock to lose its first
		// second.
		Run(7);
		Assert.Null(Find("LoadingLabel"));
		Assert.Equal("02:59", Text("TimeLabel"));
	}

	[Fact]
	public void MissionRoundWaitsForItsStartWindow()
	{
		Mission(1, 1);
		Assert.Equal("Mission: 1", Text("MissionTitleLabel"));
		Assert.Equal("Start Smashing\nScore 1000 Points", Text("MissionInfoLabel"));
		Assert.Equal("0/1000", Text("MissionCountLabel"));
		// ten seconds pass with the start window open, and the clock must not move.
		Run(10);
		Assert.Equal("03:00", Text("TimeLabel"));
		StartMission();
		// unlike a free round, there is no loading tip delay once start is pressed.
		Run(1.5f);
		Assert.Null(Find("MissionStartWindow"));
		Assert.Equal("02:58", Text("TimeLabel"));
	}

	[Fact]
	public void ProRoundHasFourMinutesAndEightBombs()
	{
		controller.isProVersion = true;
		controller.StartGamePlay(1);
		Run(0.1f);
		Assert.Equal("04:00", Text("TimeLabel"));
		// each press is followed by 3.5 s, longer than the 3 s fuse in the bomb test, so each
		// press lays a new bomb and the ninth press is refused.
		for (int i = 0; i < 8; i++)
		{
			Press(KeyCode.B);
			Run(3.5f);
		}
		Press(KeyCode.B);
		Assert.Equal("Sorry, you only get\n 8 per round", Text("CountingLabel"));
	}

	[Fact]
	public void ScoringAddsAndShowsTheBonusForASecond()
	{
		Play();
		// the 1000 achievement is not logged until the Bus brings the total to 1050.
		Game.UpdateScore(600, "Car");
		Assert.Equal("600", Text("ScoreLabel"));
		Assert.Equal("Car + 600", Text("BonusLabel"));
		Game.UpdateScore(50, "coin");
		// for 50 points the bonus label shows only the name.
		Assert.Equal("coin", Text("BonusLabel"));
		Assert.DoesNotContain("ACHIEVEMENT_SCORE_1000", Log);
		Game.UpdateScore(400, "Bus");
		Assert.Contains("ACHIEVEMENT_SCORE_1000", Log);
		// a zero score leaves the total at 1050.
		Game.UpdateScore(0, "Nothing");
		Assert.Equal("1050", Text("ScoreLabel"));
		Run(1.1f);
		Assert.Null(Find("BonusLabel"));
		// 1050 + 1200 = 2250, which crosses the 2000 mark.
		Game.UpdateScore(1200, "Tank");
		Assert.Contains("ACHIEVEMENT_SCORE_2000", Log);
	}

	[Fact]
	public void FreeRoundEndsInTheGameOverBoxWithTheVideoAdOffer()
	{
		Play();
		Game.UpdateScore(300, "Car");
		// Play used 7.5 s, so after 149 more the round is about 156.5 s in, and the goat's audio
		// has switched to the 30-seconds clip.
		Run(149);
		Assert.Same(Game.seconds30Clip, Goat.GetComponent<AudioSource>().clip);
		Assert.Null(Find("GameOverBox"));
		// 32 more seconds pass the three-minute limit.
		Run(32);
		Assert.Equal("00:00", Text("TimeLabel"));
		Assert.NotNull(Find("GameOverBox"));
		Assert.NotNull(Find("Window2"));
		Assert.True(Goat.hasDied);
		Assert.Equal(State.kGoatStateDeath, Goat.State);
		Assert.Equal(300, controller.GetHighScore());
		Assert.Contains("AdManager: Leadbolt", Log);
	}

	[Fact]
	public void MissionTimeUpFailsWithNoStarsAndNoBoardScore()
	{
		Mission(1, 1);
		StartMission();
		// 181 s is just past the three-minute mission clock.
		Run(181);
		Assert.Equal("Mission\nFailed", Text("ResultLabel"));
		Assert.Null(Find("MiddleStar"));
		Assert.Null(Find("GameOverBox"));
		Assert.Equal(0, controller.GetStars(1));
		Assert.True(Goat.hasDied);
		// a failed mission submits nothing to the boards.
		Assert.DoesNotContain("submitScoreSucceededEvent", Log);
	}

	[Fact]
	public void TimePickupsExtendAndReduceTheClockButNotBelowZero()
	{
		Play();
		Game.IncreaseTime();
		Run(0.1f);
		Assert.Equal("03:14", Text("TimeLabel"));
		Assert.Equal("Time Extended", Text("MessageLabel"));
		AudioSource sound = SoundManager.SharedController().GetComponent<AudioSource>();
		Assert.True(sound.isPlaying);
		Assert.Same(SoundManager.SharedController().timeIncrementClip, sound.clip);
		Game.DecreaseTime();
		Run(0.1f);
		// going from 03:14 to 03:04 shows that a reduction takes 10 s.
		Assert.Equal("03:04", Text("TimeLabel"));
		Assert.Equal("Time Reduced", Text("MessageLabel"));
		Run(1.1f);
		Assert.Null(Find("MessageLabel"));
		// twenty reductions are far more than is left, so the clock stops at zero and the next
		// pickup shows 00:14 rather than a negative time.
		for (int i = 0; i < 20; i++)
		{
			Game.DecreaseTime();
		}
		Game.IncreaseTime();
		Run(0.1f);
		Assert.Equal("00:14", Text("TimeLabel"));
	}

	[Fact]
	public void CountersForKillsHydrantsAndPlanes()
	{
		Play();
		Game.IncreaseKillings();
		Assert.Equal("1", Text("KillsLabel"));
		// nineteen hydrants leave the rain off, and the twentieth starts it.
		for (int i = 0; i < 19; i++)
		{
			Game.IncreaseHydrants();
		}
		Assert.False(Goat.rainEffect.activeSelf);
		Game.IncreaseHydrants();
		Assert.True(Goat.rainEffect.activeSelf);
		Assert.Equal("Rain Shower", Text("MessageLabel"));
		Assert.Equal(21, controller.GetTotalRainmaker());
		Game.IncreasePlanes();
		Assert.Equal(2, controller.GetTotalSnowman());
		// the shower ends after about 20 s.
		Run(20.1f);
		Assert.False(Goat.rainEffect.activeSelf);
	}

	[Fact]
	public void RocketFliesUpOnceActivated()
	{
		Play();
		Game.ActivateRocket();
		Run(0.1f);
		Assert.True(Game.rocket.animation.IsPlaying("launch"));
		Assert.True(Game.rocket.rigidbody.velocity.y > 0);
	}

	[Fact]
	public void BombsTickExplodeAndRunOutAfterFour()
	{
		Play();
		Vector3 goat = Goat.transform.position;
		// the second press, 0.1 s later, adds no bomb.
		Press(KeyCode.B);
		Press(KeyCode.B);
		GoatBombScript[] bombs = Object.FindObjectsOfType<GoatBombScript>(true);
		Assert.Single(bombs);
		// the bomb is placed 4 units ahead of the goat in z and 2 units above it.
		Assert.Equal(goat.z + 4, bombs[0].transform.position.z, 3);
		Assert.Equal(goat.y + 2, bombs[0].transform.position.y, 3);
		// after 3 s the bomb goes off and puts the goat into its exploding state.
		Run(3);
		Assert.Equal(State.kGoatStateExploding, Goat.State);
		Assert.NotNull(Find("Explosion"));
		Run(1.2f);
		Assert.Empty(Object.FindObjectsOfType<GoatBombScript>(true));
		Run(2);
		Assert.Null(Find("Explosion"));
		// with one bomb used, three more make up the round's four, and the fifth press gets the
		// refusal.
		for (int i = 0; i < 3; i++)
		{
			Press(KeyCode.B);
			Run(3.5f);
		}
		Press(KeyCode.B);
		Assert.Equal("Sorry, you only get\n 4 per round", Text("CountingLabel"));
		// the refusal clears itself after about a second.
		Run(1.1f);
		Assert.Equal(string.Empty, Text("CountingLabel"));
		Assert.Empty(Object.FindObjectsOfType<GoatBombScript>(true));
	}

	[Fact]
	public void KeysJoystickAndButtonsMoveTheGoat()
	{
		Play();
		Press(KeyCode.UpArrow);
		Assert.True(Goat.animation.IsPlaying("jump"));
		Press(KeyCode.RightArrow);
		Assert.Equal(State.kGoatStateAttacking, Goat.State);
		// a push of 0.8 makes the goat run, 0.2 makes it walk, and the end message returns it to
		// idle.
		Stick("On_JoystickMove", 0.8f);
		Assert.Equal(State.kGoatStateRunning, Goat.State);
		Stick("On_JoystickMove", 0.2f);
		Assert.Equal(State.kGoatStateWalking, Goat.State);
		Stick("On_JoystickMoveEnd", 0);
		Assert.Equal(State.kGoatStateIdle, Goat.State);
		Send("On_ButtonDown", "JumpButton2");
		Assert.True(Goat.animation.IsPlaying("jump2"));
		Send("On_ButtonDown", "JumpButton");
		Assert.True(Goat.animation.IsPlaying("jump"));
		Send("On_ButtonDown", "FireButton");
		Assert.Equal(State.kGoatStateBreathingFire, Goat.State);
		Send("On_ButtonDown", "AttackButton");
		Assert.Equal(State.kGoatStateAttacking, Goat.State);
		Send("On_ButtonDown", "BombButton");
		Assert.Single(Object.FindObjectsOfType<GoatBombScript>(true));
	}

	[Fact]
	public void ControlsAreIgnoredWhileBlocked()
	{
		//the loading tip, then the camera's opening turn
		controller.StartGamePlay(1);
		Run(4);
		Moves();
		Mission(1, 1);
		StartMission();
		Moves();
		Run(3.5f);
		// each block is applied in turn (pause panel, elevating, dying) and lifted before the
		// next, so every Moves call tests one block on its own.
		Game.pausePanel.SetActive(true);
		Moves();
		Game.pausePanel.SetActive(false);
		Goat.isElevating = true;
		Moves();
		Goat.isElevating = false;
		Goat.State = State.kGoatStateDying;
		Moves();
		Assert.Equal(State.kGoatStateDying, Goat.State);
		// once the ragdoll is made the goat is dead, and key, button and stick input all leave it
		// in death.
		Goat.CreateRagdoll();
		Press(KeyCode.UpArrow);
		Press(KeyCode.RightArrow);
		Send("On_ButtonDown", "JumpButton");
		Stick("On_JoystickMove", 0.8f);
		Assert.Equal(State.kGoatStateDeath, Goat.State);
	}

	//an attack and a run that must change nothing
	void Moves()
	{
		State before = Goat.State;
		Send("On_ButtonDown", "AttackButton");
		Stick("On_JoystickMove", 0.8f);
		Assert.Equal(before, Goat.State);
	}

	[Fact]
	public void MissionCompletedUnlocksTheNextWithThreeStars()
	{
		// mission 12's target is 4000, and the count caps there, so two updates of 3000 show
		// 4000/4000.
		Mission(1, 12);
		StartMission();
		Game.UpdateMissionCount(3000);
		Assert.Equal("3000/4000", Text("MissionCountLabel"));
		Game.UpdateMissionCount(3000);
		Assert.Equal("4000/4000", Text("MissionCountLabel"));
		Game.UpdateScore(100, "Car");
		Game.IncreaseKillings();
		Object.Destroy(Find("AdManager"));
		Game.EndMissions(true);
		// the clock stops when the mission ends, so the label reads the same two seconds later.
		string time = Text("TimeLabel");
		Run(2);
		Assert.Equal(time, Text("TimeLabel"));
		Assert.Equal("Mission\nCompleted", Text("ResultLabel"));
		Assert.NotNull(Find("MiddleStar"));
		Assert.Equal(3, controller.GetStars(12));
		Assert.True(controller.IsMissionUnlocked(13));
		Assert.Contains("MAP1_MISSIONS", Log);
		// the high score, total score and kill stats are also recorded from a mission round.
		Assert.Equal(100, controller.GetHighScore());
		Assert.Equal(100, controller.GetTotalScore());
		Assert.Equal(1, controller.GetTotalKills());
	}

	[Fact]
	public void RoundResultIsSubmittedOnceWithItsSound()
	{
		Play();
		Game.UpdateScore(200, "Car");
		Game.IncreaseKillings();
		Game.CalculateAndSubmitScore();
		// a second call adds nothing, so the totals stay at 200 and 1.
		Game.CalculateAndSubmitScore();
		Assert.Equal(200, controller.GetTotalScore());
		Assert.Equal(1, controller.GetTotalKills());
		Assert.Same(SoundManager.SharedController().cheerClip, SoundManager.SharedController().GetComponent<AudioSource>().clip);
		// on iPhone the next submission is logged through KTGameCenter.
		Application.platform = RuntimePlatform.IPhonePlayer;
		Play();
		Game.UpdateScore(100, "Car");
		Game.CalculateAndSubmitScore();
		// 100 does not beat the earlier 200, so the high score stays at 200 and the game-over clip
		// plays instead of the cheer.
		Assert.Equal(200, controller.GetHighScore());
		Assert.Same(SoundManager.SharedController().gameOverClip, SoundManager.SharedController().GetComponent<AudioSource>().clip);
		Assert.Contains("KTGameCenter: score 100", Log);
	}

	[Fact]
	public void NightLastsTwentySeconds()
	{
		Play();
		Material day = RenderSettings.skybox;
		Goat.fireRainEffect.SetActive(true);
		// night swaps the skybox for 20 s, and its end also switches off the fire rain.
		Game.SwitchLights();
		Assert.Same(Game.nightSkybox, RenderSettings.skybox);
		Run(20.1f);
		Assert.Same(day, RenderSettings.skybox);
		Assert.False(Goat.fireRainEffect.activeSelf);
	}

	[Fact]
	public void EnergyBarsTurnRedAtThreeOrLess()
	{
		Play();
		// bars above the energy level are removed, and at three or less the remaining bars are
		// red.
		controller.SetCustomEnergy(3);
		Assert.Equal("RedBar", Find("Energy3").GetComponent<UISprite>().spriteName);
		Assert.Null(Find("Energy4"));
	}
}

public class GastaroidTests : GameTest
{
	[Fact]
	public void GastaroidRunsForwardOnceActivated()
	{
		controller.StartGamePlay(1);
		Run(0.1f);
		Gastaroid gastaroid = Game.gastroid;
		// the gastaroid stays still until Activate, then runs at 10 units per second along z.
		Assert.Equal(0, gastaroid.rigidbody.velocity.z);
		gastaroid.Activate();
		Run(0.1f);
		Assert.True(gastaroid.animation.IsPlaying("run"));
		Assert.Equal(10, gastaroid.rigidbody.velocity.z, 3);
	}
}
