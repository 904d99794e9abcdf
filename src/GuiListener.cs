/*
 * Listens for GUI events as a singleton and drives the game state behind them. It fills the
 * bomb-selection menu from BombManager stock and changes the current bomb type when a menu button
 * is chosen. It sets up the level-finish window for either a failed or a completed level, and on
 * completion it updates achievements, stars and the high score through ScoreSystem,
 * AchievementData and LevelSystem. It also keeps each volume slider's sign in step with the slider
 * value. The instance is registered in Awake, and init looks up the finish window by name through
 * GuiManager.
 */
using UnityEngine;

public class GuiListener : MonoBehaviour 
{
    /// <summary>
    /// Element name that init looks up through GuiManager; when it equals string.Empty, init does
    /// nothing.
    /// </summary>
    public string m_guiLevelFinishName;
	/////////////////
	// Get/Set    ///
	///////////////
	public static GuiListener getInstance() 
	{
		// Returns whatever Awake registered, so it is null until the first GuiListener has run
		// Awake.
		return m_Instance;
	}

	///////////////////
	// Private data //
	/////////////////
	private static GuiListener m_Instance;
	/// <summary>
	/// The first registered instance wins: a later one only logs and leaves m_Instance unchanged.
	/// The check uses Unity's object-to-bool conversion, so a destroyed previous instance counts as
	/// absent and is replaced.
	/// </summary>
	private void initSingleton() 
	{
		if (m_Instance) 
		{
			Debug.Log("Error! Create duplicate singleton");
			return;
		}
		m_Instance = this;
	}
	private void Awake() 
	{	
		// Registering in Awake makes the instance available to other scripts' Start methods, since
		// Unity runs Awake before Start.
		initSingleton();
	}
	public void init() 
	{
        if (m_guiLevelFinishName != string.Empty)
        {
            GuiElement finishWindow = GuiManager.getInstance().getElement(m_guiLevelFinishName);
            // Unity's bool conversion skips both a null element and a destroyed one, so a missing
            // finish window is silently ignored.
            if (finishWindow)
            {
                UpdateWindowComplete finishComponent = finishWindow.GetComponent<UpdateWindowComplete>();
                finishComponent.init();
            }
        }
	}
	/// <summary>
	/// Only a BOMB_BUTTON menu gets set up; any other menu type falls into the empty default case.
	/// </summary>
	public void onInitLMenu(ButtonLMenu menu) 
	{
        switch (menu.m_type)
        {
            default:
                break;
            case ButtonMenuType.BOMB_BUTTON:
                {
                    BombManager bMan = BombManager.getInstance();
                    // The total across all bomb types goes to menu.init, and the per-type counts
                    // below decide each button's off flag.
                    int bombCount = bMan.getCountBomb();
                    menu.init(bombCount);

                    // Each flag becomes true only when that type's stock is zero, and it is passed
                    // to initButton for the matching button.
                    bool bombOff = false;
                    bool dynaOff = false;
                    bool powderOff = false;
                    if (bMan.getCount(BombType.BOMB) == 0)
                    {
                        bombOff = true;
                    }
                    if (bMan.getCount(BombType.DYNAMITE) == 0)
                    {
                        dynaOff = true;
                    }
                    if (bMan.getCount(BombType.POWDER) == 0)
                    {
                        powderOff = true;
                    }

                    #region query bomb
                    // Chooses the starting bomb with dynamite first, then bomb, then powder, and
                    // NULL when all three are empty. Example: dynamite 0, bomb 3, powder 5 gives
                    // BOMB; dynamite 2 gives DYNAMITE whatever the other counts are.
                    BombType newBomb = BombType.DYNAMITE;
                    if ( bMan.getCount(BombType.DYNAMITE) == 0 )
                    {
                        if (bMan.getCount(BombType.BOMB) == 0)
                        {
                            if (bMan.getCount(BombType.POWDER) != 0)
                            {
                                newBomb = BombType.POWDER;
                            }
                            else
                            {
                                newBomb = BombType.NULL;
                            }
                        }
                        else
                        {
                            newBomb = BombType.BOMB;
                        }
                    }
                    #endregion

                    menu.initButton(ButtonType.BOMB, bombOff);
                    menu.initButton(ButtonType.DYNAMITE, dynaOff);
                    menu.initButton(ButtonType.POWDER, powderOff);

                    // The choice is written to BombManager first, and the menu highlight is then
                    // converted from that same field, so the manager and the menu agree on the
                    // current type.
                    bMan.m_currentBombType = newBomb;
                    menu.setCurrentButton(BoomLandConvert.convert(bMan.m_currentBombType), true);
            
                    // initialize button controller
                    BombButtonController c = menu.GetComponent<BombButtonController>();
                    // The controller component is optional here; without it the menu is set up but
                    // its controller is not initialised.
                    if (c)
                    {
                        c.init(menu);
                    }

                    // init button speed        
                    switch (Application.platform)
                    {
                        case RuntimePlatform.OSXEditor:
                        case RuntimePlatform.OSXPlayer:
                        case RuntimePlatform.WindowsPlayer:
                        case RuntimePlatform.WindowsEditor:
                            {
                                menu.m_showButtonSpeed = 16;
                                menu.m_hideButtonSpeed = 14;
                            }
                            break;
                        case RuntimePlatform.IPhonePlayer:
                        case RuntimePlatform.Android:
                            {
                                menu.m_showButtonSpeed = 12;
                                menu.m_hideButtonSpeed = 8;
                            }
                            break;
                    }
                }
                break;
        }
		
	}
	/// <summary>
	/// Maps the chosen button to a bomb type on BombManager and moves the controller's frame onto
	/// that button's object. This relies on the BombButtonController fetched from the same menu.
	/// </summary>
	public void onLMenuCurrentButton(ButtonLMenu menu, MenuButton button) 
	{
        switch (menu.m_type)
        {
            default:
                break;
            case ButtonMenuType.BOMB_BUTTON:
                {
                    BombButtonController c = menu.GetComponent<BombButtonController>();
                    // The switch reads the wrapped button's type (button.m_button.m_type), not a
                    // field on MenuButton itself; any other type changes nothing.
                    switch (button.m_button.m_type)
                    {
                        default:
                            break;
                        case ButtonType.BOMB:
                            {
                                BombManager.getInstance().m_currentBombType = BombType.BOMB;
                                c.m_frameBombButton.setButton(menu.getButton(ButtonType.BOMB).m_button.gameObject);
                            }
                            break;
                        case ButtonType.DYNAMITE:
                            {
                                BombManager.getInstance().m_currentBombType = BombType.DYNAMITE;
                                c.m_frameBombButton.setButton(menu.getButton(ButtonType.DYNAMITE).m_button.gameObject);
                            }
                            break;
                        case ButtonType.POWDER:
                            {
                                BombManager.getInstance().m_currentBombType = BombType.POWDER;
                                c.m_frameBombButton.setButton(menu.getButton(ButtonType.POWDER).m_button.gameObject);
                            }
                            break;
                    }
                }
                break;
        }
	}
    /// <summary>
    /// Only the LEVEL_FINISH element reacts. Whether the level is complete, as reported by
    /// DestructionSystem, chooses between the failed layout and the completed layout.
    /// </summary>
    public void onGuiElementShow(GuiElement element)
    {
        switch (element.m_elementType)
        {
            default:
                break;
            case GuiElementType.LEVEL_FINISH:
                {
                    UpdateWindowComplete finisher = element.GetComponent<UpdateWindowComplete>();
                    if (!DestructionSystem.getInstance().isLevelComplete())
                    {
                        // level not complete -- current percent not enough or other
                        foreach (GuiElement child in element.m_children)
                        {
                            if (child.m_buttonComponent != null)
                            {
                                // Evaluated anew for each button child, with the same result each
                                // time. It is true when a next level exists and its
                                // m_levelComplete is nonzero. In that case NEXT_LEVEL stays as it
                                // is and restart/season-select start from a zero offset. Otherwise
                                // NEXT_LEVEL is deactivated and the other two start from (2.6, 0,
                                // 0).
                                bool hideNextLevelButton = false;
                                LevelSystem.LevelInfo nextInfo = LevelSystem.getInstance().getNextLevelInfo();
                                if ( (nextInfo != null) && (nextInfo.m_levelComplete != 0) )
                                {
                                    hideNextLevelButton = true;
                                }

                                Vector3 statingPos = Vector3.zero;
                                if (!hideNextLevelButton)
                                {
                                    statingPos = new Vector3(2.6f, 0, 0);
                                }
                                
                                switch (child.m_buttonComponent.m_type)
                                {
                                    case ButtonType.NEXT_LEVEL:
                                        {
                                            if (!hideNextLevelButton)
                                            {
                                                child.activate(false);
                                            }
                                        }
                                        break;
                                    
                                    case ButtonType.RESTART:
                                    case ButtonType.SELECT_SEASON:
                                        {
                                            // Both RESTART and SELECT_SEASON use the offset chosen
                                            // above; any other button type is left alone.
                                            child.moveFromStatingPos(statingPos);
                                        }
                                        break;
                                }
                            }
                            else if (child.m_textAreaComponent)
                            {
                                // Text children are matched on the GuiElement's m_name. Any name
                                // not listed has its text hidden, the heading is replaced with the
                                // localized "levelFailed" value, and both percent fields are
                                // shown.
                                switch (child.m_name)
                                {
                                    default:
                                        {
                                            child.m_textAreaComponent.gameObject.active = false;
                                        }
                                        break;

                                    case "levelComplete":
                                        {
                                            child.m_textAreaComponent.setText(
                                                LanguageManager.getInstance().getValue("levelFailed"));
                                        }
                                        break;

                                    case "yourPercent":
                                        {
                                            child.m_textAreaComponent.gameObject.active = true;
                                            child.m_textAreaComponent.setText(
                                                DestructionSystem.getInstance().getRoundPercent().ToString() + "%");
                                        }
                                        break;

                                    case "minPercent":
                                        {
                                            child.m_textAreaComponent.gameObject.active = true;
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // Elements without a button or a text area are matched on the
                                // Unity GameObject name, which is a different field from m_name;
                                // both star pictures are hidden on failure.
                                switch (child.name)
                                {
                                    case "pic_star_active":
                                    case "pic_star_inactive":
                                        {
                                            child.activate(false);
                                        }
                                        break;
                                }
                            }
                        }

                        // no finish audio set disable
                        finisher.enable(false);
                        // Called after enable(false), so the failed sequence plays with the
                        // finisher disabled.
                        finisher.playFailed();
                    }
                    else
                    {
                        // level complete
                        int starCount = 0;
                        bool highScoreEarned = false;

                        // The levels-in-a-row counter is incremented before the 10- and
                        // 20-in-a-row achievements are updated, so those checks see the count that
                        // includes this level.
                        ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_fastManId);
                        ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_completeGameId);
                        AchievementData.getInstance().incrementCountInData(AchievementData.getInstance().m_levelsInRowIndex, 1);
                        ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_10LevelsInARowId);
                        ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_20LevelsInARowId);

                        foreach (GuiElement child in element.m_children)
                        {
                            if (child.m_buttonComponent == null)
                            {
                                // Any element that is not a button goes through all three checks
                                // below: by GameObject name, by m_name, and then as a text area if
                                // it has one.
                                switch (child.name)
                                {
                                    case "pic_star_active":
                                        {
                                            child.activate(false);
                                        }
                                        break;
                                }

                                // Stores the star elements by index in UpdateWindowComplete's
                                // arrays, with slot 0 for "1_star" up to slot 2 for "3_star", for
                                // the finisher to use when it plays.
                                switch (child.m_name)
                                {
                                    case "1_star_active":
                                        {
                                            finisher.m_elementStarActive[0] = child;
                                        }
                                        break;
                                    case "2_star_active":
                                        {
                                            finisher.m_elementStarActive[1] = child;
                                        }
                                        break;
                                    case "3_star_active":
                                        {
                                            finisher.m_elementStarActive[2] = child;
                                        }
                                        break;

                                    case "1_star_inactive":
                                        {
                                            finisher.m_elementStarInactive[0] = child;
                                        }
                                        break;
                                    case "2_star_inactive":
                                        {
                                            finisher.m_elementStarInactive[1] = child;
                                        }
                                        break;
                                    case "3_star_inactive":
                                        {
                                            finisher.m_elementStarInactive[2] = child;
                                        }
                                        break;
                                }

                                if (child.m_textAreaComponent)
                                {
                                    switch (child.m_name)
                                    {
                                        case "yourPercent":
                                        case "minPercent":
                                            {
                                                // Hides the whole GameObject here, whereas the
                                                // failed branch only toggles the text component's
                                                // object.
                                                child.gameObject.active = false;
                                            } 
                                            break;
                                        case "realYourScore":
                                            {
                                                string score = ScoreSystem.getInstance().m_score.ToString();
                                                child.m_textAreaComponent.setText(score);
                                            }
                                            break;
                                        // All high-score and star bookkeeping happens while this
                                        // text field is handled, so it runs only if the finish
                                        // window has a "realHighScore" text child.
                                        case "realHighScore":
                                            {
                                                int score = ScoreSystem.getInstance().m_score;
                                                int starCountEarned = DestructionSystem.getInstance().getStarCount();
                                                LevelSystem.LevelInfo levelInfo = LevelSystem.getInstance().getCurrentLevelInfo();
                                                // Credits only stars that are new. Example: the
                                                // level stored 1 star and 3 were earned now, so
                                                // deltaStars is 2 and the stars counter grows by 2.
                                                // When the stored count is already 3, or the new
                                                // count is not higher, nothing is added.
                                                if(levelInfo.m_starCount < 3)
                                                {
                                                    int deltaStars = starCountEarned - levelInfo.m_starCount;
                                                    if(deltaStars > 0)
                                                    {
                                                        AchievementData my = AchievementData.getInstance();
                                                        my.incrementCountInData(my.m_starsIndex, deltaStars);
                                                        ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_earned100StarsId);
                                                        ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_earned200StarsId);
                                                    }
                                                }

                                                // The result of LevelSystem.levelComplete for this
                                                // score and star count sets the ScoreSystem
                                                // high-score flag and highScoreEarned, which later
                                                // enables the finisher.
                                                if (LevelSystem.getInstance().levelComplete(score, starCountEarned))
                                                {
                                                    ScoreSystem.getInstance().setHighScore(true);
                                                    highScoreEarned = true;
                                                }
                                                else
                                                {
                                                    ScoreSystem.getInstance().setHighScore(false);
                                                }
                                                
                                                // Read from the same levelInfo fetched before
                                                // levelComplete was called, after that call has run.
                                                int high = levelInfo.m_highScore;
                                                child.m_textAreaComponent.setText(high.ToString());
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                        
                        // The finisher is enabled only when a new high score was recorded above;
                        // otherwise it plays the completed sequence disabled.
                        finisher.enable(highScoreEarned);
                        finisher.playCompleted();
                    }
                }
            break;
        }
    }
    public void onGuiElementHide(GuiElement element)
    {
    }
    public void onButtonSingChanged(BL_Button button, bool sing) 
    {
    }
	/// <summary>
	/// Applies the slider value as the sound or music volume and shows the button's sign when the
	/// value is zero or below. Example: 0 enables the sign and 0.4 disables it. The m_isEnabledSign
	/// checks avoid calling enableSing when the sign is already in the wanted state.
	/// </summary>
	public void onButtonSliderChanged(BL_Button button, float sliderValue) 
	{
        switch (button.m_type)
        {
            default:
                break;
            case ButtonType.SOUND_VOLUME:
                {
                    SoundManager.getInstance().setSoundVolume(sliderValue);
                    
                    if (sliderValue <= 0)
                    {
                        if (!button.m_isEnabledSign)
                        {
                            button.enableSing(true);
                        }
                    }
                    else
                    {
                        if (button.m_isEnabledSign)
                        {
                            button.enableSing(false);
                        }
                    }
                }
                break;
            case ButtonType.MUSIC_VOLUME:
                {
                    SoundManager.getInstance().setMusicVolume(sliderValue);
                    if (sliderValue <= 0)
                    {
                        if (!button.m_isEnabledSign)
                        {
                            button.enableSing(true);
                        }
                    }
                    else
                    {
                        if (button.m_isEnabledSign)
                        {
                            button.enableSing(false);
                        }
                    }
                }
                break;
        }
	}

    /// <summary>
    /// Uses the same sign logic as onButtonSliderChanged for both volume types but does not write
    /// the value to SoundManager, so only the sign is brought in line with the given value.
    /// </summary>
    public void onButtonSliderInitChanged(BL_Button button, float sliderValue)
    {
        switch (button.m_type)
        {
            default:
                break;
            case ButtonType.SOUND_VOLUME:
            case ButtonType.MUSIC_VOLUME:
                {
                    if (sliderValue <= 0)
                    {
                        if (!button.m_isEnabledSign)
                        {
                            button.enableSing(true);
                        }
                    }
                    else
                    {
                        if (button.m_isEnabledSign)
                        {
                            button.enableSing(false);
                        }
                    }
                }
                break;
        }
    }
}
