/*
 * Earns once the explode-bomb counter reaches 1000, inclusive. AchievementCreator creates it only
 * in non-free builds, so its index stays -1 there.
 */
using UnityEngine;

public class AchievementExp1000Bobms : IAchievement
{
	private int m_numExpBombs;

	public AchievementExp1000Bobms(string name, string gameCenterID)
		: base(name, gameCenterID)
	{
		m_numExpBombs = 1000;
	}
	
	public override bool update()
	{
		int achievData = m_achievementData.getCountFromData(m_achievementData.m_explodeBombIndex);
		if (achievData >= m_numExpBombs)
		{
			return true;
		}
		return false;
	}	
}
