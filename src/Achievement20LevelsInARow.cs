/*
 * Earns once the levels-in-a-row counter reaches 20, inclusive. It reads the same counter as the
 * 10-level achievement, so reaching 20 also meets that threshold.
 */
using UnityEngine;

public class Achievement20LevelsInARow : IAchievement
{
	private int m_numLevelsInARow;

	public Achievement20LevelsInARow(string name, string gameCenterID)
		: base(name, gameCenterID)
	{
		m_numLevelsInARow = 20;
	}
	
	public override bool update()
	{
		int achievData = m_achievementData.getCountFromData(m_achievementData.m_levelsInRowIndex);
		if (achievData >= m_numLevelsInARow)
		{
			return true;
		}
		return false;
	}	
}
