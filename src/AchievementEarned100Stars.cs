/*
 * Earns once the star counter in the shared achievement data reaches 100, inclusive.
 * AchievementCreator creates it only in non-free builds.
 */
using UnityEngine;

public class AchievementEarned100Stars : IAchievement
{
	private int m_numEarnedStars;

	public AchievementEarned100Stars(string name, string gameCenterID)
		: base(name, gameCenterID)
	{
		m_numEarnedStars = 100;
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
