/*
 * Shows a counter as a row of child renderers. Children 0 through m_currentChild are visible, so
 * getCurrentPoint returns m_currentChild + 1, and -1 means none are visible. setCurrentPoint
 * redraws every child, while increment and decrement toggle only one.
 */
using UnityEngine;

public class BombButton : MonoBehaviour
{
    public BombType m_bombType;
    public Vector3 m_startLocalPosition;
    public int m_numPoint;

    [HideInInspector]
    public GuiElement m_guiElement;
    [HideInInspector]
    public bool m_isEmpty;

    private int m_currentChild;

    void Awake()
    {
        m_isEmpty = false;
        m_guiElement                    =   GetComponent<GuiElement>();
        m_guiElement.m_removeEnabled    =   false;
        m_guiElement.transform.localPosition = m_startLocalPosition;
    }

    public void init()
    {

    }

    public void setCurrentPoint(int index)
    {
        m_currentChild = index;
        updateRendererPoint();
    }

    /// <summary>
    /// Reveals the next child. At the last child the index is stepped back, so with 3 children an
    /// index of 2 stays at 2.
    /// </summary>
    public void increment(int count)
    {
        if(m_currentChild <= transform.childCount)
        {
            ++m_currentChild;

            if(m_currentChild < transform.childCount)
            {
                transform.GetChild(m_currentChild).GetComponent<Renderer>().enabled = true;
            }
            else
            {
                --m_currentChild;
            }
        }
    }

    /// <summary>
    /// Hides the current child and steps the index down. m_isEmpty is set instead when the index is
    /// below zero or count is not below the child count.
    /// </summary>
    public void decrement(int count)
    {
        if(m_currentChild >= 0 && count < transform.childCount)
        {
            transform.GetChild(m_currentChild).GetComponent<Renderer>().enabled = false;
            --m_currentChild;
        }
        else
        {
            m_isEmpty = true;
        }
    }

    public int getCurrentPoint()
    {
        return m_currentChild + 1;
    }

    public void updateRendererPoint()
    {
        int size = transform.childCount;
        for(int i = 0; i < size; ++i)
        {
            if(i <= m_currentChild)
            {
                transform.GetChild(i).GetComponent<Renderer>().enabled = true;
            }
            else
            {
                transform.GetChild(i).GetComponent<Renderer>().enabled = false;
            }
        }
    }
    /// <summary>
    /// Raises the index without drawing; BombButtonController calls updateRendererPoint when the
    /// button is shown again.
    /// </summary>
    public void incrementWithoutRender(int count)
    {
        if(m_currentChild < transform.childCount)
        {
            ++m_currentChild;
        }
    }
}
