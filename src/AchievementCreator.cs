/*
 * Builds every achievement for the current build flavour and keeps each one's position in
 * ScoreSystem's list in static fields. Store IDs are chosen first: non-free Amazon builds get the
 * full set, free Amazon builds then blank those whose achievements are not created, and other
 * builds keep every ID empty. Constructing an achievement registers it with ScoreSystem, so
 * construction order fixes the indexes. ScoreSystem must exist when this runs; ScoreSystem.init
 * calls it.
 */
using UnityEngine;

public class AchievementCreator 
{
	public static int m_fastManId;
	public static int m_completeGameId;
	public static int m_exp100BombsId;
	public static int m_exp500BombsId;
	public static int m_exp1000BombsId;
	public static int m_earned100StarsId;
	public static int m_earned200StarsId;
	public static int m_smashed100GlassBlockId;
	public static int m_smashed500GlassBlockId;
	public static int m_10LevelsInARowId;
	public static int m_20LevelsInARowId;
	public static int m_MasterComboOneId;
	public static int m_MasterComboTwoId;
	public static int m_rockBlockSmasherOneId;
	public static int m_rockBlockSmasherTwoId;

	public static void createAll()
	{
		// Reset first so an achievement skipped in a free build keeps -1, which
		// ScoreSystem.updateAchievement(int) ignores.
		m_fastManId = -1;
		m_completeGameId = -1;
		m_exp100BombsId = -1;
		m_exp500BombsId = -1;
		m_exp1000BombsId = -1;
		m_earned100StarsId = -1;
		m_earned200StarsId = -1;
		m_smashed100GlassBlockId = -1;
		m_smashed500GlassBlockId = -1;
		m_10LevelsInARowId = -1;
		m_20LevelsInARowId = -1;
		m_MasterComboOneId = -1;
		m_MasterComboTwoId = -1;
		m_rockBlockSmasherOneId = -1;
		m_rockBlockSmasherTwoId = -1;

		IAchievement achiev;
		// An empty ID makes IAchievement.reportGC send nothing for that achievement.
		string fastManID = string.Empty;
		string completeGameID = string.Empty;
		string exp100BombsID = string.Empty;
		string exp500BombsID = string.Empty;
		string exp1000BombsID = string.Empty;
		string earned100StarsID = string.Empty;
		string earned200StarsID = string.Empty;
		string smashed100GlassBlockID = string.Empty;
		string smashed500GlassBlockID = string.Empty;
		string achiev10LevelsInARowID = string.Empty;
		string achiev20LevelsInARowID = string.Empty;
		string masterComboOneID = string.Empty;
		string masterComboTwoID = string.Empty;
		string rockBlockSmasherOneID = string.Empty;
		string rockBlockSmasherTwoID = string.Empty;

		if (LevelSystem.getInstance().m_isAmazonVersion)
		{
			fastManID = "boom_land_fast_man";
			completeGameID = "boom_land_complete";
			exp100BombsID = "boom_land_100_bombs";
			exp500BombsID = "boom_land_500_bombs";
			exp1000BombsID = "boom_land_1000_bombs";
			earned100StarsID = "boom_land_100_stars";
			earned200StarsID = "boom_land_200_stars";
			smashed100GlassBlockID = "boom_land_100_glass";
			smashed500GlassBlockID = "boom_land_500_glass";
			achiev10LevelsInARowID = "boom_land_levels_row_1";
			achiev20LevelsInARowID = "boom_land_levels_row_2";
			masterComboOneID = "boom_land_combo_1";
			masterComboTwoID = "boom_land_combo_2";
			rockBlockSmasherOneID = "boom_land_150_rock";
			rockBlockSmasherTwoID = "boom_land_300_rock";
		}

		// Runs after the Amazon block and overrides it; the blanked IDs belong to achievements
		// that the free checks below never create.
		if (LevelSystem.getInstance().m_isFreeVersion && LevelSystem.getInstance().m_isAmazonVersion)
		{
			fastManID = "boom_land_fast_man";
			completeGameID = "boom_land_complete";
			exp100BombsID = "boom_land_100_bombs";
			exp500BombsID = "boom_land_500_bombs";
			exp1000BombsID = string.Empty;
			earned100StarsID = string.Empty;
			earned200StarsID = string.Empty;
			smashed100GlassBlockID = "boom_land_100_glass";
			smashed500GlassBlockID = string.Empty;
			achiev10LevelsInARowID = "boom_land_levels_row_1";
			achiev20LevelsInARowID = string.Empty;
			masterComboOneID = "boom_land_combo_1";
			masterComboTwoID = "boom_land_combo_2";
			rockBlockSmasherOneID = "boom_land_150_rock";
			rockBlockSmasherTwoID = string.Empty;
		}

		// The base constructor appends the achievement to ScoreSystem's list, and getIndex returns
		// that position. Starting from an empty list, a full build gives FastMan 0, and the
		// indexes run to 14.
		achiev = new AchievementFastMan("FastMan", fastManID);
		m_fastManId = achiev.getIndex();

		achiev = new AchievementCompleteGame("CompleteGame", completeGameID);
		m_completeGameId = achiev.getIndex();

		achiev = new AchievementExp100Bobms("Exp100Bombs", exp100BombsID);
		m_exp100BombsId = achiev.getIndex();

		achiev = new AchievementExp500Bobms("Exp500Bombs", exp500BombsID);
		m_exp500BombsId = achiev.getIndex();

		// Free builds skip these three, so in a free build Smashed100GlassBlocks takes index 4
		// instead of 7.
		if (!LevelSystem.getInstance().m_isFreeVersion)
		{
			achiev = new AchievementExp1000Bobms("Exp1000Bombs", exp1000BombsID);
			m_exp1000BombsId = achiev.getIndex();

			achiev = new AchievementEarned100Stars("Earned100Stars", earned100StarsID);
			m_earned100StarsId = achiev.getIndex();

			achiev = new AchievementEarned200Stars("Earned200Stars", earned200StarsID);
			m_earned200StarsId = achiev.getIndex();			
		}

		achiev = new AchievementSmashed100GlassBlocks("Smashed100GlassBlocks", smashed100GlassBlockID);
		m_smashed100GlassBlockId = achiev.getIndex();

		if (!LevelSystem.getInstance().m_isFreeVersion)
		{
			achiev = new AchievementSmashed500GlassBlocks("Smashed500GlassBlocks", smashed500GlassBlockID);
			m_smashed500GlassBlockId = achiev.getIndex();					
		}

		// 20LevelsInARow is created before 10LevelsInARow, so a full build gives them 9 and 10,
		// and a free build gives 10LevelsInARow index 5.
		if (!LevelSystem.getInstance().m_isFreeVersion)
		{
			achiev = new Achievement20LevelsInARow("20LevelsInARow", achiev20LevelsInARowID);
			m_20LevelsInARowId = achiev.getIndex();
		}
		achiev = new Achievement10LevelsInARow("10LevelsInARow", achiev10LevelsInARowID);
		m_10LevelsInARowId = achiev.getIndex();

		achiev = new AchievementMasterComboOne("MasterComboOne", masterComboOneID);
		m_MasterComboOneId = achiev.getIndex();

		achiev = new AchievementMasterComboTwo("MasterComboTwo", masterComboTwoID);
		m_MasterComboTwoId = achiev.getIndex();

		achiev = new AchievementRockBlockSmasherOne("Smashed100RockBloks", rockBlockSmasherOneID);
		m_rockBlockSmasherOneId = achiev.getIndex();

		 // Last to register: a full build ends with 15 achievements and a free build with 9.
		 if (!LevelSystem.getInstance().m_isFreeVersion)
		{
			achiev = new AchievementRockBlockSmasherTwo("Smashed200RockBloks", rockBlockSmasherTwoID);
			m_rockBlockSmasherTwoId = achiev.getIndex();
		}
	}	
}
