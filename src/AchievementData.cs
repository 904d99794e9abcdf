/// <summary>
/// The achievement counters: one entry per counted thing, read back from PlayerPrefs when the data
/// is made on first use.
/// </summary>
public class AchievementData : AchievementDataBase
{
	public int m_levelsInRowIndex;
	public int m_starsIndex;
	public int m_explodeBombIndex;
	public int m_countComboIndex;
	public int m_glassBlockSmashedIndex;
	public int m_rockBlockSmashedIndex;

	public static AchievementData getInstance()
	{
		if (m_Instance == null)
		{
			m_Instance = new AchievementData();
		}
		return (AchievementData)m_Instance;
	}

	private AchievementData()
	{
		m_levelsInRowIndex = addData("levelsInRow");
		m_starsIndex = addData("earnedStars");
		m_explodeBombIndex = addData("explodeBombs");
		m_countComboIndex = addData("countCombo");
		m_glassBlockSmashedIndex = addData("glassBlockSmashed");
		m_rockBlockSmashedIndex = addData("rockBlockSmashed");
		restoreData();
	}
}
