// stand-in for the Play Game Services plug-in, a sign-in service (not its code): one local player,
// whose best score per leaderboard and achievements are kept in memory; each call answers through GPGManager's events
using System.Collections.Generic;

public enum GPGLeaderboardTimeScope
{
	AllTime
}

public class GPGScore
{
	public string playerId;
	public string leaderboardId;
	public long rank;
	public long value;

	public override string ToString()
	{
		return leaderboardId + ": " + playerId + " rank " + rank + ", " + value;
	}
}

public class GPGPlayerInfo
{
	public string playerId;
}

//the plug-in's events, raised by PlayGameServices
public static class GPGManager
{
	public static System.Action<string> authenticationSucceededEvent;
	public static System.Action<string> authenticationFailedEvent;
	public static System.Action licenseCheckFailedEvent;
	public static System.Action<string> profileImageLoadedAtPathEvent;
	public static System.Action<string> finishedSharingEvent;
	public static System.Action userSignedOutEvent;

	public static System.Action<string> reloadDataForKeyFailedEvent;
	public static System.Action<string> reloadDataForKeySucceededEvent;
	public static System.Action<string> loadCloudDataForKeyFailedEvent;
	public static System.Action<int, string> loadCloudDataForKeySucceededEvent;
	public static System.Action<string> updateCloudDataForKeyFailedEvent;
	public static System.Action<int, string> updateCloudDataForKeySucceededEvent;
	public static System.Action<string> clearCloudDataForKeyFailedEvent;
	public static System.Action<string> clearCloudDataForKeySucceededEvent;
	public static System.Action<string> deleteCloudDataForKeyFailedEvent;
	public static System.Action<string> deleteCloudDataForKeySucceededEvent;

	public static System.Action<string, string> unlockAchievementFailedEvent;
	public static System.Action<string, bool> unlockAchievementSucceededEvent;
	public static System.Action<string, string> incrementAchievementFailedEvent;
	public static System.Action<string, bool> incrementAchievementSucceededEvent;
	public static System.Action<string, string> revealAchievementFailedEvent;
	public static System.Action<string> revealAchievementSucceededEvent;

	public static System.Action<string, string> submitScoreFailedEvent;
	public static System.Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
	public static System.Action<string, string> loadScoresFailedEvent;
	public static System.Action<List<GPGScore>> loadScoresSucceededEvent;
}

public static class PlayGameServices
{
	private static GPGPlayerInfo localPlayer;
	private static Dictionary<string, long> bestScores = new Dictionary<string, long>();
	private static Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
	private static List<string> unlockedAchievements = new List<string>();

	/// <summary>
	/// Sign-in here succeeds at once, without network, with a fixed player id, so this stub never
	/// raises authenticationFailedEvent; the real Play Games sign-in runs asynchronously and can
	/// fail.
	/// </summary>
	public static void authenticate()
	{
		localPlayer = new GPGPlayerInfo();
		localPlayer.playerId = "local-player";
		if (GPGManager.authenticationSucceededEvent != null)
		{
			GPGManager.authenticationSucceededEvent(localPlayer.playerId);
		}
	}

	public static GPGPlayerInfo getLocalPlayerInfo()
	{
		return localPlayer;
	}

	//keeps the player's best score on the board
	public static void submitScore(string leaderboardId, long score)
	{
		if (localPlayer == null)
		{
			if (GPGManager.submitScoreFailedEvent != null)
			{
				GPGManager.submitScoreFailedEvent(leaderboardId, "not signed in");
			}
			return;
		}
		long best;
		if (!bestScores.TryGetValue(leaderboardId, out best) || score > best)
		{
			bestScores[leaderboardId] = score;
		}
		Dictionary<string, object> report = new Dictionary<string, object>();
		report["leaderboardId"] = leaderboardId;
		report["score"] = score;
		report["best"] = bestScores[leaderboardId];
		if (GPGManager.submitScoreSucceededEvent != null)
		{
			GPGManager.submitScoreSucceededEvent(leaderboardId, report);
		}
	}

	//the board holds the player's score alone, at rank 1, or nothing
	public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool centerOnPlayer, bool socialOnly)
	{
		// The time scope, centring and social flags are ignored, and the list holds only the local
		// player's best at rank 1; the real service also returns other players' scores.
		if (localPlayer == null)
		{
			if (GPGManager.loadScoresFailedEvent != null)
			{
				GPGManager.loadScoresFailedEvent(leaderboardId, "not signed in");
			}
			return;
		}
		List<GPGScore> scores = new List<GPGScore>();
		long best;
		if (bestScores.TryGetValue(leaderboardId, out best))
		{
			GPGScore score = new GPGScore();
			score.playerId = localPlayer.playerId;
			score.leaderboardId = leaderboardId;
			score.rank = 1;
			score.value = best;
			scores.Add(score);
		}
		if (GPGManager.loadScoresSucceededEvent != null)
		{
			GPGManager.loadScoresSucceededEvent(scores);
		}
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		bool newlyUnlocked = !unlockedAchievements.Contains(achievementId);
		if (newlyUnlocked)
		{
			unlockedAchievements.Add(achievementId);
		}
		if (GPGManager.unlockAchievementSucceededEvent != null)
		{
			GPGManager.unlockAchievementSucceededEvent(achievementId, newlyUnlocked);
		}
	}

	/// <summary>
	/// Steps only add up here: the achievement never becomes unlocked and the event's flag is
	/// always false, while the real service unlocks an incremental achievement once its step total
	/// is reached.
	/// </summary>
	public static void incrementAchievement(string achievementId, int numSteps)
	{
		int steps;
		achievementSteps.TryGetValue(achievementId, out steps);
		achievementSteps[achievementId] = steps + numSteps;
		UnityEngine.Debug.Log("PlayGameServices: achievement " + achievementId + " up " + numSteps + " steps");
		if (GPGManager.incrementAchievementSucceededEvent != null)
		{
			GPGManager.incrementAchievementSucceededEvent(achievementId, false);
		}
	}
}

namespace Prime31
{
	public static class Utils
	{
		//logs a list item by item
		public static void logObject(object obj)
		{
			System.Collections.IEnumerable items = obj as System.Collections.IEnumerable;
			if (items == null)
			{
				UnityEngine.Debug.Log(obj);
				return;
			}
			foreach (object item in items)
			{
				UnityEngine.Debug.Log(item);
			}
		}
	}
}
