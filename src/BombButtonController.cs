/*
 * A scene singleton that keeps the BombButton counters in a ButtonLMenu in line with BombManager
 * counts; init must be called with the menu first. When a counter empties or refills from zero,
 * its button is queued, and FixedUpdate hides or shows one queued button per step. It waits until
 * the menu reports no move in progress and handles hides before shows. enableGetScore starts a
 * payout in which FixedUpdate spends one bomb roughly every 0.51 s, shows its AddScore and plays
 * its sound until the listed types run out.
 */
using UnityEngine;
using System.Collections.Generic;

public class BombButtonController : MonoBehaviour
{
    public GameObject m_prefabFrameOfButton;

    [HideInInspector]
    public    GameObject m_goFrameOfButton;
    [HideInInspector]
    public    FrameBombButton m_frameBombButton;

    private   int m_maxPointCount;
    private   ButtonLMenu m_buttonMenu;

    private   List<MenuButton> m_hideButtons    =   new List<MenuButton>();
    private   List<MenuButton> m_showButtons    =   new List<MenuButton>();

    private   bool m_isReached100Precent        =   false;
    private   float m_reached100PrecentTime     =   0.0f;
    private   List<BombButton> m_addScoreCheckBombs;


    /// <summary>
    /// Set by the first instance to wake; a later instance only logs, and the first one stays in
    /// place.
    /// </summary>
    private   static BombButtonController m_Instance;

    public static BombButtonController getInstance()
    {
        return m_Instance;
    }

    void initSingleton()
    {
        if(m_Instance)
        {
            Debug.Log("Error! Create duplicate singleton");
        }
        else
        {
            m_Instance = this;
        }
    }

	void Awake () 
    {
        initSingleton();
        m_isReached100Precent   =   false;
        m_addScoreCheckBombs    =   new List<BombButton>();

        // The frame is created only when a prefab is assigned, and it is parented under this
        // object.
        if(m_prefabFrameOfButton)
        {
            m_goFrameOfButton = Instantiate(m_prefabFrameOfButton) as GameObject;
            m_frameBombButton = m_goFrameOfButton.GetComponent<FrameBombButton>() as FrameBombButton;

            // Set parent as game object.
            m_goFrameOfButton.transform.parent = transform;
        }
	}

    void FixedUpdate()
    {
        // Showing waits until the hide queue is empty, and either waits for isRemoveComplete.
        if(m_hideButtons.Count > 0)
        {
            if(m_buttonMenu.isRemoveComplete())
            {
                m_buttonMenu.hideButton(m_hideButtons[0].m_button.m_type);
                m_hideButtons.Remove(m_hideButtons[0]);
            }
        }
        else
            if(m_showButtons.Count > 0)
        {
            if(m_buttonMenu.isRemoveComplete())
            {
                // An entry is shown and dequeued only while its button is still HIDE; otherwise it
                // stays at the head and is checked again on the next step.
                if(m_showButtons[0].getState() == MenuButton.State.HIDE)
                {
                    m_buttonMenu.showButton(m_showButtons[0].m_button.m_type);

                    BombButton db = m_showButtons[0].m_button.GetComponent<BombButton>();
                    // Needed because incrementWithoutRender raised the index without drawing it.
                    db.updateRendererPoint();

                    m_showButtons.Remove(m_showButtons[0]);
                }
            }
        }

        // Example: reached at t = 10, the first payout runs at the first step after t = 10.51, and
        // each later one follows at least 0.51 s after the previous one.
        if(m_isReached100Precent && m_reached100PrecentTime < Time.time - 0.51f && m_addScoreCheckBombs.Count > 0)
        {
            m_reached100PrecentTime = Time.time;
            // Always takes the last entry, which is removed once BombManager reports zero left, so
            // earlier entries follow in reverse order.
            int size = m_addScoreCheckBombs.Count - 1;

            BombManager.getInstance().decrementBombCount(m_addScoreCheckBombs[size].m_bombType);

            AddScore addScore = m_addScoreCheckBombs[size].GetComponent<AddScore>() as AddScore;

            // Random x offset in [-2, 0] so repeated score pop-ups do not overlap exactly.
            Vector3 randomVector = new Vector3(Random.Range(-2.0f, 0.0f), 0.0f, 0.0f);
            AddScoreShow.getInstance().create(addScore, randomVector, true);

            SoundSource ss = m_addScoreCheckBombs[size].GetComponent<SoundSource>() as SoundSource;
            ss.play();
            
            if(BombManager.getInstance().getCount(m_addScoreCheckBombs[size].m_bombType) <= 0)
            {
                m_addScoreCheckBombs.Remove(m_addScoreCheckBombs[size]);
            }
        }
    }

    /// <summary>
    /// The count is capped at the child count, then passed as count - 1. With 5 bombs and 3
    /// children, the index is 2 and all three are visible; with 0 bombs, none are.
    /// </summary>
    public void init(ButtonLMenu menu)
    {
        m_buttonMenu = menu;

        foreach(MenuButton menuButton in m_buttonMenu.m_buttons)
        {
            BombButton bombButton = menuButton.m_button.GetComponent<BombButton>() as BombButton;
            if(bombButton)
            {
                int count = BombManager.getInstance().getCount(BoomLandConvert.convert(menuButton.m_button.m_type));

                // Aligns the menu's resting x with the button's start x.
                menuButton.m_srcPosition.x = bombButton.m_startLocalPosition.x;

                if(count >= bombButton.transform.childCount)
                {
                    count = bombButton.transform.childCount;
                }

                bombButton.setCurrentPoint(count - 1);
                RenderQueueGroups.getInstance().setRenderQueue(bombButton.m_guiElement.gameObject, RenderQueueGroups.QueueGroup.RQ_GUI_OVER_ELEMENT, true);
            }
        }
    }

    public void increment(ButtonType type, int count)
    {
        foreach(MenuButton menuButton in m_buttonMenu.m_buttons)
        {
            if(menuButton.m_button.m_type == type)
            {
                BombButton bombButton = menuButton.m_button.GetComponent<BombButton>() as BombButton;
                if(bombButton)
                {
                    // An empty button is refilled without drawing and queued to be shown;
                    // FixedUpdate redraws it on showing.
                    if(bombButton.getCurrentPoint() <= 0)
                    {
                        bombButton.incrementWithoutRender(count);
                        m_showButtons.Add(menuButton);
                    }
                    else
                    {
                        bombButton.increment(count);
                    }
                }

                break;
            }
        }
    }

    public void decrement(ButtonType type, int count)
    {
        foreach(MenuButton menuButton in m_buttonMenu.m_buttons)
        {
            if(menuButton.m_button.m_type == type)
            {
                BombButton bombButton = menuButton.m_button.GetComponent<BombButton>() as BombButton;
                if(bombButton)
                {
                    bombButton.decrement(count);

                    // Queued for hiding once no points remain.
                    if(bombButton.getCurrentPoint() <= 0)
                    {
                        m_hideButtons.Add(menuButton);
                    }
                }

                break;
            }
        }
    }

    /// <summary>
    /// Converts the BombType to the matching ButtonType and delegates.
    /// </summary>
    public void increment(BombType type, int count)
    {
        increment(BoomLandConvert.convert(type), count);
    }

    public void decrement(BombType type, int count)
    {
        decrement(BoomLandConvert.convert(type), count);
    }

    /// <summary>
    /// count is used directly as the child index, so setCount(k) shows k + 1 children, unlike init,
    /// which passes count - 1.
    /// </summary>
    public void setCount(ButtonType type, int count)
    {
        foreach(MenuButton menuButton in m_buttonMenu.m_buttons)
        {
            if(menuButton.m_button.m_type == type)
            {
                BombButton bombButton = menuButton.m_button.GetComponent<BombButton>() as BombButton;
                if(bombButton)
                {
                    bombButton.setCurrentPoint(count);
                }

                break;
            }
        }
    }

    public ButtonLMenu getMenu()
    {
        return m_buttonMenu;
    }

    /// <summary>
    /// Records the start time and lists only the types that still have bombs.
    /// </summary>
    public void enableGetScore()
    {
        m_isReached100Precent = true;
        m_reached100PrecentTime = Time.time;

        foreach(MenuButton menuButton in m_buttonMenu.m_buttons)
        {
            BombButton db = menuButton.m_button.GetComponent<BombButton>() as BombButton;

            if(BombManager.getInstance().getCount(db.m_bombType) > 0)
            {
                m_addScoreCheckBombs.Add(db);
            }
        }
    }

    /// <summary>
    /// True while any payout is still pending.
    /// </summary>
    public bool isAddScore()
    {
        if(m_addScoreCheckBombs.Count > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Turns input on or off for every registered button, hidden ones included.
    /// </summary>
    public void enableColliderButtons(bool _enabled)
    {
        foreach(MenuButton menuButton in m_buttonMenu.m_buttons)
        {
            menuButton.m_button.GetComponent<Collider>().enabled = _enabled;
        }
    }
}
