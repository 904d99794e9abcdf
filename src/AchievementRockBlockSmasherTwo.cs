/*
 * Earns once the rock-block-smashed counter reaches 300, inclusive. AchievementCreator creates it
 * only in non-free builds, so its index stays -1 otherwise.
 */
using UnityEngine;

public class AchievementRockBlockSmasherTwo : IAchievement
{
	private int m_numRockBlockSmashed;

	public AchievementRockBlockSmasherTwo(string name, string gameCenterID)
		: base(name, gameCenterID)
	{
		m_numRockBlockSmashed = 300;
	}
	
	public override bool update()
	{
		int achievData = m_achievementData.getCountFromData(m_achievementData.m_rockBlockSmashedIndex);
		if (achievData >= m_numRockBlockSmashed)
		{
			return true;
		}
		return false;
	}	
}
