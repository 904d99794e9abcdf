/*
 * Drives a single piece of a broken Block. Block.Awake builds and hides the piece and wires its
 * fracture and impact callbacks. Block.fracture shows it and pushes it. A damage hit then either
 * hides it at once, or for bomb damage lets it fly until its mass controller reports
 * isReturnedToStart. Pieces that fall below the manager's deactivation height are switched off.
 * Once more than two sibling pieces are hidden, the whole broken mesh is deactivated.
 */
using UnityEngine;

public class BlockFragment : GameObjectBase {

	[HideInInspector]
	private float m_contactMinMagnitude;
    [HideInInspector]
    private float m_contactDeltaDamage;
    [HideInInspector]
    public DamageController m_damageController;
    [HideInInspector]
    public BlockManager m_blockManager;
    [HideInInspector]
    public Block m_block;
    [HideInInspector]
    public ParticleSystemController m_particleController;
    public string m_soundImpactName;
    public string m_soundFractureName;
    private bool m_isFracture;

    DynamicMassController m_dynMassController;

    private float m_marginMass;

    [HideInInspector]
    public ComboScoreObject m_scoreObject;

    private SoundSource m_soundFracture;
    private SoundSource m_soundImpact;

    /// <summary>
    /// Minimum time after the parent block's fracture before this piece may play particles. Start
    /// sets it to 0.3 s.
    /// </summary>
    private float m_delayTimeShowParticles;

    /// <summary>
    /// Records the last fracture path taken: 1 when fracture is entered, 2 for fractureNow and 3
    /// for fractureByBomb.
    /// </summary>
    public int m_test;
    void Start () {
        SoundSource[] sounds = GetComponents<SoundSource>();
        foreach(SoundSource sound in sounds) {
            if (sound.m_name == m_soundFractureName) {
                m_soundFracture = sound;
            } else if (sound.m_name == m_soundImpactName) {
                m_soundImpact = sound;
            }
        }
		m_delayTimeShowParticles = 0.3f;

		m_isFracture = false;

        m_test = 0;

        m_dynMassController = GetComponent <DynamicMassController>();
        // The return-to-start margin scales with this piece's own mass. For example, a multiplier
        // of 5 and a mass of 2 give 4.
        m_marginMass = m_dynMassController.m_multiplyMass * 0.4f * Rigidbody.mass;

        // Pieces start hidden and inactive until Block.fracture enables them.
        enable(false);

        m_damageController.notifyImpact = onImpact;
    }
	
	void Update () {
       
	}

    void FixedUpdate () {
        if (m_scoreObject) {
            m_scoreObject.update();
        }
        // A bomb-fractured piece stays visible until its mass controller reports
        // isReturnedToStart. Once hidden, it is deactivated when its particles stop playing, if it
        // has a particle controller.
        if (m_isFracture) {
            if (Renderer.enabled) {
                if(m_dynMassController.isReturnedToStart(m_marginMass)) {
                    finishFracture();
                }
            } else {
                if (m_particleController && !m_particleController.m_isPlaying) {
                    gameObject.active = false;
                }
            }
        } else {
            if (!Rigidbody.IsSleeping()) {
                if (transform.position.y < m_blockManager.getDeactivationBodyPos()) {
                    DestructionSystem.getInstance().increment();
                    enable(false);
                    checkRemoveBlock();
                    gameObject.active = false;
                    Rigidbody.useGravity = false;
                }
            }
        }
    }

    /// <summary>
    /// Bomb damage only marks the piece, so it keeps flying. Any other damage hides it at once.
    /// </summary>
    public void fracture(DamageController.DamageInfo damageInfo) {
        m_test = 1;
        if (!m_isFracture) {
            if (damageInfo.m_isBombSender) {
                fractureByBomb();
            } else {
                fractureNow();
            }
        }
    }

    public void enable(bool _enabled) {
        Renderer.enabled = _enabled;
        Collider.enabled = _enabled;
        gameObject.SetActive(_enabled);
    }

    public void fractureNow() {
        if (!m_isFracture) {
            m_soundFracture.play();
            m_test = 2;
            m_isFracture = true;
            enable(false);
            if (m_block.m_isConsideredForDestruction) {
                BlockListener.getInstance().onBlockFragmentFractured(m_damageController);
            }
            finishFracture();
        }
    }

    public void fractureByBomb() {
        if (!m_isFracture) {
            m_test = 3;
            m_isFracture = true;
            if (m_block.m_isConsideredForDestruction) {
                // The listener gets null here instead of the damage controller that fractureNow
                // passes.
                BlockListener.getInstance().onBlockFragmentFractured(null);
            }
        }
    }


    /// <summary>
    /// Counts the other pieces whose collider and renderer are both off. As soon as a third one is
    /// found, the shared broken mesh is deactivated and the listener is told.
    /// </summary>
    private void checkRemoveBlock() {
        int count = 0;
        for (int i = 0; i < m_block.m_fragList.Count; i++) {
            if (m_block.m_fragList[i] != this) {
                BlockFragment fragment = m_block.m_fragList[i].GetComponent<BlockFragment>();
                if (!fragment.Collider.enabled && !fragment.Renderer.enabled) {
                    count++;
                    if (count > 2) {
                        m_block.m_meshBroken.active = false;
                        BlockListener.getInstance().onUnactiveBlockBroken(m_block);
                        return;
                    }
                }
            }

        }
    }

	private void finishFracture() {
        m_scoreObject.update(true);
		// Pieces that break within 0.3 s of the block's fracture play no particles. This includes
		// pieces fractured inside Block.fracture itself, where no time has passed.
		if ((Time.time - m_block.m_fractureTime) > m_delayTimeShowParticles && m_particleController) {
			m_particleController.play (0, transform);
		}

        enable(false);
        Rigidbody.isKinematic = true;
        Rigidbody.useGravity = false;

        checkRemoveBlock();
	}

    /// <summary>
    /// A piece whose bounds don't reach both Z = -0.25 and Z = 0.25 is fractured at once, and false
    /// tells Block.fracture to skip it. A piece that reaches those values but not ±0.7 is moved
    /// back to Z = 0.
    /// </summary>
    public bool checkOutPosition() {
        bool ret = true;
        Vector3 min = Renderer.bounds.min;
        Vector3 max = Renderer.bounds.max;

        if(min.z > -0.25f || max.z < 0.25) {
            fractureNow();
            ret = false;
        } else if (min.z > -0.7f || max.z < 0.7f) {
            Vector3 set = transform.position;
            set.z = 0.0f;
            transform.position = set;
        }
        return ret;
    }

    public void onImpact() {
        if (m_soundImpact && !m_soundImpact.GetComponent<AudioSource>().isPlaying) {
            m_soundImpact.play();
        }
    }
}
