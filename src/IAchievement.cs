/*
 * Base for achievements: each subclass supplies update, which tests its own condition. The
 * constructor registers the object with ScoreSystem, which calls init with its list position, so
 * ScoreSystem must already have run Awake. reportGC sends the store ID only when the achievement
 * is earned and the ID is non-empty.
 */
using UnityEngine;

public abstract class IAchievement
{
	protected string m_achievementGameCenterID;
	protected bool m_isEarned;
	protected string m_name;
	protected AchievementData m_achievementData;
	private int m_index;

	public abstract bool update();

	public IAchievement(string name, string gameCenterID)
	{
		m_isEarned = false;
		m_name = name;
		ScoreSystem.getInstance().addAchievement(this);

		m_achievementData = AchievementData.getInstance();

		m_achievementGameCenterID = gameCenterID;
	}

	public virtual void init(int index)
	{
		m_index = index;
	}

	public bool isEarned()
	{
		return m_isEarned;
	}

	public void setEarned(bool enable, bool reportToGC = false)
	{
		m_isEarned = enable;	
		if (reportToGC)
			reportGC();
	}

	public string getName()
	{
		return m_name;
	}

	public int getIndex()
	{
		return m_index;
	}

	public void reportGC()
	{
		if (m_isEarned && m_achievementGameCenterID != string.Empty)
		{
			UnityGameCenter.getInstance().ReportAchievement(m_achievementGameCenterID);
		}
	}	
}
