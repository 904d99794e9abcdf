/*
 * Keeps one object alive across scenes. In Start it picks the leaderboard id from LevelSystem's
 * free-version flag and then asks Play Games to sign in. Scores and achievements check the sign-in
 * state on every call and are skipped while signed out, but the two Show calls open the Play Games
 * screens without that check.
 */
using UnityEngine;
using GooglePlayGames;
using Velralix.Utils;

/// <summary>
/// Persistent wrapper around Google Play Games, the twin of AmazonGameCircleController. It signs in
/// at start; scores and achievements are sent only once signed in.
/// </summary>
public class GoogleGameServiceController : Singleton<GoogleGameServiceController>
{
	private string m_leaderboardId;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		if (LevelSystem.getInstance().m_isFreeVersion)
			m_leaderboardId = BoomLandFreeGPGIds.leaderboard_best_players;
		else
			m_leaderboardId = BoomLandGPGIds.leaderboard_best_players;

		PlayGamesPlatform.Instance.Authenticate(OnAuthenticated);
	}

	void OnAuthenticated(bool success)
	{
		Debug.Log("GoogleGameServiceController.OnAuthenticated success:" + success);
	}

	void OnReported(bool success)
	{
	}

	public void UnlockAchievement(string achievementId)
	{
		if (IsSignedIn())
		{
			// A progress of 100.0 is full progress, which unlocks the achievement outright.
			PlayGamesPlatform.Instance.ReportProgress(achievementId, 100.0, OnReported);
		}
	}

	public void SubmitScore(long score)
	{
		if (IsSignedIn())
		{
			PlayGamesPlatform.Instance.ReportScore(score, m_leaderboardId, OnReported);
		}
	}

	public void ShowAchievements()
	{
		PlayGamesPlatform.Instance.ShowAchievementsUI();
	}

	public void ShowLeaderboard()
	{
		PlayGamesPlatform.Instance.ShowLeaderboardUI(m_leaderboardId);
	}

	public bool IsSignedIn()
	{
		return PlayGamesPlatform.Instance.IsAuthenticated();
	}
}
