/*
 * Singleton front for achievements, leaderboards and sign-in. It sends each call to the Amazon
 * GameCircle controller when LevelSystem marks an Amazon build, and to the Google game service
 * controller otherwise. Start picks the leaderboard ID from the free flag and initialises
 * GameCircle in Amazon builds, so LevelSystem must exist by then.
 */
using UnityEngine;

public class UnityGameCenter : MonoBehaviour
{
	private static UnityGameCenter m_Instance;

	private string m_leaderBoardID;

	public bool isUnlockedAchievementInLevel;

	public static UnityGameCenter getInstance()
	{
		return m_Instance;
	}

	private void initSingleton()
	{
		if (!m_Instance)
			m_Instance = this;
		else
			Debug.Log("Error! Create duplicate singleton");
	}

	void Awake ()
	{
		initSingleton();
	}

	void Start ()
	{
		if (LevelSystem.getInstance().m_isFreeVersion)
			m_leaderBoardID = "blfLeaderboard1";
		else
			m_leaderBoardID = "blLeaderboard1";

		if (LevelSystem.getInstance().m_isAmazonVersion)
			AmazonGameCircleController.Instance.InitializeGameCircle();
		
	}

	void NullMe(bool success)
	{
	}

	void NullMeAchiev(UnityEngine.SocialPlatforms.IAchievement[] achievements)
	{
	}

	void NotifyResetAchievements(bool success)
	{
		// Calls loadAchivements through the singleton once a reset reports back.
		UnityGameCenter.getInstance().loadAchivements(); 
	}
		
	public void Authenticate()
	{
	}

	void OnAuthenticated(bool success)
	{
		Debug.Log("UnityGameCenter.OnAuthenticated success:"+success);
	}

	void OnAuthenticatedWithMessage(bool success, string message)
	{
		Debug.Log("UnityGameCenter.OnAuthenticated success:" + success + " message:" + message);
	}

	public void ReportAchievement(string achievementid, double progress = 100.0)
	{
		// Set on every unlock request, before the store call; nothing in this class clears it.
		isUnlockedAchievementInLevel = true;
		if (LevelSystem.getInstance().m_isAmazonVersion) {
			AmazonGameCircleController.Instance.UnlockAchievement (achievementid);
		} else {
			GoogleGameServiceController.Instance.UnlockAchievement(achievementid);
		}
	}

	public void ReportScore(long score)
	{
		// Uses the leaderboard ID chosen in Start, which is still null before Start has run.
		ReportScore(m_leaderBoardID, score);
	}

	public void ReportScore(string leaderboardid,long score)
	{
		if (LevelSystem.getInstance().m_isAmazonVersion) {
			AmazonGameCircleController.Instance.SubmitScore (score);
		} else {
			// Score submission is skipped when no Google controller instance exists.
			if (GoogleGameServiceController.Instance != null) {
				GoogleGameServiceController.Instance.SubmitScore (score);
			}
		}
	}

	public void ShowAchievements()
	{
		if (LevelSystem.getInstance().m_isAmazonVersion) {
			AmazonGameCircleController.Instance.ShowAchievements();
		} else {
			GoogleGameServiceController.Instance.ShowAchievements();
		}
	}

	public void ShowLeaderboard()
	{
		if (LevelSystem.getInstance().m_isAmazonVersion) {
			AmazonGameCircleController.Instance.ShowLeaderboards ();
		} else {
			GoogleGameServiceController.Instance.ShowLeaderboard ();
		}
	}

	public void ResetAllAchievements()
	{
	}

	public bool isAuthenticated()
	{
		// Returns the sign-in state of whichever store the build targets.
		if (LevelSystem.getInstance().m_isAmazonVersion) {
			return AmazonGameCircleController.Instance.IsSignedIn ();
		} else {
			return GoogleGameServiceController.Instance.IsSignedIn ();
		}
	}

	public void loadAchivements()
	{
	}
}
