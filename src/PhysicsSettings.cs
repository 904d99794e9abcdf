/*
 * Holds physics values that PhysicsSettingsController copies into Unity's global Physics settings.
 */
using UnityEngine;

public class PhysicsSettings : MonoBehaviour
{
    public float m_sleepThreshold;
    public float m_contactOffset;
    public int m_solverIterations;
    public int m_solverVelocityIterations;
}
