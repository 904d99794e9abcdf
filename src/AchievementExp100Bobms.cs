/*
 * Earns once the explode-bomb counter reaches 100, inclusive. It shares that counter with the 500
 * and 1000 variants and is created in every build.
 */
using UnityEngine;

public class AchievementExp100Bobms : IAchievement
{
	private int m_numExpBombs;

	public AchievementExp100Bobms(string name, string gameCenterID)
		: base(name, gameCenterID)
	{
		m_numExpBombs = 100;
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
