/*
 * Holds the level's game state (play, pause, finished) and, while playing, runs a polling state
 * machine in Update that decides when the round is over. The check mode moves between several
 * modes. DEFAULT waits for bombs to be spent or the destruction percent to reach 100. DELAY is a
 * one-second wait. BLOCKS and BONUS wait for blocks, fragments and bonus boxes to settle.
 * FINALITY_DELAY calls levelFinish after half a second of quiet unless a restart is pending. The
 * managers come from singletons fetched in Start, and init must run before FINALITY_DELAY or pause
 * is reached, since it looks up the GUI elements they use.
 */
using UnityEngine;
using System.Collections.Generic;

public class StateListener : MonoBehaviour
{
  public enum State
  {
    PLAY,
    PAUSE,
    LEVEL_FINISH,
    MEET_BOMB
  };

  public enum ModeCheck
  {
    NONE_CHECK,
    DEFAULT,
    BLOCKS,
    BONUS,
    DELAY,
    FINALITY_DELAY
  };
  
  public string   m_guiElementMenu;
  public string   m_guiElementLevelFinish;
  public string[] m_guiElementMove;
            
  public static StateListener m_Instance;

  State m_state;
  GuiElement m_guiMenuPause;
  GuiElement m_guiLevelFinish;

  List<MoveController> m_moveControllers = new List<MoveController>();

  DestructionSystem m_destructionSystem;
  BombManager       m_bombManager;
  BlockManager      m_blockManager;

  ModeCheck m_modeCheck = ModeCheck.DEFAULT;
  /// <summary>
  /// Marks that a settle pass already went back to DEFAULT; BONUS needs it set before it will move
  /// on to FINALITY_DELAY.
  /// </summary>
  bool  m_secondChecked;
  bool  m_secondCheckedBlocks;
  /// <summary>
  /// Delays use realtimeSinceStartup, so the near-zero timeScale set by pause does not stretch
  /// them.
  /// </summary>
  float m_delayStartTime;

  public static StateListener getInstance()
  {
    return m_Instance;
  }

  void initSingleton()
  {
    if (m_Instance)
      Debug.Log("Error! Create duplicate singleton");
    else
      m_Instance = this;
  }

  void Awake()
  {
    initSingleton();
  }

  void Start()
  {
    m_destructionSystem = DestructionSystem.getInstance();
    m_bombManager       = BombManager.getInstance();
    m_blockManager      = BlockManager.getInstance();

    m_secondChecked       = false;
    m_secondCheckedBlocks = false;
  }

  void Update()
  {
    if (m_state == State.PLAY)
    {
      switch (m_modeCheck)
      {
        case ModeCheck.DEFAULT:
          if (m_destructionSystem.getRoundPercent() < 100)
          {
            // With no bombs left, the round ends once every bomb has exploded and come to rest.
            if (m_bombManager.getRealBombCount() == 0)
            {
              if ((m_bombManager.isExplodedAllBombs()) &&
                  (m_bombManager.isSleepBobms()))
              {
                // If objects are still inside the area, a one-second DELAY leads into BLOCKS to
                // wait for them to settle; otherwise the round goes straight to the final delay.
                if (m_blockManager.isObjectsInGameArea())
                {
                  m_delayStartTime = Time.realtimeSinceStartup;
                  m_modeCheck = ModeCheck.DELAY;

                  m_secondCheckedBlocks = false;
                }
                else
                {
                  m_delayStartTime = Time.realtimeSinceStartup;
                  m_modeCheck = ModeCheck.FINALITY_DELAY;
                }
              }
            }
            else if (m_blockManager.isSleepBlocks() && !m_blockManager.isObjectsInGameArea())
            {
              // Bombs remain, but everything is at rest and out of the area, so the get-score
              // button is enabled and the round moves to finishing.
              BombButtonController.getInstance().enableGetScore();
              Debug.Log("FINALITY_DELAY " + m_blockManager.isObjectsInGameArea());
              m_delayStartTime = Time.realtimeSinceStartup;
              m_modeCheck = ModeCheck.FINALITY_DELAY;
            }
          }
          else
          {
            // Reaching 100 percent skips the settle checks.
            m_modeCheck = ModeCheck.FINALITY_DELAY;
            m_delayStartTime = Time.realtimeSinceStartup;
          }
          break;

        case ModeCheck.BLOCKS:
          // Nothing happens until both blocks and fragments rest. Moving bombs send it back to
          // DEFAULT. The first quiet pass waits another second and checks again, and the second
          // goes on to BONUS.
          if (m_blockManager.isSleepBlocks() && m_blockManager.isSleepFragments())
          {
            if (!m_bombManager.isSleepBobms())
            {
              m_secondChecked = true;
              m_modeCheck = ModeCheck.DEFAULT;
            }
            else if (m_secondCheckedBlocks)
            {
              m_modeCheck = ModeCheck.BONUS;
            }
            else
            {
              m_secondCheckedBlocks = true;
              m_delayStartTime = Time.realtimeSinceStartup;
              m_modeCheck = ModeCheck.DELAY;
            }
          }

          break;

        case ModeCheck.BONUS:
          if (!m_blockManager.isFlyingBonus() &&
              m_blockManager.isSleepBonus())
          {
            // Unless a pass has already gone back to DEFAULT with bombs at rest, it returns to
            // DEFAULT once more. If bombs remain and the percent is under 100, play continues and
            // the flag resets. Otherwise the round heads to finishing.
            if (!m_secondChecked || !m_bombManager.isSleepBobms())
            {
              m_secondChecked = true;
              m_modeCheck = ModeCheck.DEFAULT;
            }
            else if ((m_bombManager.getRealBombCount() > 0) &&
                     (m_destructionSystem.getRoundPercent() < 100))
            {
              m_modeCheck = ModeCheck.DEFAULT;
              m_secondChecked = false;
            }
            else
            {
              m_delayStartTime = Time.realtimeSinceStartup;
              m_modeCheck = ModeCheck.FINALITY_DELAY;
            }
          }
          break;

        case ModeCheck.DELAY:
          // After one real second, BLOCKS re-checks whether everything is still at rest.
          if (Time.realtimeSinceStartup - m_delayStartTime > 1.0f)
          {
            m_modeCheck = ModeCheck.BLOCKS;
          }
          break;

        case ModeCheck.FINALITY_DELAY:
          // While the fracture scaling effect runs, the half-second timer keeps restarting.
          if (m_destructionSystem.m_scaleFracture.enabled)
          {
            m_delayStartTime = Time.realtimeSinceStartup;
          }
          else if (Time.realtimeSinceStartup - m_delayStartTime > 0.5f)
          {
            // Finishing waits until score-adding and its display are both done.
            if (!BombButtonController.getInstance().isAddScore() &&
                !AddScoreShow.getInstance().isAddScoreShow())
            {
              if (m_bombManager.isSleepBobms() ||
                  m_destructionSystem.getRoundPercent() >= 100)
              {
                // An open pause menu keeps restarting the timer, so the level cannot finish behind
                // it.
                if (m_guiMenuPause.getScaleState() == GuiElement.ScaleState.UNACTIVE &&
                    m_state == State.PLAY)
                {
                  InputListener.LoadType loadType = InputListener.getInstance().getLoadState();
                  // With no load pending the level finishes. A restart stops checking without
                  // showing the finish window, and any other load type keeps waiting.
                  if (loadType == InputListener.LoadType.NONE)
                  {
                    m_modeCheck = ModeCheck.NONE_CHECK;
                    levelFinish();
                  }
                  else if (loadType == InputListener.LoadType.RESTART)
                  {
                    m_modeCheck = ModeCheck.NONE_CHECK;
                  }
                }
                else
                {
                  m_delayStartTime = Time.realtimeSinceStartup;
                }
              }
              else
              {
                m_modeCheck = ModeCheck.DEFAULT;
                m_secondChecked = false;
              }
            }
          }
          else if ((m_bombManager.getRealBombCount() > 0) && 
                   (m_destructionSystem.getRoundPercent() < 100) &&
                   m_blockManager.isObjectsInGameArea())
          {
            // During the first half second, a round that can still be played (bombs left, under
            // 100 percent, objects in the area) returns to DEFAULT.
            m_modeCheck = ModeCheck.DEFAULT;
            m_secondChecked = false;
          }
          else if (!m_blockManager.isSleepBlocks())
          {
            // Blocks or fragments that start moving again during the wait send the check back to
            // BLOCKS.
            m_modeCheck = ModeCheck.BLOCKS;
          }
          else if (!m_blockManager.isSleepFragments())
          {
            m_modeCheck = ModeCheck.BLOCKS;
          }
          break;
      }
    }
  }

  public void setState(State state)
  {
    m_state = state;
  }

  public void init()
  {
    m_guiMenuPause   = GuiManager.getInstance().getElement(m_guiElementMenu);
    m_guiLevelFinish = GuiManager.getInstance().getElement(m_guiElementLevelFinish);

    for (int i = 0; i < m_guiElementMove.Length; i++)
    {
      GameObject mo = GuiManager.getInstance().getObjectOfElement(m_guiElementMove[i]);
      if (mo)
      {
        MoveController moveController = mo.GetComponent<MoveController>();
        if (moveController)
          m_moveControllers.Add(moveController);
      }
    }

    m_state = State.PLAY;
  }
  
  public void pause()
  {
    if (m_state == State.PLAY)
    {
      BombButtonController.getInstance().enableColliderButtons(false);

      m_guiMenuPause.startAnimScale(true);
      // Time nearly stops but not fully; timers in this state machine use real time and keep
      // running.
      Time.timeScale = 0.0001f;
      m_state = State.PAUSE;

      SoundManager.getInstance().soundPause();
      hideGUIinGame(false);
    }
  }

  /// <summary>
  /// Works from any state. isSetState false keeps the current state, for example LEVEL_FINISH,
  /// while restoring time scale and buttons.
  /// </summary>
  public void resume(bool isReturnButton = true, bool isSetState = true)
  {
    BombButtonController.getInstance().enableColliderButtons(true);
    
    switch (m_state)
    {
      case State.PAUSE:
          SoundManager.getInstance().soundResume();
          m_guiMenuPause.startAnimScale(false);
          break;
      case State.LEVEL_FINISH:
        m_guiLevelFinish.startAnimScale(false);
        break;
    }
    Time.timeScale = 1.0f;

    if (isSetState)
      m_state = State.PLAY;

    if (isReturnButton)
      showGUIinGame();
  }

  public void hideGUIinGame(bool immediately = false)
  {
    foreach (MoveController moveController in m_moveControllers)
    {
      moveController.start(immediately);
    }
  }

  public void showGUIinGame()
  {
    foreach (MoveController moveController in m_moveControllers)
    {
      moveController.startReturn();
    }
  }

  /// <summary>
  /// Only acts from PLAY, so repeated calls show the finish window once; input is re-enabled and
  /// the in-game GUI slides away.
  /// </summary>
  public void levelFinish()
  {
    if (m_state == State.PLAY)
    {
      m_state = State.LEVEL_FINISH;
      InputListener.getInstance().enabled = true;
      m_guiLevelFinish.startAnimScale(true);
      foreach (MoveController moveController in m_moveControllers)
      {
        moveController.start();
      }
    }
  }

  public bool isPause()
  {
    if (m_state == State.PAUSE)
      return true;
    return false;
  }

  public bool isPlay()
  {
    if (m_state == State.PLAY)
      return true;
    return false;
  }

  public State getState()
  {
    return m_state;
  }

  public void removeMoveController(MoveController moveController)
  {
    m_moveControllers.Remove(moveController);
  }

  public void addMoveController(MoveController moveController)
  {
    m_moveControllers.Add(moveController);
  }


  /// <summary>
  /// Lets other code steer the checks, for example NONE_CHECK to stop them or DEFAULT to restart
  /// them.
  /// </summary>
  public void setModeCheck(ModeCheck modeCheck)
  {
    m_modeCheck = modeCheck;
  }
}
