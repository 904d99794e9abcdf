using UnityEngine;

/// <summary>
/// Destruction gauge: its object is the bar's fill, scaled on x from 0 to its own scale at 100
/// percent, so its mesh starts at local x 0. The shown percent runs toward the set one at m_speed
/// percent per second, and the component disables itself once it has caught up. It registers
/// with DestructionSystem on Start.
/// </summary>
public class ScaleFracture : MonoBehaviour {

	public float m_speed = 50.0f;

	private float   m_percent;
	private float   m_showPercent;
	private Vector3 m_srcScale;

	void Awake()
	{
		m_srcScale = transform.localScale;
	}

	void Start()
	{
		DestructionSystem.getInstance().m_scaleFracture = this;
	}

	void Update()
	{
		float deltaTime = 0.0f;
		if (Time.timeScale > 0.000001f)
			deltaTime = Time.deltaTime / Time.timeScale;

		m_showPercent = Mathf.MoveTowards(m_showPercent, m_percent, m_speed * deltaTime);

		Vector3 scale = m_srcScale;
		scale.x *= m_showPercent / 100.0f;
		transform.localScale = scale;

		if (m_showPercent == m_percent)
			enabled = false;
	}

	public void setPercent(int percent)
	{
		m_percent = percent;
		enabled = true;
	}
}
