/*
 * Turns each frame's input into game actions: mouse and keyboard on desktop, or touches on Android
 * and iOS. These become a click position, press and release flags, a camera pan vector and a zoom
 * amount. Update sends clicks to GuiManager, places a bomb on a qualifying release during play,
 * and drives CameraController. Button releases arrive through the onGuiElementUp delegate
 * registered in Start, which can set a pending m_loadType that Update carries out only once
 * SoundManager reports its mute state as DISABLED. FixedUpdate re-enables the boom button after
 * the timeout set when it was pressed. Start caches the other singletons through getInstance, so
 * they must already exist by then.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Tutorial;

/// <summary>
/// Input listener
/// </summary>
public class InputListener : MonoBehaviour 
{
	public string m_mainMenuLevelName = string.Empty;
	/// <summary>
	/// Passed as the second argument of quietMusic when restart, season select or next level is
	/// pressed on the level-finish screen.
	/// </summary>
	public float m_speedIncreaseVolumeFinalSound = 3.0f;

	[HideInInspector] public bool m_disabledParticles;
	/// <summary>
	/// Checked in Update before smoothMove; Awake sets it true, and other code can toggle it
	/// because it is public.
	/// </summary>
	[HideInInspector] public bool m_cameraMoveEnabled;
	[HideInInspector] public bool m_cameraSizeEnabled;

	/// <summary>
	/// Filled in Start from each system's getInstance; Update and the button handlers use them
	/// without null checks.
	/// </summary>
	GuiManager m_guiManager;
	BombManager m_bombManager;
	CameraController m_cameraController;
	StateListener m_stateListener;
	public LevelSystem m_levelSystem;
	DestructionSystem m_destructionSystem;

	float m_distanceTouches;
	/// <summary>
	/// Set when a two-finger touch begins; while set, lifting a finger ends the gesture and never
	/// counts as a tap for a bomb.
	/// </summary>
	bool m_isSizeCameraTouche;
	/// <summary>
	/// True once a single finger has dragged past m_minDistantionBetweenBeginCurr, switching touch
	/// input to panning; cleared when a second finger lands, on release after a gesture, or when
	/// all touches end.
	/// </summary>
	bool m_isCameraMove;

    /// <summary>
    /// On desktop this accumulates scroll input and is handed by ref to smoothSize; on mobile it is
    /// overwritten every frame with the pinch amount times 6.5.
    /// </summary>
    float m_sizeCamera;
    Vector3 m_moveCamera;
	/// <summary>
	/// Screen position where a non-panning touch began; a release within 150 pixels of it counts as
	/// a tap.
	/// </summary>
	Vector3 m_cameraBeginPosition;

	/// <summary>
	/// Holds the boom button only while it is disabled after a detonation; FixedUpdate re-enables
	/// it and sets this back to null.
	/// </summary>
	BL_Button m_buttonBoom;
	/// <summary>
	/// Time.time when the boom button was disabled; with the duration below it gives the re-enable
	/// moment.
	/// </summary>
	float m_timeDeactivateButtonBoom;
	float m_durationDeactivateButtonBoom;

	/// <summary>
	/// BOMB-type bombs that were in PRE_EXPLODE when boom was pressed; once all of them have
	/// exploded or become null, the wait drops to 0.4 seconds.
	/// </summary>
	List<Bomb> m_bombExplodeList = new List<Bomb>();

	/// <summary>
	/// Scene transition requested by a button and carried out later in Update; NONE means nothing
	/// is pending.
	/// </summary>
	public enum LoadType
	{
		SELECT_SEASONS,
		RESTART,
		NEXT_LEVEL,
        NONE
	}

	LoadType m_loadType;

	/// <summary>
	/// True when the restart came from the element named "but_restart"; the pending restart then
	/// also waits until the state is PLAY.
	/// </summary>
	bool m_restartInGame;

	float m_test;

	public static InputListener m_Instance;
	/// <summary>
	/// Returns the instance registered in Awake, or null before any Awake has run.
	/// </summary>
	public static InputListener getInstance()
	{
		return m_Instance;
	}

	/// <summary>
	/// Keeps the first instance as the singleton; a later instance only logs, stays active and
	/// never replaces it.
	/// </summary>
	void initSingleton()
	{
		if(!m_Instance )
		{
			m_Instance = this;
		}
		else
		{
			Debug.Log("Error! Create duplicate singleton");
		}
	}

    #region (Переменные mobile)
    /// <summary>
    /// These initial values are replaced in Start with 1.0, 3.7 and 5.5, so they apply only before
    /// Start runs.
    /// </summary>
    float minTouchDeltaToMoveCamera = 5;
    float camDeltaSpeed = 0.0024f;
    float camDeltaSize = 0.250f;
    Touch m_firstTouch, m_secondTouch;

    private Vector2 m_viewportPoint;

    private float m_touchTime;

    //Управление камерой
    private bool m_isResized;
    private float m_deltaMagnitudeDiff;
    private Vector2 m_beginZeroTouchPosition;
    private float m_distantionBetweenBeginCurr;
    /// <summary>
    /// Threshold on GKitUtils.CalculateMoveFinger's result that turns a single touch into a pan;
    /// Start sets it to 0.015.
    /// </summary>
    private float m_minDistantionBetweenBeginCurr;
    private float m_distOnX, m_distOnY, m_resolutionDiff;
    private float m_moveCoeff;
    private Vector2 m_fingerCurrPosition;
    private Vector2 m_fingerPrevPosition;
    /// <summary>
    /// Touch positions from the previous frame, refreshed at the end of each touch frame, used as
    /// the baseline for pan distance and pinch amount.
    /// </summary>
    private Vector2 m_fingerOnePrevPosition, m_fingerTwoPrevPosition;
    private int m_fingerOneIndex, m_fingerTwoIndex;
    #endregion

	/// <summary>
	/// Runs before any Start, so other scripts can reach getInstance from their own Start methods.
	/// </summary>
	void Awake () 
	{
		initSingleton();

        m_loadType = LoadType.NONE;

        m_cameraMoveEnabled = true;
		m_cameraSizeEnabled = true;

		m_restartInGame = false;
	}
	
	/// <summary>
	/// Replaces the mobile tuning values, caches the singletons, and subscribes to GUI press and
	/// release. It then writes per-platform camera parameters. Platforms outside the listed cases
	/// keep CameraController's own values.
	/// </summary>
	void Start () 
	{
        #region (Переменные mobile)
        minTouchDeltaToMoveCamera = 1.0f;
        camDeltaSpeed = 3.7f;
        camDeltaSize = 5.5f;
        m_minDistantionBetweenBeginCurr = 0.015f;
        #endregion

        Vector2 screenSize = Vector2.zero;
        screenSize.x = Camera.main.pixelWidth;
        screenSize.y = Camera.main.pixelHeight;
        m_viewportPoint = Camera.main.ScreenToViewportPoint(screenSize);

		m_guiManager = GuiManager.getInstance();
		m_bombManager = BombManager.getInstance();
		m_cameraController = CameraController.getInstance();
		m_stateListener = StateListener.getInstance();
		m_levelSystem = LevelSystem.getInstance();
		m_destructionSystem = DestructionSystem.getInstance();

		// Plain assignment, so any handler set earlier on these delegates is replaced.
		m_guiManager.notifyGuiElementDown = new GuiManager.delegateGuiElementDown(onGuiElementDown);
		m_guiManager.notifyGuiElementUp = new GuiManager.delegateGuiElementUp(onGuiElementUp);

		m_isSizeCameraTouche = false;
		m_isCameraMove = false;

        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
            {
                m_cameraController.m_upperLimitDefference = 2;
                m_cameraController.m_lowerLimitDefference = 1.5f;
                m_cameraController.m_srcCameraDeltaSpeed = 5;
                m_cameraController.m_cameraDeltaSpeed = 5;
                m_cameraController.m_cameraDeltaSpeedStop = 1;
				m_cameraController.m_cameraMoveSpeedBack = 0.07f;
                m_cameraController.m_smoothCameraMoveDelta = 300;

                break;
            }
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
            {
                m_cameraController.m_upperLimitDefference = 1.4f;
                m_cameraController.m_lowerLimitDefference = 0.9f;
                m_cameraController.m_srcCameraDeltaSpeed = 1;
                m_cameraController.m_cameraDeltaSpeed = 1;
                m_cameraController.m_cameraDeltaSpeedStop = 0.15f;
				m_cameraController.m_cameraMoveSpeedBack = 0.03f;
                m_cameraController.m_smoothCameraMoveDelta = 9;
                break;
            }
        }
	}

	/// <summary>
	/// GuiManager is updated first so its focus reflects this frame before input is polled. Clicks
	/// and camera changes apply only in LevelSystem state INACTION, and bombs and camera movement
	/// only while playing. Any pending scene transition is handled last.
	/// </summary>
	void Update () 
	{
		m_guiManager.update ();
		m_guiManager.updateFocus ();

		Vector3 moveCamera = Vector3.zero;
        Vector3 mousePosition = Vector3.zero;
        bool mouseDown = false;
		bool mouseUp = false;
		float sizeCamera = 0;
        bool mouseUpForBomb = false;

        // On platforms not listed, every input value stays zero or false, so the GUI receives a
        // zero position with no press or release.
        switch (Application.platform)
        {
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
			{
                inputPC(ref moveCamera, ref mousePosition, ref mouseDown, ref mouseUp, ref mouseUpForBomb, ref sizeCamera);
				break;
			}
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
			{
                inputIOS(ref moveCamera, ref mousePosition, ref mouseDown, ref mouseUp, ref mouseUpForBomb, ref sizeCamera);
				break;
			}
        }

		{
			//TEST
			if ( Application.isEditor && Input.GetKeyDown( KeyCode.Delete ) )
			{
                // Editor-only shortcut: Delete resets achievements and clears the current level's
                // high score.
                SaveSystem.getInstance().resetAchievements();
				LevelSystem.getInstance().clearHighScoreCurrentLevel();
            }

			if ( m_levelSystem.getState () == LevelSystem.State.INACTION )
			{
				m_guiManager.injectClick( mousePosition, mouseDown, mouseUp );

				if( m_stateListener.isPlay() )
				{
					// m_isResized stays true from the start of a pinch until every finger lifts,
					// so releasing after a pinch never places a bomb; a bomb also needs the GUI to
					// have neither focus nor a pressed element.
					if( !m_isResized && mouseUpForBomb && !m_guiManager.isFucus() && !m_guiManager.isFucusDown() )
					{
						BombManager.getInstance().createBomb( mousePosition );
					}
    
					switch (Application.platform)
					{
						case RuntimePlatform.OSXEditor:
						case RuntimePlatform.OSXPlayer:
						case RuntimePlatform.WindowsPlayer:
						case RuntimePlatform.WindowsEditor:
						{
							if( m_cameraSizeEnabled )
							{
								// Scroll accumulates, and smoothSize receives the total by ref, so
								// it can change what remains for later frames.
								m_sizeCamera += sizeCamera;
								m_cameraController.smoothSize( ref m_sizeCamera, Time.deltaTime );
							}
							if( m_cameraMoveEnabled )
							{
								m_cameraController.smoothMove( moveCamera, Time.deltaTime );
							}

							break;
						}
						case RuntimePlatform.Android:
						case RuntimePlatform.IPhonePlayer:
						{
							if( m_cameraSizeEnabled )
							{
                                // For example, a pinch value of 0.1 becomes size(0.65, …); a zero
                                // value skips the call entirely.
                                m_sizeCamera = sizeCamera * 6.5f;
                                if (m_sizeCamera != 0)
                                {
                                    m_cameraController.size(m_sizeCamera, true, true, Time.deltaTime);
                                }
							}
							if( m_cameraMoveEnabled )
							{
								m_cameraController.smoothMove( moveCamera, Time.deltaTime );
							}
							break;
						}
					}
				}	
			}
		}

		// Each pending transition is retried every frame until the music mute state reads
		// DISABLED.
		switch( m_loadType )
		{
			case LoadType.SELECT_SEASONS:
			{
				if( SoundManager.getInstance().getStateMuteMusic() == SoundManager.StateMuteMusic.DISABLED )
				{
					m_loadType = LoadType.NONE;

					m_levelSystem.loadNotLevel ( LevelSystem.State.LOAD_LOCATION_MENU, 6.0f);
				}
				break;
			}
			case LoadType.RESTART:
			{
				// RESTART leaves m_loadType set; the component disables itself instead, which
				// stops Update from running the restart twice.
				if( SoundManager.getInstance().getStateMuteMusic() == SoundManager.StateMuteMusic.DISABLED )
				{
					bool r = true;
					if( m_restartInGame && m_stateListener.getState() != StateListener.State.PLAY )
					{
						r = false;
					}

					if( r )
					{
                        m_stateListener.resume(false, true);
						m_levelSystem.restartLevel (  );
						
						// Disabling stops Update and FixedUpdate on this component, so no further
						// input is read during the load.
						this.enabled = false;
					}
				}
				break;
			}
			case LoadType.NEXT_LEVEL:
			{
				if( SoundManager.getInstance().getStateMuteMusic() == SoundManager.StateMuteMusic.DISABLED )
				{
					m_loadType = LoadType.NONE;

                    m_stateListener.resume(false, true);
					m_levelSystem.loadNextLevel();

					this.enabled = false;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Re-enables the boom button after its timeout. Example: pressed at time 10 with a BOMB
	/// listed, the duration is 3.25, so it re-enables once time passes 13.25. If every listed bomb
	/// explodes earlier, the duration becomes 0.4 and it re-enables once time passes 10.4. Null
	/// entries count as exploded.
	/// </summary>
	void FixedUpdate()
	{
		if( m_buttonBoom )
		{
			if( !m_buttonBoom.m_guiElement.m_enabled )
			{
				int explodedCount = 0;
				bool isEnableButtonBoom = false;

				foreach( Bomb bomb in m_bombExplodeList	)
				{
					if( bomb == null )
					{
						explodedCount ++;
					}
					else if( bomb.getState() == Bomb.BombState.EXPLODED )
					{
						explodedCount ++;
					}
				}

				// True when Time.time is greater than the press time plus the duration.
				if( m_timeDeactivateButtonBoom < (Time.time - m_durationDeactivateButtonBoom) )
				{
					isEnableButtonBoom = true;
				}
				else if( m_bombExplodeList.Count > 0 && explodedCount == m_bombExplodeList.Count )
				{
					// Clearing the list stops this shortening from repeating; the Count check
					// keeps a dynamite-only press, which lists nothing, on its own timer.
					m_durationDeactivateButtonBoom = 0.4f;
					m_bombExplodeList.Clear();
				}

				if( isEnableButtonBoom )
				{
					m_buttonBoom.enable( true );
					m_buttonBoom = null;

					m_bombExplodeList.Clear();
				}
			}
		}
    }


	/// <summary>
	/// Lets other code see whether a transition is pending.
	/// </summary>
	public LoadType getLoadState()
	{
		return m_loadType;
	}

	/// <summary>
	/// Presses are received, but none triggers an action here; every button action happens on
	/// release in onGuiElementUp.
	/// </summary>
	void onGuiElementDown( GuiElement element )
	{
		switch( element.m_type )
		{
			case GuiElement.ElementType.BUTTON:
			{
				break;
			}
		}
	}

	/// <summary>
	/// Dispatches button releases by ButtonType; elements that are not buttons are ignored.
	/// </summary>
	void onGuiElementUp( GuiElement element )
	{
		switch( element.m_type )
		{
			case GuiElement.ElementType.BUTTON:
			{
				BL_Button button = element.m_buttonComponent;

				switch( button.m_type )
				{
					case ButtonType.BOOM:
					{
						Briefing briefing = Briefing.getInstance();
						// Pressing boom dismisses the briefing while it is at index 1.
						if( briefing.enabled && briefing.getBriefingIndex() == 1 )
						{
							briefing.unactive();
						}

						// After explosions start, the button is disabled only if at least one BOMB
						// or DYNAMITE entered PRE_EXPLODE. Only BOMB entries are tracked, so a
						// dynamite-only press waits 0.4 seconds.
						m_bombManager.startExplodeBombs();

						bool isEnableButtonBoom = false;
						for( int i = 0; i < m_bombManager.getBombCount(); i ++ )
						{
							Bomb bomb = m_bombManager.getBomb( i );
							if( bomb.getState() == Bomb.BombState.PRE_EXPLODE  )
							{
								if( bomb.m_type == BombType.BOMB )
								{
									isEnableButtonBoom = true;

									m_bombExplodeList.Add( bomb );
								}
								else if( bomb.m_type == BombType.DYNAMITE )
								{
									isEnableButtonBoom = true;
								}
							}
						}

						if( isEnableButtonBoom )
						{
							m_buttonBoom = button;
							button.enable( false );

							m_timeDeactivateButtonBoom = Time.time;
							if( m_bombExplodeList.Count > 0 )
							{
								m_durationDeactivateButtonBoom = 3.25f;
							}
							else
							{
								m_durationDeactivateButtonBoom = 0.4f;
							}

						}

						break;
					}
					case ButtonType.PAUSE:
					{				
						m_stateListener.pause();
						break;
					}	
					case ButtonType.PLAY:
					{
						m_stateListener.resume( true );
                        break;
					}	
					case ButtonType.RESTART:
					{
						// A restart from the element "restart_menu" is accepted in any state; any
						// other restart button works only while playing.
						if( element.m_name == "restart_menu" || m_stateListener.getState() == StateListener.State.PLAY )
						{
							SaveSystem.getInstance().m_levelRestarted = true;
							
							if( element.m_name == "but_restart" )
							{
								m_restartInGame = true;
							}
							else
							{
								m_restartInGame = false;
							}

							// Requests the restart, resumes with both flags false, and resets the
							// achievement counter at m_levelsInRowIndex to 0.
							m_loadType = LoadType.RESTART;

							m_stateListener.resume( false, false );
							AchievementData.getInstance ().setData (AchievementData.getInstance ().m_levelsInRowIndex, 0);

							// On the level-finish screen, hides the high-score table and, if there
							// is a final sound, adds it to the reduction list and calls
							// quietMusic.
							if( m_stateListener.getState() == StateListener.State.LEVEL_FINISH )
							{
								UpdateWindowComplete complit =  FindObjectOfType ( typeof(UpdateWindowComplete) ) as UpdateWindowComplete;
								SoundSource source = complit.getFinalSource();

								complit.hideHighScoreTable();
								if( source )
								{
									SoundManager.getInstance().addReductionSound ( source.m_audioSource );
									SoundManager.getInstance().quietMusic( false, m_speedIncreaseVolumeFinalSound );
								}
							}


						}

						break;
					}	
					case ButtonType.SELECT_SEASON:
					{
						// Ignored while another transition is already pending.
						if( m_loadType == LoadType.NONE )
						{
							SaveSystem.getInstance().m_levelRestarted = false;
							SaveSystem.getInstance().m_meetBombShowed = false;

							m_loadType = LoadType.SELECT_SEASONS;
						
							m_stateListener.resume( false, false );
							AchievementData.getInstance ().setData (AchievementData.getInstance ().m_levelsInRowIndex, 0);

							if( m_stateListener.getState() == StateListener.State.LEVEL_FINISH )
							{
								UpdateWindowComplete complit =  FindObjectOfType ( typeof(UpdateWindowComplete) ) as UpdateWindowComplete;
								SoundSource source = complit.getFinalSource();
								
								complit.hideHighScoreTable();
								if( source )
								{
									SoundManager.getInstance().addReductionSound ( source.m_audioSource );
									SoundManager.getInstance().quietMusic( false, m_speedIncreaseVolumeFinalSound );
								}
							}
						}
						break;
					}	
					case ButtonType.NEXT_LEVEL:
					{
						// Unlike season select, this overwrites any pending transition without
						// checking it.
						m_loadType = LoadType.NEXT_LEVEL;
						
						m_stateListener.resume( false, false );
						SaveSystem.getInstance().m_levelRestarted = false;
						SaveSystem.getInstance().m_meetBombShowed = false;

						if( m_stateListener.getState() == StateListener.State.LEVEL_FINISH )
						{
							UpdateWindowComplete complit =  FindObjectOfType ( typeof(UpdateWindowComplete) ) as UpdateWindowComplete;
							SoundSource source = complit.getFinalSource();
							
							complit.hideHighScoreTable();
							if( source )
							{
								SoundManager.getInstance().addReductionSound ( source.m_audioSource );
								SoundManager.getInstance().quietMusic( false, m_speedIncreaseVolumeFinalSound );
							}
						}
						break;
					}
					case ButtonType.PAUSE_OPTION:
					{
						// Stores the toggle under PlayerPrefs key "pause_option_enabled" as 1 or
						// 0.
						if( button.m_isEnabledSign )
						{
							PlayerPrefs.SetInt( "pause_option_enabled", 1 );
						}
						else
						{
							PlayerPrefs.SetInt( "pause_option_enabled", 0 );
						}
						break;
					}
					case ButtonType.POWDER:
					{
						Briefing briefing = Briefing.getInstance();
						// Moves the briefing from index 2 to index 3.
						if( briefing.enabled && briefing.getBriefingIndex() == 2 )
						{
							briefing.setBriefing( 3 );
						}
						break;
					}
					case ButtonType.MEET_OUT:
					{
						// The Briefing singleton is tested for existence before init is called.
						if( Briefing.getInstance() )
						{
							Briefing.getInstance().init( true );
						}
						break;
					}
                    case ButtonType.SKIP_LEVEL:
                        {
                            // Plays a reward video through AdController; SkipLevel is public and
                            // is not called from this code.
                            AdController.Instance.PlayRewardVideo();
                            break;
                        }
				}
				break;
			}
		}
	}


    /// <summary>
    /// Fills the outputs from the mouse and keys. Within 34 pixels of a screen edge the camera pans
    /// in proportion to how deep the pointer is: x=10 gives (34−10)×−0.0015 = −0.036, and x at
    /// width−4 gives 30×0.0015 = 0.045. A pointer outside the screen bounds produces no edge pan.
    /// </summary>
    private void inputPC(ref Vector3 moveCamera, ref Vector3 positionClick, ref bool clickDown, ref bool clickUp, ref bool clickUpForBomb, ref float sizeCamera)
    {
        positionClick = Input.mousePosition;

        clickDown = Input.GetMouseButtonDown(0);
        clickUp = Input.GetMouseButtonUp(0);

        // Scroll-wheel axis times 1.5 becomes the zoom amount.
        sizeCamera = Input.GetAxis("Mouse ScrollWheel") * 1.5f;

        // click up bomb
        clickUpForBomb = Input.GetMouseButtonUp(0);

        const float delta = 34;

        const float deltaMove = 0.0015f;
        if (Input.mousePosition.y >= 0 && Input.mousePosition.y <= Screen.height)
        {
            if (Input.mousePosition.x < delta && Input.mousePosition.x >= 0)
            {
                moveCamera.x = (delta - Input.mousePosition.x) * -deltaMove;
            }
            else
            {
                float scrY = Screen.width;
			    float lenght = Input.mousePosition.x - (scrY - delta);
                if (lenght > 0 && lenght < delta)
                    moveCamera.x = lenght * deltaMove;
            }
            
        }

        if (Input.mousePosition.x >= 0 && Input.mousePosition.x <= Screen.width )
        {
            
            if (Input.mousePosition.y < delta && Input.mousePosition.y >= 0)
            {
                moveCamera.y = (delta - Input.mousePosition.y) * -deltaMove;
            }
            else
            {
                float scrX = Screen.height;
                float lenght = Input.mousePosition.y - (scrX - delta);
                if (lenght > 0 && lenght < delta)
                    moveCamera.y = lenght * deltaMove;
            }
        }

        

        // GUI focus cancels only the edge pan; the arrow and WASD keys are read afterwards, so
        // they still pan at a fixed 0.1 and override any edge value.
        if (m_guiManager.isFucus())
               moveCamera = Vector3.zero;

        {
            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
            {
                moveCamera.x = -0.1f;
            }
            else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
            {
                moveCamera.x = 0.1f;
            }

            if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
            {
                moveCamera.y = -0.1f;
            }
            else if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
            {
                moveCamera.y = 0.1f;
            }
        }
    }

    /// <summary>
    /// Reads touches into the same outputs as inputPC. One finger either taps, producing a bomb
    /// release, or pans once dragged far enough. Two fingers pinch to zoom. Gesture flags persist
    /// between frames and are cleared when all fingers lift.
    /// </summary>
    private void inputIOS(ref Vector3 moveCamera, ref Vector3 positionClick, ref bool clickDown, ref bool clickUp, ref bool clickUpForBomb, ref float sizeCamera, bool isNotMoveAndResize = false)
    {
        if (Input.touchCount > 0)
        {
            // Touch 0 alone supplies the click position and the press or release flags sent to the
            // GUI.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(0);

            // Движение камерой
            Vector2 delta = touchZero.deltaPosition;

            // позиция взрыва
            positionClick = touchZero.position;
            if (touchZero.phase == TouchPhase.Began)
                clickDown = true;
            else if (touchZero.phase == TouchPhase.Ended)
                clickUp = true;

            bool twoTouchZoom = false;
            // The start or movement of a two-finger touch sets m_isResized, which blocks bomb
            // placement until all fingers lift.
            if (Input.touchCount == 2)
            {
                touchOne = Input.GetTouch(1);
                twoTouchZoom = true;

                if ((touchZero.phase == TouchPhase.Began) || (touchOne.phase == TouchPhase.Began))
                {
                    m_distanceTouches = Vector2.Distance(touchZero.position, touchOne.position);
                    m_isSizeCameraTouche = true;
                    m_isResized = true;
                }
                else if ((touchZero.phase == TouchPhase.Moved) || (touchOne.phase == TouchPhase.Moved))
                {
                    m_isResized = true;
                }
            }
            else if (Input.touchCount == 1)
            {
                // Before panning begins, distance is measured from where the finger landed;
                // panning starts once it exceeds the threshold and no GUI element is held down.
                if (touchZero.phase == TouchPhase.Began)
                {
                    m_fingerOnePrevPosition = touchZero.position;
                }
                if (!m_isCameraMove)
                {
                    if (touchZero.phase == TouchPhase.Began)
                    {
                        m_beginZeroTouchPosition = touchZero.position;
                    }
                    else if (touchZero.phase == TouchPhase.Moved)
                    {
                        // Via a distance:
                        float distationMoveTouchX = GKitUtils.CalculateMoveFinger(m_beginZeroTouchPosition, touchZero.position);

                        if (distationMoveTouchX > m_minDistantionBetweenBeginCurr && !m_guiManager.isFucusDown())
                        {
                            m_isCameraMove = true;
                            m_fingerOnePrevPosition = touchZero.position;
                        }
                    }
                }
            }

            // Обрабатываем приближение - отдаление
            if (Input.touchCount == 2)
            {
                // A newly landed finger resets both baselines, so the first pinch amount is
                // measured from the landing positions.
                if ((touchOne.phase == TouchPhase.Began) || (touchZero.phase == TouchPhase.Began))
                {
                    m_fingerOnePrevPosition = touchZero.position;
                    m_fingerTwoPrevPosition = touchOne.position;
                }
                if ((touchZero.phase == TouchPhase.Moved) || (touchOne.phase == TouchPhase.Moved))
                {
                    // The pinch measure times 5.5, which Update on mobile multiplies by a further
                    // 6.5.
                    sizeCamera = GKitUtils.CalculateMoveTwoFinger(m_fingerOnePrevPosition, touchZero.position, m_fingerTwoPrevPosition, touchOne.position) * camDeltaSize;                  
                }
                // A second finger always cancels panning.
                m_isCameraMove = false;
            }
            else if (m_isCameraMove)
            {
                // Обрабатываем луч передвижениия пальца - получаем дистанцию и направление
                float distationMoveTouchX = GKitUtils.CalculateMoveFinger(m_fingerOnePrevPosition, touchZero.position);
                // Direction comes from this frame's deltaPosition and magnitude from
                // CalculateMoveFinger against last frame's position. The factor of −3.7 moves the
                // camera opposite to the finger.
                moveCamera = (Vector3)(touchZero.deltaPosition.normalized * distationMoveTouchX * -camDeltaSpeed);
            }
            else if (touchZero.phase == TouchPhase.Began)
            {
                m_touchTime = Time.time;
                // Records where a non-panning touch started, for the 150-pixel tap test on
                // release.
                m_cameraBeginPosition = touchZero.position;
            }
            else if (touchZero.phase == TouchPhase.Ended)
            {
                // A fast release flick lowers the camera speed. If 0.1 × the delta magnitude
                // exceeds 0.95, the speed becomes (src − 0.95) × 2.5, which is 0.125 with the
                // mobile src of 1.
                float distantionForDeltaSpeed = (delta.magnitude * 0.1f);

                if (distantionForDeltaSpeed > 0 && distantionForDeltaSpeed > 0.95f)
                {
                    distantionForDeltaSpeed = 0.95f;
                    m_cameraController.m_cameraDeltaSpeed = (m_cameraController.m_srcCameraDeltaSpeed - distantionForDeltaSpeed) * 2.5f;
                }
                // m_isCameraMove is always false in this branch, so a release after a pinch only
                // clears the pinch flag, and any other release within 150 pixels of its start
                // becomes a bomb tap.
                if (!m_isSizeCameraTouche && !m_isCameraMove)
                {                  
                    float distance = Vector3.Distance(touchZero.position, new Vector2(m_cameraBeginPosition.x, m_cameraBeginPosition.y));
                    if (distance < 150)
                    {
                        clickUpForBomb = true;
                    }
                }
                else
                {
                    m_isSizeCameraTouche = false;
                    m_isCameraMove = false;
                }
            }

            if (Input.touchCount >= 1)
            {
                // Stores this frame's positions as the next frame's baselines.
                m_fingerOnePrevPosition = touchZero.position;
            }
            if (Input.touchCount >= 2)
            {
                m_fingerTwoPrevPosition = touchOne.position;
            }
        }
        else
        {
            // With no touches, every gesture flag resets, so the next touch starts fresh.
            m_isResized = false;
            m_isCameraMove = false;
            m_isSizeCameraTouche = false;
        }

        // Lowered camera speed recovers by 0.035 per frame up to src; from 0.125 to 1 that takes
        // 25 frames.
        if (m_cameraController.m_cameraDeltaSpeed < m_cameraController.m_srcCameraDeltaSpeed)
        {
            m_cameraController.m_cameraDeltaSpeed += 0.035f;
            if (m_cameraController.m_cameraDeltaSpeed >= m_cameraController.m_srcCameraDeltaSpeed)
                m_cameraController.m_cameraDeltaSpeed = m_cameraController.m_srcCameraDeltaSpeed;
        }
    }


    /// <summary>
    /// Does nothing unless both the next and the current level info exist. If the next level is not
    /// yet complete, it is marked complete, the current level is completed with (0, 0), and the
    /// next level is opened in the save. Then a next-level transition is requested just as the
    /// NEXT_LEVEL button does.
    /// </summary>
    public void SkipLevel()
    {
        LevelSystem.LevelInfo nextLevelInfo = LevelSystem.getInstance().getNextLevelInfo();
        if (nextLevelInfo != null)
        {
            LevelSystem.LevelInfo currentLevelInfo = LevelSystem.getInstance().getCurrentLevelInfo();
            if (currentLevelInfo != null)
            {
                if (nextLevelInfo.m_levelComplete == 0)
                {
                    nextLevelInfo.m_levelComplete = 1;
                    LevelSystem.getInstance().levelComplete(0, 0);

                    SaveSystem.getInstance().openLevel(nextLevelInfo.m_name);
                }

                m_loadType = LoadType.NEXT_LEVEL;

                m_stateListener.resume(false, false);
                SaveSystem.getInstance().m_levelRestarted = false;
                SaveSystem.getInstance().m_meetBombShowed = false;
                Debug.Log("!!!! skip level");
            }
        }
    }
}
