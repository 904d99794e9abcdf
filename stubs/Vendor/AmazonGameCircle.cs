// Stand-in for the Amazon GameCircle SDK used by AmazonGameCircleController and LevelSystem.
// Nothing is sent anywhere: Init answers ready and what the game sent is recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GameCirclePopupLocation
{
	BOTTOM_CENTER
}

public class AGSLeaderboard
{
	public string id;
}

public static class AGSClient
{
	/// <summary>What the game sent, oldest first: "achievement ID 100", "score BOARD 123",
	/// "overlay achievements", "overlay leaderboards".</summary>
	public static List<string> Records = new List<string>();

	public static event Action ServiceReadyEvent;
	/// <summary>Never raised: the service is always ready.</summary>
	public static event Action<string> ServiceNotReadyEvent { add { } remove { } }

	public static void Init(bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync)
	{
		ServiceReadyEvent?.Invoke();
	}

	public static void SetPopUpEnabled(bool enabled)
	{
	}

	public static void SetPopUpLocation(GameCirclePopupLocation location)
	{
	}

	internal static void record(string entry)
	{
		Records.Add(entry);
		Debug.Log("[GameCircle] " + entry);
	}
}

public static class AGSAchievementsClient
{
	public static void UpdateAchievementProgress(string achievementId, float progress)
	{
		AGSClient.record("achievement " + achievementId + " " + progress);
	}

	public static void ShowAchievementsOverlay()
	{
		AGSClient.record("overlay achievements");
	}
}

public static class AGSLeaderboardsClient
{
	public static void SubmitScore(string leaderboardId, long score)
	{
		AGSClient.record("score " + leaderboardId + " " + score);
	}

	public static void ShowLeaderboardsOverlay()
	{
		AGSClient.record("overlay leaderboards");
	}
}

/// <summary>The SDK's scene object, which relays the native callbacks; here it has none to relay.</summary>
public class GameCircleManager : MonoBehaviour
{
}
