/*
 * Earns once the glass-block-smashed counter reaches 100, inclusive. It is created in every build,
 * while the 500 variant is skipped in free builds.
 */
using UnityEngine;

public class AchievementSmashed100GlassBlocks : IAchievement
{
	private int m_numGlassBlockSmashed;

	public AchievementSmashed100GlassBlocks(string name, string gameCenterID)
		: base(name, gameCenterID)
	{
		m_numGlassBlockSmashed = 100;
	}
	
	public override bool update()
	{
		int achievData = m_achievementData.getCountFromData(m_achievementData.m_glassBlockSmashedIndex);
		if (achievData >= m_numGlassBlockSmashed)
		{
			return true;
		}
		return false;
	}	
}
