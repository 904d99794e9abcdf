using UnityEngine;

/// <summary>
/// One button of a ButtonLMenu. A move eases toward its target at the given speed and ends once it
/// slows below its limit: REMOVE ends ACTIVE, REMOVE_HIDE ends HIDE. Positions are local.
/// </summary>
public class MenuButton
{
	public enum State
	{
		HIDE,
		REMOVE_HIDE,
		ACTIVE,
		REMOVE
	}

	public BL_Button m_button;
	public Vector3   m_srcPosition;
	public State     m_state;

	private Vector3 m_position;
	private int     m_axis;
	private float   m_speed;
	private float   m_limit;

	public MenuButton(BL_Button button)
	{
		m_button      = button;
		m_srcPosition = button.transform.localPosition;
		m_state       = State.ACTIVE;
	}

	public State getState()
	{
		return m_state;
	}

	/// <summary>
	/// Shows the button; its state is left as it is.
	/// </summary>
	public void show()
	{
		m_button.m_guiElement.activate(true);
	}

	public void hide()
	{
		m_button.m_guiElement.activate(false);
		m_state = State.HIDE;
	}

	public void update(float deltaTime)
	{
		if (m_state == State.REMOVE || m_state == State.REMOVE_HIDE)
		{
			Vector3 pos = Vector3.Lerp(m_button.transform.localPosition, m_position, m_speed * deltaTime);

			// The ease slows down near the target; once its speed along the axis is under the
			// limit (units per second) the button lands on the target.
			if (Mathf.Abs(m_position[m_axis] - pos[m_axis]) * m_speed < m_limit)
			{
				pos = m_position;

				if (m_state == State.REMOVE)
					m_state = State.ACTIVE;
				else
					m_state = State.HIDE;
			}

			m_button.transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Moves the button to position; axis is the coordinate (0 x, 1 y) that the move is along.
	/// </summary>
	public void enableRemove(Vector3 position, int axis, float speed, float limit)
	{
		setRemove(position, axis, speed, limit);
		m_state = State.REMOVE;
	}

	public void enableRemoveToHide(Vector3 position, int axis, float speed, float limit)
	{
		setRemove(position, axis, speed, limit);
		m_state = State.REMOVE_HIDE;
	}

	private void setRemove(Vector3 position, int axis, float speed, float limit)
	{
		m_position = position;
		m_axis     = axis;
		m_speed    = speed;
		m_limit    = limit;
	}
}
