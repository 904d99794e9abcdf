/*
 * Drives scene-to-scene loading behind a fading overlay and keeps the in-memory table of level
 * bundles and per-level progress. init must run first: it finds the overlay and text elements, and
 * on its first call builds the bundles from m_bundleLevelNames, restoring each level's saved
 * record through SaveSystem. The public load methods set a State, start the overlay fading in and
 * enable the component. Update waits for the overlay to become fully visible, then calls
 * loadLevel(string). That call switches to LOADING_LEVEL, waits m_delayLoad real seconds, fades
 * out and disables the component again. m_currentBundleInfo, m_currentLevelIndex and
 * m_currLevelInfo track the level being played and are moved by findLevelInfo, nextLevel and
 * loadLevel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class LevelSystem : MonoBehaviour
{
	/// <summary>
	/// Progress record for one level; m_count is its 1-based position across all bundles, and
	/// m_levelComplete is 1 once the level is playable.
	/// </summary>
	public class LevelInfo
	{
		public string m_name;
		public int m_count;
		public int m_starCount;
		public int m_highScore;
		public int m_levelComplete;
		public string m_bundleName;
	}

	/// <summary>
	/// m_index equals the bundle's position in m_bundleLevels, because bundles are appended in the
	/// same order the index is counted.
	/// </summary>
	public class BundleInfo
	{
		public string m_name;
		public int m_index;
		public bool m_isOpened;
		public List<LevelInfo> m_levels;
	}


	public enum State
	{
		INACTION,
		LOAD_MAIN_MENU,
		LOAD_LOCATION_MENU,
		LOAD_NEXT_LEVEL,
		LOAD_SELECTED_LEVEL,
		LOADING_LEVEL,
		RESTART_LEVEL,
		PRE_INACTION
	}

	/// <summary>
	/// Both hooks start as empty lambdas, so they can be invoked without a null check.
	/// </summary>
	public static Action<string> WillLoadedLevel = (a) => { };
	public static Action<string> OnLoadedLevel = (a) => { };

	public string m_guiElementName;
	public string m_textAreaLevelName;
	public string m_textAreaLoadingName;
	public string m_textAreaHSLevelName;
	public string m_textAreaRHSLevelName;
	public string m_menuLevelName;
	public string m_locationLevelName;
	public string m_finishLevelName;
	public string m_finishLevelNameFree;
	public string m_pathBundleFolder;

	public string m_pathBundleFolderForFree;
	
	public bool m_isAutoDetermineLevel;
	public string[] m_bundleLevelNames;

	[HideInInspector]
	public List<BundleInfo> m_bundleLevels = new List<BundleInfo>();

	public float m_delayLoadNoLevel;
	public float m_delayLoadLevel;

	public string m_firstBundleName;
	
	public bool m_isFreeVersion;

	public bool m_isAmazonVersion;


	public string m_iosGetFullLink;
	public string m_androidGetFullLink;
	public string m_amazonGetFullLink;

	/// <summary>
	/// One entry per name in m_bundleLevelNames, read by bundle position; an array shorter than
	/// that list throws in init.
	/// </summary>
	public int[] freeLevelCount;
	public int[] fullLevelCount;

	public GameObject[] createFreeVersionPrafabs;
	public GameObject[] createPrafabs;

	private BundleInfo m_currentBundleInfo;
	private LevelInfo m_currLevelInfo;
	private int m_currentLevelIndex;
	public string m_prevLevelName;

	private AlphaController m_alphaController;
	private GuiElement m_guiElementFadeOut;
	private State m_state;
	private bool m_initialized;
	private GuiElement m_textAreaLevel;
	private GuiElement m_textAreaLoading;
	private GuiElement m_textAreaHSLevel;
	private GuiElement m_textAreaRHSLevel;

	private int m_levelCount;
	private float m_timeBeforeLoad;
	private float m_delayLoad;

	private static LevelSystem m_Instance;

	public static LevelSystem getInstance()
	{
		return m_Instance;
	}

	private void initSingleton()
	{
		if (!m_Instance)
		{
			m_Instance = this;
		}
		else
		{
			Debug.Log("Error! Create duplicate singleton");
		}
	}

	/// <summary>
	/// Every object carrying this component is destroyed except the first one. The survivor lives
	/// across scene loads and spawns the edition-specific prefabs once.
	/// </summary>
	void Awake()
	{
	    initSingleton();
	    if (m_Instance != this) { Destroy(gameObject); return; }
	    DontDestroyOnLoad(gameObject);

		if (m_isFreeVersion)
		{
			foreach (GameObject gameObject in createFreeVersionPrafabs)
			{
				Instantiate(gameObject);
			}
		}
		else
		{
			foreach (GameObject gameObject in createPrafabs)
			{
				Instantiate(gameObject);
			}

			// The full edition skips the pause on the loading screen.
			m_delayLoadNoLevel = 0f;
			m_delayLoadLevel = 0f;
		}

        Velralix.StoreTypeHolder storeTypeHolder = FindObjectOfType<Velralix.StoreTypeHolder>();
        if (storeTypeHolder != null)
        {
            // Auto-detection is turned off so that the platform switch below decides the store;
            // m_isAmazonVersion then overrides the platform choice.
            storeTypeHolder.m_autoDetection = false;
            switch(Application.platform)
            {
                case RuntimePlatform.Android:
                    storeTypeHolder.SetStoreType(Velralix.StoreType.GooglePlay);
                    break;
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.OSXEditor:
                    storeTypeHolder.SetStoreType(Velralix.StoreType.iOSStore);
                    break;
            }
            if (m_isAmazonVersion)
            {
                storeTypeHolder.SetStoreType(Velralix.StoreType.Amazon);
            }
        }

		if (m_isAmazonVersion)
		{
			var gc = new GameObject("GameCircleManager");
			gc.AddComponent<GameCircleManager>();

			var AmazonGCC = new GameObject("AmazonGameCircleController");
			AmazonGCC.AddComponent<AmazonGameCircleController>();
		}
		else
		{
			var ggsc = new GameObject("GoogleGameServiceController");
			ggsc.AddComponent<GoogleGameServiceController>();
		}
	}

	/// <summary>
	/// Each LOAD_* state and RESTART_LEVEL wait until the overlay is fully visible and then call
	/// loadLevel, which switches to LOADING_LEVEL, so each load fires only once. The SetShowAd
	/// calls repeat every frame while a state waits.
	/// </summary>
	void Update()
	{
		switch(m_state)
		{
			case State.LOAD_MAIN_MENU:
			{
			    if (m_alphaController.getState() == AlphaController.State.VISIBLE)
				{
					AdController.Instance.Hide(0.5f);
					loadLevel(m_menuLevelName);
				}
				break;
			}
			case State.LOAD_NEXT_LEVEL:
			{
			    AdController.Instance.SetShowAd(true);
				if (m_alphaController.getState() == AlphaController.State.VISIBLE)
				{
					loadLevel(nextLevel());
				}
				break;
			}
             case State.LOAD_SELECTED_LEVEL:
             {
				 AdController.Instance.SetShowAd(true);
				 if (m_alphaController.getState() == AlphaController.State.VISIBLE)
				 {
				 	 loadLevel(m_currLevelInfo.m_name);
				 }
				 break;
             }
			case State.LOADING_LEVEL:
			{
				// Real time is used, so the delay is not affected by Time.timeScale.
				if ((Time.realtimeSinceStartup - m_timeBeforeLoad)>m_delayLoad)
				{
					m_alphaController.setState(AlphaController.State.TO_INVISIBLE, true);
					m_state = State.PRE_INACTION;
				}
				break;
			}

			case State.LOAD_LOCATION_MENU:
			{
				AdController.Instance.SetShowAd(true);
				if (m_alphaController.getState() == AlphaController.State.VISIBLE)
				{
					loadLevel(m_locationLevelName);
				}
				break;
			}

			case State.RESTART_LEVEL:
			{
				if (m_alphaController.getState() == AlphaController.State.VISIBLE)
				{
					loadLevel(Application.loadedLevelName);
				}
				break;
			}

			// Disabling the component stops Update until the next load method re-enables it.
			case State.PRE_INACTION:
			{
				if (m_alphaController.getState() == AlphaController.State.INVISIBLE)
				{
					m_state = State.INACTION;
					enabled = false;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Element references are fetched again on every call, but the bundle table is built only on
	/// the first call.
	/// </summary>
	public void init()
	{
		if (m_isFreeVersion)
		{
			m_pathBundleFolder = m_pathBundleFolderForFree;
		}

		m_guiElementFadeOut = GuiManager.getInstance().getElement(m_guiElementName);
		m_alphaController = m_guiElementFadeOut.GetComponent<AlphaController>();
		// Once the fade-out finishes, this callback deactivates the overlay element.
		m_alphaController.notifyReachedInvisible = notifyReachedInvisibleBlackScreen;
		transform.parent = null;

		m_textAreaLevel = GuiManager.getInstance().getElement(m_textAreaLevelName);
		m_textAreaLoading = GuiManager.getInstance().getElement(m_textAreaLoadingName);
		m_textAreaHSLevel = GuiManager.getInstance().getElement(m_textAreaHSLevelName);
		m_textAreaRHSLevel = GuiManager.getInstance().getElement(m_textAreaRHSLevelName);

		if (!m_initialized)
		{
			m_initialized = true;

			if(m_bundleLevelNames != null)
			{
				int levelCount = 0;
				int bundleIndex = 0;
				foreach (string bundleLevelName in m_bundleLevelNames)
				{
					List<LevelInfo> levels = new List<LevelInfo>();
					List<string> levelNames = new List<string>();
					int fullLevelsCount = 0;
					if (m_isFreeVersion)
					{
						fullLevelsCount = freeLevelCount[bundleIndex];
					}
					else
					{
						fullLevelsCount = fullLevelCount[bundleIndex];
					}
					for (int i = 0; i < fullLevelsCount; i++)
					{
						// Numbers below 10 get a leading zero, so level 5 of bundle X becomes
						// X_level_05.
						string tag = i.ToString();
						if (i < 10)
						{
							tag = "0" + i.ToString();
						}
						levelNames.Add(bundleLevelName + "_level_" + tag);
					}
					
					BundleInfo bundleInfo = new BundleInfo();
					bundleInfo.m_index = bundleIndex++;
					bundleInfo.m_name = bundleLevelName;
					bundleInfo.m_levels = new List<LevelInfo>();
					
					// index counts up from 1 and takes the level whose number matches, ending at
					// the first number with no level. Levels are therefore added in numeric order,
					// and levelCount numbers them consecutively across bundles.
					for (int index = 1; index < 100; index++)
					{
						bool found = false;
						foreach (System.Object levelObj in levelNames) {
							string levelName = (string) levelObj;
							
							// The number comes from the part of the name after the last "_", as read
							// by GKitUtils.getLeftToChar. If that text is not an integer,
							// Convert.ToInt32 throws and init stops partway.
							string levelNumberStr = GKitUtils.getLeftToChar(levelName, "_");
							
							int levelNumber = System.Convert.ToInt32(levelNumberStr);
							
							if (index == levelNumber)
							{
								found = true;
						
								LevelInfo levelInfo = new LevelInfo();
								
								levelInfo.m_name = levelName;
								levelInfo.m_count = ++levelCount;
								levelInfo.m_bundleName = bundleInfo.m_name;
								

								// Defaults used when no record is stored: no score or stars, and
								// only the very first level overall (levelCount 1) is unlocked.
								LevelInfo lastLevelInfo = new LevelInfo();
								lastLevelInfo.m_highScore = 0;
								lastLevelInfo.m_starCount = 0;
								if (levelCount == 1)
								{
									lastLevelInfo.m_levelComplete = 1;
								}
								else
								{
									lastLevelInfo.m_levelComplete = 0;
								}
								SaveSystem.getInstance().restoreLevel(levelInfo.m_name, ref levelInfo, lastLevelInfo);

								bundleInfo.m_levels.Add(levelInfo);
								// A bundle counts as opened when its level numbered 1 is unlocked.
								if (levelNumber == 1 && levelInfo.m_levelComplete == 1) {
									bundleInfo.m_isOpened = true;
								}
								break;
							}
						}
						if (!found) {
							break;
						}
					}
					m_bundleLevels.Add(bundleInfo);
				}
			}

			// If the following bundle is opened, the last level of this bundle is marked complete
			// and saved. This keeps the chain of unlocks consistent with what is stored.
			for(int i= 0 ;i < m_bundleLevels.Count; i++)
			{
				BundleInfo bundleInfo = m_bundleLevels[i];

				if(i < (m_bundleLevels.Count - 1))
				{
					BundleInfo nextBundleInfo = m_bundleLevels[i+1];
					if(nextBundleInfo.m_isOpened)
					{
						LevelInfo lastLevelInBundle = bundleInfo.m_levels[bundleInfo.m_levels.Count - 1];
						lastLevelInBundle.m_levelComplete = 1;
						SaveSystem.getInstance().saveLevel(lastLevelInBundle.m_name,lastLevelInBundle);
					}
				}
			}

			if (m_isAutoDetermineLevel)
			{
				findLevelInfo(Application.loadedLevelName);
			}

			enabled = false;
		}
	}

	/// <summary>
	/// Scans every bundle for a level with this scene name. When nothing matches, for example a
	/// menu scene, the current level fields keep their previous values.
	/// </summary>
	public void findLevelInfo(string loadedLevelName)
	{
		foreach (BundleInfo bundleInfo in m_bundleLevels)
		{
			int index = 0;
			foreach (LevelInfo levelInfo in bundleInfo.m_levels)
			{
				if (loadedLevelName == levelInfo.m_name)
				{
					m_currLevelInfo = levelInfo;
					m_currentLevelIndex = index;
					m_currentBundleInfo = bundleInfo;
					break;
				}
				++index;
			}
		}
	}

	/// <summary>
	/// Used for scenes that are not levels; state picks what Update loads once the overlay is
	/// visible. All level text is hidden, and isNotText also hides the loading caption.
	/// </summary>
	public void loadNotLevel(State state, float speedAlpha = 6f, bool isNotText = false)
	{
		enabled = true;
		m_state = state;
		m_alphaController.setState(AlphaController.State.TO_VISIBLE, true);
		m_alphaController.m_speed = speedAlpha;
		m_guiElementFadeOut.activate(true, true, true);

		m_textAreaLevel.GetComponent<Renderer>().enabled = false;
		m_textAreaHSLevel.GetComponent<Renderer>().enabled = false;
		m_textAreaRHSLevel.GetComponent<Renderer>().enabled = false;

		if (isNotText)
		{
			m_textAreaLoading.GetComponent<Renderer>().enabled = false;
		}

		// m_delayLoadNoLevel was set to 0 in Awake for the full edition.
		m_delayLoad = m_delayLoadNoLevel;
	}

	public void setDelayAfterLoadLevel(float delay)
	{
		m_delayLoad = delay;
	}

	/// <summary>
	/// Shows the number and high score of the level that follows; the current level fields do not
	/// move until Update calls nextLevel.
	/// </summary>
	public void loadNextLevel()
	{
		enabled = true;
		m_state = State.LOAD_NEXT_LEVEL;
		m_alphaController.setState(AlphaController.State.TO_VISIBLE, true);
		m_alphaController.m_speed = 6f;
		m_guiElementFadeOut.activate(true, true, true);
		// m_text holds the caption prefix. setText shows the prefix plus the count, and m_text is
		// restored so the next call appends to the prefix, not to the shown number: prefix P with
		// count 7 shows P7.
		string levelNameTextStr = m_textAreaLevel.m_textAreaComponent.m_text;

		LevelInfo nextLevelInfo = getNextLevelInfo();

		if (nextLevelInfo != null)
		{
			string str = levelNameTextStr + getNextLevelInfo().m_count.ToString();
			m_textAreaLevel.m_textAreaComponent.setText(str);
			m_textAreaLevel.m_textAreaComponent.m_text = levelNameTextStr;
			
			if (nextLevelInfo.m_highScore > 0)
			{
				m_textAreaHSLevel.GetComponent<Renderer>().enabled = true;
				m_textAreaRHSLevel.GetComponent<Renderer>().enabled = true;
				m_textAreaRHSLevel.m_textAreaComponent.setText(nextLevelInfo.m_highScore.ToString());
			}
			else
			{
				m_textAreaHSLevel.GetComponent<Renderer>().enabled = false;
				m_textAreaRHSLevel.GetComponent<Renderer>().enabled = false;
			}
		}
		else
		{
			// Past the last level there is no number to show, so the captions are hidden.
			m_textAreaLevel.GetComponent<Renderer>().enabled = false;
			m_textAreaHSLevel.GetComponent<Renderer>().enabled = false;
			m_textAreaRHSLevel.GetComponent<Renderer>().enabled = false;
		}

		m_delayLoad = m_delayLoadLevel;
	}

	/// <summary>
	/// bundleName must name a loaded bundle (getBundle returns null otherwise), and levelIndex must
	/// be a 0-based index into its levels.
	/// </summary>
	public void loadLevel(string bundleName, int levelIndex)
	{
		m_currentLevelIndex = levelIndex;
		m_currentBundleInfo = getBundle(bundleName);
		m_currLevelInfo = m_currentBundleInfo.m_levels[m_currentLevelIndex];

		enabled = true;
		m_state = State.LOAD_SELECTED_LEVEL;
		m_alphaController.setState(AlphaController.State.TO_VISIBLE, true);
		m_alphaController.m_speed = 6f;
		m_guiElementFadeOut.activate(true, true, true);
		
		string levelNameTextStr = m_textAreaLevel.m_textAreaComponent.m_text;
		string str = levelNameTextStr + m_currLevelInfo.m_count.ToString();
		m_textAreaLevel.m_textAreaComponent.setText(str);
		m_textAreaLevel.m_textAreaComponent.m_text = levelNameTextStr;
		
		if (m_currLevelInfo.m_highScore > 0)
		{
			m_textAreaHSLevel.GetComponent<Renderer>().enabled = true;
			m_textAreaRHSLevel.GetComponent<Renderer>().enabled = true;
			m_textAreaRHSLevel.m_textAreaComponent.setText(m_currLevelInfo.m_highScore.ToString());
		}
		else
		{
			m_textAreaHSLevel.GetComponent<Renderer>().enabled = false;
			m_textAreaRHSLevel.GetComponent<Renderer>().enabled = false;
		}	

		m_delayLoad = m_delayLoadLevel;
	}

	/// <summary>
	/// Restarts the running scene with a faster fade, no captions and no delay after loading.
	/// </summary>
	public void restartLevel()
	{
		enabled = true;
		m_state = State.RESTART_LEVEL;
		m_alphaController.setState(AlphaController.State.TO_VISIBLE, true);
		m_alphaController.m_speed = 8f;
		m_guiElementFadeOut.activate(true, true, true);
		
		m_textAreaLevel.GetComponent<Renderer>().enabled = false;
		m_textAreaLoading.GetComponent<Renderer>().enabled = false;
		
		m_textAreaHSLevel.GetComponent<Renderer>().enabled = false;
		m_textAreaRHSLevel.GetComponent<Renderer>().enabled = false;

		m_delayLoad = 0f;
	}
	
	/// <summary>
	/// Moves the current level fields forward, unlike getNextLevelInfo, which only looks ahead.
	/// With 5 levels and index 4, it moves to level 0 of the bundle at m_index + 1. After the last
	/// bundle the name stays empty and the edition's finish scene is returned.
	/// </summary>
	public string nextLevel()
	{
		List<LevelInfo> levels = m_currentBundleInfo.m_levels;
		string nextLevel = string.Empty;
		if (m_currentLevelIndex >= levels.Count - 1)
		{
			int bundleIndex = m_currentBundleInfo.m_index + 1;
			if (bundleIndex < m_bundleLevels.Count)
			{
				m_currentLevelIndex = 0;
				m_currentBundleInfo = m_bundleLevels[bundleIndex];
				m_currLevelInfo = m_currentBundleInfo.m_levels[m_currentLevelIndex];
				nextLevel = m_currLevelInfo.m_name;
			}
		}
		else
		{
			m_currentLevelIndex++;
			m_currLevelInfo = m_currentBundleInfo.m_levels[m_currentLevelIndex];
			nextLevel = m_currLevelInfo.m_name;
		}
		if (nextLevel == string.Empty)
		{
			if (m_isFreeVersion)
			{
				nextLevel = m_finishLevelNameFree;
			}
			else
			{
				nextLevel = m_finishLevelName;
			}
		}
		return nextLevel;
	}
	
	/// <summary>
	/// Same lookup as nextLevel without changing any state; returns null after the last level of
	/// the last bundle.
	/// </summary>
	public LevelInfo getNextLevelInfo()
	{
		List<LevelInfo> levels = m_currentBundleInfo.m_levels;
		LevelInfo nextLevelInfo = null;
		if (m_currentLevelIndex >= levels.Count - 1)
		{
			int bundleIndex = m_currentBundleInfo.m_index + 1;
			if (bundleIndex < m_bundleLevels.Count)
			{
				nextLevelInfo = m_bundleLevels[bundleIndex].m_levels[0];
			}
		}
		else
		{
			nextLevelInfo = m_currentBundleInfo.m_levels[m_currentLevelIndex + 1];
		}
		return nextLevelInfo;
	}
	
	/// <summary>
	/// Returns true only for a score above the stored high score; more stars alone are saved but
	/// return false. The record is written only when the score or the stars improved.
	/// </summary>
	public bool levelComplete(int score, int starCount)
	{
		bool isHighScore = false;
		bool isNewHighScore = false;
		if (m_currLevelInfo.m_highScore < score)
		{
			m_currLevelInfo.m_highScore = score;
			isHighScore = true;
			isNewHighScore = true;
		}
		if (m_currLevelInfo.m_starCount < starCount)
		{
			m_currLevelInfo.m_starCount = starCount;
			isHighScore = true;
		}
		
		m_currLevelInfo.m_levelComplete = 1;
		
		if (isHighScore)
		{
			SaveSystem.getInstance().saveLevel(m_currLevelInfo.m_name, m_currLevelInfo);
		}
		
		// The following level, possibly the first of the next bundle, is unlocked and its bundle
		// opened. openLevel stores the flag while keeping that level's saved score.
		LevelInfo nextLevelInfo = getNextLevelInfo();
		if (nextLevelInfo != null)
		{
			getBundle(nextLevelInfo.m_bundleName).m_isOpened = true;

			if (nextLevelInfo.m_levelComplete == 0)
			{
				nextLevelInfo.m_levelComplete = 1;
				SaveSystem.getInstance().openLevel(nextLevelInfo.m_name);

			}
		}

		return isNewHighScore;
	}

	/// <summary>
	/// Steps run in this order: the GUI is shut down, the start time is recorded for the
	/// LOADING_LEVEL delay, listeners are warned, unused assets are freed, and the previous scene
	/// name is kept.
	/// </summary>
	public void loadLevel(string name)
	{
		GuiManager.getInstance().shutdown();

		m_timeBeforeLoad = Time.realtimeSinceStartup;
		WillLoadedLevel(name);

		Resources.UnloadUnusedAssets();
		GC.Collect();

		m_prevLevelName = Application.loadedLevelName;

		// The handler is attached before LoadScene so it is in place when the scene finishes
		// loading, which happens after this method returns.
		SceneManager.sceneLoaded += OnSceneLoaded;
		SceneManager.LoadScene(name);

		// Points the current level fields at the target scene if it is a level.
		findLevelInfo(name);
		switch(m_state)
		{
		    case State.LOAD_NEXT_LEVEL:
		    case State.LOAD_SELECTED_LEVEL:
		        {
                    AdController.Instance.Hide(3.7f);
		            break;
		        }
		}
		m_state = State.LOADING_LEVEL;
		enabled = true;
	}

    /// <summary>
    /// Detaches itself, so each loadLevel call raises OnLoadedLevel once.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{	        
		SceneManager.sceneLoaded -= OnSceneLoaded;

		OnLoadedLevel(scene.name);
	}

	public string getCurrentBundleName()
	{
		if (m_currentBundleInfo != null)
		{
			return m_currentBundleInfo.m_name;
		}
		return string.Empty;
	}

	public BundleInfo getCurrentBundle()
	{
		return m_currentBundleInfo;
	}

	public LevelInfo getCurrentLevelInfo()
	{
		return m_currLevelInfo;
	}

	public State getState()
	{
		return m_state;
	}

	public void notifyReachedInvisibleBlackScreen()
	{
		m_guiElementFadeOut.activate(false, true, true);
	}

	public LevelInfo getLevelInfo(string name)
	{
		return m_currentBundleInfo.m_levels[m_currentLevelIndex];
	}

	/// <summary>
	/// Clears scores and stars for every level. Only the level with m_count 1 stays unlocked, and
	/// every bundle except m_firstBundleName is closed; the first bundle's m_isOpened is left
	/// unchanged. Each level is written back to storage.
	/// </summary>
	public void resetLevels()
	{
		for(int i = 0; i< m_bundleLevels.Count; i++)
		{
			BundleInfo bundleInfo = m_bundleLevels[i];
			
			
			if (bundleInfo.m_name != m_firstBundleName)
			{
				bundleInfo.m_isOpened = false;
			}
			int count = bundleInfo.m_levels.Count;
			for (int j = 0; j < count; j++)
			{
				LevelInfo levelInfo = bundleInfo.m_levels[j];
				levelInfo.m_highScore = 0;
				levelInfo.m_starCount = 0;
				if (levelInfo.m_count == 1)
				{
					levelInfo.m_levelComplete = 1;
				}
				else
				{
					levelInfo.m_levelComplete = 0;	
				}

                SaveSystem.getInstance().saveLevel(levelInfo.m_name, levelInfo);
			}
		}
	}

	/// <summary>
	/// True in either the main menu or the location menu scene.
	/// </summary>
	public bool isMainMenu()
	{
		if (m_menuLevelName == Application.loadedLevelName || m_locationLevelName == Application.loadedLevelName)
		{
			return true;
		}
		return false;
	}

	public BundleInfo getBundle(string name)
	{
		foreach (BundleInfo bundleInfo in m_bundleLevels)
		{
			if (bundleInfo.m_name == name)
			{
				return bundleInfo;
			}
		}
		return null;
	}

	public void clearHighScoreCurrentLevel()
	{
		m_currLevelInfo.m_highScore = 0;
	}
}
