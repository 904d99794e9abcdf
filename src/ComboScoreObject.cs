using UnityEngine;

/// <summary>
/// Scores a block or fragment when it is destroyed. Destructions that follow each other within
/// m_comboTime make a running combo shared by all objects; each is scored times the combo, a combo
/// of two or more is shown at the object, and the best combo is kept for the combo achievements.
/// </summary>
public class ComboScoreObject : MonoBehaviour
{
	const int m_score = 10;
	const float m_comboTime = 1.0f;

	/// <summary>
	/// Called every physics step by the owner; ends the combo once nothing was destroyed for
	/// m_comboTime.
	/// </summary>
	public void update()
	{
		update(false);
	}

	public void update(bool isDestroyed)
	{
		BlockListener level = BlockListener.getInstance();
		if (level.m_combo > 0 && Time.time - level.m_comboLastTime > m_comboTime)
			level.m_combo = 0;

		if (isDestroyed)
		{
			level.m_combo++;
			level.m_comboLastTime = Time.time;
			ScoreSystem.getInstance().addScore(m_score, level.m_combo);
			if (level.m_combo > 1)
				ScoreSystem.getInstance().showComboText(level.m_combo, transform.position);

			AchievementData data = AchievementData.getInstance();
			if (level.m_combo > data.getCountFromData(data.m_countComboIndex))
			{
				data.setData(data.m_countComboIndex, level.m_combo);
				ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_MasterComboOneId);
				ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_MasterComboTwoId);
			}
		}
	}
}
