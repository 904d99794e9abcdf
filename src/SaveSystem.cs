/*
 * Stores game progress and settings in PlayerPrefs: per-level records, music and sound volumes,
 * achievement flags and a briefing counter. A level record is the text
 * "highScore;stars;complete;0" passed through GKitUtils.ToBase64String and stored under the
 * level's name. Achievement flags are collected in m_achievementSaves and written by save(), as
 * are the volumes and briefing count; save() runs when the app quits or is paused. restoreConfig
 * reads the volumes only on its first call, because it sets m_initialized after restoreSound has
 * checked it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SaveSystem : MonoBehaviour {
	[HideInInspector]
	public Vector3 m_cameraPosition;
	[HideInInspector]
	public float m_cameraSize;
	[HideInInspector]
	public Vector3 m_centerBlocks;
	[HideInInspector]
	public Vector3[] m_borderBlocks = new Vector3[4];
	[HideInInspector]
	public float m_backgroundPositionY;
	[HideInInspector]
	public bool m_isPositionBack;

	/// <summary>
	/// m_achievementSaves caches earned flags by achievement name between saves.
	/// </summary>
	private List<string> m_proportionKey = new List<string>();

	public Dictionary<string, bool> m_achievementSaves = new Dictionary<string, bool>();

	[HideInInspector]
	public bool m_meetBombShowed;
	[HideInInspector]
	public bool m_levelRestarted;

	private bool m_initialized;

	private int m_numBriefingComplete;

	public bool m_isShowedScreenLogo = false;
	private static SaveSystem m_Instance;

	public class AchievSave
	{
		public string m_name;
		public bool m_isEarned;
	}

	public static SaveSystem getInstance()
	{
		return m_Instance;
	}

	/// <summary>
	/// A duplicate only logs a message, and m_Instance stays on the first object.
	/// </summary>
	void Awake()
	{
		initSingleton();
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
	}

	void Update () {
	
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

	void OnApplicationQuit()
	{
		save();
	}
	
	void OnApplicationPause(bool pauseState)
	{
		if (pauseState)
		{
			save();
		}
	}

	public void restoreConfig()
	{
		restoreSound();
		restoreAchievements();
		if (!m_initialized)
		{
			m_initialized = true;
			m_numBriefingComplete = PlayerPrefs.GetInt("numBriefingComplete", 0);
		}
	}

	/// <summary>
	/// Volumes are read from storage (default 1) only before initialization; later calls just copy
	/// the current volumes onto the sliders that exist in the scene.
	/// </summary>
	public void restoreSound()
	{
		if (!m_initialized)
		{
			float musicVolume = PlayerPrefs.GetFloat("music_volume", 1f);
			SoundManager.getInstance().setMusicVolume(musicVolume);
			float soundVolume = PlayerPrefs.GetFloat("sound_volume", 1f);
			SoundManager.getInstance().setSoundVolume(soundVolume);
		}
		GuiElement guiElement = GuiManager.getInstance().getElement("sbut_music");
		if (guiElement)
		{
			guiElement.m_buttonComponent.setSliderValue(SoundManager.getInstance().getMusicVolume());
		}
		guiElement = GuiManager.getInstance().getElement("sbut_sound");
		if (guiElement)
		{
			guiElement.m_buttonComponent.setSliderValue(SoundManager.getInstance().getSoundVolume());
		}
	}

	/// <summary>
	/// With no stored key, the default is used: for a default of 0 score, 0 stars, complete 1 the
	/// text is "0;0;1;0", so the level comes back unlocked. Only the first three fields are read.
	/// </summary>
	public void restoreLevel(string levelName, ref LevelSystem.LevelInfo levelInfo, LevelSystem.LevelInfo defaultLevelInfo = null)
	{
		string strInfoDef = "0;0;0;0";
		if (defaultLevelInfo != null)
		{
			strInfoDef = defaultLevelInfo.m_highScore.ToString() + ";";
			strInfoDef += defaultLevelInfo.m_starCount.ToString() + ";";
			strInfoDef += defaultLevelInfo.m_levelComplete.ToString() + ";0";
		}
		string defInfoB64 = GKitUtils.ToBase64String(strInfoDef);
		string infoB64 = PlayerPrefs.GetString(levelName, defInfoB64);
		string info = GKitUtils.FromBase64String(infoB64);
		string[] infos = info.Split(';');
		levelInfo.m_highScore = System.Convert.ToInt32(infos[0]);
		levelInfo.m_starCount = System.Convert.ToInt32(infos[1]);
		levelInfo.m_levelComplete = System.Convert.ToInt32(infos[2]);
	}
	
	/// <summary>
	/// Cached flags win over storage, and a cached false leaves the achievement as it is. Names not
	/// yet cached are read from "achiev_"+name, where any value above 0 means earned, and are then
	/// added to the cache.
	/// </summary>
	public void restoreAchievements()
	{
		if (ScoreSystem.getInstance())
		{
			foreach (IAchievement achievement in ScoreSystem.getInstance().m_achievementBehaviorList)
			{
				if (m_achievementSaves.ContainsKey(achievement.getName()))
				{
					if (m_achievementSaves[achievement.getName()])
					{
						achievement.setEarned(true, false);
					}
				}
				else
				{
					bool isEarned = false;
					int achievSaved = PlayerPrefs.GetInt("achiev_" + achievement.getName(), 0);
					if (achievSaved > 0)
					{
						isEarned = true;
					}
					achievement.setEarned(isEarned, false);
					m_achievementSaves.Add(achievement.getName(), isEarned);
				}
			}
			ScoreSystem.getInstance().restoreAchievements();
		}
	}

	public void saveLevel(string levelName, LevelSystem.LevelInfo levelInfo)
	{
		string infoB64 = levelInfo.m_highScore.ToString() + ";" + levelInfo.m_starCount.ToString() + ";" + levelInfo.m_levelComplete.ToString() + ";0";

		string infoB = GKitUtils.ToBase64String(infoB64);
		PlayerPrefs.SetString(levelName, infoB);
	}

	public void resetLevels()
	{
		LevelSystem.getInstance().resetLevels();
	}

	/// <summary>
	/// Keeps the stored score and stars and only sets the unlock flag.
	/// </summary>
	public void openLevel(string levelName)
	{
		LevelSystem.LevelInfo levelInfo = new LevelSystem.LevelInfo();
		restoreLevel(levelName, ref levelInfo);
		levelInfo.m_levelComplete = 1;
		saveLevel(levelName, levelInfo);
	}


	public void saveMusic()
	{
		if (SoundManager.getInstance() != null)
		{
			PlayerPrefs.SetFloat("music_volume", SoundManager.getInstance().getMusicVolume());
		}
	}
	
	public void saveSound()
	{
		if (SoundManager.getInstance() != null)
		{
			PlayerPrefs.SetFloat("sound_volume", SoundManager.getInstance().getSoundVolume());
		}
	}

	/// <summary>
	/// Changes only the cache; storage is updated by saveAchievements.
	/// </summary>
	public void saveAchievementEarned(string name, bool earned = true)
	{
		m_achievementSaves[name] = earned;
	}

	/// <summary>
	/// The cleared flags reach storage only on the next save().
	/// </summary>
	public void resetAchievements()
	{
		foreach (IAchievement achievement in ScoreSystem.getInstance().m_achievementBehaviorList)
		{
			achievement.setEarned(false, false);
			saveAchievementEarned(achievement.getName(), false);
		}

		AchievementData.getInstance().resetData();
		ScoreSystem.getInstance().restoreAchievements();

        UnityGameCenter.getInstance().ResetAllAchievements();
	}

	public int getNumBriefingComplete()
	{
		return m_numBriefingComplete;
	}

	public void setNumBriefing(int numBrief)
	{
		m_numBriefingComplete = numBrief;
	}

	/// <summary>
	/// Writes immediately, unlike setNumBriefing, which waits for save().
	/// </summary>
	public void resetBiefing()
	{
		m_numBriefingComplete = 0;
		PlayerPrefs.SetInt("numBriefingComplete", m_numBriefingComplete);
	}

	public void saveAchievements()
	{
		AchievementData data = AchievementData.getInstance();
		// Sets the value at m_levelsInRowIndex to 0 before the data is saved.
		data.setData(data.m_levelsInRowIndex, 0);
		data.saveData();

		foreach (KeyValuePair<string, bool> achiev in m_achievementSaves)
		{
			int isEarned = 0;
			if (achiev.Value)
			{
				isEarned = 1;
			}
			PlayerPrefs.SetInt("achiev_" + achiev.Key, isEarned);
		}
	}
	
	public void save()
	{
		saveAchievements();
		saveMusic();
		saveSound();

		PlayerPrefs.SetInt("numBriefingComplete", m_numBriefingComplete);
	}
}
