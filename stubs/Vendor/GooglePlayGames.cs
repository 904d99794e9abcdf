// Stand-in for the Google Play Games plugin: the types src/GooglePlayGames names but does not hold,
// and the sign-in service behind GoogleGameServiceController. Nothing is sent anywhere: the service
// answers signed in and records what the game sent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration
	{
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes
	{
	}

	public class PlayerStats
	{
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		/// <summary>What the game sent, oldest first: "achievement ID 100", "score BOARD 123",
		/// "overlay achievements", "overlay leaderboard BOARD".</summary>
		public static List<string> Records = new List<string>();

		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		private bool m_authenticated;

		public void Authenticate(Action<bool> callback)
		{
			m_authenticated = true;
			callback(m_authenticated);
		}

		public bool IsAuthenticated()
		{
			return m_authenticated;
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			record("achievement " + achievementID + " " + progress);
			callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			record("score " + board + " " + score);
			callback(true);
		}

		public void ShowAchievementsUI()
		{
			record("overlay achievements");
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			record("overlay leaderboard " + leaderboardId);
		}

		private static void record(string entry)
		{
			Records.Add(entry);
			Debug.Log("[PlayGames] " + entry);
		}
	}
}
