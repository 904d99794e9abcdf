/*
 * Earns when the combo counter exceeds 20. The comparison is strict, so 20 does not earn and 21
 * does.
 */
using UnityEngine;

public class AchievementMasterComboTwo : IAchievement
{
	private int m_numComboLimit;

	public AchievementMasterComboTwo(string name, string gameCenterID)
		: base(name, gameCenterID)
	{
		m_numComboLimit = 20;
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
