/*
 * Animates a GUI button by growing its local scale while pressed and shrinking it back on release,
 * through a State machine that the mouse handlers set and Update advances each frame. init must
 * run before any other call, because it fetches the GuiElement, builds the per-axis speed vectors
 * and turns on press events. A checkable button stays in a checked state until a later release
 * unchecks it. A child renderer picked by index acts as a toggle sign, and its changes are
 * reported to GuiListener. In slider mode, update drags the button along local x and reports a
 * 0..1 value, and setSliderValue places it from a value.
 */
using UnityEngine;

public class BL_Button : MonoBehaviour
{
    /// <summary>
    /// DOWN and UP grow and shrink the scale. DOWN_SCALE_ENDED and CHECKABLED_LIMIT hold at the
    /// limit, and Update passes UP_SCALE_ENDED on to UNACTIVE one frame later.
    /// </summary>
    public enum State
    {
        UNACTIVE = 0,
        DOWN,
        DOWN_SCALE_ENDED,
        UP,
        UP_SCALE_ENDED,
        CHECKABLED,
        CHECKABLED_LIMIT
    }

    public    ButtonType m_type; 
    /// <summary>
    /// Total scale added per axis during a press. m_currentScale counts how much of it has been
    /// added so far.
    /// </summary>
    public    float m_limitScale;
    /// <summary>
    /// Scale change per second of unscaled time on each axis; init copies these into m_scaleDown
    /// and m_scaleBack.
    /// </summary>
    public    float m_speedScaleDown              =   0.02f;
    public    float m_speedScaleBack              =   0.02f;
    /// <summary>
    /// A value of -1 means the button has no sign child.
    /// </summary>
    public    int m_indexChildCheckableSign       =   -1;
    public    bool m_isCheckable                  =   false;
    /// <summary>
    /// When true, onMouseUpCutsorOut ignores the release, so leaving the button with the pointer
    /// does not release it.
    /// </summary>
    public    bool m_isUpWhenMouseUp              =   false;
    public    bool m_disabledUncheckable          =   false;
    public    bool m_isEnabledSign                =   false;
    public    bool m_soundEnabled                 =   false;
    public    bool m_isSlider                     =   false;
    public    float m_sliderLenght                =   0.0f;
    public    float m_sliderValue                 =   0.0f;
    public    bool m_isSignManual                 =   true;

    // Feedback.
    public    bool m_isEnableFeedback             =   true;
    
    [HideInInspector]
    public    Vector3 m_scaleDown;
    [HideInInspector]
    public    Vector3 m_scaleBack;
    [HideInInspector]
    public    float m_currentScale;
    [HideInInspector]
    public    GuiElement m_guiElement;
    [HideInInspector]
    public    int m_userDataInt = 0;
    [HideInInspector]
    public    bool m_enabledPressEvent;

    /// <summary>
    /// Together with m_stateAnim, this runs the alpha fade that enable starts; both are cleared
    /// once the target alpha is reached.
    /// </summary>
    private   bool m_enabledAnim      =   false;
    private   float m_materialAlpha    =   1.0f;
    private   StateAnim m_stateAnim    =   StateAnim.UNACTIVE;
    private   State m_state;
    private   Vector3 m_vecLimitScale;
    private   float m_sliderStartPosition;

    public enum StateAnim 
    {
        UNACTIVE = 0,
        ANIMATE
    }

    void Update()
    {
        float deltaTime = 0.0f;

        // Dividing by timeScale makes the press animation run in real time while the game is
        // slowed. When timeScale is near zero, deltaTime stays 0 and nothing moves.
        if (Time.timeScale > 0.000001f)
        {
            deltaTime = Time.deltaTime / Time.timeScale;
        }

        switch(m_state)
        {
        case State.DOWN:

            // scaleVector equals (step, step, step) because m_scaleDown was built from the same
            // speed. Example: speed 0.02 and deltaTime 0.5 give a step of 0.01.
            float currentScaleS = m_speedScaleDown * deltaTime;
            float currentScaleT = m_currentScale;
            currentScaleT += currentScaleS;
            float outScaleS = currentScaleS;

            Vector3 scaleVector = m_scaleDown * deltaTime;
            
            // The last step is trimmed so the limit is hit exactly. With current 0.095 and limit
            // 0.1, the target is 0.105, outScaleS becomes 0.01 - 0.005 = 0.005, and the scale ends
            // at 0.1.
            if(currentScaleT > m_limitScale)
            {
                outScaleS = currentScaleS - (currentScaleT - m_limitScale);
                scaleVector.Set(outScaleS, outScaleS, outScaleS);

                // A plain button holds at DOWN_SCALE_ENDED. A checkable one moves to
                // CHECKABLED_LIMIT, which isCheckabled and isPressed count as checked.
                if(!m_isCheckable)
                {
                    m_state = State.DOWN_SCALE_ENDED;
                }
                else
                {
                    m_state = State.CHECKABLED_LIMIT;
                }
            }
            
            m_currentScale += outScaleS;
            transform.localScale += scaleVector;
            break;

        // Mirrors DOWN but clamps at zero. With a step of 0.01 and current 0.004, outScaleS is
        // 0.004, so localScale returns exactly to its rest size.
        case State.UP:

            currentScaleS = m_speedScaleBack * deltaTime;
            currentScaleT = m_currentScale;
            currentScaleT -= currentScaleS;
            outScaleS = currentScaleS;
            scaleVector = m_scaleBack * deltaTime;

            if (currentScaleT < 0.0f)
            {
                outScaleS = currentScaleS - (0.0f - currentScaleT);
                scaleVector.Set(outScaleS, outScaleS, outScaleS);
                
                m_state = State.UP_SCALE_ENDED;
            }
            
            m_currentScale -= outScaleS;
            transform.localScale -= scaleVector;
            break;

        // This state lasts a single frame before the button reads as idle.
        case State.UP_SCALE_ENDED:
            m_state = State.UNACTIVE;
            break;
        }
        



        // While the GuiElement is disabled, the material alpha eases toward 0.3; otherwise it
        // eases toward 1.0. The fade stops only when that target is reached or passed.
        if(m_enabledAnim)
        {
            switch(m_stateAnim)
            {
            case StateAnim.ANIMATE:
                if(!m_guiElement.m_enabled)
                {
                    Color col = m_guiElement.GetComponent<Renderer>().material.color;
                    float enabledAlpha = 0.3f;
                    bool alphaOnly = true;

                    if (alphaOnly)
                    {
                        col.a = GKitUtils.smoothStaticStep(col.a, enabledAlpha, 4.0f * deltaTime); 
                    }
                    else
                    {
                        float src = GKitUtils.smoothStaticStep(col.r, enabledAlpha, 4.0f * deltaTime); 
                        col.r = src;
                        col.g = src;
                        col.b = src;
                    }

                    m_guiElement.GetComponent<Renderer>().material.color = col;
                    
                    if(col.a <= enabledAlpha)
                    {
                        m_stateAnim = StateAnim.UNACTIVE;
                        m_enabledAnim = false;
                    }
                }
                else
                {
                    Color col = m_guiElement.GetComponent<Renderer>().material.color;
                    float enabledAlpha = 1.0f;
                    bool alphaOnly = true;

                    if (alphaOnly)
                    {
                        col.a = GKitUtils.smoothStaticStep(col.a, enabledAlpha, 4.0f * deltaTime); 
                    }
                    else
                    {
                        float src = GKitUtils.smoothStaticStep(col.r, enabledAlpha, 4.0f * deltaTime); 
                        col.r = src;
                        col.g = src;
                        col.b = src;
                    }

                    m_guiElement.GetComponent<Renderer>().material.color = col;
                    
                    if(col.a >= enabledAlpha)
                    {
                        m_stateAnim = StateAnim.UNACTIVE;
                        m_enabledAnim = false;
                    }
                }
                break;
            }
        }
        
    }

    void FixedUpdate()
    {

    }

    /// <summary>
    /// Forces a shrink from whatever m_currentScale is. From rest with time running, the button
    /// reaches UP_SCALE_ENDED in one frame with no scale change.
    /// </summary>
    public void ResetState()
    {
        setState(State.UP);
    }

    /// <summary>
    /// Requires a GuiElement on the same object, and marks it as a button.
    /// </summary>
    public void init()
    {
        m_state                         =   State.UNACTIVE;
        m_guiElement                    =   GetComponent<GuiElement>();
        m_guiElement.m_type             =   GuiElement.ElementType.BUTTON;
        m_scaleDown                     =   new Vector3(m_speedScaleDown, m_speedScaleDown, m_speedScaleDown);
        m_scaleBack                     =   new Vector3(m_speedScaleBack, m_speedScaleBack, m_speedScaleBack);
        m_currentScale                  =   0.0f;
        m_vecLimitScale                 =   new Vector3(m_limitScale, m_limitScale, m_limitScale);
        m_enabledPressEvent             =   true;

        // The sign renderer is made to match m_isEnabledSign only when the index points at an
        // existing child.
        if(m_isSignManual && m_indexChildCheckableSign >= 0 && transform.childCount > m_indexChildCheckableSign)
        {
            if(m_isEnabledSign)
            {
                transform.GetChild(m_indexChildCheckableSign).GetComponent<Renderer>().enabled = true;
            }
            else
            {
                transform.GetChild(m_indexChildCheckableSign).GetComponent<Renderer>().enabled = false;
            }
        }

        if(m_isSlider)
        {
            // The slider moves within [-m_sliderLenght, +m_sliderLenght] around its local origin,
            // so its value is counted from the left end, as setSliderValue places it.
            m_sliderStartPosition = -m_sliderLenght;
        }
    }

    /// <summary>
    /// A checked checkable button ignores presses. From CHECKABLED_LIMIT it re-enters DOWN, where
    /// the trimmed step is zero, so it returns to CHECKABLED_LIMIT at once.
    /// </summary>
    public void onMouseDown()
    {
        if(m_enabledPressEvent)
        {
            if(m_isCheckable)
            {
                if(m_state != State.CHECKABLED)
                {
                    m_state = State.DOWN;
                }
            }
            else
            {
                if(m_state != State.DOWN)
                {
                    m_state = State.DOWN;
                }
            }
        }
    }

    /// <summary>
    /// For a checkable button, a release from any state other than CHECKABLED checks it, even
    /// mid-growth: Update does not scale CHECKABLED, so the size stays where it stopped. A release
    /// while already checked unchecks it unless m_disabledUncheckable is set.
    /// </summary>
    public void onMouseUp(bool isMouseUp = true)
    {
        if(m_enabledPressEvent)
        {
            if(m_isCheckable)
            {
                if(m_state != State.CHECKABLED || m_state == State.CHECKABLED_LIMIT)
                {
                    m_state = State.CHECKABLED;
                }
                else if(!m_disabledUncheckable)
                {
                    m_state = State.UP;
                }
            }
            else
            {
                if(m_state != State.UP)
                {
                    m_state = State.UP;
                }
            }

            // Each real release flips the sign, which also notifies GuiListener. Passing isMouseUp
            // false skips the flip.
            if(isMouseUp && m_isSignManual && m_indexChildCheckableSign >= 0)
            {
                if(m_isEnabledSign)
                {
                    enableSing(false);
                }
                else
                {
                    enableSing(true);
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when the release was applied, that is, when m_isUpWhenMouseUp is false.
    /// </summary>
    public bool onMouseUpCutsorOut(bool isMouseUp = true)
    {
        if(!m_isUpWhenMouseUp)
        {
            onMouseUp(isMouseUp);
            return true;
        }

        return false;
    }

    /// <summary>
    /// true starts growth unless the button is already checked; false shrinks a checked button and
    /// leaves any other state alone.
    /// </summary>
    public void setCheckable(bool enabled)
    {
        if(enabled)
        {
            if(m_state != State.CHECKABLED && m_state != State.CHECKABLED_LIMIT)
            {
                m_state = State.DOWN;
            }
        }
        else
        {
            if(m_state == State.CHECKABLED || m_state == State.CHECKABLED_LIMIT)
            {
                m_state = State.UP;
            }
        }
    }

    public bool isCheckabled()
    {
        if(m_state == State.CHECKABLED || m_state == State.CHECKABLED_LIMIT)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// DOWN_SCALE_ENDED is not counted as pressed here, even though the button is held at its full
    /// size.
    /// </summary>
    public bool isPressed()
    {
        if(m_state == State.DOWN || m_state == State.CHECKABLED || m_state == State.CHECKABLED_LIMIT)
        {
            return true;
        }

        return false;
    }

    public State getState()
    {
        return m_state;
    }

    /// <summary>
    /// Sets the state directly with no checks; any scale change waits for Update to reach DOWN or
    /// UP.
    /// </summary>
    public void setState(State state)
    {
        m_state = state;
    }

    /// <summary>
    /// The enabled flag changes at once. With animMaterial false, no fade runs and the current
    /// alpha is kept.
    /// </summary>
    public void enable(bool _enabled, bool animMaterial = true)
    {
        m_guiElement.m_enabled  =   _enabled;
        
        m_enabledAnim           =   animMaterial;
        if(m_enabledAnim)
        {
            m_stateAnim         =   StateAnim.ANIMATE;
        }

    }

    /// <summary>
    /// Activates or deactivates the whole sign child and its renderer, and tells GuiListener on
    /// every call, even when the value does not change.
    /// </summary>
    public void enableSing(bool enabled)
    {
        if(m_indexChildCheckableSign >= 0)
        {
            transform.GetChild(m_indexChildCheckableSign).gameObject.active = enabled;
            transform.GetChild(m_indexChildCheckableSign).GetComponent<Renderer>().enabled = enabled;
            m_isEnabledSign = enabled;
            GuiListener.getInstance().onButtonSingChanged(this, m_isEnabledSign);
        }
    }

    /// <summary>
    /// Reapplies the current sign state and notifies GuiListener again.
    /// </summary>
    public void updateSing()
    {
        enableSing(m_isEnabledSign);
    }

    /// <summary>
    /// Moves the button's world x to the pointer, then clamps local x to [-L, L] where L is
    /// m_sliderLenght. The value is (x + L) / 2L; with L 1 and x 0.5 it is 0.75. Each call reports
    /// the value to GuiListener, and init must have set m_sliderStartPosition first.
    /// </summary>
    public void update(Vector3 relPos, Vector3 worldPos)
    {
        if(m_isSlider)
        {
            Vector3 sliderPosition = transform.position;
            sliderPosition.x = worldPos.x;
            transform.position = sliderPosition;

            sliderPosition = transform.localPosition;

            // localPosition is rewritten only when x falls outside the range.
            if(sliderPosition.x < 0.0f)
            {
                if(sliderPosition.x < -m_sliderLenght)
                {
                    sliderPosition.x = -m_sliderLenght;

                    transform.localPosition = sliderPosition;
                }
            }
            else
            {
                if(sliderPosition.x > m_sliderLenght)
                {
                    sliderPosition.x = m_sliderLenght;

                    transform.localPosition = sliderPosition;
                }
            }

            float sliderValue = transform.localPosition.x - m_sliderStartPosition;
            m_sliderValue = sliderValue / (m_sliderLenght * 2);

            GuiListener.getInstance().onButtonSliderChanged(this, m_sliderValue);
        }
    }

    /// <summary>
    /// Clamps the value to [0,1] and maps it back to x = 2*length*value - length; 0.25 with length
    /// 1 puts the slider at -0.5. This uses the same -length origin as m_sliderStartPosition.
    /// </summary>
    public void setSliderValue(float sliderValue)
    {
        if(sliderValue > 1.0f)
        {
            sliderValue = 1.0f;
        }
        else
            if(sliderValue < 0.0f)
        {
            sliderValue = 0.0f;
        }

        m_sliderValue = sliderValue;

        float sliderPositionX = m_sliderLenght * 2.0f * sliderValue;
        sliderPositionX -= m_sliderLenght;
        Vector3 sliderPosition = transform.localPosition;
        sliderPosition.x = sliderPositionX;
        transform.localPosition = sliderPosition;

        // Reports through onButtonSliderInitChanged, a separate callback from the one a drag in
        // update uses.
        GuiListener.getInstance().onButtonSliderInitChanged(this, m_sliderValue);
    }
}
