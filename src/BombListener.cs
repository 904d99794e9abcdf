using UnityEngine;
using Assets.Scripts.Tutorial;

/// <summary>
/// Hears BombManager and Bomb: keeps the bomb menu's pips in step with the stock, lights a bomb's
/// fuse when it is set off, counts exploded bombs for the bomb achievements and moves the briefing
/// on when a bomb is placed.
/// </summary>
public class BombListener : MonoBehaviour
{
	static BombListener m_Instance;

	public static BombListener getInstance()
	{
		return m_Instance;
	}

	void initSingleton()
	{
		if (m_Instance)
			Debug.Log("Error! Create duplicate singleton");
		else
			m_Instance = this;
	}

	void Awake()
	{
		initSingleton();
	}

	/// <summary>
	/// A placement is being tried at this world point; nothing to do until it is known whether it
	/// worked.
	/// </summary>
	public void onCreateBomb(Vector3 position)
	{
	}

	/// <summary>
	/// Placing a bomb ends the briefing step that asks for it: the first shows the next step, the
	/// one after choosing the powder ends the briefing.
	/// </summary>
	public void onAfterCreateBomb()
	{
		Briefing briefing = Briefing.getInstance();
		if (briefing.enabled)
		{
			if (briefing.getBriefingIndex() == 0)
				briefing.setBriefing(1);
			else if (briefing.getBriefingIndex() == 3)
				briefing.unactive();
		}
	}

	/// <summary>
	/// The bomb did not fit at that point and stays in stock; nothing to undo.
	/// </summary>
	public void onNoCreateBomb(Vector3 position)
	{
	}

	/// <summary>
	/// Lights the fuse: the bomb's "fuze" sound plays until Bomb.explode stops it.
	/// </summary>
	public void onPreExplode(Bomb bomb)
	{
		foreach (SoundSource sound in bomb.m_sounds)
		{
			if (sound.m_name == "fuze")
				sound.play();
		}
	}

	public void onExplodeBomb(Bomb bomb)
	{
		AchievementData data = AchievementData.getInstance();
		data.incrementCountInData(data.m_explodeBombIndex);
		ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_exp100BombsId);
		ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_exp500BombsId);
		ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_exp1000BombsId);
	}

	/// <summary>
	/// The menu reads the stock when it is built, so changes are passed on only once it exists.
	/// </summary>
	public void onIncrementBombCount(BombType type, int count)
	{
		BombButtonController controller = BombButtonController.getInstance();
		if (controller.getMenu())
			controller.increment(type, count);
	}

	public void onDecrementBombCount(BombType type, int count)
	{
		BombButtonController controller = BombButtonController.getInstance();
		if (controller.getMenu())
			controller.decrement(type, count);
	}
}
