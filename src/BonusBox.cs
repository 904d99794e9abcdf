/*
 * Manages a breakable box that awards a bomb. When damage fractures the box and its
 * DynamicMassController reports a return to start, the box hides itself, plays its fracture sound
 * and particles, and shows a GUI icon instantiated from m_prefabBomb. Update then flies that icon
 * toward the menu button for m_bombType and tells BlockListener to add the bomb on arrival. After
 * the particles end, it removes the box from BlockManager's bonus box list and destroys it. Awake
 * must run before init, which parents the icon under the GUI and installs the fracture handler. A
 * box that falls below the deactivation height before fracturing is hidden and reported unactive
 * instead.
 */
using UnityEngine;

public class BonusBox : GameObjectBase 
{
    public enum StateAnim
    {
        UNACTIVE,
        MOVE_TO_BUTTON,
        WAIT_DESTROY,
        DESTROYED
    };

    //---------------------------------------
    public BombType m_bombType;
    public GameObject m_prefabBomb;
    public float m_beginScale;
    public float m_finishScale;
    public float m_rotate;
    public float m_moveSpeedToButton;
	public string m_soundImpactName;
	public string m_soundFractureName;

    //---------------------------------------
    [HideInInspector]
    public GuiElement m_guiElement;

    //---------------------------------------
    GuiManager m_guiManager;
    ButtonLMenu m_menu;
    /// <summary>
    /// finishFracture sets MOVE_TO_BUTTON, arrival sets WAIT_DESTROY, and destruction sets
    /// DESTROYED. Update does nothing for UNACTIVE or DESTROYED.
    /// </summary>
    StateAnim m_stateAnim;
    /// <summary>
    /// Step length along the unit direction to the target. It starts at 0.1 in finishFracture and
    /// grows each frame up to a zoom-dependent cap.
    /// </summary>
    float m_moveDeltaToButton;
    Vector3 m_scaleSpeed;
    /// <summary>
    /// Phase of the vertical wobble. It is only ever advanced and is never reset.
    /// </summary>
    float m_sin;
    float m_sinMagnitude;
    float m_sinIncrement;
    ParticleSystemController m_particleController;
    bool m_fracture;
    DynamicMassController m_dynMassController;
    float m_marginMass;
    SoundSource m_soundFracture;
    SoundSource m_soundImpact;

    //---------------------------------------
    void Awake()
    {
        // This local gameObject shadows the component's own property and refers to the new icon
        // instance, not the box.
        GameObject gameObject = GameObject.Instantiate(m_prefabBomb) as GameObject;
        m_guiElement = gameObject.AddComponent<GuiElement>();
        m_guiElement.m_isCreateCollider = false;
        m_guiElement.GetComponent<Renderer>().enabled = false;
        m_guiElement.gameObject.active = false;
        m_guiElement.transform.localScale = new Vector3(m_beginScale, m_beginScale, m_beginScale);
        m_fracture = false;
        m_dynMassController = GetComponent<DynamicMassController>();
        // Example: a multiplier of 2 and a rigidbody mass of 10 give a margin of 7, which Update
        // passes to isReturnedToStart.
        m_marginMass = m_dynMassController.m_multiplyMass * 0.35f * GetComponent<Rigidbody>().mass;

        SoundSource[] sounds = GetComponents<SoundSource>();

        foreach(SoundSource s in sounds)
        {
            if(s.m_name == m_soundFractureName)
                m_soundFracture = s;
            else if(s.m_name == m_soundImpactName)
                m_soundImpact = s;
        }

        // IMPACT INIT
        this.GetComponent<DamageController>().notifyImpact = new DamageController.delegateImpact(this.onImpact);
    }

    //---------------------------------------
    void Update()
    {
        if(m_stateAnim != StateAnim.UNACTIVE)
        {
            switch(m_stateAnim)
            {
                case StateAnim.MOVE_TO_BUTTON:
                    {
                        // Example: an orthographic size of 30 with m_minSize 5 gives zoom 0.6. A
                        // wider view therefore both speeds up the step growth and raises its cap.
                        float zoom = (CameraController.getInstance().Camera.orthographicSize - CameraController.m_minSize) * 0.024f;

                        // Scale grows by 1.5 per second on each axis until x reaches
                        // m_finishScale. The last step can overshoot it.
                        if(m_guiElement.transform.localScale.x < m_finishScale) 
                        {
                            m_guiElement.transform.localScale += m_scaleSpeed * Time.deltaTime;
                        }

                        Vector3 pos = Vector3.zero;

                        MenuButton but = m_menu.getButton(BoomLandConvert.convert(m_bombType));

                        // If the button is missing or hiding, the icon heads 2.5 units right of
                        // the menu's over position instead.
                        if(but != null && but.getState() != MenuButton.State.REMOVE_HIDE)
                        {
                            pos = but.m_button.transform.position;
                            pos.z = m_guiElement.transform.position.z;
                        }
                        else
                        {
                            pos = m_menu.getOverPosition(true);
                            pos.z = m_guiElement.transform.position.z;
                            pos.x += 2.5f;
                        }

                        Vector3 dt = pos - m_guiElement.transform.position;
                        dt.Normalize();

                        dt *= m_moveDeltaToButton;

                        float maxDeltaMove = 2f + zoom;

                        // The step grows by (0.5 + zoom) per second up to 2 + zoom. With zoom 0.6,
                        // it grows 1.1 per second and reaches the cap of 2.6 after about 2.3
                        // seconds.
                        if(m_moveDeltaToButton < maxDeltaMove)
                                m_moveDeltaToButton += (0.5f + zoom) * Time.deltaTime;
                        else
                            m_moveDeltaToButton = maxDeltaMove;

                        float delta = m_guiManager.m_guiCorePivot.transform.localScale.x;

                        // Sinking y by a sine adds a wobble whose size and rate finishFracture
                        // randomises per box.
                        dt.y -= Mathf.Sin(m_sin) * m_sinMagnitude;
                        m_sin += m_sinIncrement * Time.deltaTime;
                        float moveSpeed = m_moveSpeedToButton * delta;
                        dt.z -= 0.01f;
                        // Lerp with t = m_moveSpeedToButton × the GUI pivot's x scale × deltaTime
                        // moves the icon that fraction of dt. Unity clamps t at 1, so one frame
                        // moves at most the full dt.
                        m_guiElement.transform.position = Vector3.Lerp(m_guiElement.transform.position, m_guiElement.transform.position + dt, moveSpeed * Time.deltaTime);

                        Vector3 bonusBoxPosition = m_guiElement.transform.position;

                        float deltaPanel = 1.4f;
                        // Arrival is a square test: within 1.4 of the target on both x and y, with
                        // z ignored. Leaving MOVE_TO_BUTTON makes the bomb award happen once.
                        if(bonusBoxPosition.x > pos.x - deltaPanel && bonusBoxPosition.x < pos.x + deltaPanel && 
                            bonusBoxPosition.y > pos.y - deltaPanel && bonusBoxPosition.y < pos.y + deltaPanel)
                        {
                            BlockListener.getInstance().onBonusBoxAddBomb(this);
                            BlockListener.getInstance().onUnactiveBonusBox(this);
                            m_guiElement.gameObject.active = false;
                            m_stateAnim = StateAnim.WAIT_DESTROY;
                        }
                    }
                    break;

                case StateAnim.WAIT_DESTROY:
                    {
                        // Waits for the fracture particles started in finishFracture; the box
                        // itself is already hidden.
                        if(m_particleController.m_isPlaying == false)
                        {
                            BlockManager.getInstance().m_bonusBoxes.Remove(this);
                            m_stateAnim = StateAnim.DESTROYED;
                            Object.Destroy(gameObject);

                        }
                    }
                    break;
            }
        }

        if(m_fracture)
        {
            // finishFracture disables the renderer, so this check lets it run only once.
            if(GetComponent<Renderer>().enabled == true)
            {
                if(m_dynMassController.isReturnedToStart(m_marginMass)) {
                    finishFracture();
                }
            }
        }
        else
        {
            // Only an unfractured box with an awake body is tested. Disabling the component stops
            // Update, so onUnactiveBonusBox is sent once.
            if(false == GetComponent<Rigidbody>().IsSleeping())
            {
                if(transform.position.y < BlockManager.getInstance().getDeactivationBodyPos())
                {
                    GetComponent<Renderer>().enabled = false;
                    GetComponent<Collider>().enabled = false;

                    enabled = false;
                    GetComponent<Rigidbody>().isKinematic = true;
                    
                    BlockListener.getInstance().onUnactiveBonusBox(this);

                }
            }
        }

    }
    //---------------------------------------
    public void init()
    {
        m_stateAnim = StateAnim.UNACTIVE;
        m_scaleSpeed.Set(1.5f, 1.5f, 1.5f);

        m_guiManager = GuiManager.getInstance();

        // The icon's child renderers are hidden and it is drawn in the RQ_GUI_OVER_ELEMENT render queue above
        // the scene.
        GKitUtils.getInstance().setChildRenderer(m_guiElement.gameObject, false);
        RenderQueueGroups.getInstance().setRenderQueue(m_guiElement.gameObject, 
                                                       RenderQueueGroups.QueueGroup.RQ_GUI_OVER_ELEMENT , false);

        GetComponent<DamageController>().notifyFracture = new DamageController.delegateFracture(this.fracture);
        m_particleController = gameObject.GetComponent<ParticleSystemController>();

        GameObject guiCore = m_guiManager.getParentObject("but_boom");
        m_guiElement.transform.parent = guiCore.transform;        
        m_guiElement.transform.localPosition = Vector3.zero;

        // Post-multiplying turns the icon by m_rotate degrees about its own up axis.
        if(m_rotate != 0f) m_guiElement.transform.rotation *= Quaternion.AngleAxis(m_rotate, Vector3.up);
    }

    //---------------------------------------
    public void fracture(DamageController.DamageInfo damageInfo)
    {
        // Reports after the first are ignored, as are reports while the collider is off, which
        // includes a box already deactivated by falling or already finished.
        if(m_fracture == false && GetComponent<Collider>().enabled)
        {
            m_fracture = true;
        }
    }

    //---------------------------------------
    public StateAnim getStateAnim()
    {
        return m_stateAnim;
    }

    //---------------------------------------
    public void finishFracture()
    {
		if(m_soundFracture) m_soundFracture.play ();
        
        // Re-enabling the component keeps Update running to drive the icon flight and the later
        // destruction.
        enabled = true;
        GetComponent<Collider>().enabled = false;
        Renderer.enabled = false;
        GetComponent<Rigidbody>().isKinematic = true;

        ParticleSystemController pc = GetComponent<ParticleSystemController>();
        if(pc) pc.play(0, transform.position);

        m_guiElement.gameObject.active = true;
        m_guiElement.GetComponent<Renderer>().enabled = true;

        // Places the icon at the box's world x and y while keeping the icon's own depth.
        Vector3 position = transform.position;
        position.z = m_guiElement.transform.position.z;
        m_guiElement.transform.position = position;
        m_menu = BombButtonController.getInstance().getMenu();

        m_stateAnim = StateAnim.MOVE_TO_BUTTON;
        m_moveDeltaToButton = 0.1f;
        // Random wobble size and rate make boxes broken together fly on different paths.
        m_sinMagnitude = Random.Range(0.45f,0.55f);
        m_sinIncrement = Random.Range(2.4f, 2.9f);
    }

    //---------------------------------------
    public void onImpact()
    {
		if(m_soundImpact)
        {
            // The impact sound restarts only once its AudioSource has finished playing.
            if(m_soundImpact.GetComponent<AudioSource>().isPlaying == false )
            {
				m_soundImpact.play();
            }
        }
    }
}
