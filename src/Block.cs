/*
 * Turns a physics block into breakable debris and follows it until it goes inactive. Awake builds
 * the hidden fragment set from the broken-mesh prefab, splits the block's mass across the
 * fragments and links joints in both directions. When the DamageController reports a fracture,
 * fracture() removes the joints, shows the fragments and queues an impulse for each one.
 * FixedUpdate applies those impulses over two physics steps, reports the first time the block
 * moves away from its start pose, and then hides the block once it falls out of range or its
 * effects finish. freeze and unfreeze lock the block's body before a fracture and the fragment
 * bodies after it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Block : GameObjectBase {

    public enum BlockType {
        GLASS,
        WOOD,
        BRICK,
        ROCK,
        METAL,
        OTHER,
    }

    /// <summary>
    /// Pairs a block with a joint, for callers that need to know which block a joint belongs to.
    /// </summary>
    public struct ConnectedJointInfo {
        public Block m_block;
        public Joint m_joint;
    }

    [HideInInspector]
    public List<BlockFragment> m_fragList = new List<BlockFragment>();
    [HideInInspector]
    public List<Bomb> m_senderBombList = new List<Bomb>();
    /// <summary>
    /// Impulses queued for each fragment, keyed by its index in m_fragList. fracture() fills them
    /// and FixedUpdate applies them, so the key of each fragment must match its list position.
    /// </summary>
    private Dictionary<int, List<Vector3>> m_forceFragList = new Dictionary<int, List<Vector3>>();
    [HideInInspector]
    public float m_fractureTime;
    [HideInInspector]
    public Vector3 m_applyForce;

    [HideInInspector]
    public bool m_fullFracture;
    public float m_contactDeltaForce = 0.25f;
    public float m_displacementDistance = 1.0f;
    public float m_displacementAngle = 1.0f;
    /// <summary>
    /// Number of usable fragments, equal to m_fragList.Count after Awake. Every fragment loop is
    /// bounded by this value.
    /// </summary>
    [HideInInspector]
    public int m_childCount;

    [HideInInspector]
    public bool m_forceCleared;
    [HideInInspector]
    public bool m_isFractured;

    [HideInInspector]
    public float m_strength;

    [HideInInspector]
    public DamageController m_damageController;
    [HideInInspector]
    public BlockManager m_blockManager;
    [HideInInspector]
    public GameObject m_meshBroken;

    public GameObject m_meshBrokenPrefab;

    [HideInInspector]
    public bool m_isFullDestruction;
    /// <summary>
    /// Steps the fragment impulse phase: 0 before a fracture, set to 1 by fracture(), and raised by
    /// FixedUpdate until it reaches 3.
    /// </summary>
    private int m_applyForceFragTimer;

    private ParticleSystemController m_particleController;

    [HideInInspector]
    public ComboScoreObject m_scoreObject;

    public BlockType m_blockType = BlockType.OTHER;

    public bool m_isParticleDirection;

    private Vector3 m_srcPosition;
    private Quaternion m_srcRotation;

    private bool m_isDeposed;

    public PhysicMaterial m_physMaterialFrag;
    public float m_localRotationBroken;
    public Vector3 m_axisRotationBroken;

    /// <summary>
    /// Set when the final hide is postponed (glass, or fracture disabled). FixedUpdate then calls
    /// finishFracture once the mass controller reports isReturnedToStart.
    /// </summary>
    private bool m_isFractureDelay;

    public float m_deltaForceAtPosition = 5.0f;
    public float m_deltaForceAtCenter = 2.5f;

    public GameObject m_particleSystemFrag;
    public bool m_isPositionBack;

    private DynamicMassController m_dynMassController;
    /// <summary>
    /// Margin passed to isReturnedToStart for a postponed fracture. Awake sets it to 4.5 times the
    /// controller's mass multiplier.
    /// </summary>
    private float m_marginMass;
    private DamageController.DamageInfo m_damageInfo;
    private Vector3 m_emitDirection;
    /// <summary>
    /// Index of the fragment held back for a delayed fracture, or -1 if there is none.
    /// </summary>
    private int m_fragmentDestroyedIndex;

    // Connected Joint
    public List<Joint> m_connectedJoints = new List<Joint>();
    public List<Joint> m_selfJoints = new List<Joint>();
    public List<Joint> m_destroyJoints = new List<Joint>();

    public bool m_enabledFracture = true;
    public bool m_isConsideredForDestruction = true;

    public float m_speedFragExpBomb;
    public float m_speedFragExpBombRnd;

    public string m_soundImpactName;
    public string m_soundFractureName;
    private SoundSource m_soundFracture;
    private SoundSource m_soundImpact;

    public AudioClip[] m_fragmentFractureClips;
    public AudioClip[] m_fragmentImpactClips;

    private Vector3 m_sourcePosition;
    private void Awake() {
        m_forceCleared = false;
        m_fullFracture = false;
        m_applyForceFragTimer = 0;
        m_strength = 100.0f;
        m_isFractured = false;
        m_isDeposed = false;
        m_fragmentDestroyedIndex = -1;
        m_isFullDestruction = false;
        m_dynMassController = GetComponent<DynamicMassController>();
        m_scoreObject = gameObject.AddComponent<ComboScoreObject>();
        // GetComponent returns null when there is no DynamicMassController, so this line needs one
        // on the same object.
        m_marginMass = m_dynMassController.m_multiplyMass * 4.5f;

        // 관련된 ConnectedJoints 삽입
        m_selfJoints.AddRange(GetComponents<Joint>());
        if (m_selfJoints.Count > 0) {
            foreach(Joint j in m_selfJoints) {
                Block conn = j.connectedBody.GetComponent<Block>();
                conn.m_connectedJoints.Add(j);
            }
        }

        // Sound sources are matched by their m_name against the configured fracture and impact
        // names. A source that matches neither name is ignored.
        SoundSource[] sounds = GetComponents<SoundSource>();
        foreach(SoundSource sound in sounds) {
            if (sound.m_name == m_soundFractureName) {
                m_soundFracture = sound;
            } else if (sound.m_name == m_soundImpactName) {
                m_soundImpact = sound;
            }
        }
       
        m_sourcePosition = transform.position;
        m_particleController = GetComponent<ParticleSystemController>();
        m_damageController = GetComponent<DamageController>();
        if (m_damageController) {
            m_damageController.notifyFracture = fracture;
        }
        // The Z offset is copied to each fragment's particle controller so fragment particles line
        // up with the block's own particles.
        float reposZ = 0.0f;
        ParticleSystemController myParticelController = gameObject.GetComponent<ParticleSystemController>();
        if (myParticelController) {
            reposZ = myParticelController.m_reposZ;
        }

        DependingMassFromSize dependSizeMassController = GetComponent<DependingMassFromSize>();
        if (dependSizeMassController) {
            dependSizeMassController.init();
            if (dependSizeMassController.m_differenceSize.x >= 0.6f || dependSizeMassController.m_differenceSize.z >= 0.7f) { // 자신보다 0.6f 크면 파괴불가
                m_enabledFracture = false;
            } 
        }

        // The broken mesh is created only when the block can fracture, so later code uses
        // m_meshBroken to mean "has fragments".
        if (m_meshBrokenPrefab && m_enabledFracture) {
            m_meshBroken = Instantiate(m_meshBrokenPrefab) as GameObject;
        }


        if (m_meshBroken) {
            m_meshBroken.transform.rotation = transform.rotation;

            Vector3 scale = transform.localScale;
            // Brick and wood prefabs swap their Y and Z scale. For example, a block scaled (1, 2,
            // 3) gives the broken mesh (1, 3, 2).
            if (m_blockType == BlockType.BRICK || m_blockType == BlockType.WOOD) {
                scale.y = transform.localScale.z;
                scale.z = transform.localScale.y;
            }
            m_meshBroken.transform.localScale = scale;
            int childCount = m_meshBroken.transform.childCount;
            for (int i = 0; i < childCount; i++) {
                // Each child except "damage" becomes a fragment. It starts hidden and kinematic
                // with its collider off, its Z position frozen, and its own damage, score,
                // particle and sound components.
                if (m_meshBroken.transform.GetChild(i).name != "damage") {
                    DynamicMassController dynMassController = m_meshBroken.transform.GetChild(i).gameObject.AddComponent<DynamicMassController>();
                    dynMassController.m_multiplyMass = 5.0f;

                    Rigidbody fragRigidbody = m_meshBroken.transform.GetChild(i).gameObject.AddComponent<Rigidbody>();
                    MeshCollider fragCollider = m_meshBroken.transform.GetChild(i).gameObject.AddComponent<MeshCollider>();
                    fragCollider.convex = true;
                    fragCollider.enabled = false;
                    fragCollider.material = m_physMaterialFrag;

                    if (fragRigidbody) {
                        fragRigidbody.GetComponent<Renderer>().enabled = false;
                        fragRigidbody.isKinematic = true;
                        fragRigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
                        m_meshBroken.transform.GetChild(i).GetComponent<MeshCollider>().enabled = false;
                        DamageController fragDamageController = fragRigidbody.gameObject.AddComponent<DamageController>();

                        BlockFragment fragBlockController = fragRigidbody.gameObject.AddComponent<BlockFragment>();
                        m_fragList.Add(fragBlockController);

                        fragBlockController.m_scoreObject = fragBlockController.gameObject.AddComponent<ComboScoreObject>();

                        
                        List<Vector3> forcePointList = new List<Vector3>();
                        // The key is the fragment's new index, which keeps m_forceFragList aligned
                        // with m_fragList.
                        m_forceFragList.Add(m_fragList.Count - 1, forcePointList);

                        fragBlockController.m_damageController = fragDamageController;
                        fragDamageController.notifyFracture = fragBlockController.fracture;

                        if (m_particleSystemFrag) {
                            ParticleSystemController fragParticle = fragRigidbody.gameObject.AddComponent<ParticleSystemController>();
                            fragBlockController.m_particleController = fragParticle;
                            fragParticle.m_particleSystemPrefab = new GameObject[ 1];
                            fragParticle.m_particleSystemPrefab[0] = m_particleSystemFrag;
                            fragParticle.m_isDynamicallyCreate = true;
                            fragParticle.m_reposZ = reposZ;
                        }

                        // These names must match the ones BlockFragment.Start looks for when it
                        // picks up its fracture and impact sources.
                        SoundSource sound = fragRigidbody.gameObject.AddComponent<SoundSource>();
                        sound.m_name = "fracture";
                        sound.m_clips = m_fragmentFractureClips;
                        fragBlockController.m_soundFractureName = "fracture";

                        sound = fragRigidbody.gameObject.AddComponent<SoundSource>();
                        sound.m_name = "impact";
                        sound.m_clips = m_fragmentImpactClips;
                        fragBlockController.m_soundImpactName = "impact";
                    }
                } else {  //damage collider
                    // The "damage" child is removed. It never enters m_fragList and is not counted
                    // in m_childCount.
                    Destroy(m_meshBroken.transform.GetChild(i).gameObject);
                }
                m_childCount = m_fragList.Count;
            }
        }


        // The block's mass is split evenly, so a block of mass 10 with 5 fragments gives each
        // fragment mass 2. With no fragments the loop body doesn't run.
        float eachMass = Rigidbody.mass / m_childCount;
        for (int i = 0; i < m_childCount; i++) {
            m_fragList[i].Rigidbody.mass = eachMass;
        }


        // At this point m_isFractured is false, so this only locks the block's own Z position and
        // keeps it moving in the XY plane.
        unfreeze();
    }


	private void Start () {
        // This pose is the reference for the displacement checks in FixedUpdate.
        m_srcPosition = transform.position;
        m_srcRotation = transform.rotation;
        m_damageController.notifyImpact = onImpact;
    }
	
	private void Update () {


    }


    private void FixedUpdate () {

        if (m_isFractureDelay) {
            if (m_dynMassController.isReturnedToStart(m_marginMass)) {
                finishFracture(m_damageInfo);
            }
        }

        // Queued impulses are applied while the timer is 1 or 2. That covers two physics steps,
        // and each one adds the full list again, because the lists are never cleared. Fragments
        // whose collider was turned off are skipped.
        if (m_applyForceFragTimer > 0 && m_applyForceFragTimer < 3) {
            m_applyForceFragTimer++;
            for(int i = 0; i < m_childCount; i++) {
                if(m_fragList[i].Collider.enabled) {
                    int forceCount = m_forceFragList[i].Count;
                    List<Vector3> forceList = m_forceFragList[i];
                    for(int j = 0; j < forceCount; j++) {
                        m_fragList[i].Rigidbody.AddForce(forceList[j], ForceMode.Impulse);
                    }
                }
            }
        } else {
            // Once the impulse phase is over, or before any fracture, the block tracks whether it
            // has moved.
            if (m_scoreObject) {
                m_scoreObject.update();
            }

            // Moving more than m_displacementDistance from the start position, or turning more
            // than m_displacementAngle degrees, marks the block as deposed. Both checks are
            // skipped while the body sleeps.
            if (!m_isDeposed) {
                if (!Rigidbody.IsSleeping()) {
                    float distance = Vector3.Distance(transform.position, m_srcPosition);
                    if (distance > m_displacementDistance) {
                        deposed();
                    } else {
                        float angle = Quaternion.Angle(transform.rotation, m_srcRotation);
                        if (angle > m_displacementAngle) {
                            deposed();
                        }
                    }
                }
            } else {
                if (!Rigidbody.IsSleeping()) {
                    // An awake deposed block below the manager's deactivation height is switched
                    // off. Its fragments are also switched off and counted if it never fractured,
                    // its joints are removed, and the listener is told.
                    if (transform.position.y < m_blockManager.getDeactivationBodyPos()) {
                        if (!m_isFractured && m_meshBroken != null) {
                            m_meshBroken.active = false;
                            for(int i = 0; i < m_childCount; i++) {
                                DestructionSystem.getInstance().increment();
                                (m_fragList[i]).gameObject.active = false;
                            }
                            BlockListener.getInstance().onUnactiveBlockBroken(this);
                        }

                        gameObject.active = false;
                        // Metal blocks are not counted here, unlike other types.
                        if (m_blockType != BlockType.METAL) {
                            DestructionSystem.getInstance().increment();
                        }
                        DestroyJoints();
                        BlockListener.getInstance().onUnactiveBlock(this);                        
                    }
                } else {

                    // Once the body sleeps after the impulse phase, and no postponed fracture is
                    // pending, the held-back fragment is fractured. The block is then hidden when
                    // neither its particles nor its audio are still playing.
                    if (m_applyForceFragTimer >= 3) {
                        if (!m_isFractureDelay) {
                            if (m_fragmentDestroyedIndex >= 0) {
                                m_fragList[m_fragmentDestroyedIndex].fractureNow();
                                m_fragmentDestroyedIndex = -1;
                            }
                            if (!m_particleController || !m_particleController.m_isPlaying) {
                                bool hideObject = true;
                                if (Audio && Audio.isPlaying) {
                                    hideObject = false;
                                } 
                                if (hideObject) gameObject.active = false;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unity calls this when a joint on this object breaks by force. Each break adds one to the
    /// destruction count.
    /// </summary>
    private void OnJointBreak(float breakForce) {
        DestructionSystem.getInstance().increment();
    }

    /// <summary>
    /// Counts destruction events for this block based on its name, which is checked before the
    /// broken mesh. Glass or plain blocks count 2, metal 1 and fracturable blocks 5, plus one per
    /// owned joint. For example, a wood block with a broken mesh and 2 joints returns 7.
    /// </summary>
    public int getDestructionCount() {
        int count = 0;
        if (name.Contains("glass")) {
            count += 2;
        } else if (name.Contains("metal")) {
            count += 1;
        } else if (m_meshBroken) {
            count += 5;
        } else {
            count += 2;
        }
        count += m_selfJoints.Count;
        return count;
    }

    public int getJoinCount() {
        return m_selfJoints.Count;
    }

    /// <summary>
    /// The joint is first removed from the connected block's list and from this block's list. Its
    /// break limits are then made infinite, because Destroy takes effect later and a break before
    /// then would also fire OnJointBreak.
    /// </summary>
    public void DestroyJoint(Joint joint) {
        Block connectBlock = joint.connectedBody.GetComponent<Block>();
        connectBlock.RemoveConnectedJoint(joint);

        m_selfJoints.Remove(joint);
        joint.breakForce = float.PositiveInfinity;
        joint.breakTorque = float.PositiveInfinity;
        Destroy(joint);
        DestructionSystem.getInstance().increment();
    }

    public void RemoveConnectedJoint(Joint joint) {
        m_connectedJoints.Remove(joint);
    }

    /// <summary>
    /// Neither loop moves its index. Each pass depends on the current entry leaving the list,
    /// either through RemoveAt for null entries or through DestroyJoint, which calls
    /// RemoveConnectedJoint or removes the entry from m_selfJoints.
    /// </summary>
    public void DestroyJoints() {

        int i = 0;
        while (i < m_connectedJoints.Count) {
            if (m_connectedJoints[i] == null) {
                m_connectedJoints.RemoveAt(i);
            } else {
                // The joint lives on the other block, so that block's DestroyJoint is used. It
                // also removes the joint from this block's m_connectedJoints.
                Block block = m_connectedJoints[i].GetComponent<Block>();
                block.DestroyJoint(m_connectedJoints[i]);
            }
        }
        m_connectedJoints.Clear();
        int j = 0;
        while (j < m_selfJoints.Count) {
            if (m_selfJoints[j] == null) {
                m_selfJoints.RemoveAt(j);
            } else {
                DestroyJoint(m_selfJoints[j]);
            }
        }
        m_selfJoints.Clear();
    }


    /// <summary>
    /// Runs only once, guarded by m_isFractured. Joints are removed first, so no connected block
    /// stays linked to a body that is about to be hidden.
    /// </summary>
    public void fracture(DamageController.DamageInfo damageInfo) {
        if (!m_isFractured) {

            DestroyJoints();

            m_fractureTime = Time.time;

            if (m_soundFracture) {
                m_soundFracture.play();
            }

            // The broken mesh is placed at the block's current pose. An optional extra rotation
            // lines it up with prefabs authored in a different orientation.
            if (m_meshBroken) {
                m_meshBroken.transform.position = transform.position;
                m_meshBroken.transform.rotation = transform.rotation;
                if (m_localRotationBroken != 0.0f) {
                    m_meshBroken.transform.rotation *= Quaternion.AngleAxis(m_localRotationBroken, m_axisRotationBroken);
                }
            }

            // Finds the sender bomb nearest the block, after checkSenderBobms refreshes the list.
            // The starting distance of 1000 acts as "none found yet".
            Bomb senderNearestBombNear = null;

            float distanceBombNear = 1000;

            m_damageController.checkSenderBobms();

            foreach(Bomb senderBomb in m_damageController.m_senderBombs) {
               float distance = Vector3.Distance(transform.position, senderBomb.transform.position);
               if(distance < distanceBombNear) {
                    distanceBombNear = distance;
                    senderNearestBombNear = senderBomb;
                }
            }


            distanceBombNear = 1000;
            // checkOutPosition may fracture a fragment straight away and return false. Such
            // fragments stay hidden and get no force.
            for (int i = 0; i < m_childCount; i++) {
                if (m_fragList[i].checkOutPosition()) {
                    // Among fragments within 3 units of that bomb, the closest one is held back
                    // with its damage controller off, and any earlier choice is re-enabled.
                    // FixedUpdate fractures the held-back fragment later.
                    if (senderNearestBombNear) {
                        float distance = Vector3.Distance(m_fragList[i].transform.position, senderNearestBombNear.transform.position);
                        if(distance < 3f && distance < distanceBombNear) {
                            distanceBombNear = distance;
                            if (m_fragmentDestroyedIndex >= 0) m_fragList[m_fragmentDestroyedIndex].m_damageController.enabled = true;
                            m_fragmentDestroyedIndex = i;
                            m_fragList[m_fragmentDestroyedIndex].m_damageController.enabled = false;
                        }
                    }
                    m_fragList[i].Renderer.enabled = true;
                    m_fragList[i].Rigidbody.isKinematic = false;
                    m_fragList[i].enable(true);

                    m_fragList[i].enabled = true;

                    if (m_fragList[i].Collider.enabled) {
                        Vector3 fragVelocity = Vector3.zero;
                        Vector3 fragForce = Rigidbody.GetPointVelocity(m_fragList[i].transform.position);

                        // For bomb damage, each sender bomb adds an impulse along the direction
                        // from the bomb to the fragment. It is scaled by the bomb's power at that
                        // distance and by a random speed between m_speedFragExpBomb and that value
                        // plus m_speedFragExpBombRnd.
                        if (damageInfo.m_isBombSender) {
                            // 폭탄에 의해 폭발
                            float power = 0;

                            foreach(Bomb bomb in m_damageController.m_senderBombs) {
                                fragVelocity = m_fragList[i].transform.position - bomb.transform.position;
                                fragVelocity.Normalize();

                                power = bomb.calculatePower(Vector3.Distance(m_fragList[i].transform.position, bomb.transform.position), 8.0f);

                                float ratio = 1.0f;
                                Vector3 add = fragVelocity * power * Random.Range(m_speedFragExpBomb, m_speedFragExpBomb + m_speedFragExpBombRnd);
                                // With several bombs, each impulse is divided by count × 0.7. For
                                // example, two bombs divide it by 1.4.
                                if(m_damageController.m_senderBombs.Count > 1) {
                                    ratio = m_damageController.m_senderBombs.Count * 0.7f;
                                    add /= ratio;
                                }
                                m_forceFragList[i].Add(add);
                            }
                        } else { // 일반충돌
                           
                            // For a normal collision, the contact normal is jittered by up to ±0.1
                            // in X and Y. The impulse is then that normal times
                            // m_contactDeltaForce, plus 0.7 of the block's velocity at the
                            // fragment's position, plus the block's X and Y velocity.
                            damageInfo.m_normal.x += UnityEngine.Random.Range(-0.1f, 0.1f);
                            damageInfo.m_normal.y += UnityEngine.Random.Range(-0.1f, 0.1f);

                            Vector3 add = Vector3.zero;

                            fragVelocity = m_fragList[i].transform.position - transform.position;
                            fragVelocity.Normalize();
                            // Only a nearly still block (speed below 0.1) adds an outward push
                            // from its centre, equal to mass × 0.25 along the normalised
                            // direction.
                            if (Rigidbody.velocity.magnitude < 0.1f) {
                                add = fragVelocity * Rigidbody.mass * 0.25f;
                            }

                            add.x += Rigidbody.velocity.x;
                            add.y += Rigidbody.velocity.y;

                            m_forceFragList[i].Add(damageInfo.m_normal * m_contactDeltaForce + fragForce * 0.7f + add);

                        }

                        // The spin torque uses the point velocity with Y removed, plus random
                        // whole-number X and Z offsets from -10 to 9.
                        fragForce.y = 0;
                        fragForce += new Vector3((float)UnityEngine.Random.Range(-10, 10), 0, (float)UnityEngine.Random.Range(-10, 10));
                        // The integer overload of Random.Range gives -20 to 19. Values with
                        // magnitude under 10 are pushed out to ±10, so the factor is always
                        // between 10 and 20 in size. For example, 3 becomes 10, -4 becomes -10 and
                        // 15 stays 15.
                        float randomForce = UnityEngine.Random.Range(-20, 20);
                        if(randomForce < 0.0f && randomForce > -10.0f) {
                            randomForce = -10.0f;
                        } else if(randomForce >= 0.0f && randomForce < 10.0f) {
                            randomForce = 10.0f;
                        }
                        fragForce *= randomForce;
                        m_fragList[i].Rigidbody.AddTorque(fragForce, ForceMode.Acceleration);
                        // Fragments thrown by a bomb also start their mass controller with the
                        // argument 0.9.
                        if (damageInfo.m_isBombSender) {
                            DynamicMassController dependMassController = m_fragList[i].gameObject.GetComponent<DynamicMassController>();
                            if (dependMassController) {
                                dependMassController.start(0.9f);
                            }
                        }
                    }
                }
            }
            // Starts the two-step impulse phase in FixedUpdate.
            m_applyForceFragTimer = 1;
            m_isFractured = true;

            m_damageController.enabled = false;

            // The particle direction comes from the bombs when bombs caused the damage, and from
            // the contact normal otherwise. It is normalised and then used by finishFracture.
            if (m_isParticleDirection) {
                Vector3 normal = Vector3.zero;

                if (damageInfo.m_isBombSender) {
                    float nearestDistance = 1000;
                    Bomb nearestBomb = null;
                    Bomb senderNearestBombFar = null;
                    // The first pass finds the nearest bomb and the second finds the next nearest.
                    // With a single bomb, senderNearestBombFar stays null.
                    foreach (Bomb senderBomb in m_damageController.m_senderBombs) {
                        float distance = Vector3.Distance(transform.position, senderBomb.transform.position);
                        if (nearestDistance > distance) {
                            nearestDistance = distance;
                            nearestBomb = senderBomb;
                        }
                    }

                    nearestDistance = 1000;
                    foreach (Bomb senderBomb in m_damageController.m_senderBombs) {
                        if (nearestBomb != senderBomb) {
                            float distance = Vector3.Distance(transform.position, senderBomb.transform.position);
                            if (nearestDistance > distance) {
                                nearestDistance = distance;
                                senderNearestBombFar = senderBomb;
                            }
                        }
                    }

                    if (nearestBomb) {
                        if (senderNearestBombFar) {
                            Vector3 near = transform.position - nearestBomb.transform.position;
                            Vector3 far = transform.position - senderNearestBombFar.transform.position;

                            near.Normalize();
                            far.Normalize();

                            // The emit direction for two bombs is the direction from the
                            // second-nearest bomb turned halfway toward the one from the nearest
                            // bomb. Only x and y are used.
                            float angle = Vector3.Angle(near, far);
                            float angleRad = angle * 0.5f * Mathf.PI / 180;
                            // The sign of the 2D cross product picks the turn direction. For
                            // example, far (1,0) and near (0,1) are 90° apart, giving +45°, so
                            // normal becomes about (0.707, 0.707).
                            if (far.x * near.y - far.y * near.x < 0) angleRad = -angleRad;

                            normal.x = Mathf.Cos(angleRad) * far.x - Mathf.Sin(angleRad) * far.y;
                            normal.y = Mathf.Sin(angleRad) * far.x + Mathf.Cos(angleRad) * far.y;
                        } else {
                            normal = transform.position - nearestBomb.transform.position;
                        }
                    }
                } else if(m_meshBroken) {
                    normal = damageInfo.m_normal * m_contactDeltaForce;
                } else {
                    normal = damageInfo.m_normal;
                }

                m_emitDirection = normal.normalized;
            }
            m_damageInfo = damageInfo;

            // Glass and blocks that cannot fracture postpone the final hide until the mass
            // controller reports isReturnedToStart. Other blocks finish at once.
            if (m_blockType == BlockType.GLASS || !m_enabledFracture) {
                m_isFractureDelay = true;
            } else { 
                finishFracture(m_damageInfo);
            }
            // A fracture always counts as a deposit, even if the block never moved.
            deposed();
        }
    }

    /// <summary>
    /// Hides the whole block and makes it kinematic, records the full destruction, plays the
    /// particles and tells the listener the block is inactive. It also clears m_isFractureDelay, so
    /// FixedUpdate won't call it again.
    /// </summary>
    public void finishFracture(DamageController.DamageInfo damageInfo) {
        m_scoreObject.update( true);
        if (m_isConsideredForDestruction) {
            BlockListener.getInstance().onBlockFractured(m_blockType, m_damageController);
        }
        m_isFullDestruction = true;
        Renderer.enabled = false;
        Rigidbody.isKinematic = true;
        Collider.enabled = false;
        m_isFractureDelay = false;
        if (m_particleController) {
            if (m_isParticleDirection ) {
                m_particleController.play(0, transform.position, m_emitDirection);
            } else {
                m_particleController.play(0, transform.position);
            }
            if (m_meshBroken) {
                int index = UnityEngine.Random.Range(0, m_fragList.Count);
                if(m_fragmentDestroyedIndex == index) {
                    if(index == 0) {
                        index++;
                    } else {
                        index--;
                    }
                }
                
            } else {
                // A block without fragments attaches its particle emitter to itself.
                m_particleController.setEmitterObject(gameObject);
            }
        }

        BlockListener.getInstance().onUnactiveBlock(this);
    }

    /// <summary>
    /// Before a fracture only the block body is affected, and after it only the fragment bodies,
    /// because the block itself is hidden by then.
    /// </summary>
    public void freeze() {
        if (!m_isFractured) {
            Rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        } else {
            for (int i = 0; i < m_childCount; i++) {
                m_fragList[i].Rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            }
        }
    }

    public void unfreeze() {
        if (!m_isFractured) {
            Rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
        } else {
            for (int i = 0; i < m_childCount; i++) {
                m_fragList[i].Rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
            }
        }

    }

    /// <summary>
    /// Runs its effect only once. Metal blocks count as fully destroyed as soon as they are
    /// displaced.
    /// </summary>
    private void deposed() {
        if (!m_isDeposed) {
            if (m_isConsideredForDestruction) {
                BlockListener.getInstance().onBlockDeposed(this);
            }
            m_isDeposed = true;

            if (m_blockType == BlockType.METAL) {
                m_isFullDestruction = true;
            }
        }
    }


    /// <summary>
    /// The impact sound is not restarted while it is already playing, so repeated contacts don't
    /// stack.
    /// </summary>
    public void onImpact() {
        if (m_soundImpact && !m_soundImpact.GetComponent<AudioSource>().isPlaying) {
            m_soundImpact.play();
        }
    }
}
