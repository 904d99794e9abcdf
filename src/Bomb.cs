/*
 * Runs a bomb through a one-way state machine: DEACTIVATED, then CREATED through initCreate, then
 * PRE_EXPLODE through preExplode, then EXPLODED through explode. Awake hides the bomb and resolves
 * its sounds, and Start binds the impact handler and the particle controllers. The bomb can only
 * explode while activate(true) is in force. A fracture reported by DamageController also calls
 * explode, and ExplosionManager is handed the bomb to process the blast. FixedUpdate removes the
 * bomb from BombManager and destroys it, either after its explosion effects finish or when it
 * falls below the deactivation height before exploding.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bomb : GameObjectBase {
    public enum BombState {
        DEACTIVATED,
        CREATED,
        PRE_EXPLODE,
        EXPLODED
    };

	//--------------------------------------------------------
	public BombType m_type;
    public GameObject m_meshRenderer;
	public bool m_isDestroyAfterExplosion;
    public float m_availableCreateFactorXY;
    public float m_availableCreateFactorDiagonal;
    public float m_availableCreateFactorXY_2;
    public float m_availableCreateFactorDiagonal_2;

	/// <summary>
	/// Only activate sets this. explode checks it and ends with activate(false), so a second
	/// explode call does nothing until the bomb is activated again.
	/// </summary>
	private bool m_isActivated;
	private BombState m_bombState;
	private bool m_isAnimated;
    [HideInInspector]
    public float m_blastWave;
    [HideInInspector]
    public float m_commonLengthExplosion;
	//--------------------------------------------------------
	//--------------------------------------------------------
	BombExplosionController m_explosionController;
	DamageController m_damageController;
	public string m_soundExpName;
	public string m_soundImpactName;
    [HideInInspector]
    public SoundSource[] m_sounds;
    /// <summary>
    /// These are indices into m_sounds, resolved by name in Awake. A name that matches no component
    /// leaves its index at 0, so the first SoundSource is used instead.
    /// </summary>
    int m_soundExp;
    int m_soundImpact;
	ParticleSystemController m_particleController;
    ParticleSystemController m_particleControllerImpact;
	BlockManager m_blockManager;
	BombListener m_bombListener;
    public bool m_isLevelElement;

    [HideInInspector]
    public float m_addSenderTime;
	//--------------------------------------------------------
    //--------------------------------------------------------
	void Awake()
	{
        m_blastWave = 0f;
        activate(false);
		m_isAnimated = false;
		m_bombState = BombState.DEACTIVATED;
		
		m_explosionController = GetComponent<BombExplosionController>();
		m_damageController = GetComponent<DamageController>();
        m_damageController.notifyFracture = new DamageController.delegateFracture(this.eventDamageIsNull);

        // SOUND INIT
        m_sounds = GetComponents<SoundSource>();

        int soundIndex = 0;
        foreach(SoundSource s in m_sounds)
        {
            // If one SoundSource matches both names, the else-if gives it to the explosion slot
            // only.
            if(s.m_name == m_soundExpName)
                m_soundExp = soundIndex;
            else if(s.m_name == m_soundImpactName)
                m_soundImpact = soundIndex;

            ++soundIndex;
        }

	}
	
	//--------------------------------------------------------
	void Start() 
	{
		m_blockManager = BlockManager.getInstance();
		m_bombListener = BombListener.getInstance();
		m_damageController.notifyImpact = new DamageController.delegateImpact(this.onImpact);
		
        ParticleSystemController[] ps = GetComponents<ParticleSystemController>();

        // A controller named "impact" serves collisions, and every other controller becomes the
        // explosion controller. When there are several, the last one found is kept.
        foreach(ParticleSystemController p in ps)
            if(p.m_name == "impact")
                m_particleControllerImpact = p;
            else
		        m_particleController = p;
        

        // Bombs placed as part of a level become physical and visible at once; other bombs stay
        // hidden until something calls activate(true).
        if(m_isLevelElement) 
        {
            activate(true);
        }

	}
	
	//--------------------------------------------------------
	void FixedUpdate() 
	{
		switch(m_bombState)
		{
		case BombState.EXPLODED:
			{
				bool isStop = false;
				// The bomb counts as finished only when its explosion particles have stopped and
				// any Audio clip is silent. With no particle controller, isStop stays false and
				// the bomb is kept.
				if(m_particleController)
					if(m_particleController.m_isPlaying == false) isStop = true;

				if(isStop && Audio && Audio.isPlaying) isStop = false;

				if(isStop && m_isDestroyAfterExplosion) {
                    BombManager.getInstance().removeBomb(this);
                    Object.Destroy(gameObject);
                }
			}
			break;
		}
		
		// Before exploding, a bomb whose body is awake and has dropped below the block manager's
		// deactivation height is removed from BombManager and destroyed.
		if(m_bombState == BombState.CREATED || m_bombState == BombState.PRE_EXPLODE)
		{
			if(Rigidbody.IsSleeping() == false)
			{
				if(transform.position.y < m_blockManager.getDeactivationBodyPos())
				{
					// Disabling the component first stops FixedUpdate from running again before
					// Destroy takes effect at the end of the frame.
					enabled = false;
					BombManager.getInstance().removeBomb(this);
					Destroy(gameObject);
				}
			}
		}
	}
	
	//--------------------------------------------------------
	public void activate(bool enabled)
	{
        Rigidbody.isKinematic = !enabled;
        Collider.enabled = enabled;
        Renderer.enabled = enabled;
        m_meshRenderer.GetComponent<Renderer>().enabled = enabled;
        m_isActivated = enabled;
	}
	
	//--------------------------------------------------------
	public bool isActivated()
	{
		return m_isActivated;
	}
	
	//--------------------------------------------------------
	public BombState getState()
	{
		return m_bombState;
	}
	
	//--------------------------------------------------------
	public void initCreate()
	{
		// Calls in any later state are ignored, so the state never moves backwards.
		if(m_bombState == BombState.DEACTIVATED) {
			m_bombState = BombState.CREATED;
		}
	}
	
	//--------------------------------------------------------
	public void getSize(out float width, out float height)
	{
		Bounds b = Renderer.bounds;
		
		// Subtracting the center and adding the position cancel out in the differences, so width
		// and height equal the renderer bounds' size on x and y.
		Vector3 min = b.min - b.center + transform.position;
		Vector3 max = b.max - b.center + transform.position;

		width = max.x - min.x;
		height = max.y - min.y;	
	}
	
	//--------------------------------------------------------
	public bool preExplode()
	{
		// Returns true only for the CREATED to PRE_EXPLODE step, so onPreExplode is sent once per
		// bomb.
		if(m_bombState == BombState.CREATED) {
			m_bombState = BombState.PRE_EXPLODE;
			m_explosionController.enable();
            BombListener.getInstance().onPreExplode(this);
			return true;
		}
		
		return false;
	}
	
	//--------------------------------------------------------
	public void updatePreExplode()
	{
		// The owner calls this repeatedly, and it detonates on the first call after the explosion
		// controller reports ready.
		if(m_bombState == BombState.PRE_EXPLODE) 
			if(m_explosionController.isReady()) 
				explode();
	}
	
	//--------------------------------------------------------
	public void explode()
	{
		// explode can arrive from updatePreExplode or from the fracture callback in any state. The
		// disables below run before ExplosionManager.processing, while m_isActivated is still
		// true.
		if(m_isActivated) 
		{
            m_bombState = BombState.EXPLODED;
            m_explosionController.disable();
			
            // Only the BOMB type stops a sound here, and only the first SoundSource named "fuze".
            if(m_type == BombType.BOMB)
            {
                foreach(SoundSource s in m_sounds)
                {
                    if(s.m_name == "fuze") 
                    { 
                        s.stop();
                        break;
                    }
                }
            }
            
            if(m_sounds[m_soundExp]) m_sounds[m_soundExp].play();

            // collider, body, renderer
            Collider.enabled = false;
            Rigidbody.isKinematic = true;
            Renderer.enabled = false;

            if(m_damageController) m_damageController.enabled = false;
            if(m_particleController) m_particleController.play(0, transform.position);
                
            ExplosionManager.getInstance().processing(this);
            
            activate(false);
            GKitUtils.getInstance().setChildRenderer(gameObject, false);

            m_damageController.enabled = false;
            m_bombListener.onExplodeBomb(this);
		}

	}

	public float m_power = 100.0f;
	public float m_deltaDamage = 0.25f;
	public float m_radius = 5.0f;
	public int m_rayCount = 32;
    public int m_duration = 25;
    public float m_blastWaveSpeed = 1.0f;
	
	public float calculatePower(float distance)
	{
		// Distance is raised to at least 0.1, and a non-positive falloff becomes 0.05. With
		// m_power 100 and radius 5: distance 3 gives 200, distance 0 gives 490, and distance 7
		// gives the floor of 5.
		if(distance < 0.1f) distance = 0.1f;
		
		float power = m_radius - distance;
		if(power <= 0f) power = 0.05f;
		power = m_power * power;
		
		return power;
	}
	
	public float calculatePower(float distance, float radius)
	{
		// Uses the same falloff as calculatePower(distance), with a radius given by the caller in
		// place of m_radius.
		if(distance < 0.1f) distance = 0.1f;
		
		float power = radius - distance;
		if(power <= 0f) power = 0.05f;
		power = m_power * power;
		
		return power;
	}
	public Dictionary<Collider, List<ExplosionManager.RaycastResult>> m_receivingObjects = 
        new Dictionary<Collider, List<ExplosionManager.RaycastResult>>();
    public List<ExplosionManager.ForceInfo> m_forceReceivingObjects = 
        new List<ExplosionManager.ForceInfo>();

    public void eventDamageIsNull(DamageController.DamageInfo damageInfo)
    {
        explode();
    }

    public void onImpact()
    {
        // Impact particles and sound start only when the impact sound is not already playing, so
        // rapid repeated contacts do not restart them.
        if(m_sounds[m_soundImpact].GetComponent<AudioSource>().isPlaying == false )
        {
            m_particleControllerImpact.play(0, transform.position);
            m_sounds[m_soundImpact].play();
        }
    }
}
