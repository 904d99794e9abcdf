/*
 * Earns if update runs while the level state is LEVEL_FINISH and less than 10 seconds of scaled
 * time have passed since the level loaded.
 */
using UnityEngine;

public class AchievementFastMan : IAchievement
{
	private float m_time;

	public AchievementFastMan(string name, string gameCenterID)
		: base(name, gameCenterID)
	{
		m_time = 10.0f;
	}
	
	public override bool update()
	{
		if (StateListener.getInstance().getState() == StateListener.State.LEVEL_FINISH
		&&  Time.timeSinceLevelLoad < m_time)
		{
			return true;
		}
		return false;
	}	
}
