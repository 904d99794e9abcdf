/*
 * Earns once the star counter reaches 200, inclusive. AchievementCreator creates it only in
 * non-free builds, so its index stays -1 in free builds.
 */
using UnityEngine;

public class AchievementEarned200Stars : IAchievement
{
	private int m_numEarnedStars;

	public AchievementEarned200Stars(string name, string gameCenterID)
		: base(name, gameCenterID)
	{
		m_numEarnedStars = 200;
	}
	
	public override bool update()
	{
		int achievData = m_achievementData.getCountFromData(m_achievementData.m_starsIndex);
		if (achievData >= m_numEarnedStars)
		{
			return true;
		}
		return false;
	}	
}
