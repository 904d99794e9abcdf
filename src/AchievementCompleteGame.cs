using UnityEngine;

/// <summary>
/// Earned when the last level of the last pack finishes complete, the level with no next level.
/// </summary>
public class AchievementCompleteGame : IAchievement
{
	public AchievementCompleteGame(string name, string gameCenterID)
		: base(name, gameCenterID)
	{
	}
	
	public override bool update()
	{
		if (StateListener.getInstance().getState() == StateListener.State.LEVEL_FINISH
		&&  DestructionSystem.getInstance().isLevelComplete()
		&&  LevelSystem.getInstance().getNextLevelInfo() == null)
		{
			return true;
		}
		return false;
	}	
}
