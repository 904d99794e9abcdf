/*
 * Turns a bomb's detonation into a blast wave that spreads over successive physics steps.
 * processing casts rays in a circle in the XY plane, records a RaycastResult with precomputed
 * damage and forces for each rigidbody hit, keeps the nearest result per collider and queues the
 * bomb. FixedUpdate grows each queued bomb's m_blastWave, applies results whose hit distance the
 * front has reached, and drops the bomb once the wave passes m_radius. Another Bomb caught by the
 * wave is exploded instead of pushed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExplosionManager : MonoBehaviour
{
    public struct ForceInfo
    {
        public bool m_isCalculatedForce;
        public Vector3 m_forceAtPosition;
        public Vector3 m_forceAtCenter;
    }
    /// <summary>
    /// Sort record that pairs a hit distance with the index of its RaycastResult.
    /// </summary>
    private struct DistInfo
    {
        public int m_pointIndexA;
        public int m_pointIndexB;
        public float m_distance;
    }
    /// <summary>
    /// One ray's hit on a rigidbody, with damage and forces precomputed; m_checkedDamage limits
    /// damage to once although the result stays active for several steps.
    /// </summary>
    public class RaycastResult
    {
        public float m_damage;
        public Vector3 m_forceAtPosition;
        public Vector3 m_forceAtCenter;
        public Vector3 m_changeVelocityAtCenter;
        public RaycastHit m_raycastHit;
        public Vector3 m_direction;
        public Vector3 m_directionToCenter;
        public DamageController m_damageController;
        public BlockFragment m_blockFragment;
        public bool m_checkedDamage;
    }
    /// <summary>
    /// Scale applied to both stored forces when the hit collider carries a BlockFragment.
    /// </summary>
    public float m_deltaForceToBlockFrag = 0.5f;
    public float m_deltaForceToCenterBody = 5f;
    public float m_deltaForceToNearbyObject = 0.04f;

    private List<Bomb> m_bombs = new List<Bomb>();
    private float m_delayTimeAnimationCamera = 0;
    private bool m_isAnimatedCamera = false;

    private static ExplosionManager m_Instance = null;

    public static ExplosionManager getInstance()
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

	private void Awake()
	{
        initSingleton();
	}

	private void Start()
	{
        m_isAnimatedCamera = false;
        m_delayTimeAnimationCamera = 0f;
	}

	private void Update()
	{
	}

	private void FixedUpdate()
	{
        int bombCount = m_bombs.Count;
        if (bombCount > 0)
        {
            if (!m_isAnimatedCamera)
            {
                // The delay counts fixed steps, not seconds: the camera animation fires on the
                // seventh step with bombs queued and receives the queue size at that moment.
                if (m_delayTimeAnimationCamera > 5f)
                {
                    CameraController.getInstance().animExplosion(bombCount);
                    m_isAnimatedCamera = true;
                }
                else {
                    ++m_delayTimeAnimationCamera;
                }
            }
        }
        else {
            // An empty queue re-arms the camera animation for the next explosion.
            m_isAnimatedCamera = false;
            m_delayTimeAnimationCamera = 0;
        }
        for (int i = 0; i < bombCount; ++i)
        {
            Bomb bomb = m_bombs[i];
            bomb.m_blastWave += bomb.m_blastWaveSpeed;
            // A result is active while the front lies between its hit distance and that distance
            // plus m_duration. With a hit at 2 and m_duration 1, it applies on each step whose
            // wave value falls in [2, 3].
            if (bomb.m_blastWave <= bomb.m_radius)
            {
                foreach (KeyValuePair<Collider, List<RaycastResult>> cd in bomb.m_receivingObjects)
                {
                    Block block = cd.Key.gameObject.GetComponent<Block>();
                    foreach(RaycastResult res in cd.Value)
                    {
                        if (res.m_raycastHit.distance <= bomb.m_blastWave && (res.m_raycastHit.distance+bomb.m_duration) >= bomb.m_blastWave)
                        {
                            DamageController damageController = res.m_damageController;
                            Bomb cBomb = cd.Key.gameObject.GetComponent<Bomb>();
                            // Bombs are triggered through explode and receive no force; kinematic
                            // bodies are skipped entirely.
                            if (cBomb)
                                cBomb.explode();
                            else {
                                Rigidbody rigidbody = cd.Key.GetComponent<Rigidbody>();
                                if (!rigidbody.isKinematic)
                                {
                                    if (!res.m_checkedDamage)
                                    {
                                        // Damage and fracture run once per result, but the forces
                                        // below are added on every step the result stays in the
                                        // window.
                                        res.m_checkedDamage = true;

                                        DynamicMassController mass = cd.Key.gameObject.GetComponent<DynamicMassController>();
                                        if (mass)
                                            mass.m_count = 0;

                                        if (damageController)
                                        {
                                            damageController.damage(res.m_damage, bomb);
                                            // A controller whose strength reaches zero fractures
                                            // with m_isBombSender set and is disabled, and the
                                            // enabled check then blocks a second fracture.
                                            if (damageController.enabled && damageController.isNullStrength())
                                            {
                                                DamageController.DamageInfo damageInfo = new DamageController.DamageInfo();
                                                damageInfo.m_isBombSender = true;
                                                damageController.fracture(damageInfo);
                                                damageController.enabled = false;
                                            }
                                        }
                                    }

                                    rigidbody.AddForceAtPosition(res.m_forceAtPosition, res.m_raycastHit.point, ForceMode.Impulse);
                                    rigidbody.AddForce(res.m_changeVelocityAtCenter, ForceMode.VelocityChange);
                                    rigidbody.AddForce(res.m_forceAtCenter, ForceMode.Force);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Removing during the index loop: stepping i back and refreshing bombCount means
                // the bomb that shifted into this index is still processed.
                m_bombs.Remove(bomb);
                bombCount = m_bombs.Count;
                --i;
            }
        }
	}

    /// <summary>
    /// Clears the bomb's earlier results and queues it, so calling this twice for one bomb queues
    /// it twice.
    /// </summary>
    public void processing(Bomb bomb)
    {
        bomb.m_receivingObjects.Clear();
        m_bombs.Add(bomb);
        Vector3 direction = Vector3.zero;
        int rayCount = bomb.m_rayCount;
        // maxAngle is the step for rayCount evenly spaced rays, and maxY caps z at one full turn
        // plus half a step. Eight rays give a step of about 0.785 rad and a cap of about 6.68 rad.
        float maxAngle  = (2f * (float)Math.PI) / (float)rayCount;
        float maxY = ((float)rayCount * maxAngle) + maxAngle * 0.5f;
        float z = 0;
        for (int i = 0; i < rayCount; ++i)
        {
            z += maxAngle;
            direction.x = bomb.m_radius * Mathf.Cos(z);
            direction.y = bomb.m_radius * Mathf.Sin(z);
            
            // Once extra advances push z past maxY, the remaining rays are not cast, so the circle
            // is not swept twice.
            if (z > maxY)
                break;
            RaycastHit hit;
            bool isRay = Physics.Raycast(bomb.transform.position, direction.normalized, out hit, bomb.m_radius);
            if (isRay)
            {
                // A hit closer than 4 units advances the angle by a further 1.05 steps divided by
                // the distance, giving nearby objects fewer rays; at distance 0.5 this adds 2.1
                // steps.
                if (hit.distance < 4)
                    z += maxAngle * 1.05f / hit.distance;
                if (hit.rigidbody)
                {
                    RaycastResult rr = new RaycastResult();
                    rr.m_raycastHit = hit;
                    rr.m_direction = direction.normalized;
                    rr.m_directionToCenter = hit.collider.transform.position -bomb.transform.position;
                    rr.m_directionToCenter.Normalize();
                    rr.m_damageController = null;
                    rr.m_blockFragment = null;
                    rr.m_checkedDamage = false;
                    rr.m_damageController = hit.collider.GetComponent<DamageController>();
                    Block block = hit.collider.GetComponent<Block>();
                    if (rr.m_damageController)
                        rr.m_damageController.addImpactBomb(bomb);
                    float distance = rr.m_raycastHit.distance;
                    // Power is evaluated 0.8 units beyond the hit. The three vectors are fixed
                    // multiples (10, 260 and 0.05) of direction times power, applied by
                    // FixedUpdate as impulse, force and velocity change.
                    float power = bomb.calculatePower(distance + 0.8f);
                    Vector3 forceDirection = rr.m_direction * power;
                    rr.m_forceAtPosition = forceDirection * 10f;
                    rr.m_forceAtCenter = forceDirection * 260f;
                    rr.m_changeVelocityAtCenter = forceDirection * 0.05f;
                    rr.m_damage = power * bomb.m_deltaDamage;
                    rr.m_blockFragment = hit.collider.GetComponent<BlockFragment>();
                    if (rr.m_blockFragment != null)
                    {
                        rr.m_forceAtPosition *= m_deltaForceToBlockFrag;
                        rr.m_forceAtCenter *= m_deltaForceToBlockFrag;
                    }

                    Bomb cBomb = hit.collider.GetComponent<Bomb>();
                    if (bomb.m_receivingObjects.ContainsKey(rr.m_raycastHit.collider))
                    {
                        List<RaycastResult> ls;
                        ls = bomb.m_receivingObjects[rr.m_raycastHit.collider];
                        ls.Add(rr);
                    }
                    else
                    {
                        List<RaycastResult> ls = new List<RaycastResult>();
                        ls.Add(rr);
                        bomb.m_receivingObjects.Add(rr.m_raycastHit.collider, ls);
                    }
                }
            }
        }

        // normalize receiving objects
        // make only one most closest raycast
        foreach (KeyValuePair<Collider, List<RaycastResult>> keyValue in bomb.m_receivingObjects)
        {
            // An insertion sort by distance in which equal distances keep ray order; only the
            // first element is kept afterwards.
            if (keyValue.Value.Count > 1)
            {
                List<DistInfo> distances = new List<DistInfo>();
                for (int i = 0; i < keyValue.Value.Count; ++i)
                {
                    DistInfo distInfo = new DistInfo();
                    distInfo.m_distance = keyValue.Value[i].m_raycastHit.distance;
                    distInfo.m_pointIndexA = i;
                    distances.Add(distInfo);
                }
                int count = distances.Count;

                for (int i = 1; i < count; i++)
                {
                    DistInfo key = distances[i];
                    int j = i - 1;
                    while ((j >= 0) && (distances[j].m_distance > key.m_distance))
                    {
                        distances[j + 1] = distances[j];
                        j = j - 1;
                    }
                    distances[j + 1] = key;
                }
                RaycastResult res = keyValue.Value[distances[0].m_pointIndexA];
                keyValue.Value.Clear();
                keyValue.Value.Add(res);
            }
            // Runs for every receiving collider, even one with a single result. mass.start
            // receives 1 minus the current m_count, and m_multiplyMass drops by 1.5 once per call
            // when above 1, so 2 becomes 0.5.
            DynamicMassController mass = keyValue.Key.gameObject.GetComponent<DynamicMassController>();
            if (mass)
            {
                mass.start(1-mass.m_count);
                if (mass.m_multiplyMass > 1)
                    mass.m_multiplyMass -= 1.5f;
            }
        }
        
    }
}
