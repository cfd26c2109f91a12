// stand-in for the Game Center plug-in, sign-in and leaderboards (not its code): on Android sign-in is handed on
// to Play Games, elsewhere it and the scores sent are only logged
public class KTGameCenter
{
	private static KTGameCenter sharedCenter;

	public int totalScoreRank;
	public int killingsRank;
	public int highScoreRank;

	public static KTGameCenter SharedCenter()
	{
		if (sharedCenter == null)
		{
			sharedCenter = new KTGameCenter();
		}
		return sharedCenter;
	}

	public void Authenticate()
	{
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
		{
			PlayGameServices.authenticate();
		}
		else
		{
			UnityEngine.Debug.Log("KTGameCenter: authenticate");
		}
	}

	public void SubmitScore(int score, string leaderboardId)
	{
		UnityEngine.Debug.Log("KTGameCenter: score " + score + " to " + leaderboardId);
	}

	public void SubmitKillsScore(int score, string leaderboardId)
	{
		UnityEngine.Debug.Log("KTGameCenter: kills score " + score + " to " + leaderboardId);
	}

	public void SubmitAchievement(float percent, string achievementId, bool showBanner)
	{
		UnityEngine.Debug.Log("KTGameCenter: achievement " + achievementId + " at " + percent + "%");
	}
}
