/*
 * Earns when the combo counter exceeds 10. The test is strict, so a count of 10 does not earn and
 * 11 does.
 */
using UnityEngine;

public class AchievementMasterComboOne : IAchievement
{
	private int m_numComboLimit;

	public AchievementMasterComboOne(string name, string gameCenterID)
		: base(name, gameCenterID)
	{
		m_numComboLimit = 10;
	}
	
	public override bool update()
	{
		int achievData = m_achievementData.getCountFromData(m_achievementData.m_countComboIndex);
		if (achievData > m_numComboLimit)
		{
			return true;
		}
		return false;
	}	
}
