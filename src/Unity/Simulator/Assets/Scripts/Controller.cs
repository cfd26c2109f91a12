/// <summary>
/// Keeps one persistent game controller alive across scenes and holds the game's saved progress,
/// energy timer, mission tables and platform service glue. Awake keeps the first instance, picks
/// the pro or free set of Inspector ids and copies them into static fields, and then starts
/// sign-in. Scores, energy and mission stars are stored in PlayerPrefs through SaveValue and
/// GetValue, which write each value inside a tagged string under a hashed key name. Energy refills
/// one unit every refillTime seconds up to 8, based on a saved Unix timestamp. On Android, a
/// successful sign-in starts a chain of leaderboard loads that reads the player's ranks and can add
/// session totals to them.
/// </summary>
public class Controller : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake and returned by SharedController; later copies of the object are
	/// destroyed.
	/// </summary>
	private static Controller sharedInstance;

	public bool isProVersion;
	public bool isAmazon;
	public UnityEngine.AudioSource source;
	public UnityEngine.AudioListener listener;

	/// <summary>
	/// Awake fills these statics from the pro or free Inspector fields, so other code can read the
	/// chosen ids without an instance.
	/// </summary>
	public static string highScoreId;
	public static string totalScoreId;
	public static string totalKillingsId;

	public static string energyRefillId;

	public static string iosAppId;
	public static string androidPackageName;

	/// <summary>
	/// Inspector values; Awake copies either the pro or the free set into the static ids above.
	/// </summary>
	public string freeHighScoreGCId = string.Empty;
	public string proHighScoreGCId = string.Empty;
	public string freeTotalScoreGCId = string.Empty;
	public string proTotalScoreGCId = string.Empty;
	public string freeTotalKillsGCId = string.Empty;
	public string proTotalKillsGCId = string.Empty;

	public string freeEnergyRefillId = string.Empty;
	public string proEnergyRefillId = string.Empty;
	public string androidFreeEnergyRefillId = string.Empty;
	public string androidProEnergyRefillId = string.Empty;

	public static int swarmLeaderboardId;

	public string androidProPackageName;
	public string iosProAppleId;
	public string androidFreePackageName;
	public string iosFreeAppId;

	/// <summary>
	/// Static copies of the three Android leaderboard fields below, set in Awake and compared
	/// against leaderboard ids when scores load.
	/// </summary>
	public static string androidHighScoreKey = string.Empty;

	public static string androidTotalScoreKey = string.Empty;
	public static string androidTotalKillsKey = string.Empty;

	public string androidHighScore;
	public string androidTotalScore;
	public string androidTotalKills;

	/// <summary>
	/// PlayerPrefs entry names. Those used through SaveValue and GetValue are stored under the name
	/// with its hash appended, while the level and rider keys are used as they stand.
	/// </summary>
	private string gasTankKey = "2eldaskdas";
	private string horsesKey = "Hhalsdk";
	private string sheepKey = "Soqwekdlask";
	private string heartsKey = "Clawkdals";
	private string strawKey = "Stlkslkd";
	private string pumpkinsKey = "sadpop";
	private string cabbageKey = "aspdsaldaslk";
	private string hydrantKey = "zcxlk";
	private string streetlightKey = "sa231op";
	private string cowsKey = "Ccklsadka";
	private string mailboxesKey = "Maskdas";
	private string coinsKey = "aslkdwqoeqlk";

	private string riderKey = "Rider";
	private string level2Key = "Lalsdkas2";
	private string level3Key = "213lkasldaskd";
	private string level4Key = "dxasldksaldsak";
	private string level5Key = "asdaskasldklklk";

	private string missionKey = "Mlksal!";

	private string totalKillsKey = "lkasldklkkl";
	private string totalScoreKey = "ssaldsdkalkd";
	private string highScoreKey = "hksakdaslk";
	private string lastTimeKey = "lTklqwkedaslklk";
	private string energyKey = "Eaksdsahdjhjh";
	private string rainMakerKey = "aksdjaskjdaskjwioeq";
	private string snowManKey = "sadlsaldsk";

	public int scene2UnlockLevel;
	public int scene3UnlockLevel;
	public int scene4UnlockLevel;
	public int scene5UnlockLevel;
	public int scene6UnlockLevel;

	[UnityEngine.HideInInspector]
	public bool isMissions;
	[UnityEngine.HideInInspector]
	public bool isDayMission;
	[UnityEngine.HideInInspector]
	public int missionNumber;
	[UnityEngine.HideInInspector]
	public int envNumber;

	/// <summary>
	/// Seconds needed to refill one energy unit: 360 for the pro build and 480 for the free build,
	/// set in Awake.
	/// </summary>
	[UnityEngine.HideInInspector]
	public int refillTime;

	[UnityEngine.HideInInspector]
	public int dinoNumber;

	private string[] achIds;

	/// <summary>
	/// Used by the leaderboard chain: when shouldAdd is true, killingsScore and totalScore are
	/// added to the player's stored leaderboard values.
	/// </summary>
	[UnityEngine.HideInInspector]
	public static bool shouldAdd;
	[UnityEngine.HideInInspector]
	public static int killingsScore;
	[UnityEngine.HideInInspector]
	public static int totalScore;
	/// <summary>
	/// Tracks which leaderboard the load chain is on. It runs high score, then total kills, then
	/// total score.
	/// </summary>
	[UnityEngine.HideInInspector]
	public static string currentLeaderboardId;
	/// <summary>
	/// Static, so the retry on an "Unknown error" sign-in failure happens at most once per run,
	/// even if the object is recreated.
	/// </summary>
	static bool isChecked;

	/// <summary>
	/// Runs before any Start. The singleton check must come first so scene reloads do not create a
	/// second persistent controller. The mission state resets to no mission (-1).
	/// </summary>
	void Awake()
	{
		if (sharedInstance == null)
		{
			sharedInstance = this;
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
		}
		else
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		
		isMissions = false;
		isDayMission = false;
		missionNumber = -1;

		// Builds flagged isAmazon are always treated as pro. That turns on the pro ids, the
		// shorter refill time and the longer mission time.
		if(isAmazon)
		{
			isProVersion = true;
		}
		
		if(isProVersion)
		{
			highScoreId = proHighScoreGCId;
			totalScoreId = proTotalScoreGCId;
			totalKillingsId = proTotalKillsGCId;

			energyRefillId = proEnergyRefillId;
			refillTime=360;

			iosAppId = iosProAppleId;
			androidPackageName = androidProPackageName;
		}
		else
		{
			refillTime=480;
			highScoreId = freeHighScoreGCId;
			totalScoreId = freeTotalScoreGCId;
			totalKillingsId = freeTotalKillsGCId;
			energyRefillId = freeEnergyRefillId;
			
			iosAppId = iosFreeAppId;
			androidPackageName = androidFreePackageName;
		}
		
		// Copied on every Awake, so the static keys always match the fields of the latest instance
		// to wake.
		androidHighScoreKey = androidHighScore;
		androidTotalKillsKey = androidTotalKills;
		androidTotalScoreKey = androidTotalScore;

		// Sign-in is started after a short delay (see Authenticate) rather than inline.
		StartCoroutine(Authenticate());

		Reset();
	}

	void Start()
	{

	}

	/// <summary>
	/// iOS sets up in-app purchases. Other platforms subscribe to the Play Games events, and
	/// OnDisable removes every one of these handlers again.
	/// </summary>
	void OnEnable()
	{
		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
		{
			StartCoroutine(SetupInAppIds());
			
		}
		else
		{
			GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
			GPGManager.authenticationFailedEvent += authenticationFailedEvent;
			GPGManager.licenseCheckFailedEvent += licenseCheckFailedEvent;
			GPGManager.profileImageLoadedAtPathEvent += profileImageLoadedAtPathEvent;
			GPGManager.finishedSharingEvent += finishedSharingEvent;
			GPGManager.userSignedOutEvent += userSignedOutEvent;
			
			// cloud save
			GPGManager.reloadDataForKeyFailedEvent += reloadDataForKeyFailedEvent;
			GPGManager.reloadDataForKeySucceededEvent += reloadDataForKeySucceededEvent;
			GPGManager.loadCloudDataForKeyFailedEvent += loadCloudDataForKeyFailedEvent;
			GPGManager.loadCloudDataForKeySucceededEvent += loadCloudDataForKeySucceededEvent;
			GPGManager.updateCloudDataForKeyFailedEvent += updateCloudDataForKeyFailedEvent;
			GPGManager.updateCloudDataForKeySucceededEvent += updateCloudDataForKeySucceededEvent;
			GPGManager.clearCloudDataForKeyFailedEvent += clearCloudDataForKeyFailedEvent;
			GPGManager.clearCloudDataForKeySucceededEvent += clearCloudDataForKeySucceededEvent;
			GPGManager.deleteCloudDataForKeyFailedEvent += deleteCloudDataForKeyFailedEvent;
			GPGManager.deleteCloudDataForKeySucceededEvent += deleteCloudDataForKeySucceededEvent;
			
			// achievements
			GPGManager.unlockAchievementFailedEvent += unlockAchievementFailedEvent;
			GPGManager.unlockAchievementSucceededEvent += unlockAchievementSucceededEvent;
			GPGManager.incrementAchievementFailedEvent += incrementAchievementFailedEvent;
			GPGManager.incrementAchievementSucceededEvent += incrementAchievementSucceededEvent;
			GPGManager.revealAchievementFailedEvent += revealAchievementFailedEvent;
			GPGManager.revealAchievementSucceededEvent += revealAchievementSucceededEvent;
			
			// leaderboards
			GPGManager.submitScoreFailedEvent += submitScoreFailedEvent;
			GPGManager.submitScoreSucceededEvent += submitScoreSucceededEvent;
			GPGManager.loadScoresFailedEvent += loadScoresFailedEvent;
			GPGManager.loadScoresSucceededEvent += loadScoresSucceededEvent;
			
		}
	}
	
	/// <summary>
	/// Removing a handler that was never added is a no-op for C# events, so this runs on every
	/// platform.
	/// </summary>
	void OnDisable()
	{
		// Remove all the event handlers
		GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent -= authenticationFailedEvent;
		GPGManager.licenseCheckFailedEvent -= licenseCheckFailedEvent;
		GPGManager.profileImageLoadedAtPathEvent -= profileImageLoadedAtPathEvent;
		GPGManager.finishedSharingEvent -= finishedSharingEvent;
		GPGManager.userSignedOutEvent -= userSignedOutEvent;
		
		// cloud save
		GPGManager.reloadDataForKeyFailedEvent -= reloadDataForKeyFailedEvent;
		GPGManager.reloadDataForKeySucceededEvent -= reloadDataForKeySucceededEvent;
		GPGManager.loadCloudDataForKeyFailedEvent -= loadCloudDataForKeyFailedEvent;
		GPGManager.loadCloudDataForKeySucceededEvent -= loadCloudDataForKeySucceededEvent;
		GPGManager.updateCloudDataForKeyFailedEvent -= updateCloudDataForKeyFailedEvent;
		GPGManager.updateCloudDataForKeySucceededEvent -= updateCloudDataForKeySucceededEvent;
		GPGManager.clearCloudDataForKeyFailedEvent -= clearCloudDataForKeyFailedEvent;
		GPGManager.clearCloudDataForKeySucceededEvent -= clearCloudDataForKeySucceededEvent;
		GPGManager.deleteCloudDataForKeyFailedEvent -= deleteCloudDataForKeyFailedEvent;
		GPGManager.deleteCloudDataForKeySucceededEvent -= deleteCloudDataForKeySucceededEvent;
		
		// achievements
		GPGManager.unlockAchievementFailedEvent -= unlockAchievementFailedEvent;
		GPGManager.unlockAchievementSucceededEvent -= unlockAchievementSucceededEvent;
		GPGManager.incrementAchievementFailedEvent -= incrementAchievementFailedEvent;
		GPGManager.incrementAchievementSucceededEvent -= incrementAchievementSucceededEvent;
		GPGManager.revealAchievementFailedEvent -= revealAchievementFailedEvent;
		GPGManager.revealAchievementSucceededEvent -= revealAchievementSucceededEvent;
		
		// leaderboards
		GPGManager.submitScoreFailedEvent -= submitScoreFailedEvent;
		GPGManager.submitScoreSucceededEvent -= submitScoreSucceededEvent;
		GPGManager.loadScoresFailedEvent -= loadScoresFailedEvent;
		GPGManager.loadScoresSucceededEvent -= loadScoresSucceededEvent;
	}
	
	/// <summary>
	/// Clears shouldAdd so the first pass of the chain only reads ranks. It then starts the chain
	/// with the high score leaderboard, but only if that key is set and the build is not isAmazon.
	/// </summary>
	void authenticationSucceededEvent(string param)
	{
		UnityEngine.Debug.Log("authenticationSucceededEvent: " + param);

		shouldAdd = false;

		currentLeaderboardId = androidHighScoreKey;

		if(!currentLeaderboardId.Equals(string.Empty) && !isAmazon)
		{
			PlayGameServices.loadScoresForLeaderboard(currentLeaderboardId, GPGLeaderboardTimeScope.AllTime, false, false);
		}
	}

	/// <summary>
	/// Retries sign-in once when the error text is exactly "Unknown error". isChecked stops a
	/// second retry.
	/// </summary>
	void authenticationFailedEvent(string error)
	{
		UnityEngine.Debug.Log("authenticationFailedEvent: " + error);

		if(error.Equals("Unknown error") && isChecked == false && !isAmazon)
		{
			isChecked = true;
			PlayGameServices.authenticate();
		}
	}

	void licenseCheckFailedEvent()
	{
		UnityEngine.Debug.Log( "licenseCheckFailedEvent" );
	}
	
	
	void profileImageLoadedAtPathEvent(string path)
	{
		UnityEngine.Debug.Log("profileImageLoadedAtPathEvent: " + path);
	}
	
	void finishedSharingEvent(string errorOrNull)
	{
		UnityEngine.Debug.Log("finishedSharingEvent. errorOrNull param: " + errorOrNull);
	}
	
	void userSignedOutEvent()
	{
		UnityEngine.Debug.Log("userSignedOutEvent");
	}
	
	void reloadDataForKeyFailedEvent(string error)
	{
		UnityEngine.Debug.Log("reloadDataForKeyFailedEvent: " + error);
	}
	
	void reloadDataForKeySucceededEvent(string param)
	{
		UnityEngine.Debug.Log("reloadDataForKeySucceededEvent: " + param);
	}
	
	void loadCloudDataForKeyFailedEvent(string error)
	{
		UnityEngine.Debug.Log("loadCloudDataForKeyFailedEvent: " + error);
	}
	
	void loadCloudDataForKeySucceededEvent(int key, string data)
	{
		UnityEngine.Debug.Log("loadCloudDataForKeySucceededEvent:" + data);
	}
	
	void updateCloudDataForKeyFailedEvent(string error)
	{
		UnityEngine.Debug.Log("updateCloudDataForKeyFailedEvent: " + error);
	}
	
	void updateCloudDataForKeySucceededEvent(int key, string data)
	{
		UnityEngine.Debug.Log("updateCloudDataForKeySucceededEvent: " + data);
	}
	
	void clearCloudDataForKeyFailedEvent(string error)
	{
		UnityEngine.Debug.Log("clearCloudDataForKeyFailedEvent: " + error);
	}
	
	void clearCloudDataForKeySucceededEvent(string param)
	{
		UnityEngine.Debug.Log("clearCloudDataForKeySucceededEvent: " + param);
	}
	
	void deleteCloudDataForKeyFailedEvent(string error)
	{
		UnityEngine.Debug.Log("deleteCloudDataForKeyFailedEvent: " + error);
	}
	
	void deleteCloudDataForKeySucceededEvent(string param)
	{
		UnityEngine.Debug.Log("deleteCloudDataForKeySucceededEvent: " + param);
	}
	
	void unlockAchievementFailedEvent(string achievementId, string error)
	{
		UnityEngine.Debug.Log("unlockAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error);
	}
	
	void unlockAchievementSucceededEvent(string achievementId, bool newlyUnlocked)
	{
		UnityEngine.Debug.Log("unlockAchievementSucceededEvent. achievementId: " + achievementId + ", newlyUnlocked: " + newlyUnlocked);
	}
	
	void incrementAchievementFailedEvent( string achievementId, string error )
	{
		UnityEngine.Debug.Log("incrementAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error);
	}
	
	void incrementAchievementSucceededEvent( string achievementId, bool newlyUnlocked )
	{
		UnityEngine.Debug.Log("incrementAchievementSucceededEvent. achievementId: " + achievementId + ", newlyUnlocked: " + newlyUnlocked);
	}
	
	void revealAchievementFailedEvent(string achievementId, string error)
	{
		UnityEngine.Debug.Log("revealAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error);
	}
	
	void revealAchievementSucceededEvent(string achievementId)
	{
		UnityEngine.Debug.Log("revealAchievementSucceededEvent: " + achievementId);
	}
	
	void submitScoreFailedEvent(string leaderboardId, string error)
	{
		UnityEngine.Debug.Log("submitScoreFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error);
	}
	
	void submitScoreSucceededEvent(string leaderboardId, System.Collections.Generic.Dictionary<string, object> scoreReport)
	{
		UnityEngine.Debug.Log("submitScoreSucceededEvent");
		Prime31.Utils.logObject( scoreReport );
	}
	
	void loadScoresFailedEvent(string leaderboardId, string error)
	{
		UnityEngine.Debug.Log("loadScoresFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error);
	}
	
	/// <summary>
	/// Each loaded leaderboard is handled here and then the next one is requested, so the three
	/// loads run one after another rather than in parallel.
	/// </summary>
	void loadScoresSucceededEvent(System.Collections.Generic.List<GPGScore> scores)
	{
		UnityEngine.Debug.Log("loadScoresSucceededEvent");
		Prime31.Utils.logObject( scores );

		if(isAmazon)
		{
			return;
		}

		// Scans for the local player's own entry, stores its rank for the matching leaderboard and
		// refreshes the open menu. With shouldAdd set it submits the entry's value plus the
		// session amount: a total score entry of 12000 and totalScore of 800 submits 12800. Only
		// the first matching entry is used.
		if(scores.Count > 0)
		{
			bool foundYourScore = false;
			foreach (GPGScore score in scores) 
			{
				if(score.playerId == PlayGameServices.getLocalPlayerInfo().playerId)
				{
					if(score.leaderboardId.Equals(androidTotalScoreKey))
					{
						KTGameCenter.SharedCenter().totalScoreRank = (int)score.rank;
						if(shouldAdd)
						{
							UnityEngine.MonoBehaviour.print("submit killings add= " + killingsScore);
							PlayGameServices.submitScore(score.leaderboardId, (int)score.value + totalScore);
						}
						UpdateRanksInScene();
					}
					else if(score.leaderboardId.Equals(androidTotalKillsKey))
					{
						KTGameCenter.SharedCenter().killingsRank = (int)score.rank;
						if(shouldAdd)
						{
							UnityEngine.MonoBehaviour.print("submit total add= " + totalScore);
							PlayGameServices.submitScore(score.leaderboardId, (int)score.value + killingsScore);
						}
						UpdateRanksInScene();
					}
					else if(score.leaderboardId.Equals(androidHighScoreKey))
					{
						KTGameCenter.SharedCenter().highScoreRank = (int)score.rank;
						UpdateRanksInScene();
					}
					foundYourScore = true;	
					break;
				}
			}

			// The player has no entry on this board yet, so with shouldAdd set the session amount
			// alone is submitted as the first score.
			if(!foundYourScore)
			{
				if(shouldAdd)
				{
					if(currentLeaderboardId.Equals(androidTotalKillsKey))
					{
						UnityEngine.MonoBehaviour.print("submit killings 2= " + killingsScore);
						PlayGameServices.submitScore(currentLeaderboardId, killingsScore);
					}
					else if(currentLeaderboardId.Equals(androidTotalScoreKey))
					{
						UnityEngine.MonoBehaviour.print("submit total 2= " + totalScore);
						PlayGameServices.submitScore(currentLeaderboardId, totalScore);
					}
				}
			}
		}
		else
		{
			if(shouldAdd)
			{
				if(currentLeaderboardId.Equals(androidTotalKillsKey))
				{
					UnityEngine.MonoBehaviour.print("submit killings= " + killingsScore);
					PlayGameServices.submitScore(currentLeaderboardId, killingsScore);
				}
				else if(currentLeaderboardId.Equals(androidTotalScoreKey))
				{
					UnityEngine.MonoBehaviour.print("submit total= " + totalScore);
					PlayGameServices.submitScore(currentLeaderboardId, totalScore);
				}
			}
		}

		// Advances the chain. High score leads to total kills, and total kills leads to total
		// score. After total score nothing more is loaded, which ends the chain.
		if(currentLeaderboardId.Equals(androidHighScoreKey))
		{
			currentLeaderboardId = androidTotalKillsKey;
			PlayGameServices.loadScoresForLeaderboard(currentLeaderboardId, GPGLeaderboardTimeScope.AllTime, false, false);
		}
		else if(currentLeaderboardId.Equals(androidTotalKillsKey))
		{
			currentLeaderboardId = androidTotalScoreKey;
			PlayGameServices.loadScoresForLeaderboard(currentLeaderboardId, GPGLeaderboardTimeScope.AllTime, false, false);
		}
	}

	/// <summary>
	/// Pushes new ranks to whichever menu is open, found by scene name. Both the object and its
	/// component are checked before the call, so other scenes are left alone.
	/// </summary>
	private void UpdateRanksInScene()
	{
		if(UnityEngine.Application.loadedLevelName.Equals("MainMenuScene"))
		{
			if(UnityEngine.GameObject.Find("MainMenu") && UnityEngine.GameObject.Find("MainMenu").GetComponent<MainMenuScript>())
			{
				UnityEngine.GameObject.Find("MainMenu").GetComponent<MainMenuScript>().UpdateRank();
			}
		}
		else if(UnityEngine.Application.loadedLevelName.Equals("ProfileScene"))
		{
			if(UnityEngine.GameObject.Find("Profile") && UnityEngine.GameObject.Find("Profile").GetComponent<ProfileScript>())
			{
				UnityEngine.GameObject.Find("Profile").GetComponent<ProfileScript>().UpdateRanks();
			}
		}
	}

	/// <summary>
	/// Waits one second, then registers the single energy refill product and subscribes the
	/// purchase and restore handlers.
	/// </summary>
	private System.Collections.IEnumerator SetupInAppIds()
	{
		yield return new UnityEngine.WaitForSeconds(1);

		string[] inappIds = {energyRefillId};
		string[] names = {"Energy Refill"};

		KTInApp.SharedController().InitializeInApps(inappIds, names, false, false);

		KTInApp.SharedController().KTPurchaseSuccessful += PurchaseSuccessful;
		KTInApp.SharedController().KTPurchaseFailed += PurchaseFailed;
		KTInApp.SharedController().KTRestorePurchaseSuccessful += RestoreSuccessful;
		KTInApp.SharedController().KTRestorePurchaseFailed += RestoreFailed;
	}

	/// <summary>
	/// Only a purchase whose id equals energyRefillId refills energy. Other product ids are only
	/// logged.
	/// </summary>
	private void PurchaseSuccessful(string productId)
	{
		UnityEngine.MonoBehaviour.print("purchase success of "+productId);

		if(productId == energyRefillId)
		{
			SetFullEnergy();
		}
	}

	private void PurchaseFailed(string error)
	{
		UnityEngine.MonoBehaviour.print("purchase failed with error "+error);
	}

	private void RestoreFailed(string error)
	{
		UnityEngine.MonoBehaviour.print("restore failed with error "+error);
	}

	private void RestoreSuccessful(string productId)
	{
		UnityEngine.MonoBehaviour.print("restore success of "+productId);
	}

	/// <summary>
	/// Delays sign-in by 0.2 seconds after Awake.
	/// </summary>
	private System.Collections.IEnumerator Authenticate()
	{
		yield return new UnityEngine.WaitForSeconds(0.2f);
		KTGameCenter.SharedCenter().Authenticate();
	}

	public void Reset()
	{
	}
	
	public static Controller SharedController()
	{
		return sharedInstance;
	}
	
	public void PurchaseEnergy()
	{
		KTInApp.SharedController().Purchase(energyRefillId);
	}
	
	/// <summary>
	/// Only levels 2 to 5 are mapped to a key. IsLevelUnlocked checks only that the key exists, so
	/// the stored text is never read back.
	/// </summary>
	public void UnlockLevel(int level)
	{
		if(level == 2)
		{
			UnityEngine.PlayerPrefs.SetString(level2Key,"sadsadas");
		}
		else if(level == 3)
		{
			UnityEngine.PlayerPrefs.SetString(level3Key,"opopo");
		}
		else if(level == 4)
		{
			UnityEngine.PlayerPrefs.SetString(level4Key,"0-0klk");
		}
		else if(level == 5)
		{
			UnityEngine.PlayerPrefs.SetString(level5Key,",cxzlklkk");
		}
		UnityEngine.PlayerPrefs.Save();
	}
	
	public bool IsLevelUnlocked(int level)
	{
		string key = string.Empty;
		if(level == 2)
		{
			key = level2Key;
		}
		else if(level == 3)
		{
			key = level3Key;
		}
		else if(level == 4)
		{
			key = level4Key;
		}
		else if(level == 5)
		{
			key = level5Key;
		}

		return UnityEngine.PlayerPrefs.HasKey(key);
	}
	
	/// <summary>
	/// Plain int entry "HighestScore", kept apart from the encoded high score read by GetHighScore.
	/// </summary>
	public int GetScore()
	{
		return UnityEngine.PlayerPrefs.GetInt("HighestScore");
	}
	
	/// <summary>
	/// Saves only a strictly higher score and returns true when it did, so an equal score returns
	/// false.
	/// </summary>
	public bool SetScore(int score)
	{
		if(score > GetScore())
		{
			UnityEngine.PlayerPrefs.SetInt("HighestScore",score);
			UnityEngine.PlayerPrefs.Save();
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// Frees unused assets before loading the scene for that level: level 3 loads "GamePlayScene3".
	/// </summary>
	public void StartGamePlay(int level)
	{ 
		UnityEngine.Resources.UnloadUnusedAssets();
		UnityEngine.Application.LoadLevel("GamePlayScene"+level);
	}

	/// <summary>
	/// Index 1 sets the "DM" flag and index 2 sets the "TM" flag, which the IsUnlimited checks test
	/// only for presence. The main menu is reloaded so it shows the new state.
	/// </summary>
	private void CompletePurchase(int index)
	{
		if(index == 1)//dynamite
		{
			UnityEngine.PlayerPrefs.SetString("DM","true");
		}
		else if(index == 2)//time
		{
			UnityEngine.PlayerPrefs.SetString("TM","true");
		}
		
		UnityEngine.PlayerPrefs.Save();
		
		if(UnityEngine.Application.loadedLevelName == "MainMenuScene")
		{
			UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevelName);
		}
	}

	
	public bool IsUnlimitedTimePurchased()
	{
		if(UnityEngine.PlayerPrefs.HasKey("TM"))
		{
			return true;
		}
		return false;
	}
	
	public bool IsUnlimitedDynamitePurchased()
	{
		if(UnityEngine.PlayerPrefs.HasKey("DM"))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Adds one to the plain int stored under key and saves it at once.
	/// </summary>
	private void IncrementAchievementCount(string key, int maxValue, string achId)
	{
		int smashCount = UnityEngine.PlayerPrefs.GetInt(key);
		smashCount++;
		
		UnityEngine.PlayerPrefs.SetInt(key,smashCount);
		
		UnityEngine.PlayerPrefs.Save();
	}
	
	/// <summary>
	/// True only when the stored value is exactly 1. A missing key reads as 0, which gives false.
	/// </summary>
	public bool GetRiderValue()
	{
		int rider = UnityEngine.PlayerPrefs.GetInt(riderKey);
		if(rider == 1)
		{
			return true;
		}
		return false;
	}
	
	public void SetRiderValue(bool val)
	{
		if(val)
		{
			UnityEngine.PlayerPrefs.SetInt(riderKey, 1);
		}
		else
		{
			UnityEngine.PlayerPrefs.SetInt(riderKey, 0);
		}
		UnityEngine.PlayerPrefs.Save();
	}

	/// <summary>
	/// Mission 1 is always open. For other missions the key is missionKey followed by envNumber and
	/// the mission number, since an int's hash is its own value. The expected stored value is their
	/// sum: env 2, mission 3 uses key missionKey+"23" and needs 5.
	/// </summary>
	public bool IsMissionUnlocked(int missionNumber)
	{
		bool isUnlocked = false;

		if(missionNumber == 1)
		{
			return true;
		}
		string tempMKey = missionKey+envNumber.GetHashCode()+missionNumber.GetHashCode();
		int unLockVal = missionNumber.GetHashCode()+envNumber.GetHashCode();

		if(GetValue(tempMKey) == unLockVal)
		{
			isUnlocked = true;
		}

		return isUnlocked;
	}
	
	/// <summary>
	/// Writes the value that IsMissionUnlocked expects for the current envNumber, so envNumber must
	/// be set before calling it.
	/// </summary>
	public void UnlockMission(int missionNumber)
	{
		string tempMKey = missionKey+envNumber.GetHashCode()+missionNumber.GetHashCode();
		int val = missionNumber.GetHashCode()+envNumber.GetHashCode();
		SaveValue(tempMKey, val);
	}

	/// <summary>
	/// The saved value is envNumber + mission + stars, so the stars are recovered by subtraction.
	/// For env 1 and mission 4, a stored 7 gives 7-1-4 = 2 stars. A missing entry reads as 0,
	/// giving -5, which falls to 0 stars.
	/// </summary>
	public int GetStars(int mission)
	{
		string tempMKey = string.Empty+envNumber.GetHashCode()+mission.GetHashCode()+"stars".GetHashCode();
		int result = GetValue(tempMKey);

		int stars = result - envNumber.GetHashCode() - mission.GetHashCode();

		// An int's hash is the int itself, so these compare against the plain numbers 3, 2, 1 and
		// 0.
		int threeStars = 3;
		threeStars = threeStars.GetHashCode();
		int twoStars = 2;
		twoStars = twoStars.GetHashCode();
		int oneStar = 1;
		oneStar = oneStar.GetHashCode();
		int zeroStar = 0;
		zeroStar = zeroStar.GetHashCode();

		int st = 0;

		if(stars == threeStars)
		{
			st = 3;
		}
		else if(stars == twoStars)
		{
			st = 2;
		}
		else if(stars == oneStar)
		{
			st = 1;
		}
		else 
		{
			st = 0;
		}

		return st;
	}
	
	/// <summary>
	/// Uses the current envNumber and missionNumber. A result lower than the saved one is ignored,
	/// and an equal one rewrites the same value.
	/// </summary>
	public void SetStars(int stars)
	{
		int curStar = GetStars(missionNumber);
		if(stars < curStar)
		{
			return;
		}

		string tempMKey = string.Empty+envNumber.GetHashCode()+missionNumber.GetHashCode()+"stars".GetHashCode();
		int val = envNumber.GetHashCode()+missionNumber.GetHashCode()+stars.GetHashCode();

		SaveValue(tempMKey, val);

	}

	/// <summary>
	/// Target count for the current envNumber (1 to 6) and missionNumber (1 to 12). Any other pair
	/// returns 0. The number in each GetMissionInfo text matches the value here, so a change to one
	/// table needs the same change in the other.
	/// </summary>
	public int GetMissionCount()
	{
		int count = 0;
		if(envNumber == 1)
		{
			switch (missionNumber)
			{
			case 1:
				count = 1000;
				break;
			case 2:
				count = 20;
				break;
			case 3:
				count = 6;
				break;
			case 4:
				count = 30;
				break;
			case 5:
				count = 10;
				break;
			case 6:
				count = 2000;
				break;
			case 7:
				count = 10;
				break;
			case 8:
				count = 6;
				break;
			case 9:
				count = 15;
				break;
			case 10:
				count = 30;
				break;
			case 11:
				count = 50;
				break;
			case 12:
				count = 4000;
				break;
			default:
				break;
			}
		}
		else if(envNumber == 2)
		{
			switch (missionNumber)
			{
			case 1:
				count = 1000;
				break;
			case 2:
				count = 10;
				break;
			case 3:
				count = 20;
				break;
			case 4:
				count = 25;
				break;
			case 5:
				count = 15;
				break;
			case 6:
				count = 20;
				break;
			case 7:
				count = 10;
				break;
			case 8:
				count = 3;
				break;
			case 9:
				count = 30;
				break;
			case 10:
				count = 2000;
				break;
			case 11:
				count = 10;
				break;
			case 12:
				count = 4000;
				break;
			default:
				break;
			}
		}
		else if(envNumber == 3)
		{
			switch (missionNumber)
			{
			case 1:
				count = 1000;
				break;
			case 2:
				count = 10;
				break;
			case 3:
				count = 5;
				break;
			case 4:
				count = 12;
				break;
			case 5:
				count = 1500;
				break;
			case 6:
				count = 4;
				break;
			case 7:
				count = 6;
				break;
			case 8:
				count = 30;
				break;
			case 9:
				count = 8;
				break;
			case 10:
				count = 2000;
				break;
			case 11:
				count = 4;
				break;
			case 12:
				count = 2500;
				break;
			default:
				break;
			}
		}
		else if(envNumber == 4)
		{
			switch (missionNumber)
			{
			case 1:
				count = 10;
				break;
			case 2:
				count = 10;
				break;
			case 3:
				count = 15;
				break;
			case 4:
				count = 20;
				break;
			case 5:
				count = 12;
				break;
			case 6:
				count = 5;
				break;
			case 7:
				count = 20;
				break;
			case 8:
				count = 10;
				break;
			case 9:
				count = 1200;
				break;
			case 10:
				count = 5;
				break;
			case 11:
				count = 20;
				break;
			case 12:
				count = 30;
				break;
			default:
				break;
			}
		}
		else if(envNumber == 5)
		{
			switch (missionNumber)
			{
			case 1:
				count = 10;
				break;
			case 2:
				count = 30;
				break;
			case 3:
				count = 30;
				break;
			case 4:
				count = 8;
				break;
			case 5:
				count = 5;
				break;
			case 6:
				count = 6;
				break;
			case 7:
				count = 20;
				break;
			case 8:
				count = 10;
				break;
			case 9:
				count = 1000;
				break;
			case 10:
				count = 10;
				break;
			case 11:
				count = 12;
				break;
			case 12:
				count = 2500;
				break;
			default:
				break;
			}
		}
		else if(envNumber == 6)
		{
			switch (missionNumber)
			{
			case 1:
				count = 4;
				break;
			case 2:
				count = 1;
				break;
			case 3:
				count = 5;
				break;
			case 4:
				count = 10;
				break;
			case 5:
				count = 30;
				break;
			case 6:
				count = 30;
				break;
			case 7:
				count = 6;
				break;
			case 8:
				count = 2;
				break;
			case 9:
				count = 1000;
				break;
			case 10:
				count = 30;
				break;
			case 11:
				count = 5;
				break;
			case 12:
				count = 2000;
				break;
			default:
				break;
			}
		}

		return count;
	}

	/// <summary>
	/// Title and goal, split by a newline, for the same envNumber and missionNumber pairs as
	/// GetMissionCount. Any other pair returns an empty string.
	/// </summary>
	public string GetMissionInfo()
	{
		string info = string.Empty;
		if(envNumber == 1)
		{
			switch (missionNumber)
			{
			case 1:
				info = "Start Smashing\nScore 1000 Points";
				break;
			case 2:
				info = "Cling Clang\nSmash 20 Signboards";
				break;
			case 3:
				info = "Can I Fly Away?\nSmash 6 Planes";
				break;
			case 4:
				info = "Contain Me\nSmash 30 Containers";
				break;
			case 5:
				info = "Fly Away\nSmash 10 Planes";
				break;
			case 6:
				info = "Keep Smashing\nScore 2000 Points";
				break;
			case 7:
				info = "Explosive Power\nSmash 10 Gas Tanks";
				break;
			case 8:
				info = "Chopper Chopper\nSmash 6 Helicopters";
				break;
			case 9:
				info = "Wheels and Deals\nSmash 15 Cars";
				break;
			case 10:
				info = "Waterworld\nSmash 30 Hydrants";
				break;
			case 11:
				info = "Round Things\nSmash 50 Barrels";
				break;
			case 12:
				info = "Score 4\nScore 4000 Points";
				break;
			default:
				break;
			}
		}
		else if(envNumber == 2)
		{
			switch (missionNumber)
			{
			case 1:
				info = "Crash and Burn\nScore 1000 Points";
				break;
			case 2:
				info = "Rally Racing\nSmash 10 Cars";
				break;
			case 3:
				info = "Who are You?\nSmash 20 People";
				break;
			case 4:
				info = "Tree the Tree\nSmash 25 Trees";
				break;
			case 5:
				info = "Table Cloth\nSmash 15 Tables";
				break;
			case 6:
				info = "Smash n Dash\nSmash 20 Chairs";
				break;
			case 7:
				info = "Spin Me Round\nSmash 10 Umbrellas";
				break;
			case 8:
				info = "Hey Buddy!\nSmash 3 Elephants";
				break;
			case 9:
				info = "Wow!\nSmash 30 People";
				break;
			case 10:
				info = "Points Galore\nScore 2000 Points";
				break;
			case 11:
				info = "Craters goin' Crate\nSmash 10 Crates";
				break;
			case 12:
				info = "Movin Up\nScore 4000 Points";
				break;
			default:
				break;
			}
		}
		else if(envNumber == 3)
		{
			switch (missionNumber)
			{
			case 1:
				info = "Run Away\nScore 1000 Points";
				break;
			case 2:
				info = "Wet Stuff\nSmash 10 Hydrants";
				break;
			case 3:
				info = "You Cant Hide!\nSmash 5 people";
				break;
			case 4:
				info = "Metal Bang\nSmash 12 Containers";
				break;
			case 5:
				info = "Score on the Floor\nScore 1500 Points";
				break;
			case 6:
				info = "Race Em\nSmash 4 Cars";
				break;
			case 7:
				info = "Grill Out\nSmash 6 Grills";
				break;
			case 8:
				info = "Wood Man Comen\nSmash 30 People";
				break;
			case 9:
				info = "Steak City\nSmash 8 Grills";
				break;
			case 10:
				info = "2K to Go\nScore 2000 Points";
				break;
			case 11:
				info = "Tanker Tanker\nSmash 4 Gas Tanks";
				break;
			case 12:
				info = "Up and Away\nScore 2500 Points";
				break;
			default:
				break;
			}
		}
		else if(envNumber == 4)
		{
			switch (missionNumber)
			{
			case 1:
				info = "Get Em\nSmash 10 People";
				break;
			case 2:
				info = "Is anyone sitting here?\nSmash 10 Chairs";
				break;
			case 3:
				info = "Box This\nSmash 15 Crates";
				break;
			case 4:
				info = "Branches and Berries\nSmash 20 Trees";
				break;
			case 5:
				info = "Under the Sun\nSmash 12 Umbrellas";
				break;
			case 6:
				info = "Yummy Yellow\nFind 5 Bananas";
				break;
			case 7:
				info = "Watch Out\nSmash 20 People";
				break;
			case 8:
				info = "Rubbery Fun\nSmash 10 Rubber Balls";
				break;
			case 9:
				info = "Big Score\nScore 1200 Points";
				break;
			case 10:
				info = "We All Scream\nSmash 5 Ice Cream Boxes";
				break;
			case 11:
				info = "Water Everywhere\nSmash 20 Watering Cans";
				break;
			case 12:
				info = "People are People\nSmash 30 People";
				break;
			default:
				break;
			}
		}
		else if(envNumber == 5)
		{
			switch (missionNumber)
			{
			case 1:
				info = "Smash the Signs\nSmash 10 Signboards";
				break;
			case 2:
				info = "Water Water\nSmash 30 Hydrants";
				break;
			case 3:
				info = "Lights Out\nSmash 30 Streetlightss";
				break;
			case 4:
				info = "Gas This Up\nSmash 8 Gas Tanks";
				break;
			case 5:
				info = "Who are You?\nSmash 5 People";
				break;
			case 6:
				info = "Grill this Out\nSmash 6 Grills";
				break;
			case 7:
				info = "I didn't see that!\nSmash 20 Signboards";
				break;
			case 8:
				info = "Outta my way!\nSmash 10 Cars";
				break;
			case 9:
				info = "The Run Down\nScore 1000 Points";
				break;
			case 10:
				info = "Move It!\nSmash 10 People";
				break;
			case 11:
				info = "Steam Room\nSmash 12 Gas Tanks";
				break;
			case 12:
				info = "Score High\nScore 2500 Points";
				break;
			default:
				break;
			}
		}
		else if(envNumber == 6)
		{
			switch (missionNumber)
			{
			case 1:
				info = "What's this thing?\nFind 4 Footballs";
				break;
			case 2:
				info = "Hey Buddy\nFind 1 Elephant";
				break;
			case 3:
				info = "Smash It Up\nSmash 5 People";
				break;
			case 4:
				info = "Wheels and Deals\nSmash 10 Cars";
				break;
			case 5:
				info = "Woodchipper\nSmash 30 Trees";
				break;
			case 6:
				info = "Bricklayer\nSmash 30 Walls";
				break;
			case 7:
				info = "Can I eat this?\nFind 6 Footballs";
				break;
			case 8:
				info = "Hey Buddy Buddy\nFind 2 Elephants";
				break;
			case 9:
				info = "1K to Play\nScore 1000 Points";
				break;
			case 10:
				info = "Smash and Dash\nSmash 30 Containers";
				break;
			case 11:
				info = "Tanks of Trouble\nSmash 5 Gas Tanks";
				break;
			case 12:
				info = "2k to Play\nScore 2000 Points";
				break;
			default:
				break;
			}
		}

		return info;
	}
	
	/// <summary>
	/// Mission length in seconds: 180, or 60 in environment 6, plus 60 for pro. A pro build in
	/// environment 6 gets 120.
	/// </summary>
	public int GetMissionTime()
	{
		int time = 180;
		if(envNumber == 6)
		{
			time = 60;
		}

		if(isProVersion)
		{
			time += 60;
		}
		return time;
	}
	
	/// <summary>
	/// Strips the "iPhone OS " prefix and parses only the first character. "iPhone OS 7.1" gives 7.
	/// TryParse sets 0 if that character is not a digit.
	/// </summary>
	public float iOSVersion 
	{
		get {
			float ver = -1.0f;
			string token = UnityEngine.SystemInfo.operatingSystem.Replace("iPhone OS ",string.Empty);
			float.TryParse(token.Substring(0, 1), out ver);
			return ver;
		}
	}
	
	public int GetHighScore()
	{
		return GetValue(highScoreKey);
	}
	
	/// <summary>
	/// Stores only scores above zero that beat the saved high score, and returns true when it did.
	/// </summary>
	public bool SetHighScore(int score)
	{
		if(score > 0 && score > GetHighScore())
		{
			SaveValue(highScoreKey, score);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// One level per 3000 points of total score, starting at 1: a total of 7500 gives 7500/3000+1 =
	/// 3. The clamp keeps results below 1 at 1.
	/// </summary>
	public int GetLevel()
	{
		int level = 0;
		int totalScore = GetTotalScore();
		if(totalScore == 0)
		{
			return 1;
		}

		level = totalScore / 3000 + 1;

		if(level <= 1)
		{
			level = 1;
		}

		return level;
	}
	
	public int GetTotalScore()
	{
		return GetValue(totalScoreKey);
	}
	
	/// <summary>
	/// Adds the game's score to the saved total and then checks thresholds. An achievement fires
	/// only when this addition crosses it. The chain is else-if, so a single jump from 95000 to
	/// 205000 reports only the 200000 achievement.
	/// </summary>
	public void SetTotalScore(int score)
	{
		int addedScore = score;
		score += GetTotalScore();

		SaveValue(totalScoreKey, score);

		if(score >= 500000 && score - addedScore < 500000)
		{
			KTGameCenter.SharedCenter().SubmitAchievement(100, "GAMECENTER_ACHIEVEMENT_SCORE_500000", true);
			if(!SharedController().isAmazon)
			{
				PlayGameServices.unlockAchievement("PLAY_GAMES_ACHIEVEMENT_SCORE_500000",true);
			}
		}
		else if(score >= 200000 && score - addedScore < 200000)
		{
			KTGameCenter.SharedCenter().SubmitAchievement(100, "GAMECENTER_ACHIEVEMENT_SCORE_200000", true);
			if(!SharedController().isAmazon)
			{
				PlayGameServices.unlockAchievement("PLAY_GAMES_ACHIEVEMENT_SCORE_200000",true);
			}
		}
		else if(score >= 100000 && score - addedScore < 100000)
		{
			KTGameCenter.SharedCenter().SubmitAchievement(100, "GAMECENTER_ACHIEVEMENT_SCORE_100000", true);
			if(!SharedController().isAmazon)
			{
				PlayGameServices.unlockAchievement("PLAY_GAMES_ACHIEVEMENT_SCORE_100000",true);
			}
		}
	}
	
	public int GetTotalKills()
	{
		return GetValue(totalKillsKey);
	}
	
	/// <summary>
	/// Adds kills to the saved total. The 500 and 100 achievements fire only when this call crosses
	/// them, and only the higher one fires per call. Both incremental Play Games achievements go up
	/// by the kills added, not by the total.
	/// </summary>
	public void SetTotalKills(int kills)
	{
		int addedKills = kills;
		kills += GetTotalKills();
		if(kills >= 500 && kills - addedKills < 500)
		{
			KTGameCenter.SharedCenter().SubmitAchievement(100, "GAMECENTER_ACHIEVEMENT_SMASH_500", true);
		}
		else if(kills >= 100 && kills - addedKills < 100)
		{
			KTGameCenter.SharedCenter().SubmitAchievement(100, "GAMECENTER_ACHIEVEMENT_SMASH_100", true);
		}
		
		SaveValue(totalKillsKey, kills);

		IncrementAndroidAchievementCount("PLAY_GAMES_ACHIEVEMENT_KILLS_1", addedKills);
		IncrementAndroidAchievementCount("PLAY_GAMES_ACHIEVEMENT_KILLS_2", addedKills);

	}

	/// <summary>
	/// Only Android builds that are not isAmazon send the increment.
	/// </summary>
	private void IncrementAndroidAchievementCount(string key, int kills)
	{
		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android && !isAmazon)
		{
			PlayGameServices.incrementAchievement(key, kills);
		}
	}

	public int GetTotalRainmaker()
	{
		return GetValue(rainMakerKey);
	}
	
	/// <summary>
	/// The value saved is the argument plus one, so callers pass the current total to record one
	/// more.
	/// </summary>
	public void SetTotalRainmaker(int rains)
	{
		rains++;

		UnityEngine.MonoBehaviour.print("rains= "+ rains);
		SaveValue(rainMakerKey, rains);
	}
	
	public int GetTotalSnowman()
	{
		return GetValue(snowManKey);
	}
	
	/// <summary>
	/// Like SetTotalRainmaker, this saves the argument plus one.
	/// </summary>
	public void SetTotalSnowman(int snowMan)
	{
		snowMan++;
		SaveValue(snowManKey, snowMan);
	}
	
	/// <summary>
	/// Stores the value as "keyHash$value$valueHash" under the key name with its hash appended.
	/// GetValue reads only the middle field, and the stored key only matches while the key string
	/// hashes the same.
	/// </summary>
	private void SaveValue(string key, int value)
	{
		string key1 = key + key.GetHashCode();

		string text =  key.GetHashCode() + "$"+ value + "$"+ value.GetHashCode();

		UnityEngine.PlayerPrefs.SetString(key1,text);
		UnityEngine.PlayerPrefs.Save();
		return;
	}
	
	/// <summary>
	/// A missing entry gives an empty string, which splits into one part and reads as 0. A middle
	/// field that does not parse also gives 0, because TryParse sets its out value to 0 on failure.
	/// </summary>
	private int GetValue(string key)
	{
		string key1 = key + key.GetHashCode();
		string text = UnityEngine.PlayerPrefs.GetString(key1);

		string[] values = text.Split('$');

		int dValue = 0;

		if(values.Length <= 1)
		{
			dValue = 0;
		}
		else
		{
			int.TryParse(values[1],out dValue);
		}
		return dValue;
	}
	
	/// <summary>
	/// Returns the current energy (0 to 8). The first call, with no timestamp saved, fills it to 8
	/// and starts the timer. Afterwards each whole refillTime elapsed adds a unit, capped at 8:
	/// with 480 seconds, 1000 seconds elapsed adds 2, and the timer restarts from now.
	/// </summary>
	public int GetEnergyCount()
	{
		int count = 0;
		
		System.TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0);
		int nowtime = (int)ts.TotalSeconds;
		
		int oldTime = GetValue(lastTimeKey);
		if(oldTime == 0)
		{
			count = 8;
			SaveValue(energyKey, 8);
			SaveValue(lastTimeKey, nowtime);
		}
		else
		{
			int diff = nowtime - oldTime;
			count = GetValue(energyKey);
			if(diff > refillTime)
			{
				int newEn = diff / refillTime;
				count = count + newEn;
				if(count > 8)
				{
					count = 8;
				}
				SaveValue(energyKey, count);
				SaveValue(lastTimeKey, nowtime);
			}
		}
		return count;
	}
	
	/// <summary>
	/// Refills to 8 and restarts the timer. The main menu or gameplay screen then redraws its
	/// energy, chosen by scene name.
	/// </summary>
	private void SetFullEnergy()
	{
		System.TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0);
		int nowtime = (int)ts.TotalSeconds;
		
		SaveValue(energyKey, 8);
		SaveValue(lastTimeKey, nowtime);


		if(UnityEngine.Application.loadedLevelName.Equals("MainMenuScene"))
		{
			UnityEngine.GameObject.Find("MainMenu").GetComponent<MainMenuScript>().UpdateEnergy();
		}
		else if(UnityEngine.Application.loadedLevelName.Contains("GamePlay"))
		{
			GameController.SharedController().UpdateEnergy();
		}
	}

	/// <summary>
	/// Sets energy to the given amount, capped at 8, restarts the timer and refreshes the open
	/// screen the same way SetFullEnergy does.
	/// </summary>
	public void SetCustomEnergy(int energy)
	{
		if(energy > 8)
		{
			energy = 8;
		}

		System.TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0);
		int nowtime = (int)ts.TotalSeconds;

		SaveValue(energyKey, energy);
		SaveValue(lastTimeKey, nowtime);
		if(UnityEngine.Application.loadedLevelName.Equals("MainMenuScene"))
		{
			UnityEngine.GameObject.Find("MainMenu").GetComponent<MainMenuScript>().UpdateEnergy();
		}
		else if(UnityEngine.Application.loadedLevelName.Contains("GamePlay"))
		{
			GameController.SharedController().UpdateEnergy();
		}
	}

	/// <summary>
	/// Applies elapsed refills without returning a count. If no timestamp was ever saved, oldTime
	/// reads 0, so the whole epoch counts as elapsed and energy fills to 8.
	/// </summary>
	public void UpdateEnergy()
	{
		System.TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0);
		int nowtime = (int)ts.TotalSeconds;

		int oldTime = GetValue(lastTimeKey);
		
		int diff = nowtime - oldTime;
		if(diff > refillTime)
		{
			UnityEngine.PlayerPrefs.SetInt(lastTimeKey, nowtime);
			UnityEngine.PlayerPrefs.Save();

			int newEn = diff / refillTime;
			int count = GetValue(energyKey) + newEn;
			if( count > 8 )
			{
				count = 8;
			}

			SaveValue(energyKey, count);
			SaveValue(lastTimeKey, nowtime);
		}
	}
	
	/// <summary>
	/// Spends one unit. When energy was full the timer restarts now, so the first refill is counted
	/// from the time of spending. Returns false and stores 0 when none was left. A notification is
	/// then scheduled for when energy will be full again.
	/// </summary>
	public bool DecreaseEnergy()
	{
		int en = GetEnergyCount();
		if(en == 8)
		{
			System.TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0);
			int nowtime = (int)ts.TotalSeconds;

			SaveValue(lastTimeKey, nowtime);
		}
		en--;
		bool result = true;
		if(en < 0)
		{
			en = 0;
			result = false;
		}
		
		SaveValue(energyKey, en);

		ScheduleLocalNotification();
		return result;
	}

	/// <summary>
	/// Seconds since the energy timer last restarted.
	/// </summary>
	public int GetTimeDiff()
	{
		System.TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0);
		int nowtime = (int)ts.TotalSeconds;

		int oldTime = GetValue(lastTimeKey);

		return nowtime - oldTime;
	}
	
	/// <summary>
	/// Time until energy is full: one partial interval plus whole intervals for the rest. With
	/// refillTime 480, energy 6 and 100 seconds elapsed, that is (2-1)*480 + (480-100) = 860
	/// seconds.
	/// </summary>
	private void ScheduleLocalNotification()
	{
		int energy = GetEnergyCount();
		int diff = 8 - energy;
		
		float time = 0;
		if(diff == 1)
		{
			time = refillTime - GetTimeDiff();
		}
		else
		{
			time = (diff-1) * refillTime;
			time += refillTime - GetTimeDiff();
		}
		
		UnityEngine.MonoBehaviour.print("add notification for energyRefill= "+diff+" after time in seconds= "+time);
		
		AddNotification(time, "Get in the game! Your energy is full. Play now to improve your world ranking");
	}

	/// <summary>
	/// The fire date is taken from local time plus the delay and scheduled with Unity's local
	/// notification API.
	/// </summary>
	private void AddNotification(float time, string message)
	{
		UnityEngine.LocalNotification notification = new UnityEngine.LocalNotification();
		notification.fireDate = System.DateTime.Now.AddSeconds(time);
		notification.alertBody = message;
		UnityEngine.NotificationServices.ScheduleLocalNotification(notification);
	}

	/// <summary>
	/// Loads the prefab "Window"+num from Resources and initialises it with the type. It is
	/// parented under the object tagged "CenterAnchor" before scale and position are set, so those
	/// values are relative to the anchor.
	/// </summary>
	public void CreateWindow(Window.WindowType type, int num)
	{
		UnityEngine.GameObject window = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Window"+num));
		Window win = window.GetComponent<Window>();
		win.Init(type);
		window.transform.parent = UnityEngine.GameObject.FindWithTag("CenterAnchor").transform;
		window.transform.localScale = new UnityEngine.Vector3(1.3f,1.3f,1.3f);
		window.transform.localPosition = UnityEngine.Vector3.zero;
	}
	
	public void CheckForChartboostVideo()
	{
		StartCoroutine(CheckVideo());
	}
	
	/// <summary>
	/// Free builds only. A counter cycles from 0 to 4, so one call in five opens the video ad
	/// window (prefab 2) and the other four call ShowChartboost. The counter is saved after each
	/// call.
	/// </summary>
	private System.Collections.IEnumerator CheckVideo()
	{
		yield return new UnityEngine.WaitForSeconds(0.5f);

		if(!isProVersion)
		{
			int val = UnityEngine.PlayerPrefs.GetInt("CBVideo");
			if(val == 0)
			{
				CreateWindow(Window.WindowType.kVideoAd, 2);
			}
			else
			{
				AdManager.SharedController().ShowChartboost();
			}
			
			val++;
			if(val == 5)
			{
				val = 0;
			}
			UnityEngine.PlayerPrefs.SetInt("CBVideo", val);
			UnityEngine.PlayerPrefs.Save();
		}
	}
}
