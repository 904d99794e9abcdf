using UnityEngine;

/// <summary>
/// Slides a GUI element between its source position (m_srcPosition, taken by GuiElement.postInit)
/// and its hidden position m_srcPosition + m_hideOffset, in local space. It is enabled only while a
/// move runs and disables itself when the element arrives.
/// </summary>
public class MoveController : MonoBehaviour {

	public Vector3 m_hideOffset;
	public float   m_speed = 10.0f;		// local units per real second

	[HideInInspector]
	public Vector3 m_srcPosition;

	private Vector3 m_target;
	private bool    m_isReturn;

	void Awake()
	{
		// The element rests at its source position until the first start.
		m_isReturn = true;
		enabled = false;
	}

	void Update()
	{
		// Real time, so the in-game GUI still slides away during the pause.
		float deltaTime = 0.0f;
		if (Time.timeScale > 0.000001f)
			deltaTime = Time.deltaTime / Time.timeScale;

		transform.localPosition = Vector3.MoveTowards(transform.localPosition, m_target, m_speed * deltaTime);
		if (transform.localPosition == m_target)
			enabled = false;
	}

	/// <summary>
	/// Moves the element to its hidden position; immediately puts it there without a slide.
	/// </summary>
	public void start(bool immediately = false)
	{
		m_isReturn = false;
		moveTo(m_srcPosition + m_hideOffset, immediately);
	}

	/// <summary>
	/// Moves the element back to its source position.
	/// </summary>
	public void startReturn(bool immediately = false)
	{
		m_isReturn = true;
		moveTo(m_srcPosition, immediately);
	}

	public bool isComplete()
	{
		return !enabled;
	}

	/// <summary>
	/// True when the last move started was a return.
	/// </summary>
	public bool isReturn()
	{
		return m_isReturn;
	}

	private void moveTo(Vector3 target, bool immediately)
	{
		m_target = target;
		if (immediately)
		{
			transform.localPosition = target;
			enabled = false;
		}
		else
		{
			enabled = true;
		}
	}
}
