/*
 * Tracks the running score, shows combo popups, and owns the achievement registry and the pop-up
 * achievement board. addScore only marks the score dirty, and Update writes the text once no add
 * has happened for 0.06 seconds of real time. init runs AchievementCreator.createAll, whose
 * achievements register through addAchievement. restoreAchievements rebuilds the unearned list,
 * updateAchievement promotes earned ones and queues a board entry, and updateAchievementBoard
 * plays queued entries one at a time through show, hold and hide.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreSystem : MonoBehaviour
{
	public string m_nameTextArea;
	public int m_score;

	public string m_guiAchievementName;
	public string m_textNumAchievementName;

	public GameObject m_prefabComboText;
	public Color m_comboColorMiddle;
	public Color m_comboColorHigh;

	private TextArea m_textAreaScore;
	private bool m_isScoreChanged;
	private float m_scoreChangedTime;
	private float m_scoreChangedTimeCheck;
	private int m_setScoreCount;
	private bool m_isNewHeightScore;
	private GameObject m_goComboText;

	private GuiElement m_textNumAchievement;
	private GuiElement m_guiAchievement;
	private int m_numAchievementsEarned;
	private bool m_showAchievBoard;
	private bool m_hideAchievBoard;
	private AnimationState m_achievBoarsAnimShow;
	private AnimationState m_achievBoarsAnimHide;
	private float m_timeShowAchievBoard;

	/// <summary>
	/// One board entry: the earned-achievement total at the moment of earning, shown as the board's
	/// numerator.
	/// </summary>
	public struct AchievQueue
	{
		public int m_numAchiev;
	}
	/// <summary>
	/// New entries are inserted at index 0, and the board reads and removes the last element, so
	/// entries show oldest first.
	/// </summary>
	private List<AchievQueue> m_achiveQueue = new List<AchievQueue>();

	[HideInInspector]
	public List<IAchievement> m_achievementBehaviorList;
	[HideInInspector]
	public List<IAchievement> m_activeAchievementBehaviorList;

	private static ScoreSystem m_Instance;


	public static ScoreSystem getInstance()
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

	void Awake()
	{
		initSingleton();

		m_scoreChangedTimeCheck = 0.06f;
		m_isNewHeightScore = false;

		// Both lists must exist before init, because each achievement constructor appends to
		// m_achievementBehaviorList.
		m_achievementBehaviorList = new List<IAchievement>();
		m_activeAchievementBehaviorList = new List<IAchievement>();
	}
		

	void Update()
	{
		// Each add moves the timestamp, so the text refreshes only after a 0.06 s gap; for
		// example, an add at 1.00 s is shown on the first frame after 1.06 s.
		if (m_isScoreChanged
		&&  (Time.realtimeSinceStartup - m_scoreChangedTime) > m_scoreChangedTimeCheck)
		{
			m_textAreaScore.setText(m_score.ToString());
			m_isScoreChanged = false;
			m_setScoreCount++;
		}

		// Achievment Board
		updateAchievementBoard();
	}

	public void init()
	{
		if (m_nameTextArea != string.Empty)
		{
			m_textAreaScore = GuiManager.getInstance().getTextArea(m_nameTextArea);
			if (m_textAreaScore)
				m_textAreaScore.setText(m_score.ToString());
		}

		if (m_guiAchievementName != string.Empty)
		{
			m_guiAchievement = GuiManager.getInstance().getElement(m_guiAchievementName);
			if (m_guiAchievement)
			{
				// The board starts hidden, and its show and hide clips are cached as
				// AnimationStates so updateAchievementBoard can step them by hand.
				m_guiAchievement.activate(false, true, true);
				m_textNumAchievement = m_guiAchievement.getChild(m_textNumAchievementName);
				m_achievBoarsAnimShow = m_guiAchievement.GetComponent<Animation>()["show"];
				m_achievBoarsAnimHide = m_guiAchievement.GetComponent<Animation>()["hide"];
			}
		}
		else
		{
			// Disabling the component stops Update, which halts the deferred score text refresh as
			// well as the board.
			this.enabled = false;
		}
		// Achievment Board
		m_showAchievBoard = false;
		m_hideAchievBoard = false;

		AchievementCreator.createAll();
	}
	
	public void addScore(int score, int numCombo = 0)
	{
		// A numCombo of zero or below means no multiplier; for example, addScore(50, 3) adds 150
		// and addScore(50) adds 50.
		int comboMult = 1;
		if (numCombo > 0)
			comboMult = numCombo;

		m_score += score * comboMult;
		m_isScoreChanged = true;
		m_scoreChangedTime = Time.realtimeSinceStartup;
	}

	public void setHighScore(bool isHeighScore)
	{
		m_isNewHeightScore = isHeighScore;
	}

	public bool isHighScore()
	{
		return m_isNewHeightScore;
	}

	public void showComboText(int combo, Vector3 worldPosition)
	{
		m_goComboText = (GameObject)Instantiate(m_prefabComboText);
		GuiElement element = m_goComboText.GetComponent<GuiElement>();
		element.transform.parent = GuiManager.getInstance().m_guiCorePivot.transform;
		TextArea textArea = element.GetComponent<TextArea>();

		// Above 10, the popup uses the high colour and a value from 5 to 6; from 6 to 10, the
		// middle colour and 6 to 7; otherwise, the prefab's colour and 7 to 8. The value is handed
		// to AddScoreShow.
		float randMin = 7;
		float randMax = 8;
		if ( combo > 10 )
		{
			textArea.m_color = m_comboColorHigh;
			randMin = 5;
			randMax = 6;
		}
		else if (combo > 5)
		{
			textArea.m_color = m_comboColorMiddle;
			randMin = 6;
			randMax = 7;
		}	
			
		element.init();
		element.postInit();
		GuiManager.getInstance().addElement(element, false);
		element.m_textAreaComponent.setText("x" + combo.ToString());

		// Keeps the prefab's depth by adding its z to the world position.
		worldPosition.z += m_prefabComboText.transform.position.z;
		element.transform.position = worldPosition;

		AddScoreShow.getInstance().addElement(element, Random.Range(randMin,randMax));
	}

	// Achievments functions
	public void setNumAchieventOnBoard(int num)
	{
		// The denominator counts registered achievements; after createAll, for example, the board
		// reads 3/9 in a free build and 3/15 otherwise.
		m_textNumAchievement.m_textAreaComponent.setText(num.ToString() + "/" + m_achievementBehaviorList.Count);
	}

	public void addAchievement(IAchievement achievement)
	{
		achievement.init(m_achievementBehaviorList.Count);
		m_achievementBehaviorList.Add(achievement);
	}

	public void restoreAchievements()
	{
		// Rebuilds the list from earned flags, so it must run after those are restored; for
		// example, 15 registered with 4 earned leaves 11 active.
		m_activeAchievementBehaviorList.Clear();
		foreach(IAchievement achiev in m_achievementBehaviorList)
		{
			if (!achiev.isEarned())
			{
				m_activeAchievementBehaviorList.Add(achiev);
			}
		}
		m_numAchievementsEarned = m_achievementBehaviorList.Count - m_activeAchievementBehaviorList.Count;
	}

	public IAchievement getAchievement(string name)
	{
		foreach(IAchievement achiev in m_achievementBehaviorList)
		{
			if (achiev.getName() == name)
			{
				return achiev;
			}
		}
		return null;
	}

	public bool isCompleteAllAchiev()
	{
		// Relies on restoreAchievements having filled the active list; right after Awake the list
		// is empty and this returns true.
		if (m_activeAchievementBehaviorList.Count == 0)
		{
			return true;
		}
		return false;
	}
		
	public void updateAchievement(IAchievement achiev)
	{
		if (!achiev.isEarned())
		{
			if (achiev.update())
			{
				// Reports to the store at once, then saves the earned flag by name and queues the
				// new earned total for the board.
				achiev.setEarned(true, true);
				m_numAchievementsEarned++;
				SaveSystem.getInstance().saveAchievementEarned(achiev.getName(), true);

				AchievQueue newAchiev = new AchievQueue();
				newAchiev.m_numAchiev = m_numAchievementsEarned;
				m_achiveQueue.Insert(0, newAchiev);

				m_activeAchievementBehaviorList.Remove(achiev);
			}
		}
	}

	public void updateAchievement(int achievIndex)
	{
		// Negative indexes, such as the -1 that createAll leaves for achievements skipped in free
		// builds, are ignored.
		if (achievIndex >= 0)
		{
			IAchievement achiev = m_achievementBehaviorList[achievIndex];
			updateAchievement(achiev);
		}
	}

	public void reportAchievementsToGC()
	{
		// On the first call ever, tracked by a PlayerPrefs flag, ResetAllAchievements runs before
		// reporting. Each achievement is then offered to reportGC.
		int isFirstAuthenticatedGC = PlayerPrefs.GetInt("FirstAuthenticatedGC",0);
		if (isFirstAuthenticatedGC == 0)
		{			
			UnityGameCenter.getInstance().ResetAllAchievements();
			PlayerPrefs.SetInt("FirstAuthenticatedGC",1);
		}

		foreach(IAchievement achiev in m_achievementBehaviorList)
		{
			achiev.reportGC();
		}
	}
		
	public void updateAchievementBoard()
	{
		// With neither flag set, the board starts showing the oldest entry. It holds for 2.5 s of
		// real time and then switches to hide; when the hide clip ends, it is deactivated and the
		// entry is removed.
		if (m_achiveQueue.Count > 0)
		{
			if (m_showAchievBoard)
			{
				if ( Time.realtimeSinceStartup - 2.5f > m_timeShowAchievBoard )
				{
					m_showAchievBoard = false;
					m_hideAchievBoard = true;
					// Anim hide
					m_achievBoarsAnimShow.enabled = false;
					m_achievBoarsAnimHide.enabled = true;
					m_achievBoarsAnimHide.time = 0.0f;
				}

				float deltaTime = 0.0f;
				// Dividing by timeScale turns scaled frame time back into real time; for example,
				// deltaTime 0.01 at timeScale 0.5 advances 0.02. The guard leaves the clip frozen
				// when paused.
				if ( Time.timeScale > 0.000001f )
					deltaTime = Time.deltaTime/Time.timeScale;
				m_achievBoarsAnimShow.time += m_achievBoarsAnimShow.speed * deltaTime;
				m_achievBoarsAnimShow.clip.SampleAnimation(m_guiAchievement.gameObject, m_achievBoarsAnimShow.time);
			}
			else if (m_hideAchievBoard)
			{
				if (m_achievBoarsAnimHide.time >= m_achievBoarsAnimHide.length)
				{
					m_guiAchievement.activate(false, true, true);
					m_hideAchievBoard = false;
				
					m_achiveQueue.Remove(m_achiveQueue[m_achiveQueue.Count - 1]);
				}
				else
				{
					float deltaTime = 0.0f;
					if ( Time.timeScale > 0.000001f )
						deltaTime = Time.deltaTime/Time.timeScale;
					m_achievBoarsAnimHide.time += m_achievBoarsAnimHide.speed * deltaTime;
					m_achievBoarsAnimHide.clip.SampleAnimation(m_guiAchievement.gameObject, m_achievBoarsAnimHide.time);
				}
			}
			else
			{
				m_guiAchievement.activate(true, true, true);
				// Shows the earned total captured when this entry was queued, not the current
				// total.
				setNumAchieventOnBoard(m_achiveQueue[m_achiveQueue.Count - 1].m_numAchiev);
				m_showAchievBoard = true;
				m_timeShowAchievBoard = Time.realtimeSinceStartup;
				// Anim show
				m_achievBoarsAnimShow.time = 0.0f;
				m_achievBoarsAnimShow.enabled = true;

				// The board object must carry a SoundSource component; it plays once per entry
				// shown.
				SoundSource sound = m_guiAchievement.GetComponent<SoundSource>();
				sound.play();
			}
		}
	}

	public int getOverallScore()
	{
		// Only completed levels in opened bundles count; for example, completed levels scoring
		// 1200 and 800 plus an uncompleted one give 2000.
		int overallScore = 0;
		
		List<LevelSystem.BundleInfo> bundleLevels = LevelSystem.getInstance().m_bundleLevels;
		foreach(LevelSystem.BundleInfo bundleInfo in bundleLevels)
		{
			if (bundleInfo.m_isOpened)
			{
				List<LevelSystem.LevelInfo> levels = bundleInfo.m_levels;
				foreach(LevelSystem.LevelInfo levelInfo in levels)
				{
					if (levelInfo.m_levelComplete != 0)
					{
						overallScore += levelInfo.m_highScore;
					}
				}
			}
		}
		return overallScore;
	}
}
