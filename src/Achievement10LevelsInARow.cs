/*
 * Earns once the levels-in-a-row counter in the shared achievement data reaches 10; update only
 * returns the check, and ScoreSystem marks it earned.
 */
using UnityEngine;

public class Achievement10LevelsInARow : IAchievement
{
	private int m_numLevelsInARow;

	public Achievement10LevelsInARow(string name, string gameCenterID)
		: base(name, gameCenterID)
	{
		m_numLevelsInARow = 10;
	}
	
	public override bool update()
	{
		int achievData = m_achievementData.getCountFromData(m_achievementData.m_levelsInRowIndex);
		// The >= test means a run of exactly 10 already earns.
		if (achievData >= m_numLevelsInARow)
		{
			return true;
		}
		return false;
	}	
}
