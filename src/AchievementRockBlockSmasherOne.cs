/*
 * Earns once the rock-block-smashed counter reaches 150, inclusive. It is created in every build,
 * while the 300 variant is skipped in free builds.
 */
using UnityEngine;

public class AchievementRockBlockSmasherOne : IAchievement
{
	private int m_numRockBlockSmashed;

	public AchievementRockBlockSmasherOne(string name, string gameCenterID)
		: base(name, gameCenterID)
	{
		m_numRockBlockSmashed = 150;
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
