using UnityEngine;

/// <summary>
/// Turns block events into destruction units, score and the glass and rock achievements. A counted
/// block adds exactly its getDestructionCount units, whichever way it goes: Block counts its joints
/// itself, each fragment is one unit (counted by BlockFragment when it falls, here when it
/// fractures), and the rest is the block's body, counted here (metal when it leaves its place,
/// others when they fracture or, less the unit Block counts itself, when they fall out whole).
/// </summary>
public class BlockListener : MonoBehaviour
{
	static BlockListener m_Instance;

	// The level's running combo, shared by every ComboScoreObject.
	[HideInInspector]
	public int m_combo;
	[HideInInspector]
	public float m_comboLastTime;

	public static BlockListener getInstance()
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

	public void onBlockDeposed(Block block)
	{
		if (block.m_blockType == Block.BlockType.METAL)
			increment(getBodyCount(block));
	}

	public void onBlockFractured(Block.BlockType blockType, DamageController damageController)
	{
		Block block = damageController.GetComponent<Block>();
		if (blockType != Block.BlockType.METAL)
			increment(getBodyCount(block));

		AchievementData data = AchievementData.getInstance();
		if (blockType == Block.BlockType.GLASS)
		{
			data.incrementCountInData(data.m_glassBlockSmashedIndex);
			ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_smashed100GlassBlockId);
			ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_smashed500GlassBlockId);
		}
		else if (blockType == Block.BlockType.ROCK)
		{
			data.incrementCountInData(data.m_rockBlockSmashedIndex);
			ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_rockBlockSmasherOneId);
			ScoreSystem.getInstance().updateAchievement(AchievementCreator.m_rockBlockSmasherTwoId);
		}
	}

	/// <summary>
	/// The damage controller is null for a fragment broken by a bomb; it is not needed.
	/// </summary>
	public void onBlockFragmentFractured(DamageController damageController)
	{
		increment(1);
	}

	/// <summary>
	/// The block is out of play: fractured and hidden, or fallen below the play area. One that
	/// fell out whole is counted and scored here as destroyed.
	/// </summary>
	public void onUnactiveBlock(Block block)
	{
		if (block.m_isConsideredForDestruction && !block.m_isFractured)
		{
			if (block.m_blockType != Block.BlockType.METAL)
				increment(getBodyCount(block) - 1);
			block.m_scoreObject.update(true);
		}
		BlockManager.getInstance().removeBlock(block);
	}

	/// <summary>
	/// The block's broken mesh was switched off, so the manager stops watching its fragments.
	/// </summary>
	public void onUnactiveBlockBroken(Block block)
	{
		BlockManager.getInstance().m_brokenBlocks.Remove(block.m_meshBroken);
	}

	public void onBonusBoxAddBomb(BonusBox bonusBox)
	{
		BombManager.getInstance().addBomb(bonusBox.m_bombType);
	}

	/// <summary>
	/// Nothing to count: bonus boxes are not part of the destruction percentage, and BonusBox
	/// leaves BlockManager itself when it is destroyed.
	/// </summary>
	public void onUnactiveBonusBox(BonusBox bonusBox)
	{
	}

	/// <summary>
	/// Units of the block's own body: its destruction count less its joints and fragments.
	/// </summary>
	int getBodyCount(Block block)
	{
		int count = block.getDestructionCount() - block.getJoinCount();
		if (block.m_meshBroken)
			count -= block.m_childCount;
		return count;
	}

	void increment(int count)
	{
		for (int i = 0; i < count; i++)
			DestructionSystem.getInstance().increment();
	}
}
