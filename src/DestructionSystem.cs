/*
 * Adds up a destruction percentage from repeated increment calls and turns its rounded value into
 * level completion and a star rating. Each increment adds m_valueIncrement, stores a whole-number
 * percent and forwards it to m_scaleFracture, which must be assigned before the first call.
 * Increments stop once StateListener reports LEVEL_FINISH.
 */
using UnityEngine;

public class DestructionSystem : MonoBehaviour 
{
    public int m_limitPercent = 90;
    public int m_limitFirstStar = 90;
    public int m_limitSecondStar = 93;
    public int m_limitThirdStar = 96;

    [HideInInspector]
    public float m_valueIncrement = 0;
    private float m_percent;
    private int m_roundPercent;
    [HideInInspector]
    public ScaleFracture m_scaleFracture;

    private static DestructionSystem m_Instance = null;

    public static DestructionSystem getInstance()
    {
        return m_Instance;
    }
    private void initSingleton()
    {
        if (!m_Instance)
            m_Instance = this;
        else
            Debug.Log("Error! Create duplicate singleton");
    }

    void Awake()
    {
        initSingleton();
    }

	void Start()
	{
        m_percent = 0f;
	}

    /// <summary>
    /// Values above 99.9 count as 100, so m_roundPercent never exceeds 100, and at 100 the display
    /// receives 102 instead. For example, 99.95 stores 100 and sends 102, while 42.7 stores and
    /// sends 42.
    /// </summary>
    public void increment()
    {
        if (StateListener.getInstance().getState() != StateListener.State.LEVEL_FINISH)
        {
            m_percent += m_valueIncrement;
            int percent = (int)m_percent;
            if (m_percent > 99.9f)
                percent = 100;
            m_roundPercent = percent;
            if (m_roundPercent >= 100)
                percent = 102;
            m_scaleFracture.setPercent(percent);
        }
    }
    public float getPercent()
    {
        return m_percent;
    }
    public int getRoundPercent()
    {
        return m_roundPercent;
    }

    public bool isLevelComplete()
    {
        if (getRoundPercent() >= m_limitPercent)
            return true;
        else
            return false;
    }
    /// <summary>
    /// Thresholds are strict. With m_limitFirstStar at 90, a rounded 90 earns no star, although
    /// isLevelComplete, which uses &gt;=, already passes at 90. Indexes other than 0 to 2 give
    /// false.
    /// </summary>
    public bool isReachedLimitStar(int index)
    {
        int percent = getRoundPercent();
        switch(index)
        {
            case 0:
                if (percent > m_limitFirstStar)
                    return true;
                break;
            case 1:
                if (percent > m_limitSecondStar)
                    return true;
                break;
            case 2:
                if (percent > m_limitThirdStar)
                    return true;
                break;
        }
        return false;
    }
    public int getStarCount()
    {
        int percent = getRoundPercent();
        if (percent > m_limitThirdStar)
            return 3;
        else if (percent > m_limitSecondStar)
            return 2;
        else if (percent > m_limitFirstStar)
            return 1;
        else
            return 0;
    }
}
