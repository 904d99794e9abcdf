/*
 * Wraps the Amazon GameCircle client for the game. A single persistent instance requests
 * initialization, listens for one ready or not-ready outcome, and records it in a status that
 * gates achievement unlocks and score submissions. InitializeGameCircle must run first; until the
 * ready handler fires, IsSignedIn is false and those calls do nothing. The overlay calls are not
 * gated by the status.
 */
using System;
using UnityEngine;


public class AmazonGameCircleController : MonoBehaviour 
{
    private static AmazonGameCircleController m_Instance;

    //Set this to false to not see Toasts.
    private bool enablePopups = false;
    private DateTime initRequestTime;

    private AGSLeaderboard invalidLeaderboard;
    public enum EInitializationStatus
    {
      Uninitialized,
      InitializationRequested,
      Ready,
      Unavailable
    };

    GameCirclePopupLocation toastLocation = GameCirclePopupLocation.BOTTOM_CENTER;

    private EInitializationStatus initializationStatus = EInitializationStatus.Uninitialized;

    public static AmazonGameCircleController Instance
    {
        get
        {
            return m_Instance;
        }
    }

    void initSingleton()
    {
        // A second instance destroys its own GameObject, so the first one created stays the
        // singleton.
        if (m_Instance)
        {
            Debug.Log("Error! Create duplicate singleton");
            Destroy(gameObject);
        }
        else
            m_Instance = this;
    }

    public EInitializationStatus InitializationStatus
    {
        get
        {
            return initializationStatus;
        }
    }

    void Awake () 
    {
        //Don't destroy this GameObject between Scene loads
        DontDestroyOnLoad(this.gameObject);

        initSingleton();

        invalidLeaderboard = new AGSLeaderboard();
        invalidLeaderboard.id = "boom_land_best_players";
	}


  public void InitializeGameCircle()
  {
      // Status and handlers are set up before AGSClient.Init, so an outcome raised during the call
      // is still caught and is not overwritten afterwards.
      initializationStatus = EInitializationStatus.InitializationRequested;
      SubscribeToGameCircleInitializationEvents();

      initRequestTime = System.DateTime.Now;
      AGSClient.Init(true, true, false);
  }

  private void SubscribeToGameCircleInitializationEvents()
  {
      AGSClient.ServiceReadyEvent += ServiceReadyHandler;
      AGSClient.ServiceNotReadyEvent += ServiceNotReadyHandler;
  }

  private void UnsubscribeFromGameCircleInitializationEvents()
  {
      AGSClient.ServiceReadyEvent -= ServiceReadyHandler;
      AGSClient.ServiceNotReadyEvent -= ServiceNotReadyHandler;

  }

    /// <summary>
    /// Both handlers unsubscribe, so each InitializeGameCircle request reacts to one outcome;
    /// calling it again subscribes anew.
    /// </summary>
    private void ServiceNotReadyHandler(string error)
    {
        initializationStatus = EInitializationStatus.Unavailable;
        Debug.Log("ServiceNotReady " + error);

        UnsubscribeFromGameCircleInitializationEvents();
    }

    private void ServiceReadyHandler()
    {
        Debug.Log("ServiceReady");
        initializationStatus = EInitializationStatus.Ready;
        UnsubscribeFromGameCircleInitializationEvents();

        // Popup settings are applied only once the service reports ready.
        AGSClient.SetPopUpEnabled(enablePopups);
        AGSClient.SetPopUpLocation(toastLocation);
    }

    public void ShowAchievements()
    {
        AGSAchievementsClient.ShowAchievementsOverlay();
    }

    public void ShowLeaderboards()
    {
        AGSLeaderboardsClient.ShowLeaderboardsOverlay();
    }


    public void UnlockAchievement(string achievementId)
    {
        if (IsSignedIn())
        {
            // A progress of 100 completes the achievement; when the service is not Ready the call
            // is skipped without notice.
            AGSAchievementsClient.UpdateAchievementProgress(achievementId, 100f);
        }

    }

    public void LockAchievement(string achievementId)
    {
    }

    public void SubmitScore(long score)
    {
        if (IsSignedIn())
        {
            // The leaderboard id is written out here and matches the one stored on
            // invalidLeaderboard in Awake.
            AGSLeaderboardsClient.SubmitScore("boom_land_best_players", score);
        }


    }

    /// <summary>
    /// Only ServiceReadyHandler sets Ready, so "signed in" here means the service reported ready.
    /// </summary>
    public bool IsSignedIn()
    {
        return initializationStatus == EInitializationStatus.Ready;
    }
}
