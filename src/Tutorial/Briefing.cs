using UnityEngine;

namespace Assets.Scripts.Tutorial
{
	/// <summary>
	/// The level's introduction: first the screen that meets the player with a new bomb, then the
	/// briefing, one GUI element a step. On the first level the steps are: 0 place a bomb, 1 press
	/// BOOM, 2 choose the powder, 3 place it. Placing a bomb (BombListener) and the BOOM and POWDER
	/// buttons (InputListener) move the steps on; after BOOM the next step waits for the blast to
	/// settle. A completed briefing is counted in SaveSystem and not shown again.
	/// </summary>
	public class Briefing : MonoBehaviour
	{
		public string[] m_briefingNames;
		// The meet-bomb screen; empty when the level has none. Its MEET_OUT button calls init(true).
		public string m_meetBombName;
		// Number of this briefing in the game's order.
		public int m_numBriefing = 1;

		// Shortest wait after BOOM before the next step.
		const float m_waitTime = 2.0f;

		static Briefing m_Instance;

		int m_briefingIndex;
		GuiElement m_briefing;
		bool m_isWaitNext;
		float m_unactiveTime;

		public static Briefing getInstance()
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
			// Off until init starts it.
			enabled = false;
		}

		/// <summary>
		/// Called at level start with false. The meet-bomb screen shows once per visit of the level
		/// (a restart does not show it again) and holds the game in MEET_BOMB; leaving it calls this
		/// again with true, which goes back to PLAY. Then the briefing starts at its first step.
		/// </summary>
		public void init(bool isMeetOut)
		{
			GuiManager guiManager = GuiManager.getInstance();
			SaveSystem saveSystem = SaveSystem.getInstance();

			foreach (string name in m_briefingNames)
				guiManager.getElement(name).activate(false);

			if (!isMeetOut && m_meetBombName != string.Empty && !saveSystem.m_meetBombShowed)
			{
				saveSystem.m_meetBombShowed = true;
				guiManager.getElement(m_meetBombName).activate(true);
				StateListener.getInstance().setState(StateListener.State.MEET_BOMB);
				return;
			}

			if (isMeetOut)
			{
				guiManager.getElement(m_meetBombName).activate(false);
				StateListener.getInstance().setState(StateListener.State.PLAY);
			}

			m_isWaitNext = false;
			enabled = m_briefingNames.Length > 0 && saveSystem.getNumBriefingComplete() < m_numBriefing;
			if (enabled)
				setBriefing(0);
		}

		void Update()
		{
			if (m_isWaitNext && Time.time - m_unactiveTime > m_waitTime &&
			    StateListener.getInstance().isPlay() &&
			    BombManager.getInstance().isExplodedAllBombs() &&
			    BlockManager.getInstance().isSleepBlocks())
			{
				setBriefing(m_briefingIndex + 1);
			}
		}

		public int getBriefingIndex()
		{
			return m_briefingIndex;
		}

		public void setBriefing(int index)
		{
			if (m_briefing)
				m_briefing.activate(false);

			m_briefingIndex = index;
			m_briefing = GuiManager.getInstance().getElement(m_briefingNames[index]);
			m_briefing.activate(true);
			m_isWaitNext = false;
		}

		/// <summary>
		/// Hides the current step. After the last one the briefing is complete; otherwise Update
		/// shows the next once the bombs have gone off and the blocks have settled.
		/// </summary>
		public void unactive()
		{
			m_briefing.activate(false);
			if (m_briefingIndex + 1 < m_briefingNames.Length)
			{
				m_isWaitNext = true;
				m_unactiveTime = Time.time;
			}
			else
			{
				SaveSystem.getInstance().setNumBriefing(m_numBriefing);
				enabled = false;
			}
		}
	}
}
