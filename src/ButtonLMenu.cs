/*
 * Lays out a vertical stack of MenuButtons and animates them as buttons are selected, hidden or
 * shown. m_buttons holds every button initButton registers, while m_activeButtons holds those in
 * the stack, in order. Resting positions live in each MenuButton's m_srcPosition, and moves are
 * handed to enableRemove or enableRemoveToHide. Selecting a button checks it, tells GuiListener
 * and spreads the others apart. Hiding slides a button out to x = 5; once Update sees it reach
 * HIDE, the rest shift half an offset to close the gap. init must run before initButton so the
 * start offset is known.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonLMenu : MonoBehaviour
{
    public string       m_name;
    public float        m_showButtonSpeed   =   18.0f;
    public float        m_showButtonLimit   =   0.5f;
    public float        m_hideButtonSpeed   =   14.0f;
    public float        m_hideButtonLimit   =   0.5f;
    public float        m_buttonOffset;
    public ButtonMenuType m_type;

    [HideInInspector]
    public GuiElement m_guiElement;
    [HideInInspector]
    public List<MenuButton> m_buttons = new List<MenuButton>();
    [HideInInspector]
    public List<MenuButton> m_activeButtons = new List<MenuButton>();
    [HideInInspector]
    public bool         m_enabled;

    private MenuButton  m_currentButton;
    private int         m_currentIndex;
    /// <summary>
    /// Distance the neighbours of the selected button spread apart.
    /// </summary>
    private float       m_moveButton;
    private bool        m_isRemoveToHideButton;
    private GuiListener m_guiListener;

    /// <summary>
    /// m_initMoveButton is the running offset for the next visible button in initButton, and
    /// m_initReposButton is the shift that centres the stack.
    /// </summary>
    private Vector3     m_initMoveButton;
    private float       m_initReposButton;
	
	// Update is called once per frame
	void Update () 
    {
        float deltaTime = 0.0f;

        if (Time.timeScale > 0.000001f)
        {
            deltaTime = Time.deltaTime / Time.timeScale;
        }

        for (int index = 0; index < m_activeButtons.Count; ++index)
        {
            MenuButton mb = m_activeButtons[index];
            mb.update(deltaTime);

            if(mb.m_state == MenuButton.State.HIDE)
            {
                if(m_currentButton.m_button.getState() != BL_Button.State.DOWN)
                {
                    mb.hide();
                    calculatePositionButtons(index);
                    m_activeButtons.Remove(mb);
                }
            }
        }
	}

    public void init(int countButton)
    {
        m_enabled           =   true;
        m_moveButton        =   0.25f;
        m_guiListener       =   GuiListener.getInstance();
        m_initMoveButton    =   Vector3.zero;
        // Example: offset 1 with 3 buttons gives 1.5 - 0.5 = 1, so buttons stacked at 0, 1 and 2
        // end at -1, 0 and 1, centred on zero.
        m_initReposButton   =   m_buttonOffset * (countButton * 0.5f) - m_buttonOffset * 0.5f;
        m_guiElement        =   GetComponent<GuiElement>();
    }

    public void initButton(ButtonType type, bool hide)
    {
        MenuButton mb = null;
        GameObject go = null;
        BL_Button bl = null;

        // Finds the first child whose BL_Button has the type. If none matches, go and bl are left
        // holding the last child's values.
        for(int i = 0; i < transform.childCount; ++i)
        {
            go = transform.GetChild(i).gameObject;
            bl = go.GetComponent<BL_Button>();

            if(bl && bl.m_type == type)
            {
                break;
            }
        }

        if(bl)
        {
            // The menu drives this button's state through setCheckable, so its own mouse handlers
            // are switched off.
            bl.m_enabledPressEvent = false;

            mb = new MenuButton(bl);
            m_buttons.Add(mb);

            Vector3 buttonOffset = Vector3.zero;
            buttonOffset.y = m_initReposButton;

            if(hide)
            {
                mb.hide();
            }
            else
            {
                // Each visible button gets the running offset, so successive buttons rise by
                // m_buttonOffset before the centring shift below.
                bl.transform.localPosition += m_initMoveButton;
                mb.m_srcPosition = bl.transform.localPosition;

                m_initMoveButton.y += m_buttonOffset;

                mb.show();

                m_activeButtons.Add(mb);

                mb.m_button.transform.localPosition -= buttonOffset;
                mb.m_srcPosition = mb.m_button.transform.localPosition;

                mb.show();
                mb.m_state = MenuButton.State.ACTIVE;
            }
        }
    }

    public void onButtonDown(ButtonType type)
    {
        if(containsButton(type))
        {
            setCurrentButton(type);
        }
    }

    public void onButtonUp(ButtonType type)
    {

    }

    /// <summary>
    /// Acts only on the first visible active button of the type. Choosing a different type unchecks
    /// the old one, and the spread is skipped when isEnableRemove is false. Choosing the current
    /// type again only re-notifies GuiListener. index counts hidden entries too, so it matches list
    /// positions in removeButton.
    /// </summary>
    public void setCurrentButton(ButtonType type, bool isEnableRemove = true)
    {
        int index = 0;

        foreach(MenuButton button in m_activeButtons)
        {
            if(button.m_state != MenuButton.State.HIDE && button.m_state != MenuButton.State.REMOVE_HIDE && button.m_button.m_type == type)
            {
                if(m_currentButton == null)
                {
                    m_currentButton = button;
                    m_currentButton.m_button.setCheckable(true);
                    m_currentIndex  =  index;

                    if(isEnableRemove)
                    {
                        removeButton(index);
                    }
                }
                else
                    if(m_currentButton.m_button.m_type != type)
                {
                    m_currentButton.m_button.setCheckable(false);

                    m_currentButton = button;
                    m_currentButton.m_button.setCheckable(true);
                    m_currentIndex  =  index;

                    if(isEnableRemove)
                    {
                        removeButton(index);
                    }
                }

                m_guiListener.onLMenuCurrentButton(this, m_currentButton);
                break;
            }
            ++index;
        }
    }

    public bool containsButton(ButtonType type)
    {
        foreach(MenuButton button in m_activeButtons)
        {
            if(button.m_button.m_type == type)
            {
                return true;
            }
        }

        return false;
    }

    public MenuButton getButton(ButtonType type)
    {
        foreach(MenuButton button in m_activeButtons)
        {
            if(button.m_button.m_type == type)
            {
                return button;
            }
        }

        return null;
    }

    /// <summary>
    /// Every visible button returns to its resting position, except that those before index move
    /// down by m_moveButton and those after move up. Example: with the middle of three selected,
    /// index 0 goes to y - 0.25 and index 2 to y + 0.25.
    /// </summary>
    public void removeButton(int index)
    {
        for(int i = 0; i < m_activeButtons.Count; ++i)
        {
            MenuButton mb = m_activeButtons[i];

            if(mb.getState() != MenuButton.State.HIDE && mb.getState() != MenuButton.State.REMOVE_HIDE)
            {
                Vector3 vecMove = mb.m_srcPosition;
                if(i != index)
                {
                    if(i < index)
                    {
                        vecMove.y -= m_moveButton;
                    }
                    else
                    {
                        vecMove.y += m_moveButton;
                    }
                }

                mb.enableRemove(vecMove, 1, 14.0f, 0.25f);

            }
        }
    }

    /// <summary>
    /// Slides the button out to x = 5 at the hide speed. If it was current, selection moves on from
    /// its list position.
    /// </summary>
    public void hideButton(ButtonType type)
    {
        int index = 0;

        foreach(MenuButton button in m_activeButtons)
        {
            if(button.m_state != MenuButton.State.HIDE && button.m_state != MenuButton.State.REMOVE_HIDE && button.m_button.m_type == type)
            {
                button.m_button.setCheckable(false);

                Vector3 vecMove = button.m_srcPosition;
                vecMove.x = 5.0f;

                button.enableRemoveToHide(vecMove, 0, m_hideButtonSpeed, 8.0f);

                if(m_currentButton == button)
                {
                    setNextCurrentButton(index, m_activeButtons.Count - 1);
                }
                break;
            }
            ++index;
        }
    }

    /// <summary>
    /// Called before the hidden button is removed, so indexHide is its old list position. Buttons
    /// before it move up by half an offset and those after move down. Example with offset 1:
    /// buttons at -1, 0 and 1 with the middle hidden end at -0.5 and 0.5. The current button passes
    /// 9 rather than 8 as the third argument.
    /// </summary>
    public void calculatePositionButtons(int indexHide)
    {
        int index = 0;

        foreach(MenuButton button in m_activeButtons)
        {
            if(button.m_state != MenuButton.State.HIDE && button.m_state != MenuButton.State.REMOVE_HIDE)
            {
                Vector3 vecMove = button.m_button.transform.localPosition;

                if(index < indexHide)
                {
                    button.m_srcPosition.y += m_buttonOffset * 0.5f;
                    vecMove = button.m_srcPosition;
                    vecMove.y = button.m_button.transform.localPosition.y + m_buttonOffset * 0.5f;
                }
                else
                {
                    button.m_srcPosition.y -= m_buttonOffset * 0.5f;
                    vecMove = button.m_srcPosition;
                    vecMove.y = button.m_button.transform.localPosition.y - m_buttonOffset * 0.5f;
                }

                float schedule = 8.0f;
                if(m_currentButton.m_button == button.m_button)
                {
                    schedule = 9.0f;
                }
                button.enableRemove(vecMove, 1, schedule, 0.25f);
            }

            ++index;
        }
    }

    /// <summary>
    /// Moves every visible button down by half an offset to make room above. Example: buttons at
    /// -0.5 and 0.5 move to -1 and 0, and showButton places the new one at 1.
    /// </summary>
    public void calculatePositionDownButtons()
    {
        foreach(MenuButton button in m_activeButtons)
        {
            if(button.m_state == MenuButton.State.HIDE || button.m_state == MenuButton.State.REMOVE_HIDE) continue;
            button.m_srcPosition.y -= m_buttonOffset * 0.5f;
            Vector3 vecMove = button.m_button.transform.localPosition;
            vecMove.y = vecMove.y - m_buttonOffset * 0.5f;

            button.enableRemove(vecMove, 1, 14.0f, 0.25f);
        }
    }

    /// <summary>
    /// Looks for a new current button at or after lastIndex first, then backward. A buttonCount of
    /// 0 leaves the selection unchanged.
    /// </summary>
    public void setNextCurrentButton(int lastIndex, int buttonCount)
    {
        if(buttonCount > 0)
        {
            if(lastIndex < buttonCount)
            {
                if(!setCurrentButtonUp(lastIndex, buttonCount))
                {
                    setCurrentButtonDown(lastIndex, buttonCount);
                }
            }
            else
            {
                setCurrentButtonDown(lastIndex, buttonCount);
            }
        }
    }

    /// <summary>
    /// The button being hidden is already REMOVE_HIDE, so it is skipped. setCurrentButton also
    /// spreads the stack around the new choice.
    /// </summary>
    public bool setCurrentButtonUp(int lastIndex, int buttonCount)
    {
        MenuButton mb = null;
        if(lastIndex < buttonCount)
        {
            for(int i = lastIndex; i < m_activeButtons.Count; ++i)
            {
                mb = m_activeButtons[i];

                if(mb.m_state != MenuButton.State.HIDE && mb.m_state != MenuButton.State.REMOVE_HIDE)
                {
                    setCurrentButton(mb.m_button.m_type);
                    m_currentButton.m_button.setCheckable(true);
                    return true;
                }
            }
        }

        return false;
    }

    public bool setCurrentButtonDown(int lastIndex, int buttonCount)
    {
        MenuButton mb = null;

        for(int i = lastIndex; i >= 0; --i)
        {
            mb = m_activeButtons[i];

            if(mb.m_state != MenuButton.State.HIDE && mb.m_state != MenuButton.State.REMOVE_HIDE)
            {
                setCurrentButton(mb.m_button.m_type);
                m_currentButton.m_button.setCheckable(true);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when no visible button is in a REMOVE or REMOVE_HIDE move, and also true for an empty
    /// stack.
    /// </summary>
    public bool isRemoveComplete()
    {
        foreach(MenuButton button in m_activeButtons)
        {
            if(button.m_state != MenuButton.State.HIDE)
            {
                if(button.m_state == MenuButton.State.REMOVE || button.m_state == MenuButton.State.REMOVE_HIDE)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Brings back a hidden registered button of the type. In an empty stack it slides in from x =
    /// 5 to y = 0 and becomes current without a spread. Otherwise it enters half an offset above
    /// the last active button while the others shift down.
    /// </summary>
    public void showButton(ButtonType type)
    {
        foreach(MenuButton button in m_buttons)
        {
            if(button.m_state == MenuButton.State.HIDE && button.m_button.m_type == type)
            {
                if(m_activeButtons.Count == 0)
                {
                    button.m_srcPosition.y = 0.0f;

                    Vector3 vpos = button.m_button.transform.localPosition;
                    vpos.y = button.m_srcPosition.y;
                    vpos.x = 5.0f;
                    button.m_button.transform.localPosition = vpos;

                    button.enableRemove(button.m_srcPosition, 0, m_showButtonSpeed, 0.25f);
                    m_activeButtons.Add(button);

                    // Cleared so that setCurrentButton takes its first branch and selects this
                    // button.
                    m_currentButton = null;
                    setCurrentButton(button.m_button.m_type, false);


                    button.show();
                }
                else
                {
                    MenuButton last     =   m_activeButtons[m_activeButtons.Count - 1];

                    // Set src position.
                    button.m_srcPosition    =   last.m_srcPosition;    
                    button.m_srcPosition.y +=   m_buttonOffset * 0.5f; 

                    // Max position.
                    Vector3 vecMove         =   button.m_srcPosition;
                    // The target sits m_moveButton above the resting position.
                    vecMove.y              +=   m_moveButton;

                    // Set position.
                    button.enableRemove(vecMove, 0, m_showButtonSpeed, 0.25f); 

                    // Set start position.
                    Vector3 vpos            =   button.m_button.transform.localPosition;
                    vpos.y                  =   button.m_srcPosition.y; 
                    vpos.x                  =   5.0f;
                    button.m_button.transform.localPosition = vpos;
                    
                    // Set position.
                    calculatePositionDownButtons();

                    // Add this.
                    m_activeButtons.Add(button);
                    button.show();
                }
                break;
            }
        }
    }

    /// <summary>
    /// Returns a point above the top of the stack: the last active button plus an offset and the
    /// spread distance, scaled by 0.9 times the core pivot's x scale. With no active buttons, it
    /// returns this object's position, or zero for local, moved 2.5 to the left.
    /// </summary>
    public Vector3 getOverPosition(bool isGlobal)
    {
        Vector3 overPosition = Vector3.zero;

        if(m_activeButtons.Count > 0)
        {
            MenuButton menuButton = m_activeButtons[m_activeButtons.Count - 1];

            Vector3 offset = Vector3.zero;
            if(isGlobal)
            {
                offset = menuButton.m_button.transform.position;
            }
            else
            {
                offset = menuButton.m_button.transform.localPosition;
            }

            float scaleX = GuiManager.getInstance().m_guiCorePivot.transform.localScale.x * 0.9f;

            offset.y += m_buttonOffset * scaleX;
            offset.y += m_moveButton * scaleX;
            
            overPosition = offset;
        }
        else
        {
            if(isGlobal)
            {
                overPosition = transform.position;
            }
            else
            {
                overPosition = Vector3.zero;
            }

            overPosition.x -= 2.5f;
        }

        return overPosition;
    }
}
