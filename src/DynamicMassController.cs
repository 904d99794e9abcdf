using UnityEngine;

/// <summary>
/// Makes a body heavier for a while after a blast reaches it and then brings its mass back: start
/// adds the body's own mass times m_multiplyMass times the given factor, and every physics step
/// takes away part of what was added. The owner waits for isReturnedToStart before it finishes a
/// fracture, which lets the pieces fly for a moment first.
/// </summary>
public class DynamicMassController : MonoBehaviour
{
	public float m_multiplyMass = 2.0f;
	// 1 once a blast has made the body heavier; ExplosionManager sets it back to 0 when that
	// blast's damage lands, and a second blast before then adds nothing (it starts with 1 - m_count).
	[HideInInspector]
	public int m_count;

	// Share of the added mass taken away per second.
	const float m_returnSpeed = 2.5f;

	private float m_addedMass;
	private float m_srcMass;

	public void start(float factor)
	{
		Rigidbody body = GetComponent<Rigidbody>();
		m_srcMass = body.mass - m_addedMass;
		m_addedMass += m_srcMass * m_multiplyMass * factor;
		body.mass = m_srcMass + m_addedMass;
		m_count = 1;
	}

	/// <summary>
	/// True once the added mass is down to margin or less; a body never made heavier is there at
	/// once.
	/// </summary>
	public bool isReturnedToStart(float margin)
	{
		return Mathf.Abs(m_addedMass) <= margin;
	}

	void FixedUpdate()
	{
		if (m_addedMass != 0.0f)
		{
			m_addedMass -= m_addedMass * Mathf.Min(1.0f, m_returnSpeed * Time.fixedDeltaTime);
			if (Mathf.Abs(m_addedMass) < 0.01f)
				m_addedMass = 0.0f;
			GetComponent<Rigidbody>().mass = m_srcMass + m_addedMass;
		}
	}
}
