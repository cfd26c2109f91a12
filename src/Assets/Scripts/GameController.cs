/*
 * Runs one round. Start reads the Controller's mode, purchases and mission data to set the round
 * time, bomb allowance and HUD; Update polls keys and counts the timer down once the loading label
 * is hidden. Other scripts reach the first instance through SharedController to add score, time,
 * kills and mission progress. A round ends when time runs out, through UpdateTime, or on success,
 * through EndMissions; both idle the goat and make a ragdoll, and with a Controller present call
 * CalculateAndSubmitScore, which submits once per round. Input callbacks gate goat actions on
 * pause, camera rotation, loading label and goat state.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Set true when a joystick touch or move starts or continues, and false on move end or touch
	/// up; this class only writes it.
	/// </summary>
	[HideInInspector]public bool isUsingControls;
	
	//lighting
	public Light mainLight;
	
	//static shared instance
	private static GameController sharedInstance;
	
	//Game Time
	private float time;
	
	//player energy
	public GameObject energyGroup;
	
	//Game score labels
	public UILabel scoreLabel;
	public UILabel timeLabel;
	public UILabel msgLabel;
	public UILabel bonusLabel;
	public UILabel cheerLabel;
	
	//score and bomb count
	private int score;
	/// <summary>
	/// Bombs left this round: 4 by default, 8 with unlimited dynamite or the pro version.
	/// InitalizeBomb lowers it by one per bomb.
	/// </summary>
	private int maxBombCount;
	public UILabel loadingLabel;
	public UILabel countingLabel;
	
	//kill and other stats
	public UILabel killsLabel;
	/// <summary>
	/// Seconds left on the rocket countdown shown in countingLabel; StartRocketCount lowers it once
	/// a second.
	/// </summary>
	private int rocketCount;
	private int totalKillings;
	/// <summary>
	/// Running count for this round; reaching exactly 20 starts the rain shower once.
	/// </summary>
	private int totalHydrants;
	private int totalPlanes;
	
	//missions
	public UILabel bombsLabel;
	public GameObject missionsBox;
	
	//explosions
	public GameObject explosionEffect;
	
	//bomb object
	public GameObject goatBomb;
	/// <summary>
	/// Cleared by InitalizeBomb and set again only by TogglePlaceBomb, so a new bomb can't be
	/// placed until that call comes.
	/// </summary>
	private bool canPlaceBomb;
	
	//train object
	public GameObject trainGroup;
	
	//effects and sprites
	public GameObject coinsSprite;
	
	//panel for pause
	public GameObject pausePanel;
	
	//gastroid object
	public Gastaroid gastroid;
	
	//mission start window
	public MissionStartWindow missionStartWindow;
	
	//mission end window for the goat
	public MissionEnd missionEndWindow;
	
	public GameObject gameOverBox;
	
	//missiles
	public RocketScript rocket;
	/// <summary>
	/// Mission progress shown as "count/target" in bombsLabel; UpdateMissionCount keeps it at or
	/// below the target.
	/// </summary>
	private int missionCount;
	/// <summary>
	/// Makes LaunchRocket start its countdown only once per round.
	/// </summary>
	private bool isRocketLaunched;
	
	//mission success and failure tones
	public AudioClip[] successTone;
	public AudioClip[] failTone;
	
	public AudioClip timesUpClip;
	
	public AudioClip seconds30Clip;
	
	//for day and night light
	public Material nightSkybox;
	[HideInInspector]public Material daySkybox;
	/// <summary>
	/// Once true, UpdateTime returns at once, so the clock freezes on its last shown value.
	/// </summary>
	[HideInInspector]public bool areMissionCompleted;
	
	//for creating new train
	[HideInInspector]public bool createNewTrain;
	
	//use for toggling lighting
	private bool switchLight;
 	/// <summary>
 	/// Makes the times-up clip play only once after the clock reaches zero.
 	/// </summary>
 	private bool isLastMinSoundPlayed;
	/// <summary>
	/// Makes the 30-second warning clip play only once.
	/// </summary>
	private bool is30SecSoundPlayed;
	
	/// <summary>
	/// Shared by the failure and success paths so the video check runs at most once per round.
	/// </summary>
	private bool hasCheckedForCBVideo;
	
	// Use this for initialization
	void Awake()
	{
		// Only the first GameController to wake registers; a later instance leaves sharedInstance
		// pointing at the earlier one.
		if (sharedInstance == null)
		{
			sharedInstance = this;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
 		// Sets a mid grey ambient light of about 0.6 per channel; the Update lighting branch fades
 		// it from here toward dark grey.
 		RenderSettings.ambientLight = new Color (152/255f, 152/255f, 152/255f);
		// Kept so HideFireRainEffect can put the day skybox back after SwitchLights.
		daySkybox = RenderSettings.skybox;
		
		//mission start and end windows are deactivated by default to make it easy to make changes
		missionEndWindow.gameObject.SetActive(false);
		missionStartWindow.gameObject.SetActive(false);
		pausePanel.SetActive(false);
		
		isRocketLaunched = false;
		createNewTrain = false;
		
		isUsingControls = false;
		
		canPlaceBomb = true;
		
		//default time is 3 mins
		time = 3 * 60;
		
		//4 bombs per round by default
		maxBombCount = 4;
		
		//rocket will launch in 10 secs
		rocketCount = 10;
		
		// Starts at zero so the "0/N" text set below for missions matches the counter.
		missionCount = 0;
		
		isLastMinSoundPlayed = false;
		
		switchLight = false;
		areMissionCompleted = false;
		hasCheckedForCBVideo = false;
		is30SecSoundPlayed = false;
		// Reset here so each round can submit its score once; the field is declared further down
		// beside CalculateAndSubmitScore.
		isScoreSubmitted = false;

		// With no Controller the defaults above stay (180 seconds, 4 bombs) and the energy, mode
		// and mission setup below is skipped.
		if (Controller.SharedController())
		{
			UpdateEnergy();
			
			// Turns off the Controller's own AudioSource and listener for this scene; nothing in
			// this class turns them back on.
			Controller.SharedController().source.enabled = false;
			Controller.SharedController().listener.enabled = false;
			
			int missionNumber = Controller.SharedController().missionNumber;
			// Environments 1 and 3 use one name table and all other environments use the second;
			// mission numbers outside 1 to 6 leave the string empty.
			string massMissionType = string.Empty;
			
			if (Controller.SharedController().envNumber == 1 || Controller.SharedController().envNumber == 3)
			{
				switch (missionNumber)
				{
				case 1:
					massMissionType = "Shrooms";
					break;
				case 2:
					massMissionType = "Barrel";
					break;
				case 3:
					massMissionType = "Horses";
					break;
				case 4:
					massMissionType = "People";
					break;
				case 5:
					massMissionType = "Knights";
					break;
				case 6:
					massMissionType = "Boxes";
					break;
				}
			}
			else
			{
				switch (missionNumber)
				{
				case 1:
					massMissionType = "Crates";
					break;
				case 2:
					massMissionType = "Lamps";
					break;
				case 3:
					massMissionType = "Horses";
					break;
				case 4:
					massMissionType = "People";
					break;
				case 5:
					massMissionType = "Knights";
					break;
				case 6:
					massMissionType = "Boxes";
					break;
				}
			}
			
			// Either purchase gives 240 seconds (120 * 2) and 8 bombs; in missions mode the time
			// is replaced below by GetMissionTime, while the 8 bombs stay.
			if (Controller.SharedController().IsUnlimitedDynamitePurchased () || Controller.SharedController().isProVersion)
			{
				//the total dynamite is 8
				time = 120 * 2;
				maxBombCount = 8;
			}
			

			//config missions
			if (!Controller.SharedController().isMissions)
			{
				//loading label is set to the first text in the free mode
				loadingLabel.text = "The more you PLAY,\nthe more you will GROW!";
				// Free mode hides the mission box; the loading label keeps its text, so the clock
				// waits until that label is removed.
				missionsBox.SetActive(false);
			}
			else
			{
				//mission number and their types are set in missionsWindow
 				bombsLabel.text = "0" + "/" + Controller.SharedController().GetMissionCount();
 				// Missions take their length from the Controller, replacing both the default and
 				// the purchase time.
 				time = Controller.SharedController().GetMissionTime();

				// With empty text the removal check near the end of Start skips the label, so the
				// clock stays stopped until the label is deactivated.
				loadingLabel.text = string.Empty;
				
				missionStartWindow.titleLabel.text = "Mission: " + Controller.SharedController().missionNumber;
				missionStartWindow.messageLabel.text = Controller.SharedController().GetMissionInfo();
				
				// Shown here after being hidden at the top of Start, so it only appears in
				// missions mode.
				missionStartWindow.gameObject.SetActive(true);
			}
		}
		
		//disable the explosion by default
		if (explosionEffect)
		{
			// Kept hidden until PlayExplosion moves it to a bomb and turns it on.
			explosionEffect.SetActive(false);
		}
		
		//calculate the time
		int minutes = (int)time / 60;
		// The float is cast before dividing, so 180 gives 03:00 and 95.7 gives 95 seconds, shown
		// as 01:35.
		int seconds = (int)time % 60;
 		
 		//some fancy formating :)
		string min = minutes.ToString("00");
		string sec = seconds.ToString("00");
		
		timeLabel.text = string.Empty + min + ":" + sec;
		
		score = 0;
		
		msgLabel.gameObject.SetActive(false);
		bonusLabel.gameObject.SetActive(false);
		cheerLabel.gameObject.SetActive(false);
		
		// Only the active free-mode label with text gets removed: on phones after seven seconds
		// through RemoveLoadingLabel, elsewhere at once, which lets the clock start on the next
		// frame.
		if (loadingLabel.gameObject.activeSelf && !loadingLabel.text.Equals(string.Empty))
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				//remove the extra long loading message after a delay
				StartCoroutine(RemoveLoadingLabel());
			}
			else
			{
				loadingLabel.gameObject.SetActive(false);
			}
 		}
		
		countingLabel.text = string.Empty;
		
		if (AdManager.SharedController())
		{
		}
		
		totalKillings = 0;
		// The kills counter starts at zero on the HUD.
		killsLabel.text = totalKillings.ToString();
 	}
	
	//update the energy for the hud
	public void UpdateEnergy()
	{
		// Falls back to 8 without a Controller. With 3 or fewer the shown bars turn red, otherwise
		// green.
		int energyCount = 8;
		if (Controller.SharedController())
		{
			energyCount = Controller.SharedController().GetEnergyCount();
		}
		
		bool isLow = false;
		
		//energy count is low, so we switch the green to red
		if (energyCount <= 3)
		{
			isLow = true;
		}
		
		// Looks children up by name, so they must be named Energy1 up to the child count. With 8
		// children and an energy of 3, bars 1 to 3 show red and 4 to 8 are hidden; with 5, bars 1
		// to 5 show green.
		for (int i = 0; i < energyGroup.transform.childCount; i++) 
		{
			GameObject child = energyGroup.transform.FindChild("Energy" + (i + 1)).gameObject;
			
			if (i + 1 <= energyCount)
			{
				if (isLow)
				{
					child.GetComponent<UISprite>().spriteName = "RedBar";
				}
				else
				{
					child.GetComponent<UISprite>().spriteName = "GreenBar";
				}
				
				child.SetActive(true);
			}
			else
			{
				child.SetActive(false);
			}
		}
	}
 	
	// Update is called once per frame
	void Update ()
	{
		// Keyboard jump and attack are refused while the goat is exploding, dying or dead; unlike
		// On_ButtonDown, they don't check pause, camera rotation or the loading label.
		if (Input.GetKeyDown (KeyCode.UpArrow) && GoatController.SharedController().State != GoatController.GoatState.kGoatStateExploding && GoatController.SharedController().State != GoatController.GoatState.kGoatStateExplodingDown && GoatController.SharedController().State != GoatController.GoatState.kGoatStateDeath && GoatController.SharedController().State != GoatController.GoatState.kGoatStateDying && !GoatController.SharedController().hasDied) 
		{
			GoatController.SharedController().Jump();
		}

		if (Input.GetKeyDown (KeyCode.RightArrow) && GoatController.SharedController().State != GoatController.GoatState.kGoatStateExploding && GoatController.SharedController().State != GoatController.GoatState.kGoatStateExplodingDown && GoatController.SharedController().State != GoatController.GoatState.kGoatStateDeath && GoatController.SharedController().State != GoatController.GoatState.kGoatStateDying && !GoatController.SharedController().hasDied) 
		{
			GoatController.SharedController().Attack();
		}
		
		// B goes straight to PlaceBomb, so only the bomb allowance and canPlaceBomb limit it.
		if (Input.GetKeyDown (KeyCode.B))
		{
			PlaceBomb();
		}
		
		//start the game timer
		if (!loadingLabel.gameObject.activeSelf)
		{
			// The clock only runs once the loading label is inactive.
			UpdateTime();
		}
		
		//lighting test
		if (switchLight)
		{
			// Moves ambient light a deltaTime * 0.5 share of the way toward 25/255 grey each frame
			// and lowers the main light by 0.25 per second, floored at 0.25; from an intensity of
			// 1 the floor is reached after 3 seconds.
			RenderSettings.ambientLight = Color.Lerp(RenderSettings.ambientLight, new Color(25/255f, 25/255f, 25/255f), Time.deltaTime * 0.5f);
			
			mainLight.intensity -= Time.deltaTime * 0.25f;
			
			if (mainLight.intensity < 0.25f)
			{
				mainLight.intensity = 0.25f;
			}
		}
	}
	
	/// <summary>
	/// Returns the instance registered in Awake, or null before any GameController has woken.
	/// </summary>
	public static GameController SharedController()
	{
		return sharedInstance;
	}
	
 	/// <summary>
 	/// Ignored once time is up or when val is not positive; name must not be null. A name
 	/// containing "coin" is shown alone, otherwise as "name + val".
 	/// </summary>
 	public void UpdateScore(int val, string name)
	{
		if (time > 0 && val > 0)
		{
			if (name.Contains("coin"))
			{
				bonusLabel.text = name;
			}
			else
			{
				bonusLabel.text = name + " + " + val;
			}
			
			score += val;
			
			// Each threshold fires only on the call that crosses it. Because the checks are an
			// else-if chain, one call crossing several thresholds submits only the highest: going
			// from 900 to 2100 unlocks the 2000 one only.
			if (score >= 5000 && score - val < 5000)
			{
				KTGameCenter.SharedCenter().SubmitAchievement(100, "YOUR_GAMECENTER_ACHIEVEMENT_SCORE_5000", true);
				
				
				// The Play Games unlock is skipped when the Controller's isAmazon flag is set.
				if (!Controller.SharedController().isAmazon)
				{
					PlayGameServices.unlockAchievement("YOUR_PLAY_GAMES_ACHIEVEMENT_SCORE_5000", true);
				}
			}
			else if (score >= 2000 && score - val < 2000)
			{
				KTGameCenter.SharedCenter().SubmitAchievement(100, "YOUR_GAMECENTER_ACHIEVEMENT_SCORE_2000", true);
				
				
				if (!Controller.SharedController().isAmazon)
				{
					PlayGameServices.unlockAchievement("YOUR_PLAY_GAMES_ACHIEVEMENT_SCORE_2000", true);
				}
			}
			else if (score >= 1000 && score - val < 1000)
			{
				KTGameCenter.SharedCenter().SubmitAchievement(100, "YOUR_GAMECENTER_ACHIEVEMENT_SCORE_1000", true);
				
				
				if (!Controller.SharedController().isAmazon)
				{
					PlayGameServices.unlockAchievement("YOUR_PLAY_GAMES_ACHIEVEMENT_SCORE_1000", true);
				}
			}
				
			scoreLabel.text = string.Empty + score;
			
			// The bonus label only appears for a non-empty name, but HideBonus still hides it one
			// second later.
			if (!name.Equals(string.Empty))
			{
				bonusLabel.gameObject.SetActive(true);
			}
			
			StartCoroutine(HideBonus());
		}
	}
	
	public void IncreaseTime()
	{
		// Adds 15 seconds with no upper limit.
		time += 15;
		
		msgLabel.text = "Time Extended";
		
		// Turning the label off and on again re-enables it even if it is already showing;
		// HideTimeMessage hides it after one second.
		msgLabel.gameObject.SetActive(false);
		msgLabel.gameObject.SetActive(true);
		
		StartCoroutine(HideTimeMessage());
		
		SoundManager.SharedController().PlayTimeIncrementSound();
	}
	
	public void DecreaseTime()
	{
		// Takes 10 seconds and clamps at zero: 6 seconds left becomes 0, and the next UpdateTime
		// frame drops below zero and ends the round.
		time -= 10;
		if (time < 0)
		{
			time = 0;
		}
		
		msgLabel.text = "Time Reduced";
		
		msgLabel.gameObject.SetActive(false);
		msgLabel.gameObject.SetActive(true);
		
		StartCoroutine(HideTimeMessage());
		
		// Uses the same sound as IncreaseTime.
		SoundManager.SharedController().PlayTimeIncrementSound();
	}
	
	public void IncreaseKillings()
	{
		totalKillings ++;
		killsLabel.text = totalKillings.ToString();
	}
	
	public void IncreaseHydrants()
	{
		totalHydrants ++;
		
		//show rain effect for 20 secs for 20 hydrants
		if (totalHydrants == 20)
		{
			// Uses == 20, so only the twentieth hydrant starts the shower; the message hides after
			// 2 seconds and the rain after 20.
			GoatController.SharedController().rainEffect.SetActive(true);
			
			msgLabel.gameObject.SetActive(true);
			msgLabel.text = "Rain Shower";
			StartCoroutine(HideMessageLabel());
			StartCoroutine(HideRain());
		}

		
		if (Controller.SharedController())
		{
			// Sends this round's running total, not an increment.
			Controller.SharedController().SetTotalRainmaker(totalHydrants);
		}
	}
	
	IEnumerator HideMessageLabel()
	{
		yield return new WaitForSeconds(2);
		msgLabel.gameObject.SetActive(false);
	}
	
	IEnumerator HideRain()
	{
		yield return new WaitForSeconds(20);
		
		GoatController.SharedController().rainEffect.SetActive(false);
	}
	
	public void IncreasePlanes()
	{
		totalPlanes ++;
		
		if (Controller.SharedController())
		{
			// Sends this round's running total, not an increment.
			Controller.SharedController().SetTotalSnowman(totalPlanes);
		}
	}
	
	private void LaunchRocket()
	{
		// Runs once per round. InvokeRepeating first ticks after one second and then every second,
		// so with rocketCount at 10 the rocket fires about 10 seconds later.
		if (! isRocketLaunched)
		{
			isRocketLaunched = true;
			
 			countingLabel.gameObject.SetActive(true);
			countingLabel.text = string.Empty + rocketCount;
			InvokeRepeating("StartRocketCount", 1, 1);
		}
 	}
	
	void StartRocketCount()
	{
		// The label shows 10 at launch, then 9 down to 0; at 0 the repeat is cancelled, the label
		// hidden and the rocket activated.
		rocketCount --;
		countingLabel.text = string.Empty + rocketCount;

		if (rocketCount == 0)
		{
			CancelInvoke("StartRocketCount");
			countingLabel.gameObject.SetActive(false);
			
			ActivateRocket();
 		}
	}
	
	public void ActivateRocket()
	{
		// Does nothing when no rocket is assigned.
		if (rocket)
		{
			rocket.Activate();
		}
	}
	
	IEnumerator HideTimeMessage()
	{
		yield return new WaitForSeconds(1);
		
		msgLabel.gameObject.SetActive(false);
	}
	
 	IEnumerator RemoveLoadingLabel()
	{
		float waitTime = 7;
		
		yield return new WaitForSeconds(waitTime);
		
		// Only hides the label if it is still active after the seven-second wait.
		if (loadingLabel.gameObject.activeSelf)
		{
			loadingLabel.gameObject.SetActive(false);
		}
 	}
	
	IEnumerator HideBonus()
	{
		yield return new WaitForSeconds(1);
		
		bonusLabel.gameObject.SetActive(false);
	}
	
	void On_JoystickTouchStart(MovingJoystick move)
	{
		isUsingControls = true;
	}
	
	void UpdateTime ()
	{
	    // A completed mission freezes the clock so the failure branch below can't also fire.
	    if (areMissionCompleted)
		{
			return;
		}
		
		time -= Time.deltaTime;	
		
		if (time >= 0)
		{
			int minutes = (int)time / 60;
			int seconds = (int)time % 60;
			string min = minutes.ToString("00");
			string sec = seconds.ToString("00");
			timeLabel.text = string.Empty + min + ":" + sec;
			
			// The cast holds for the whole second from 30.0 to 30.99, so the flag keeps it to one
			// play; a jump past 30, for example through DecreaseTime, skips it. The clip plays on
			// a temporary AudioSource on the goat, destroyed when the clip ends.
			if (!is30SecSoundPlayed && ((int)time == 30))
			{
				is30SecSoundPlayed = true;
				
				AudioSource audio30sec = GoatController.SharedController().gameObject.AddComponent<AudioSource>();
				
				audio30sec.volume =  1;
				audio30sec.playOnAwake = false;
				audio30sec.clip = seconds30Clip;
				audio30sec.rolloffMode = AudioRolloffMode.Linear;
				audio30sec.Play();
				Destroy(audio30sec, audio30sec.clip.length);
			}
		}
		else
		{
			// This branch runs every frame once time is below zero. With a Controller the active
			// window or game-over box makes the ending happen once; without one the goat is idled
			// and ragdolled again each frame.
			if (Controller.SharedController())
			{
				//play timesup sound once and only if its free version
				if (!isLastMinSoundPlayed && !Controller.SharedController().isProVersion)
				{
					isLastMinSoundPlayed = true;
					
					AudioSource audioTimesUp = GoatController.SharedController().gameObject.AddComponent<AudioSource>();
					
					audioTimesUp.volume =  1;
					audioTimesUp.playOnAwake = false;
					audioTimesUp.clip = timesUpClip;
					audioTimesUp.rolloffMode = AudioRolloffMode.Linear;
					audioTimesUp.Play();
					Destroy(audioTimesUp, audioTimesUp.clip.length);
				}
				
				if (Controller.SharedController().isMissions)
				{
					// The window stays active once shown, so this ending runs once; zero stars
					// marks a failed mission.
					if (!missionEndWindow.gameObject.activeSelf)
					{
						ShowMissionEndWindow(0);
						
						GoatController.SharedController().BecomeIdle();
						GoatController.SharedController().CreateRagdoll();
						
						if (Controller.SharedController())
						{
							CalculateAndSubmitScore();
						}
					}
				}
				else
				{
					// Free mode shows the game-over box instead; its active state keeps this
					// one-shot.
					if (!gameOverBox.activeSelf)
					{
						//show game over
						gameOverBox.SetActive(true);
						
						GoatController.SharedController().BecomeIdle();
						GoatController.SharedController().CreateRagdoll();
						
						if (Controller.SharedController())
						{
							CalculateAndSubmitScore();
						}
					}
				}
			}
			else
			{
				GoatController.SharedController().BecomeIdle();
				GoatController.SharedController().CreateRagdoll();
			}
		}
	}
	
 	/// <summary>
 	/// Zero stars shows a failure with no stars lit; any other number shows a completion with all
 	/// three stars. Random.Range with ints excludes the upper bound, so a tone index runs from 0 to
 	/// Length - 1 and each tone array needs at least one clip.
 	/// </summary>
 	void ShowMissionEndWindow(int stars)
 	{
		missionEndWindow.gameObject.SetActive(true);
		
		//play the tone for the mission status
		
		AudioSource missionResultTone = GoatController.SharedController().gameObject.AddComponent<AudioSource>();
		missionResultTone.playOnAwake = false;
		missionResultTone.volume = 1.0f;
		missionResultTone.rolloffMode = AudioRolloffMode.Linear;
		
		if (stars == 0)
		{
			missionEndWindow.titleLabel.text = "Mission\nFailed";
			missionEndWindow.middleStar.SetActive(false);
			missionEndWindow.leftStar.SetActive(false);
			missionEndWindow.rightStar.SetActive(false);
			
			missionResultTone.clip = failTone[Random.Range(0, failTone.Length)];
		}
		else
		{
			//for now , we only give 3 stars on mission completion
			missionEndWindow.titleLabel.text = "Mission\nCompleted";
			
			missionEndWindow.middleStar.SetActive(true);
			missionEndWindow.leftStar.SetActive(true);
			missionEndWindow.rightStar.SetActive(true);
			
			missionResultTone.clip = successTone[Random.Range(0, successTone.Length)];
		}
		
		missionResultTone.Play();
		Destroy(missionResultTone, missionResultTone.clip.length);
		
		// Passes the raw star count, 0 or 3 from this class, to the Controller.
		Controller.SharedController().SetStars(stars);
		
		missionEndWindow.killedLabel.text = "People: " + totalKillings.ToString();
		// Objects are the score minus 15 per kill: a score of 600 with 20 kills shows 300.
		missionEndWindow.objectsLabel.text = "Objects: " + (score - (totalKillings * 15)).ToString();
		missionEndWindow.scoreLabel.text = "Total Score: " + score.ToString();
		
		missionEndWindow.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Makes CalculateAndSubmitScore one-shot per round; Start resets it.
	/// </summary>
	private bool isScoreSubmitted;
	public void CalculateAndSubmitScore()
	{
		if (isScoreSubmitted)
		{
			return;
		}
		
		isScoreSubmitted = true;
		// SetHighScore's result decides between the cheer and game-over sounds, which only play in
		// free mode.
		bool newScore = Controller.SharedController().SetHighScore(score);
		Controller.SharedController().SetTotalScore(score);
		Controller.SharedController().SetTotalKills(totalKillings);
		
 		if (!Controller.SharedController().isMissions)
		{
			if (newScore)
			{
				SoundManager.SharedController().PlayCheerSound();
			}
			else
			{
				SoundManager.SharedController().PlayGameOverSound();
			}
		}
		
		// Leaderboards only get positive scores. iOS submits three values through KTGameCenter;
		// Android stores them in Controller statics and, unless isAmazon is set, submits to Play
		// Games and loads that leaderboard.
		if (score > 0)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				KTGameCenter.SharedCenter().SubmitScore(score, Controller.highScoreId);
				KTGameCenter.SharedCenter().SubmitKillsScore(totalKillings, Controller.totalKillingsId);
				KTGameCenter.SharedCenter().SubmitKillsScore(score, Controller.totalScoreId);
			} 
			else if(Application.platform == RuntimePlatform.Android)
			{
				Controller.shouldAdd = true;
				Controller.killingsScore = totalKillings;
				Controller.totalScore = score;
				
				print ("killings= " + totalKillings);
				print ("totalScore= " + score);
		
				if (!Controller.SharedController().isAmazon)
				{
					PlayGameServices.submitScore(Controller.androidHighScoreKey, score);
					
 					Controller.currentLeaderboardId = Controller.androidHighScoreKey;
					PlayGameServices.loadScoresForLeaderboard(Controller.androidHighScoreKey, GPGLeaderboardTimeScope.AllTime, false, false);
				}
			}
		}
		
		if (AdManager.SharedController())
		{
			// Only the time-out path reaches this check with the flag still clear, because
			// EndMissions sets it before calling here. The ad is shown on every first submission.
			if (time <= 0 && !hasCheckedForCBVideo)
			{
				//timer is up and level failed , so check for a chartboost video
				hasCheckedForCBVideo = true;
				Controller.SharedController().CheckForChartboostVideo();
			}
			
			//show leadbolt ad
			AdManager.SharedController().ShowLeadbolt();
		}
 	}
	
 	public void EndMissions(bool playSound)
 	{
		// Unmutes and plays this object's own AudioSource, if it has one.
		if (gameObject.GetComponent<AudioSource>())
		{
			gameObject.GetComponent<AudioSource>().mute = false;
			gameObject.GetComponent<AudioSource>().Play();
		}

		int missionNumber = Controller.SharedController().missionNumber;
		int envNumber = Controller.SharedController().envNumber;
		
		//unlock the next mission
		Controller.SharedController().UnlockMission(missionNumber + 1);
		
		// Set before the end window so UpdateTime stops counting and can't also take the failure
		// path.
		areMissionCompleted = true;
		
		//for the achievements later
		if (missionNumber == 12 && envNumber == 1)
		{
			//completed mission 12 for environment 1
			KTGameCenter.SharedCenter().SubmitAchievement(100, "YOUR_GAMECENTER_ACHIEVEMENT_MAP1_MISSIONS", true);
			
			
			if (!Controller.SharedController().isAmazon)
			{
				PlayGameServices.unlockAchievement("YOUR_PLAY_GAMES_ACHIEVEMENT_MAP1_MISSIONS", true);
			}
		}
		else if (missionNumber == 12 && envNumber == 2)
		{
			//completed mission 12 for environment 2
			KTGameCenter.SharedCenter().SubmitAchievement(100, "YOUR_GAMECENTER_ACHIEVEMENT_MAP2_MISSIONS", true);
			
			
			if (!Controller.SharedController().isAmazon)
			{
				PlayGameServices.unlockAchievement("YOUR_PLAY_GAMES_ACHIEVEMENT_MAP2_MISSIONS", true);
			}
		}
		if (missionNumber == 12 && envNumber == 3)
		{
			//completed mission 12 for environment 3
			KTGameCenter.SharedCenter().SubmitAchievement(100, "YOUR_GAMECENTER_ACHIEVEMENT_MAP3_MISSIONS", true);
			
			
			if (!Controller.SharedController().isAmazon)
			{
				PlayGameServices.unlockAchievement("YOUR_PLAY_GAMES_ACHIEVEMENT_MAP3_MISSIONS", true);
			}
		}
		else if (missionNumber == 12 && envNumber == 4)
		{
			//completed mission 12 for environment 4
			KTGameCenter.SharedCenter().SubmitAchievement(100, "YOUR_GAMECENTER_ACHIEVEMENT_MAP4_MISSIONS", true);
			
			
			if (!Controller.SharedController().isAmazon)
			{
				PlayGameServices.unlockAchievement("YOUR_PLAY_GAMES_ACHIEVEMENT_MAP4_MISSIONS", true);
			}
		}
		else if (missionNumber == 12 && envNumber == 5)
		{
			//completed mission 12 for environment 5
			KTGameCenter.SharedCenter().SubmitAchievement(100, "YOUR_GAMECENTER_ACHIEVEMENT_MAP5_MISSIONS", true);
			
			
			if (!Controller.SharedController().isAmazon)
			{
				PlayGameServices.unlockAchievement("YOUR_PLAY_GAMES_ACHIEVEMENT_MAP5_MISSIONS", true);
			}
		}
		else if (missionNumber == 12 && envNumber == 6)
		{
			//completed mission 12 for environment 6
			KTGameCenter.SharedCenter().SubmitAchievement(100, "YOUR_GAMECENTER_ACHIEVEMENT_MAP6_MISSIONS", true);
			
			
			if (!Controller.SharedController().isAmazon)
			{
				PlayGameServices.unlockAchievement("YOUR_PLAY_GAMES_ACHIEVEMENT_MAP6_MISSIONS", true);
			}
		}
		
		//win
		ShowMissionEndWindow(3);
		
		GoatController.SharedController().BecomeIdle();
		GoatController.SharedController().CreateRagdoll();
		
		if (AdManager.SharedController())
		{
			if (!hasCheckedForCBVideo)
			{
				hasCheckedForCBVideo = true;
				Controller.SharedController().CheckForChartboostVideo();
			}
		}
		
		// By now hasCheckedForCBVideo is set, so the video check inside CalculateAndSubmitScore is
		// skipped even if time is still left.
		CalculateAndSubmitScore();
	}
	
	void On_JoystickMoveStart(MovingJoystick move)
	{
		// Both move callbacks go through the same gates in ApplyWalkOrRunAnimation.
		ApplyWalkOrRunAnimation(move);
		isUsingControls = true;
	}
	
	void On_JoystickMove(MovingJoystick move)
	{
		ApplyWalkOrRunAnimation(move);
		isUsingControls = true;
 	}
	
	void On_JoystickMoveEnd(MovingJoystick move)
	{
		// Releasing the stick idles the goat unless it is exploding or dead.
		if (GoatController.SharedController().State != GoatController.GoatState.kGoatStateExploding && GoatController.SharedController().State != GoatController.GoatState.kGoatStateExplodingDown&& GoatController.SharedController().State != GoatController.GoatState.kGoatStateDeath)
		{
			GoatController.SharedController().BecomeIdle();
		}
 		
		isUsingControls = false;
	}
	
	void On_JoystickTap(MovingJoystick move)
	{
		//not used
	}
	
	void On_JoystickDoubleTap(MovingJoystick move)
	{
		//not used
	}
	
	void On_JoystickTouchUp(MovingJoystick move)
	{
		isUsingControls = false;
	}
	
	/// <summary>
	/// Gates run in order: dying or elevating goat, camera starting rotation, pause panel, then an
	/// active loading label. Button names not listed below are ignored.
	/// </summary>
	void On_ButtonDown(string buttonName)
	{	
		if (GoatController.SharedController().State == GoatController.GoatState.kGoatStateDying || GoatController.SharedController().isElevating)
		{
			return;
		}
 		
		if (Camera.main.GetComponent<CameraScript>().startingRotation)
		{
			return;
		}
			
		if (SharedController().pausePanel.activeSelf)
		{
			return;
		}
		
		// While the loading label is active, buttons work only if the goat is exploding or dead.
		if (loadingLabel.gameObject.activeSelf && GoatController.SharedController().State != GoatController.GoatState.kGoatStateExploding && GoatController.SharedController().State != GoatController.GoatState.kGoatStateExplodingDown && GoatController.SharedController().State != GoatController.GoatState.kGoatStateDeath)
		{
			return;
		}
		
		// Both jump buttons are refused while the goat is exploding or dead; bomb, fire and attack
		// are not.
		if (buttonName.Equals("JumpButton") && GoatController.SharedController().State != GoatController.GoatState.kGoatStateExploding && GoatController.SharedController().State != GoatController.GoatState.kGoatStateExplodingDown && GoatController.SharedController().State != GoatController.GoatState.kGoatStateDeath) 
 		{
			GoatController.SharedController().Jump();
		}
 		else if (buttonName.Equals("JumpButton2") && GoatController.SharedController().State != GoatController.GoatState.kGoatStateExploding && GoatController.SharedController().State != GoatController.GoatState.kGoatStateExplodingDown && GoatController.SharedController().State != GoatController.GoatState.kGoatStateDeath) 
 		{
			GoatController.SharedController().Jump2();
		}
		else if (buttonName.Equals("BombButton"))
 		{
			PlaceBomb();
		}
 		else if (buttonName.Equals("FireButton"))
 		{
			GoatController.SharedController().BreathFire();
		}
		else if (buttonName.Equals("AttackButton"))
 		{
			GoatController.SharedController().Attack();
		}
 	}
	
	void ApplyWalkOrRunAnimation(MovingJoystick stick)
	{
 		if (SharedController().pausePanel.activeSelf)
		{
			return;
		}
			
		// Movement is refused while the goat is dying, elevating or has died.
		if (GoatController.SharedController().State == GoatController.GoatState.kGoatStateDying || GoatController.SharedController().isElevating || GoatController.SharedController().hasDied)
		{
			return;
		}
		
		if (Camera.main.GetComponent<CameraScript>().startingRotation)
		{
			return;
		}
			
		if (loadingLabel.gameObject.activeSelf && GoatController.SharedController().State != GoatController.GoatState.kGoatStateExploding && GoatController.SharedController().State != GoatController.GoatState.kGoatStateExplodingDown)
		{
			return;
		}
		
		// Pushing the stick up by 0.5 or more runs and anything lower walks: a y of 0.7 runs, 0.3
		// or a backward push walks.
		if (stick.joystickAxis.y >= 0.5f)
		{
			GoatController.SharedController().Run(stick.joystickValue);
		}
		else
		{
			GoatController.SharedController().Walk(stick.joystickValue);
		}
	}
	
	//when bomb explodes, variable obj is assigned
	public void PlayExplosion(GameObject obj)
	{
		StopCoroutine("RemoveExplosion");
		StopCoroutine("RemoveExplosive");
		
		// The effect is switched off before being moved and switched on again so it restarts at
		// the new bomb's position.
		GoatController.SharedController().Explode();
		
		explosionEffect.SetActive(false);
		explosionEffect.transform.position = obj.transform.position;
		explosionEffect.SetActive(true);
		
		//remove effect from scene after 3 secs
		StartCoroutine(RemoveExplosion(3));
		
		//remove bomb after 1 secs
		StartCoroutine(RemoveExplosive(obj, 1));
	}
	
	IEnumerator RemoveExplosion(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		explosionEffect.SetActive(false);
 	}
	
	IEnumerator RemoveExplosive(GameObject obj, float delay)
	{
		yield return new WaitForSeconds(  delay );
		
		// Destroys the bomb one second after it explodes.
		Destroy(   obj   );
 	}
	
	//initialize the bomb 
	void PlaceBomb ()
	{
		// With bombs left and no bomb pending, a bomb is placed. With none left, the limit message
		// shows for one second. While a bomb is pending, nothing happens.
		if (canPlaceBomb && maxBombCount > 0)
		{
			InitalizeBomb();
		}
		else if (canPlaceBomb)
		{
			countingLabel.text = "Sorry, you only get\n 4 per round";
			
			// Shows the 8-bomb text only for the pro version.
			if (Controller.SharedController().isProVersion)
			{
				countingLabel.text = "Sorry, you only get\n 8 per round";
			}
			
			StartCoroutine(RemoveMsg());
		}
	}
	
	public void InitalizeBomb()
	{
		// The count and the lock change before the bomb is created, so a second press in the same
		// frame is refused.
		maxBombCount --;
		canPlaceBomb = false;
		
		//instantiate a new bomb at the goat's position
		GameObject obj = Instantiate(goatBomb, new Vector3(GoatController.SharedController().transform.position.x, GoatController.SharedController().transform.position.y + 2, GoatController.SharedController().transform.position.z), goatBomb.transform.rotation) as GameObject;
		// Keeps only the goat's yaw, so the bomb stands upright and faces the goat's way.
		obj.transform.localEulerAngles = new Vector3(0, GoatController.SharedController().transform.eulerAngles.y, 0);
		
		// Makes the bomb 1.2 times the goat's local scale.
		obj.transform.localScale = GoatController.SharedController().transform.localScale * 1.2f;
		
		//setup the bomb script
		obj.GetComponent<GoatBombScript>().Set();
		// The bomb script's StartCount ticks once a second, starting after one second.
		obj.GetComponent<GoatBombScript>().InvokeRepeating("StartCount", 1, 1);
		
		// Parenting to the goat makes the z offset of 4 local to the goat, so the bomb moves ahead
		// along the goat's facing, scaled by the goat's scale.
		obj.transform.parent = GoatController.SharedController().transform;
		obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z + 4);
		
		// Reparenting to the goat root's parent keeps the bomb from following the goat; its
		// velocity is then zeroed.
		obj.transform.parent = GoatController.SharedController().transform.root.parent;
		obj.rigidbody.velocity = Vector3.zero;
 	}
	
	IEnumerator RemoveMsg()
	{
		yield return new WaitForSeconds(1);
		// Clears the limit message one second after PlaceBomb shows it.
		countingLabel.text = string.Empty;
	}
	
	public void TogglePlaceBomb()
	{
		// Apart from Start, this is the only place that sets canPlaceBomb back to true after a
		// bomb is placed.
		canPlaceBomb = true;
 	}
	
 	public void SwitchLights()
	{
		// Shows the night skybox; HideFireRainEffect restores daySkybox and hides the fire rain 20
		// seconds later, and each call starts its own timer.
		RenderSettings.skybox = SharedController().nightSkybox;
		
		//effect lasts for 20 secs
		StartCoroutine(HideFireRainEffect());
	}
	
	IEnumerator HideFireRainEffect()
	{
		yield return new WaitForSeconds(20);
		RenderSettings.skybox = SharedController().daySkybox;
		
		//fire rain effect 
		GoatController.SharedController().fireRainEffect.SetActive(false);
	}
	
	public void UpdateMissionCount(int val = 1)
	{
		// Adds val, one by default, and clamps at the target: with a target of 10, a count of 9
		// plus 3 gives 10 and shows "10/10". No lower bound is applied.
		missionCount += val;
		
		if (missionCount > Controller.SharedController().GetMissionCount())
		{
			missionCount = Controller.SharedController().GetMissionCount();
		}
		
 		bombsLabel.text = missionCount.ToString() + "/" + Controller.SharedController().GetMissionCount();
	}
}
