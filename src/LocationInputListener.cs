/*
 * Runs a menu screen for picking a season (bundle) and then one of its levels. Each frame it reads
 * the mouse or the first touch, and only while the level system is INACTION it passes the click to
 * the GUI manager and advances the menu state machine. init() must run before the first Update,
 * because it is what fetches the GUI manager and level system singletons. Button releases come
 * back through onGuiElementUp, which calls setState to slide between the seasons panel and one of
 * three level panels. updateMenu finishes each MOVE_TO_* transition once the seasons panel's move
 * controller turns itself off.
 */
using UnityEngine;
using System;





/**
 * State of GUI
 * It is used instead of functions Awake() and Start(),
 * because StateListener has not set time load everything and can do null link
 */

public class LocationInputListener : MonoBehaviour
{
	/// <summary>
	/// The MOVE_TO_* values are transitional: updateMenu replaces them with the matching SELECT_*
	/// value once the seasons panel has stopped moving. setState treats any value it has no case
	/// for as a plain assignment.
	/// </summary>
	public enum State
	{
		MUNU,
        MOVE_TO_SEASON,
		SELECT_SEASONS,
		MOVE_TO_LEVELS,
		SELECT_LEVELS,
	}
	
	
	
	/* 
	 * Links
	 */
	
	private GuiManager m_guiManager;
	private StateListener m_stateListener;
	private LevelSystem m_levelSystem;

    /// <summary>
    /// Children of this panel are season buttons whose m_name is used as a bundle name, and whose
    /// m_userObject is set by init to their "lock" child.
    /// </summary>
    private GuiElement m_guiEmtSelectSeasons;
    private GuiElement m_guiEmtButBack;
    private GuiElement m_guiEmtSelectVillageLevels;
    private GuiElement m_guiEmtSelectCityLevels;
    private GuiElement m_guiEmtSelectForestLevels;

	/// <summary>
	/// Written by setState and by updateMenu; it decides how Back behaves and which transition
	/// updateMenu watches.
	/// </summary>
	private State m_state;
    /// <summary>
    /// Bundle whose level panel is shown or about to be shown. It starts as "city", so the first
    /// setState(SELECT_SEASONS) in init hides the city panel. A season button overwrites it with
    /// its m_name, and loadLevel later receives it.
    /// </summary>
    [HideInInspector]
    public string m_changedBundleLevels = "city";
    

	
	
	
	/// <summary>
	/// Set by initSelectSeasons' caller chain only through initSingleton in Awake; a second
	/// instance leaves it pointing at the first.
	/// </summary>
	public static LocationInputListener m_Instance;
	
	
	
	/*
	 * Get instance
	 */
	
	public static LocationInputListener getInstance() 
    {  
       return m_Instance; 
    }
	
	
	
	/*
	 * Singleton
	 */
	
	private void initSingleton()
	{
		// The first instance to wake wins; a duplicate only logs and still goes on running its own
		// Awake body.
		if (m_Instance == null)
		{
			m_Instance = this;
		}
		else
		{
			Debug.Log("Error! Create duplicate singleton");
		}
	}
	
	
	
	
	/*
	 * Awake
	 */
	
	private void Awake()
	{				
		initSingleton();



        // Clears this flag on the game center singleton every time this component wakes.
        UnityGameCenter.getInstance().isUnlockedAchievementInLevel = false;
	}

    private void ShowAd()
    {
    }

    
    
	
	/*
	 * Update
	 */

	private void Update()
	{		
		// The manager update and focus run every frame, whatever the level system state, unlike
		// click injection below.
		m_guiManager.update();
		
		m_guiManager.updateFocus();
		
		
		
		// read input		
		Vector3 moveCamera = Vector3.zero;
		Vector3 positionClick = Vector3.zero;
		bool clickDown = false;
		bool clickUp = false;
		float sizeCamera = 0.0f;
		
		
		
		switch (Application.platform)
		{			
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXEditor:			
			case RuntimePlatform.WindowsPlayer:			
			case RuntimePlatform.OSXPlayer:
			
				inputPC(ref moveCamera, ref positionClick, ref clickDown, ref clickUp, ref sizeCamera);
				break;
				
			// Android shares the touch path with iOS.
			case RuntimePlatform.IPhonePlayer:			
			case RuntimePlatform.Android:
			
				inputIOS(ref moveCamera, ref positionClick, ref clickDown, ref clickUp, ref sizeCamera);							
				break;
		}
		
		
		
		
		// game
		if (m_levelSystem.getState() == LevelSystem.State.INACTION)
		{
			// Clicks reach the GUI, and the menu advances, only in INACTION; in any other level
			// system state, input for that frame is dropped.
			m_guiManager.injectClick(positionClick, clickDown, clickUp);

            updateMenu();
		}
	}
	
	
	/*
	 * Init
	 */
	
	public void init()
	{
		// These singletons must already exist when init is called, or the lookups below fail.
		m_guiManager = GuiManager.getInstance();
		m_stateListener = StateListener.getInstance();
		m_levelSystem = LevelSystem.getInstance();

		m_guiManager.notifyGuiElementDown = onGuiElementDown;
		m_guiManager.notifyGuiElementUp = onGuiElementUp;


        // Each of these element names must exist in the GUI manager, since the returned elements
        // are used without null checks.
        m_guiEmtSelectSeasons = m_guiManager.getElement("select_seasons");
        m_guiEmtSelectVillageLevels = m_guiManager.getElement("village_levels");
        m_guiEmtSelectCityLevels = m_guiManager.getElement("city_levels");
        m_guiEmtSelectForestLevels = m_guiManager.getElement("forest_levels");
        


        
        
        // Level numbers run on across bundles. For example, with 10 village and 12 city levels,
        // village shows 1–10, city 11–22 and forest starts at 23. This must come before
        // initSelectLevels, because setTextSelectLevels rewrites each button's m_name to the
        // 0-based index that initSelectLevels parses.
        int startNum = 1;
        setTextSelectLevels(m_guiEmtSelectVillageLevels, startNum);

        startNum += m_levelSystem.getBundle("village").m_levels.Count;
        setTextSelectLevels(m_guiEmtSelectCityLevels, startNum);

        startNum += m_levelSystem.getBundle("city").m_levels.Count;
        setTextSelectLevels(m_guiEmtSelectForestLevels, startNum);

        


        initSelectLevels(m_guiEmtSelectVillageLevels, "village");
        initSelectLevels(m_guiEmtSelectCityLevels, "city");
        initSelectLevels(m_guiEmtSelectForestLevels, "forest");

        m_guiEmtButBack = m_guiManager.getElement("but_back");
        
        


		// All panels start hidden; setState(SELECT_SEASONS) below re-enables the seasons panel and
		// the back button.
		m_guiEmtSelectSeasons.setEnable(false);        
		m_guiEmtSelectVillageLevels.setEnable(false);
		m_guiEmtSelectCityLevels.setEnable(false);
		m_guiEmtSelectForestLevels.setEnable(false);        



        // Stores each season button's "lock" object in m_userObject. initSelectSeasons toggles its
        // renderer, and onGuiElementUp reads it to decide whether the season is open.
        for (int i = 0; i < m_guiEmtSelectSeasons.m_children.Count; i++)
        {
            GuiElement element = m_guiEmtSelectSeasons.m_children[i];
            element.m_userObject = GKitUtils.getChildByName(element.gameObject, "lock");
        }


        // Must follow the loop above, because it dereferences each m_userObject.
        initSelectSeasons();        
        

        // Enters the seasons view with immediate moves, so nothing animates on first show.
        setState(State.SELECT_SEASONS);
        
        
        
        // Example: 1920x1080 gives about 1.78, above 1.4, so seasons are scaled to 1.8 and level
        // panels to 1.0. 1280x1024 gives 1.25, below 1.3, so the values are 1.54 and 0.82.
        // 1024x768 gives about 1.33, which falls in neither band, so the seasons panel keeps its
        // current scale.
        float aspectRatio = (float)Screen.width / Screen.height;       
        Vector3 scale = m_guiEmtSelectVillageLevels.transform.localScale;
        

        if (aspectRatio > 1.4f)
        {
            m_guiEmtSelectSeasons.transform.localScale = new Vector3(1.8f, 1.8f, 1.0f);

            scale.x = 1.0f;
            scale.y = 1.0f;
        }
        else if (aspectRatio < 1.3f)
        {
            m_guiEmtSelectSeasons.transform.localScale = new Vector3(1.54f, 1.54f, 1.0f);

            scale.x = 0.82f;
            scale.y = 0.82f;
        }


        // In the middle band, scale still holds the village panel's own x/y, which is then copied
        // to the city and forest panels.
        m_guiEmtSelectVillageLevels.transform.localScale = scale;
        m_guiEmtSelectCityLevels.transform.localScale = scale;
        m_guiEmtSelectForestLevels.transform.localScale = scale;
    }


    public void setScaleTextBut(GuiElement element, float scale)
    {
        // Only grandchildren are searched. In each child, the first grandchild whose name contains
        // "text_but" gets a uniform x/y scale, with z fixed at 1.
        for (int i = 0; i < element.m_children.Count; i++)
        {            
            GuiElement childElement = element.m_children[i];

            foreach (GuiElement childElement_2 in childElement.m_children)
            {
                if (childElement_2.name.Contains("text_but"))
                {
                    childElement_2.transform.localScale = new Vector3(scale, scale, 1.0f);
                    break;
                }
            }
        }
    }
    
	
	
	/*
	 * On gui element down
	 */
	
	private void onGuiElementDown(GuiElement element)
	{
	}
	
	
	
	
	/*
	 * On gui element up
	 */
	
	private void onGuiElementUp(GuiElement element)
	{
		// Only BUTTON elements react; releases on other element types are ignored.
		GuiElement.ElementType typeElement = element.m_type;
		
		
		
		switch (typeElement)
		{			
		    case GuiElement.ElementType.BUTTON:

			
                switch (element.m_buttonComponent.m_type)			
			    {
				    case ButtonType.BACK:
                        
                        // Back while on, or moving to, the levels panel slides back to seasons.
                        // Otherwise it moves the back button out and asks the level system to load
                        // the main menu, with no post-load delay.
                        if (m_state == State.SELECT_LEVELS || m_state == State.MOVE_TO_LEVELS)
                        {
                            setState(State.MOVE_TO_SEASON);	
                        }
                        else
                        {
						    m_guiEmtButBack.m_moveController.start(false);
                            LevelSystem.getInstance().loadNotLevel(LevelSystem.State.LOAD_MAIN_MENU, 8.0f, false);
                            LevelSystem.getInstance().setDelayAfterLoadLevel(0.0f);                        
                        }
					    
					    break;


                    case ButtonType.SELECT_SEASON:
                        
                        // Assigned before the lock check, so pressing a locked season still
                        // changes which bundle later setState calls show and hide.
                        m_changedBundleLevels = element.m_name;
                        
                        // A hidden lock renderer marks an opened bundle (see initSelectSeasons); a
                        // visible one means the bundle is locked, and only the lock's scale effect
                        // plays.
                        if (!element.m_userObject.gameObject.GetComponent<Renderer>().enabled)
                        {                            
                            setState(State.MOVE_TO_LEVELS);
                        }
                        else
                        {                                                        
                            ScaleController scaleController = (ScaleController)element.m_userObject.gameObject.GetComponent<ScaleController>();
                            scaleController.enableScale();
                        }
                        
                        break;


                    case ButtonType.SELECT_LEVEL:
                                                                        
                        // initSelectLevels enables the collider only for levels whose
                        // m_levelComplete is 1. m_name holds the 0-based index written by
                        // setTextSelectLevels.
                        if (element.gameObject.GetComponent<Collider>().enabled)
                        {
                            int indexLocation = Convert.ToInt32(element.m_name);
                            m_levelSystem.loadLevel(m_changedBundleLevels, indexLocation);
                        }

                        break;


                    case ButtonType.GET_FULL:


                        // This flag decides which of the two stored store links is opened.
                        if (LevelSystem.getInstance().m_isAmazonVersion)
                        {
                            Application.OpenURL(LevelSystem.getInstance().m_amazonGetFullLink);
                        }
                        else
                        {
                            Application.OpenURL(LevelSystem.getInstance().m_androidGetFullLink);
                        }                        

                        break;
			    }
			    
			    break;
			}
	}
	
	
	
	
	/*
	 * Input PC
	 */
	
	private void inputPC(ref Vector3 moveCamera, ref Vector3 positionClick, ref bool clickDown, ref bool clickUp, ref float sizeCamera)
	{       
		// Uses the left mouse button only; the scroll wheel value is scaled by 1.4 into
		// sizeCamera.
		positionClick = Input.mousePosition;
		
		clickDown = Input.GetMouseButtonDown(0);
		
		clickUp = Input.GetMouseButtonUp(0);
		
						
		sizeCamera = Input.GetAxis("Mouse ScrollWheel") * 1.4f;		
	}
	
	
	
	
	
	/*
	 * Input IOS
	 */
	
	private void inputIOS(ref Vector3 moveCamera, ref Vector3 positionClick, ref bool clickDown, ref bool clickUp, ref float sizeCamera)
	{		
		// Only the first touch counts. Moved and Stationary phases give a position with no down or
		// up; Canceled gives neither, so a cancelled press never releases.
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			
			positionClick = touch.position;
			
			
			switch (touch.phase)
			{			
				case TouchPhase.Began:
				
					clickDown = true;
					break;

				case TouchPhase.Ended:
				
					clickUp = true;												
					break;				
			}
		}		
	}



    /*
     * Init select seasons
     */

    public void initSelectSeasons()
    {
        // Each season button's m_name must name an existing bundle. Opened bundles hide the lock
        // renderer, and unopened ones show it.
        foreach (GuiElement element in m_guiEmtSelectSeasons.m_children)
        {
            if (m_levelSystem.getBundle(element.m_name).m_isOpened)
            {
                element.m_userObject.GetComponent<Renderer>().enabled = false;
            }
            else
            {
                element.m_userObject.GetComponent<Renderer>().enabled = true;
            }
        }
    }



    /*
    * Init select levels
    */
    
    public void initSelectLevels(GuiElement selectLevelsElement, string bundleName)
    {
        // Children whose name contains "pic" are not level buttons; they are shown only when the
        // level system reports the free version.
        foreach (GuiElement element in selectLevelsElement.m_children)
        {
            if (!element.name.Contains("pic"))
            {
                LevelSystem.BundleInfo bundle = LevelSystem.getInstance().getBundle(bundleName);
                int countLevels = bundle.m_levels.Count;

                // Throws FormatException if m_name is not numeric. Example: with 10 levels in the
                // bundle, buttons with indexes 10 and above are deactivated.
                int indexLocation = Convert.ToInt32(element.m_name);


                if (indexLocation < countLevels)
                {
                    element.activate(true, true, true);

                    LevelSystem.LevelInfo levelInfo = bundle.m_levels[indexLocation];


                    bool isPic = true;
                    bool isBack = false;



                    // For a completed level, the button background and collider are on and the
                    // "pic" overlay children are off; for any other value, the reverse.
                    if (levelInfo.m_levelComplete == 1)
                    {
                        isPic = false;
                        isBack = true;
                    }



                    element.GetComponent<Renderer>().enabled = isBack;
                    element.GetComponent<Collider>().enabled = isBack;



                    int childCount = element.transform.childCount;

                    for (int i = 0; i < childCount; i++)
                    {
                        GameObject child = (element.transform.GetChild(i)).gameObject;

                        switch (child.name)
                        {
                            // Exactly one of each active/inactive star pair is shown. For example,
                            // with m_starCount 2, star01 and star02 show their active form, and
                            // star03 shows its inactive form.
                            case "star01_active":

                                if (levelInfo.m_starCount >= 1)
                                {
                                    child.GetComponent<Renderer>().enabled = true;
                                }
                                else
                                {
                                    child.GetComponent<Renderer>().enabled = false;
                                }

                                break;

                            case "star02_active":

                                if (levelInfo.m_starCount >= 2)
                                {
                                    child.GetComponent<Renderer>().enabled = true;
                                }
                                else
                                {
                                    child.GetComponent<Renderer>().enabled = false;
                                }

                                break;

                            case "star03_active":

                                if (levelInfo.m_starCount >= 3)
                                {
                                    child.GetComponent<Renderer>().enabled = true;
                                }
                                else
                                {
                                    child.GetComponent<Renderer>().enabled = false;
                                }

                                break;


                            case "star01_inactive":

                                if (levelInfo.m_starCount <= 0)
                                {
                                    child.GetComponent<Renderer>().enabled = true;
                                }
                                else
                                {
                                    child.GetComponent<Renderer>().enabled = false;
                                }

                                break;


                            case "star02_inactive":

                                if (levelInfo.m_starCount <= 1)
                                {
                                    child.GetComponent<Renderer>().enabled = true;
                                }
                                else
                                {
                                    child.GetComponent<Renderer>().enabled = false;
                                }

                                break;


                            case "star03_inactive":

                                if (levelInfo.m_starCount <= 2)
                                {
                                    child.GetComponent<Renderer>().enabled = true;
                                }
                                else
                                {
                                    child.GetComponent<Renderer>().enabled = false;
                                }

                                break;


                            default:


                                // Any other child except the number text follows isPic, so
                                // overlays hide once the level is complete.
                                if (child.name != "text_but_numLevel")
                                {
                                    child.GetComponent<Renderer>().enabled = isPic;
                                }
                                else
                                {
                                    TextArea textArea = child.GetComponent<TextArea>();

                                    if (textArea)
                                    {
                                        Color color = textArea.GetComponent<Renderer>().material.color;

                                        // The level number is fully opaque when complete and drawn
                                        // at 0.3 alpha otherwise.
                                        if (levelInfo.m_levelComplete == 1)
                                        {
                                            color.a = 1.0f;
                                        }
                                        else
                                        {
                                            color.a = 0.3f;
                                        }

                                        textArea.GetComponent<Renderer>().material.color = color;
                                    }
                                }

                                break;
                        }
                    }
                }
                else
                {
                    element.activate(false, true, true);
                }
            }
            else
            {
                if (m_levelSystem.m_isFreeVersion)
                {
                    element.activate(true, true, true);
                }
                else
                {
                    element.activate(false, true, true);
                }
            }         
        }
    }



    /*
     * Set state
     */
    
    public void setState(State state)
	{		
		// The state is stored first; updateMenu and onGuiElementUp read it afterwards.
		m_state = state;
		
		
		switch (m_state)
		{
            case State.SELECT_SEASONS:

                // true is the value showSelectLevels passes as isImmediately, so this view snaps
                // into place: seasons return, the current level panel hides, and the back button
                // resets.
                m_guiEmtSelectSeasons.m_moveController.startReturn(true);
                m_guiEmtSelectSeasons.setEnable(true);
                showSelectLevels(m_changedBundleLevels, false, true);

                m_guiEmtButBack.m_moveController.start(true);
                m_guiEmtButBack.m_moveController.startReturn(false);
                m_guiEmtButBack.setEnable(true);

                break;



            case State.SELECT_LEVELS:

                // Snaps straight to the levels view, with no transition state for updateMenu to
                // finish.
                m_guiEmtSelectSeasons.m_moveController.start(true);
                m_guiEmtSelectSeasons.setEnable(false);
                showSelectLevels(m_changedBundleLevels, true, true);
                
                m_guiEmtButBack.m_moveController.startReturn(true);
                m_guiEmtButBack.setEnable(true);
                
                break;



            case State.MOVE_TO_LEVELS:

                // Animated (false): seasons slide out while the chosen bundle's panel slides in.
                // updateMenu switches to SELECT_LEVELS when the seasons move ends.
                m_guiEmtSelectSeasons.m_moveController.start(false);
                m_guiEmtSelectSeasons.setEnable(false);

                showSelectLevels(m_changedBundleLevels, true, false);

                m_guiEmtButBack.setEnable(true);
                m_guiEmtButBack.m_moveController.start(false);

                break;


            case State.MOVE_TO_SEASON:

                // Animated reverse of MOVE_TO_LEVELS; updateMenu completes it as SELECT_SEASONS.
                m_guiEmtSelectSeasons.m_moveController.startReturn(false);
                m_guiEmtSelectSeasons.setEnable(true);

                showSelectLevels(m_changedBundleLevels, false, false);

                m_guiEmtButBack.setEnable(true);
                m_guiEmtButBack.m_moveController.start(false);

                break;
        }
	}



    public void updateMenu()
    {
        switch (m_state)
        {
            case State.SELECT_SEASONS:
                break;



            case State.SELECT_LEVELS:
                break;


            case State.MOVE_TO_LEVELS:
    
                // The end of the transition is detected by the seasons move controller disabling
                // itself. The state is set directly here, so setState's side effects do not run
                // again.
                if (!m_guiEmtSelectSeasons.m_moveController.enabled)
                {
                    m_guiEmtButBack.m_moveController.startReturn(false);
                    m_state = State.SELECT_LEVELS;
                }
            
                break;


            case State.MOVE_TO_SEASON:
    
                if (!m_guiEmtSelectSeasons.m_moveController.enabled)
                {
                    m_guiEmtButBack.m_moveController.startReturn(false);
                    m_state = State.SELECT_SEASONS;
                }
            
                break;
        }
    }



    /*
     * Set text select levels
     */
    
    public void setTextSelectLevels(GuiElement element, int startNum)
    {
        // For each child whose name contains "select", name gets the display number and m_name
        // gets a 0-based index. The child's first child must carry a text component.
        int num = startNum;
        int index = 0;

        foreach (GuiElement childElement in element.m_children)
        {
            if (childElement.name.Contains("select"))
            {
                childElement.name = num.ToString();
                childElement.m_name = index.ToString();
                childElement.m_children[0].m_textAreaComponent.setText(num.ToString());                

                num++;
                index++;
            }
        }
    }
	
	
	

    /*
     * Show select levels
     */

    public void showSelectLevels(string bundleName, bool _enable, bool isImmediately)
    {
        // A bundle name other than these three does nothing, so no panel moves or changes its
        // enabled state.
        switch (bundleName)
        {
            case "village":

                if (_enable)
                {
                    m_guiEmtSelectVillageLevels.m_moveController.start(isImmediately);
                }
                else
                {
                    m_guiEmtSelectVillageLevels.m_moveController.startReturn(isImmediately);
                }

                m_guiEmtSelectVillageLevels.setEnable(_enable);

                break;


            case "city":

                if (_enable)
                {
                    m_guiEmtSelectCityLevels.m_moveController.start(isImmediately);
                }
                else
                {
                    m_guiEmtSelectCityLevels.m_moveController.startReturn(isImmediately);
                }

                m_guiEmtSelectCityLevels.setEnable(_enable);

                break;



            case "forest":

                if (_enable)
                {
                    m_guiEmtSelectForestLevels.m_moveController.start(isImmediately);
                }
                else
                {
                    m_guiEmtSelectForestLevels.m_moveController.startReturn(isImmediately);
                }

                m_guiEmtSelectForestLevels.setEnable(_enable);

                break;
        }
    }    
}
