using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays particle effects made from prefabs that hold ParticleSystems, on the prefab object or its
/// children. Each prefab gets one copy, made in Start, or at its first play when
/// m_isDynamicallyCreate is set; the copy is never a child of this object, so hiding the object
/// does not cut the effect off. m_isPlaying stays true until every system of the played copies has
/// stopped.
/// </summary>
public class ParticleSystemController : MonoBehaviour
{
	// Tells several controllers on one object apart (Bomb looks for "impact").
	public string m_name;
	public GameObject[] m_particleSystemPrefab;
	public bool m_isDynamicallyCreate;
	// Added to the z of every play position.
	public float m_reposZ;

	[HideInInspector]
	public bool m_isPlaying;

	private GameObject[] m_particleSystems;
	private List<ParticleSystem> m_playing = new List<ParticleSystem>();
	private GameObject m_lastPlayed;

	void Start()
	{
		if (!m_isDynamicallyCreate)
		{
			for (int i = 0; i < m_particleSystemPrefab.Length; i++)
				getParticles(i);
		}
	}

	void Update()
	{
		if (m_isPlaying)
		{
			m_playing.RemoveAll(ps => !ps || !ps.isPlaying);
			m_isPlaying = m_playing.Count > 0;
		}
	}

	public void play(int index, Vector3 position)
	{
		start(getParticles(index), position);
	}

	/// <summary>
	/// The copy's forward axis is turned to the direction, the way a cone emitter sprays.
	/// </summary>
	public void play(int index, Vector3 position, Vector3 direction)
	{
		GameObject particles = getParticles(index);
		particles.transform.rotation = Quaternion.LookRotation(direction);
		start(particles, position);
	}

	public void play(int index, Transform target)
	{
		GameObject particles = getParticles(index);
		particles.transform.rotation = target.rotation;
		start(particles, target.position);
	}

	/// <summary>
	/// Spreads the last played effect over the given object: the copy takes its rotation and scale,
	/// so the particles come out of the whole object rather than a point.
	/// </summary>
	public void setEmitterObject(GameObject emitter)
	{
		m_lastPlayed.transform.rotation = emitter.transform.rotation;
		m_lastPlayed.transform.localScale = emitter.transform.localScale;
	}

	private GameObject getParticles(int index)
	{
		if (m_particleSystems == null || !m_particleSystems[index])
			create(index);
		return m_particleSystems[index];
	}

	private void start(GameObject particles, Vector3 position)
	{
		position.z += m_reposZ;
		particles.transform.position = position;
		particles.SetActive(true);

		foreach (ParticleSystem ps in particles.GetComponentsInChildren<ParticleSystem>())
		{
			ps.Play();
			m_playing.Add(ps);
		}
		m_lastPlayed = particles;
		m_isPlaying = true;
	}

	private void create(int index)
	{
		if (m_particleSystems == null)
			m_particleSystems = new GameObject[m_particleSystemPrefab.Length];

		GameObject particles = Instantiate(m_particleSystemPrefab[index]) as GameObject;
		// Kept off until played, so a prefab that plays on awake does not go off at once.
		particles.SetActive(false);
		m_particleSystems[index] = particles;
	}
}
