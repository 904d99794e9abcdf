/*
 * Runs the main menu as a small state machine built on shared GUI singletons. Each frame, Update
 * first drives the GUI manager, then reads the mouse or the first touch, passes the click to the
 * GUI, and advances m_state once the moves or fades it is waiting on have finished. Button
 * releases arrive in onGuiElementUp, which only starts moves and fades and sets a transition state
 * for Update to finish. init must be called after Awake, because it resolves every element and
 * registers the callbacks, and Update does nothing until it has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainMenuInputListener : MonoBehaviour 
{		
	/// <summary>
	/// Filled by init in the order of m_moveGuiElementNames. Opening a submenu moves these elements
	/// away with start(false), and startReturn(false) brings them back. TO_CREDITS_INFO polls
	/// element 0, so credits need at least one name.
	/// </summary>
	private List<GuiElement> m_guiMoveElements = new List<GuiElement>();
	public string[] m_moveGuiElementNames;
	public string m_menuOptiosName;
	public string m_backButtonName;
	
	/// <summary>
	/// Copy of the level system's free-version flag, taken in init. It chooses between the App
	/// Store button and the other menu link, and whether the free badge is shown.
	/// </summary>
	private bool m_isGameFree;

	private GuiManager m_guiManager;
	private StateListener m_stateListener;
	private LevelSystem m_levelSystem;
	
	
	private GuiElement m_guiMenuOptions;
	private GuiElement m_guiMenuPromotion;
	private GuiElement m_guiButResetGame;
	private GuiElement m_guiButResetYes;
	private GuiElement m_guiButResetNo;
	private GuiElement m_guiButMusic;
	private GuiElement m_guiButSound;
	private GuiElement m_guiBackButton;
	
	
	/// <summary>
	/// Options-panel controls in the order text_option, but_reset_game, volume_music, volume_sound.
	/// The RESET_GAME_QUESTION_SHOW case polls index 0 to learn when the fade-out has ended.
	/// </summary>
	private List<AlphaController> m_alphaCntOptions = new List<AlphaController>();
	/// <summary>
	/// Reset-question controls in the order but_yes, but_no, text_reset1, text_reset2. The
	/// RESET_GAME_QUESTION_HIDE case polls index 0 for the end of their fade.
	/// </summary>
	private List<AlphaController> m_alphaCntQuestion = new List<AlphaController>();
	
	/// <summary>
	/// Awake sets this to MAIN_MENU, and init may replace it with SCREEN_LOGO. Button handlers
	/// enter the transition states, and Update moves them on to the settled states.
	/// </summary>
	private State m_state;
	
	private GuiElement m_guiElmCreditsInfo;
	private AlphaController m_AlphaCtrCreditsInfo;
	
	private GuiElement m_guiElmScreenLogo;
		
	/// <summary>
	/// States named TO_..., ..._TO_... and the two RESET_GAME_QUESTION states are transitions that
	/// Update polls every frame. OPTION_MENU, PROMOTION_MENU and CREDITS_INFO are where the Back
	/// button acts.
	/// </summary>
	public enum State
	{
		SCREEN_LOGO,
		MAIN_MENU,
		TO_OPTION_MENU,
		TO_PROMOTION_MENU,
		OPTION_MENU,
		PROMOTION_MENU,
		TO_CREDITS_INFO,
		CREDITS_INFO,
		CREDITS_INFO_TO_MAIN_MENU,
		RESET_GAME_QUESTION_SHOW,
		RESET_GAME_QUESTION_HIDE,
		ENTER_NAME,
	};
	
	bool m_reportToGC;
	

	/// <summary>
	/// True from Awake, and set to false by init only when a menu_enter_name element exists.
	/// </summary>
	private bool m_isMobile;
	
	GuiElement m_guiEnterYourName;
	
	/// Single pattern
    public static MainMenuInputListener m_Instance;	
	
	private bool isFirst;
		
	/// <summary>
	/// Returns null until some instance has run Awake.
	/// </summary>
	public static MainMenuInputListener getInstance()
	{
        return m_Instance;
    }
		
    void initSingleton()
	{
        // Unity's bool conversion of an object treats a destroyed instance as absent, so a new one
        // can register. A second live instance only logs and stays unregistered, but it keeps
        // running its own Update.
        if(!m_Instance)
		{
            m_Instance = this;
        }
        else
		{
            Debug.Log( "Error! Create duplicate singleton" );
        }
    }
	
	void Awake () 
	{				
        initSingleton();
			
		m_state = State.MAIN_MENU;
		
		m_reportToGC = false;

		m_isMobile = true;
	}
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Stays null until init runs, so no input or state work happens before then.
		if(m_guiManager != null)
		{
			m_guiManager.update();
			m_guiManager.updateFocus();
						
			Vector3 moveCamera = Vector3.zero;
			Vector3 positionClick = Vector3.zero;
			bool clickDown = false;
			bool clickUp = false;
			// These defaults mean that on a platform outside both lists the GUI receives position
			// zero and no press or release.
			float sizeCamera = 0.0f;
			
			switch(Application.platform)
			{
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.OSXPlayer:
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.WindowsEditor:
				{
					inputPC(ref moveCamera, ref positionClick, ref clickDown, ref clickUp, ref sizeCamera);
				}
				break;
				
				case RuntimePlatform.IPhonePlayer:
				case RuntimePlatform.Android:
				{
					// Android shares the touch path with iOS.
					inputIOS(ref moveCamera, ref positionClick, ref clickDown, ref clickUp, ref sizeCamera);
				}
				break;
			}
			
			
			// Clicks are not passed to the GUI while the credits fade out, while the logo screen
			// shows, or when the level system has left INACTION, so a tap cannot start a second
			// transition in the middle of one.
			if(m_state != State.CREDITS_INFO_TO_MAIN_MENU && m_state != State.SCREEN_LOGO && m_levelSystem.getState() == LevelSystem.State.INACTION)
			{
				m_guiManager.injectClick(positionClick, clickDown, clickUp);
			}
								
			switch(m_state)
			{
				case State.MAIN_MENU:
				{
				}
				break;
				
				case State.TO_PROMOTION_MENU:
				{
					// The back button is brought in only after the promotion panel has finished
					// arriving.
					if(m_guiMenuPromotion.m_moveController.isComplete())
					{
						m_state = State.PROMOTION_MENU;
						m_guiBackButton.m_moveController.startReturn(false);
					}
				}
				break;
				
				case State.TO_OPTION_MENU:
				{
					if(m_guiMenuOptions.m_moveController.isComplete())
					{
						m_state = State.OPTION_MENU;
						m_guiBackButton.m_moveController.startReturn(false);
					}
				}
				break;
				
				case State.TO_CREDITS_INFO:
				{
					// Only the first moving element is checked before the credits panel is
					// activated and faded in.
					if(m_guiMoveElements[0].m_moveController.isComplete())
					{
						m_state = State.CREDITS_INFO;
						
						m_guiElmCreditsInfo.activate(true, true, true);
						m_AlphaCtrCreditsInfo.setState(AlphaController.State.TO_VISIBLE, true);				
					}
				}
				break;
				
				case State.CREDITS_INFO:
				{
					// The isReturn check stops startReturn from being restarted every frame once
					// the credits are fully visible.
					if(!m_guiBackButton.m_moveController.isReturn() && 
						m_AlphaCtrCreditsInfo.getState() == AlphaController.State.VISIBLE)
					{
						m_guiBackButton.m_moveController.startReturn(false);
					}
				}
				break;
				
				case State.CREDITS_INFO_TO_MAIN_MENU:
				{
					// Leaving the credits waits for the fade-out to reach INVISIBLE. Only then do
					// the main elements return and the panel is deactivated.
					if(AlphaController.State.INVISIBLE == m_AlphaCtrCreditsInfo.getState())
					{
						foreach(GuiElement guiElm in m_guiMoveElements)
						{
							guiElm.m_moveController.startReturn(false);
						}
						
						m_guiElmCreditsInfo.activate(false, true, true);						
						m_state = State.MAIN_MENU;
					}
				}
				break;
				
				case State.SCREEN_LOGO:
				{					
					// The logo stays up for at least 1.5 seconds after the level loads. After that
					// it fades, and the sound initialisation that init delayed is run here.
					if(Time.timeSinceLevelLoad > 1.5f)
					{
						m_guiElmScreenLogo.GetComponent<AlphaController>().setState(AlphaController.State.TO_INVISIBLE, true);
						m_state = State.MAIN_MENU;
						SoundManager.getInstance().m_isDelayInit = false;
						SoundManager.getInstance().init();
						m_guiElmScreenLogo.activate(false, true, true);
					}				
				}
				break;
				
				case State.RESET_GAME_QUESTION_SHOW:
				{									
					// The question controls fade in only after the first options control has
					// finished fading out, so the two sets never show at the same time.
					if(AlphaController.State.INVISIBLE == m_alphaCntOptions[0].getState())
					{
						foreach(AlphaController alphaCtr in m_alphaCntQuestion)
						{
							alphaCtr.setState(AlphaController.State.TO_VISIBLE, true);
							alphaCtr.GetComponent<Renderer>().enabled = true;	// for TextMesh 
							GKitUtils.getInstance().setChildRenderer(alphaCtr.gameObject, true);
						}
						
						// In this case m_state is RESET_GAME_QUESTION_SHOW, so it becomes
						// TO_OPTION_MENU. Because the options menu has already arrived, that case
						// passes on to OPTION_MENU on the next frame and restarts the back
						// button's return.
						if(m_state != State.OPTION_MENU)
						{
							m_state = State.TO_OPTION_MENU;	
						}
						else
						{
							m_state = State.OPTION_MENU;	
						}
					}
				}
				break;
				
				
				case State.RESET_GAME_QUESTION_HIDE:
				{
					// The reverse of the case above: the options fade back in once the first
					// question control (but_yes) is invisible. m_state also ends in OPTION_MENU
					// through TO_OPTION_MENU.
					if(AlphaController.State.INVISIBLE == m_alphaCntQuestion[0].getState())
					{
						foreach(AlphaController alphaCtr in m_alphaCntOptions)
						{
							alphaCtr.setState(AlphaController.State.TO_VISIBLE, true);
							alphaCtr.GetComponent<Renderer>().enabled = true;	// for TextMesh 
							GKitUtils.getInstance().setChildRenderer(alphaCtr.gameObject, true);
						}
						
						if(m_state != State.OPTION_MENU)
						{
							m_state = State.TO_OPTION_MENU;	
						}
						else
						{
							m_state = State.OPTION_MENU;	
						}						
					}
				}
				break;
			}			
		}
	}
	
	/// <summary>
	/// Must run once, after the GUI manager, level system and save system exist. Every element
	/// looked up by name, apart from menu_enter_name, is used straight away, so those elements must
	/// be present.
	/// </summary>
	public void init()
	{
		if(LevelSystem.getInstance().m_isFreeVersion)
		{
			AdController.Instance.Hide();
		}
		
		m_guiManager = GuiManager.getInstance();
		m_stateListener = StateListener.getInstance();
		m_levelSystem = LevelSystem.getInstance();
		
		m_isGameFree = m_levelSystem.m_isFreeVersion;
		
		//** Инициализация элементов интерфейса которые должны двигаться
		foreach(string guiElmName in m_moveGuiElementNames)
		{
			GuiElement guiElm = m_guiManager.getElement(guiElmName);						
			m_guiMoveElements.Add(guiElm);
		}
		
		//** Инициализация меню промо акции
		m_guiMenuPromotion = m_guiManager.getElement("menu_promotion");
		// Both submenus and the back button are started moving away here. Handlers later bring
		// them in with startReturn(false).
		m_guiMenuPromotion.m_moveController.start(true);
		
		//** Инициализация меню настроек
		m_guiMenuOptions = m_guiManager.getElement(m_menuOptiosName);
		m_guiMenuOptions.m_moveController.start(true);
		
		AlphaController alphaCntLevelhorning = null;
		
		//** Инициализация подменю вопроса о сбросе данных
		alphaCntLevelhorning = m_guiMenuOptions.getChild("but_yes").GetComponent<AlphaController>();
		m_alphaCntQuestion.Add(alphaCntLevelhorning);
		
		alphaCntLevelhorning = m_guiMenuOptions.getChild("but_no").GetComponent<AlphaController>();
		m_alphaCntQuestion.Add(alphaCntLevelhorning);
		
		alphaCntLevelhorning = m_guiMenuOptions.getChild("text_reset1").GetComponent<AlphaController>();
		m_alphaCntQuestion.Add(alphaCntLevelhorning);
		
		alphaCntLevelhorning = m_guiMenuOptions.getChild("text_reset2").GetComponent<AlphaController>();
		m_alphaCntQuestion.Add(alphaCntLevelhorning);
				
		//** Инициализация подменю настроек
		alphaCntLevelhorning = m_guiMenuOptions.getChild("text_option").GetComponent<AlphaController>();
		m_alphaCntOptions.Add(alphaCntLevelhorning);
		
		alphaCntLevelhorning = m_guiMenuOptions.getChild("but_reset_game").GetComponent<AlphaController>();
		m_alphaCntOptions.Add(alphaCntLevelhorning);
		
		alphaCntLevelhorning = m_guiMenuOptions.getChild("volume_music").GetComponent<AlphaController>();
		m_alphaCntOptions.Add(alphaCntLevelhorning);
		
		alphaCntLevelhorning = m_guiMenuOptions.getChild("volume_sound").GetComponent<AlphaController>();
		m_alphaCntOptions.Add(alphaCntLevelhorning);
		
		//** Subs. for remove
		m_guiButResetGame = m_guiMenuOptions.getChild("but_reset_game");
		m_guiButResetYes = m_guiMenuOptions.getChild("but_yes");
		m_guiButResetNo = m_guiMenuOptions.getChild("but_no");
		m_guiButMusic = m_guiManager.getElement("sbut_music");
		m_guiButSound = m_guiManager.getElement("sbut_sound");
		

		//** Inir enter your name
		m_guiEnterYourName = m_guiManager.getElement("menu_enter_name");
		// Unity's object bool conversion makes a missing element skip this block, which leaves
		// m_isMobile true.
		if(m_guiEnterYourName)
		{
			m_guiEnterYourName.m_moveController.start(true);
			m_isMobile = false;
		}

		if(!m_isGameFree)
		{
			m_guiManager.getElement("but_appstore").activate(false, true, true);
		}

		//** Инициализация общих элементов интерфейса
		m_guiBackButton = m_guiManager.getElement(m_backButtonName);
		m_guiBackButton.m_moveController.start(true);
				
		// The callbacks are registered only after all the elements they touch have been resolved.
		m_guiManager.notifyGuiElementDown = onGuiElementDown;
		m_guiManager.notifyGuiElementUp = onGuiElementUp;		
		
		m_guiElmCreditsInfo = m_guiManager.getElement("credits_info");
		m_AlphaCtrCreditsInfo = m_guiElmCreditsInfo.GetComponent<AlphaController>();
				
		m_guiElmScreenLogo = m_guiManager.getElement("screen_logo");
		// The save system flag limits the logo to one showing. Setting SCREEN_LOGO overrides the
		// MAIN_MENU state set in Awake and blocks clicks until the logo fades.
		if(!SaveSystem.getInstance().m_isShowedScreenLogo)
		{
			SoundManager.getInstance().m_isDelayInit = true;
			m_guiElmScreenLogo.activate(true, true, true);
			m_guiElmScreenLogo.GetComponent<AlphaController>().setState(AlphaController.State.VISIBLE, true);
			m_state = State.SCREEN_LOGO;
			SaveSystem.getInstance().m_isShowedScreenLogo = true;
		}
		
		if(!m_isGameFree)
		{
			GuiElement guiElm = m_guiManager.getElement("game_title");
			// In the full version the renderer of the title's pic_free child is turned off.
			foreach(GuiElement child in guiElm.m_children)
			{
				if(child.name == "pic_free")
				{
					child.GetComponent<Renderer>().enabled = false;
				}
			}
		}
		else
		{
			m_guiManager.getElement("but_jalnolia_menu").activate(false, true, true);
		}
	}
	
	void onGuiElementDown(GuiElement element)
	{
	}
	
	void onGuiElementUp(GuiElement element)
	{
		// Only BUTTON elements are handled, and each branch switches on the button component's
		// type.
		switch(element.m_type)
		{
			case GuiElement.ElementType.BUTTON:					
			switch(element.m_buttonComponent.m_type)
			{
				case ButtonType.SELECT_SEASON:
				{
					LevelSystem.getInstance().loadNotLevel(LevelSystem.State.LOAD_LOCATION_MENU, 8.0f, false);
					LevelSystem.getInstance().setDelayAfterLoadLevel(1.0f);																						
				}
				break;
					
				case ButtonType.PROMOTION:
				{
					// Submenus open only from MAIN_MENU, so taps during a transition or from
					// another submenu are ignored.
					if(m_state == State.MAIN_MENU)
					{
						GoogleAnalyticsController.EventButtonClick("Promotion News");

						Velralix.Utils.Singleton<PromotionController>.Instance.Complete();

						m_state = State.TO_PROMOTION_MENU;
						m_guiMenuPromotion.activate(true, true, true);
						m_guiMenuPromotion.m_moveController.startReturn(false);
						foreach(GuiElement guiElm in m_guiMoveElements)
						{
							guiElm.m_moveController.start(false);
						}
					}
				}
				break;

				case ButtonType.PROMOTION_INTERSTITIAL:
				{
					GoogleAnalyticsController.EventButtonClick("Promotion Interstitial");

					Debug.Log("Click PROMOTION_INTERSTITIAL " + Velralix.Utils.Singleton<Velralix.PromotionSystem>.Instance.ProductUrl);
					Application.OpenURL(Velralix.Utils.Singleton<Velralix.PromotionSystem>.Instance.ProductUrl);
				}
				break;
				
				case ButtonType.MENU_OPTION:
				{
					if(m_state == State.MAIN_MENU)
					{
						// The options panel always opens on its option controls, with the question
						// hidden at once.
						m_state = State.TO_OPTION_MENU;
						m_guiMenuOptions.activate(true, true, true);
						m_guiMenuOptions.m_moveController.startReturn(false);					
						
						
						foreach(AlphaController alphaCtr in m_alphaCntQuestion)
						{
							alphaCtr.setState(AlphaController.State.INVISIBLE, true);
						}
						
						foreach(AlphaController alphaCtr in m_alphaCntOptions)
						{
							alphaCtr.setState(AlphaController.State.VISIBLE, true);
						}
						
						// Colliders and layers are swapped as a pair so that only one set of
						// controls can receive clicks. RESET_GAME uses the opposite values, and
						// YES/NO restores these.
						m_guiButResetYes.GetComponent<Collider>().enabled = false;
						m_guiButResetNo.GetComponent<Collider>().enabled = false;						
						m_guiButResetGame.GetComponent<Collider>().enabled = true;
						m_guiButMusic.GetComponent<Collider>().enabled = true;
						m_guiButSound.GetComponent<Collider>().enabled = true;
						
						m_guiButResetYes.gameObject.layer = 4;
						m_guiButResetNo.gameObject.layer = 4;
						m_guiButResetGame.gameObject.layer = 8;
						m_guiButMusic.gameObject.layer = 8;
						m_guiButSound.gameObject.layer = 8;
						
						foreach(GuiElement guiElm in m_guiMoveElements)
						{
							guiElm.m_moveController.start(false);
						}
					}
				}
				break;
				
				case ButtonType.BACK:
				{
					// Back from the reset question also returns straight to the main menu. Any
					// other state, including the transitions, ignores Back.
					switch(m_state)
					{
						//*** main menu
						case State.OPTION_MENU:
						case State.PROMOTION_MENU:
						case State.RESET_GAME_QUESTION_SHOW:
						{
							m_state = State.MAIN_MENU;
							m_guiBackButton.m_moveController.start(false);
							m_guiMenuOptions.m_moveController.start(false);
							m_guiMenuPromotion.m_moveController.start(false);							
							
							foreach(GuiElement guiElm in m_guiMoveElements)
							{
								guiElm.m_moveController.startReturn(false);
							}
						}
						break;
						
						//*** Credts info to main menu
						case State.CREDITS_INFO:
						{						
							// Only the fade-out starts here. The CREDITS_INFO_TO_MAIN_MENU case in
							// Update brings the main elements back once it is invisible.
							m_state = State.CREDITS_INFO_TO_MAIN_MENU;
							m_guiBackButton.m_moveController.start(false);
							m_AlphaCtrCreditsInfo.setState(AlphaController.State.TO_INVISIBLE, true);
						}
						break;
					}
				}
				break;
				
				case ButtonType.CREDITS_INFO:
				{
					if(m_state == State.MAIN_MENU)
					{
						m_state = State.TO_CREDITS_INFO;
						foreach(GuiElement guiElm in m_guiMoveElements)
						{
							guiElm.m_moveController.start(false);
						}
					}
				}
				break;
				
				case ButtonType.ACHIEVEMENTS:
				{
					UnityGameCenter.getInstance().ShowAchievements();
				}
				break;
				
				case ButtonType.LEADERBOARDS:
				{
					Debug.Log("Show LEADERBOARDS");
					UnityGameCenter.getInstance().ShowLeaderboard();
				}
				break;				
				
				case ButtonType.RESET_GAME:
				{
					// Starts the swap to the reset question: the options fade out now, and Update
					// fades the question in after they are invisible.
					foreach(AlphaController alphaCtr in m_alphaCntOptions)
					{
						alphaCtr.setState(AlphaController.State.TO_INVISIBLE, true);
					}
					
					m_guiButResetYes.GetComponent<Collider>().enabled = true;
					m_guiButResetNo.GetComponent<Collider>().enabled = true;						
					m_guiButResetGame.GetComponent<Collider>().enabled = false;
					m_guiButMusic.GetComponent<Collider>().enabled = false;
					m_guiButSound.GetComponent<Collider>().enabled = false;
					
					m_guiButResetYes.gameObject.layer = 8;
					m_guiButResetNo.gameObject.layer = 8;
					m_guiButResetGame.gameObject.layer = 4;
					m_guiButMusic.gameObject.layer = 4;
					m_guiButSound.gameObject.layer = 4;
					
					m_state = State.RESET_GAME_QUESTION_SHOW;
				}
				break;
				
				case ButtonType.YES:
				case ButtonType.NO:
				{
					// YES and NO both hide the question and restore the option controls' colliders
					// and layers. They differ only in the reset below.
					m_state = State.RESET_GAME_QUESTION_HIDE;
					
					m_guiButResetYes.GetComponent<Collider>().enabled = false;
					m_guiButResetNo.GetComponent<Collider>().enabled = false;						
					m_guiButResetGame.GetComponent<Collider>().enabled = true;
					m_guiButMusic.GetComponent<Collider>().enabled = true;
					m_guiButSound.GetComponent<Collider>().enabled = true;
					
					m_guiButResetYes.gameObject.layer = 4;
					m_guiButResetNo.gameObject.layer = 4;
					m_guiButResetGame.gameObject.layer = 8;
					m_guiButMusic.gameObject.layer = 8;
					m_guiButSound.gameObject.layer = 8;
					
					foreach(AlphaController alphaCtr in m_alphaCntQuestion)
					{
						alphaCtr.setState(AlphaController.State.TO_INVISIBLE, true);
					}
					
					// Only YES clears the saved levels, achievements and briefing data.
					if(element.m_buttonComponent.m_type == ButtonType.YES)
					{
						SaveSystem.getInstance().resetLevels();
						SaveSystem.getInstance().resetAchievements();
						SaveSystem.getInstance().resetBiefing();
					}
				}
				break;
				
				case ButtonType.JALNOLIA_LINK:
				{
				}
				break;
				
				case ButtonType.AD:
				{
				}
				break;
				
				case ButtonType.GET_FULL:
				{
					// The level system's Amazon flag picks the link, and any non-Amazon build
					// opens the Android link.
					if(m_levelSystem.m_isAmazonVersion)
					{
						Application.OpenURL(m_levelSystem.m_amazonGetFullLink);
					}
					else
					{
						Application.OpenURL(m_levelSystem.m_androidGetFullLink);
					}
				}
				break;

				case ButtonType.SHARE_FACEBOOK:
				case ButtonType.SHARE_TWITTER:
				case ButtonType.SHARE_VK:
				{
					string freeOrFull = "free";
					if(!m_levelSystem.m_isFreeVersion)
					{
						freeOrFull = "full";
					}
					
					string socialID = string.Empty;
					// The social ID becomes a path segment of the share address. For example,
					// SHARE_TWITTER yields .../forward/twitter/offer?url= followed by the store
					// address.
					if(element.m_buttonComponent.m_type == ButtonType.SHARE_FACEBOOK)
					{
						socialID = "facebook";
					}
					else if(element.m_buttonComponent.m_type == ButtonType.SHARE_TWITTER)
					{
						socialID = "twitter";
					}
					else if(element.m_buttonComponent.m_type == ButtonType.SHARE_VK)
					{
						socialID = "vk";
					}
					
					string link = "http://api.addthis.com/oexchange/0.8/forward/" + socialID + "/offer?url=";
										
					string platform = string.Empty;
					switch(Application.platform)
					{
						// Only Android and iPhone append a store address, chosen by the free flag.
						// Other platforms open the link with nothing after url=.
						case RuntimePlatform.Android:
						{
							platform = "android";
							if(m_levelSystem.m_isFreeVersion)
							{
								link += "https://play.google.com/store/apps/details?id=YOUR_FREE_PACKAGE_ID";
							}
							else
							{
								link += "https://play.google.com/store/apps/details?id=YOUR_FULL_PACKAGE_ID";
							}
						}
						break;
							
						case RuntimePlatform.IPhonePlayer:
						{
							platform = "ios";
							if(m_levelSystem.m_isFreeVersion)
							{
								link += "http://itunes.apple.com/app/boom-land-free/idYOUR_FREE_APP_ID";
							}
							else
							{
								link += "http://itunes.apple.com/app/boom-land/idYOUR_FULL_APP_ID";
							}
						}
						break;
						
						default:
							platform = "other";
						break;
					}

					Application.OpenURL(link);
				}
				break;
				
				default:
				break;
			}
			break;
			
			default:
			break;
		}
	}

	//*** ввод с клавиатуры
	void inputPC(ref Vector3 moveCamera, ref Vector3 positionClick, 
		ref bool clickDown, ref bool clickUp,
		ref float sizeCamera)
	{
		// Button 0 is the left mouse button. Down and up are true only in the frame the button
		// changes.
		positionClick = Input.mousePosition;
		clickDown = Input.GetMouseButtonDown(0);
		clickUp = Input.GetMouseButtonUp(0);
		
		// Scroll wheel input is scaled by 1.4 into sizeCamera.
		sizeCamera = Input.GetAxis("Mouse ScrollWheel")*1.4f;
	}
	
	//*** ввод с сенсорного экрана
	void inputIOS(ref Vector3 moveCamera, ref Vector3 positionClick, 
		ref bool clickDown, ref bool clickUp,
		ref float sizeCamera)
	{
		// Only the first touch counts. Moved and Stationary phases update the position but set
		// neither flag, and with no touches every output keeps its default.
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			
			positionClick = touch.position;
	
			if(touch.phase == TouchPhase.Began)
			{
				clickDown = true;
			}
			else if(touch.phase == TouchPhase.Ended)
			{
				clickUp = true;
			}
		}
	}

	/// <summary>
	/// Requires the menu_enter_name element found by init, since its move controller is used
	/// without a check. Nothing in this class changes m_state after ENTER_NAME.
	/// </summary>
	public void enableEnterName()
	{
		m_state = State.ENTER_NAME;
		m_guiEnterYourName.m_moveController.startReturn(false);
		foreach(GuiElement guiElm in m_guiMoveElements)
		{
			guiElm.m_moveController.start(false);
		}
	}
}
