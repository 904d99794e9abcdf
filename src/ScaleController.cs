/*
 * Unity component that plays a pulsing scale animation on its transform. The scale grows toward
 * the source plus the max offset, then shrinks toward the source minus the min offset. This
 * repeats until an iteration limit is reached, after which the scale eases back to the start and
 * the component disables itself. enableScale captures the current scale and starts the cycle,
 * Update runs the state machine, and getState lets callers poll for INACTIVE.
 */
using UnityEngine;

public class ScaleController : MonoBehaviour {

	public enum ScaleState {
		INACTIVE,
		UP,
		DOWN,
		TO_SOURCE_STATE
	}

	public int m_iterationCount;
	public float m_upSpeedScale;
	public float m_downSpeedScale;
	public Vector3 m_maxLocalScale;
	public Vector3 m_minLocalScale;
	public Vector3 m_upMargeLocalScale;
	public Vector3 m_downMargeLocalScale;
	public bool m_isDownEnd;

	Vector3 m_margeUpLocalScale;
	Vector3 m_margeDownLocalScale;
	Vector3 m_margeBackLocalScale;
	Vector3 m_srcLocalScale;
	Vector3 m_toUpLocalScale;
	Vector3 m_toDownLocalScale;
	Vector3 m_toSrcLocalScale;
	ScaleState m_scaleState;
	int m_iteration;

	void Awake()
	{
		// Starts disabled, so Update runs only after enableScale.
		enabled = false;
		m_scaleState = ScaleState.INACTIVE;
		switch(Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.Android:
			// On iOS and Android both lerp rates are cut by 15 percent; for example, 10 becomes
			// 8.5.
			m_upSpeedScale *= 0.85f;
			m_downSpeedScale *= 0.85f;
			break;
		}
	}

	void Update()
	{
		Vector3 scale = Vector3.zero;
		switch(m_scaleState)
		{
		case ScaleState.UP:
			// A lerp factor of speed times deltaTime moves a fraction of the remaining distance
			// each frame, so the target is approached but not reached; each phase ends when the
			// margin thresholds are crossed.
			scale = Vector3.Lerp(transform.localScale, m_toUpLocalScale, m_upSpeedScale * Time.deltaTime);
			transform.localScale = scale;
			if(scale.x >= m_margeUpLocalScale.x && scale.y >= m_margeUpLocalScale.y && scale.z >= m_margeUpLocalScale.z)
			{
				// The post-increment compares the old count. With m_iterationCount 2, UP ends at
				// iterations 0 and 1 (going DOWN), and at 2 it returns to source, so there are
				// three grows and two shrinks.
				if(m_iteration++ >= m_iterationCount)
				{
					m_scaleState = ScaleState.TO_SOURCE_STATE;
				}
				else
				{
					m_scaleState = ScaleState.DOWN;
				}
			}
			break;
		case ScaleState.DOWN:
			scale = Vector3.Lerp(transform.localScale, m_toDownLocalScale, m_downSpeedScale * Time.deltaTime);
			transform.localScale = scale;
			if(scale.x <= m_margeDownLocalScale.x && scale.y <= m_margeDownLocalScale.y && scale.z <= m_margeDownLocalScale.z)
			{
				// When m_isDownEnd is set, the first finished shrink ends the cycle whatever the
				// iteration count.
				if(m_isDownEnd)
				{
					m_scaleState = ScaleState.TO_SOURCE_STATE;
				}
				else
				{
					m_scaleState = ScaleState.UP;
				}
			}
			break;
		case ScaleState.TO_SOURCE_STATE:
			scale = Vector3.Lerp(transform.localScale, m_toSrcLocalScale, m_upSpeedScale * Time.deltaTime);
			transform.localScale = scale;
			if(scale.x <= m_margeBackLocalScale.x && scale.y <= m_margeBackLocalScale.y && scale.z <= m_margeBackLocalScale.z)
			{
				// Snaps exactly back to the captured source scale before stopping.
				transform.localScale = m_srcLocalScale;
				m_scaleState = ScaleState.INACTIVE;
				enabled = false;
			}
			break;
		}
	}

	public void enableScale()
	{
		// Calls made while running are ignored, so the source scale is not captured again in
		// mid-animation.
		if(!enabled)
		{
			enabled = true;
			m_scaleState = ScaleState.UP;
			m_srcLocalScale = transform.localScale;
			// Example: with source 1, max 0.2 and up margin 0.05, the target is 1.2 and UP ends at
			// 1.15; with min 0.1 and down margin 0.05, the target is 0.9 and DOWN ends at 0.95.
			m_toUpLocalScale = m_srcLocalScale + m_maxLocalScale;
			m_toDownLocalScale = m_srcLocalScale - m_minLocalScale;
			// Aiming 0.01 below the source lets the lerp cross the back threshold even when the up
			// margin is zero.
			m_toSrcLocalScale = m_srcLocalScale - new Vector3(0.01f, 0.01f, 0.01f);
			m_margeUpLocalScale = m_toUpLocalScale - m_upMargeLocalScale;
			m_margeDownLocalScale = m_toDownLocalScale + m_downMargeLocalScale;
			// The back threshold is source plus up margin. When the cycle ends from DOWN, the
			// scale is already below it, so TO_SOURCE_STATE finishes on its first frame.
			m_margeBackLocalScale = m_srcLocalScale + m_upMargeLocalScale;
			m_iteration = 0;
		}
	}

	public ScaleState getState()
	{
		return m_scaleState;
	}
}
