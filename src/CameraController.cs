using UnityEngine;

/// <summary>
/// The level camera, an orthographic camera on the main camera object: zoom and pan driven by
/// InputListener, kept inside limits around the blocks' border taken at level start. The view may
/// reach m_upperLimitDefference above the highest block and m_lowerLimitDefference below the
/// lowest, and its centre stays over the blocks' width. Background layers follow every move and
/// zoom, and the camera's place is kept in SaveSystem so a restart starts where the player was.
/// </summary>
public class CameraController : MonoBehaviour
{
	// Closest zoom, as orthographic size.
	public static float m_minSize = 5.0f;

	public float m_upperLimitDefference = 2.0f;
	public float m_lowerLimitDefference = 1.5f;
	// Pan speed: m_cameraDeltaSpeed is the one in use; InputListener lowers it after a fling and
	// brings it back up to m_srcCameraDeltaSpeed.
	public float m_srcCameraDeltaSpeed = 5.0f;
	public float m_cameraDeltaSpeed = 5.0f;
	// Pan speed while the view is past its limits.
	public float m_cameraDeltaSpeedStop = 1.0f;
	// Share of the way back inside the limits made every frame while there is no pan input.
	public float m_cameraMoveSpeedBack = 0.07f;
	// How fast, per second, the pan follows the input: high follows at once, low glides.
	public float m_smoothCameraMoveDelta = 300.0f;

	// Share of the pending wheel zoom used per second.
	const float m_smoothSizeSpeed = 10.0f;
	const float m_shakeTime = 0.4f;

	static CameraController m_Instance;

	Camera m_camera;
	Vector3 m_position;
	Vector3 m_moveSpeed;
	float m_maxSize;
	float m_bottom;
	float m_top;
	Vector3 m_minConstraint;
	Vector3 m_maxConstraint;
	float m_shake;
	float m_shakeStartTime;

	public static CameraController getInstance()
	{
		return m_Instance;
	}

	void initSingleton()
	{
		if (m_Instance)
			Debug.Log("Error! Create duplicate singleton");
		else
			m_Instance = this;
	}

	public Camera Camera
	{
		get { return m_camera; }
	}

	void Awake()
	{
		initSingleton();
		m_camera = GetComponent<Camera>();
		m_position = transform.position;
	}

	/// <summary>
	/// Needs BlockManager.init to have run. On a fresh visit the
	/// blocks' border is measured and the whole level is shown; after a restart the saved border
	/// and place are used.
	/// </summary>
	public void init()
	{
		SaveSystem saveSystem = SaveSystem.getInstance();
		Vector3[] border = saveSystem.m_borderBlocks;

		if (!saveSystem.m_levelRestarted)
		{
			Bounds bounds = new Bounds();
			bool isFirst = true;
			foreach (Block block in BlockManager.getInstance().m_blocks)
			{
				if (isFirst)
					bounds = block.Renderer.bounds;
				else
					bounds.Encapsulate(block.Renderer.bounds);
				isFirst = false;
			}
			// Left, right, bottom, top.
			border[0] = new Vector3(bounds.min.x, bounds.center.y, 0.0f);
			border[1] = new Vector3(bounds.max.x, bounds.center.y, 0.0f);
			border[2] = new Vector3(bounds.center.x, bounds.min.y, 0.0f);
			border[3] = new Vector3(bounds.center.x, bounds.max.y, 0.0f);
			saveSystem.m_centerBlocks = bounds.center;
		}

		m_bottom = border[2].y - m_lowerLimitDefference;
		m_top = border[3].y + m_upperLimitDefference;
		// The widest zoom shows the whole height allowed, or the blocks' whole width.
		m_maxSize = Mathf.Max(m_minSize, (m_top - m_bottom) * 0.5f,
		                      (border[1].x - border[0].x) * 0.5f / m_camera.aspect);

		// The game area is all the camera can show.
		float halfWidth = m_maxSize * m_camera.aspect;
		m_minConstraint = new Vector3(border[0].x - halfWidth, m_bottom, 0.0f);
		m_maxConstraint = new Vector3(border[1].x + halfWidth, m_top, 0.0f);
		BlockManager.getInstance().setDeactivationBodyPos(m_bottom);

		if (saveSystem.m_levelRestarted)
		{
			resize(saveSystem.m_cameraSize);
			moveTo(saveSystem.m_cameraPosition);
		}
		else
		{
			resize(m_maxSize);
			Vector3 center = saveSystem.m_centerBlocks;
			center.z = m_position.z;
			moveTo(clampPosition(center, m_maxSize));
		}
	}

	void LateUpdate()
	{
		Vector3 shake = Vector3.zero;
		float time = Time.time - m_shakeStartTime;
		if (time < m_shakeTime)
		{
			float amplitude = m_shake * (1.0f - time / m_shakeTime);
			shake.x = Random.Range(-amplitude, amplitude);
			shake.y = Random.Range(-amplitude, amplitude);
		}
		transform.position = m_position + shake;

		SaveSystem.getInstance().m_cameraPosition = m_position;
		SaveSystem.getInstance().m_cameraSize = m_camera.orthographicSize;
	}

	/// <summary>
	/// Pans by the frame's input. Past the limits the pan is slowed to m_cameraDeltaSpeedStop, and
	/// without input the view is drawn back inside.
	/// </summary>
	public void smoothMove(Vector3 move, float deltaTime)
	{
		float size = m_camera.orthographicSize;
		float speed = m_cameraDeltaSpeed;
		if (clampPosition(m_position, size) != m_position)
			speed = m_cameraDeltaSpeedStop;

		m_moveSpeed = Vector3.Lerp(m_moveSpeed, move * speed, m_smoothCameraMoveDelta * deltaTime);
		if (move == Vector3.zero && m_moveSpeed.magnitude < 0.0001f)
			m_moveSpeed = Vector3.zero;

		Vector3 position = m_position + m_moveSpeed;
		if (move == Vector3.zero)
			position += (clampPosition(position, size) - position) * m_cameraMoveSpeedBack;
		moveTo(position);
	}

	/// <summary>
	/// Uses up part of the pending wheel zoom every frame; sizeCamera keeps the rest.
	/// </summary>
	public void smoothSize(ref float sizeCamera, float deltaTime)
	{
		float step = sizeCamera * Mathf.Min(1.0f, m_smoothSizeSpeed * deltaTime);
		sizeCamera -= step;
		size(step * m_cameraDeltaSpeed, true, true, deltaTime);
	}

	/// <summary>
	/// Zooms in by sizeDelta (out when negative), an amount for this frame. isLimitSize keeps the
	/// size between m_minSize and the widest zoom; isLimitPosition then puts the view back inside
	/// its limits.
	/// </summary>
	public void size(float sizeDelta, bool isLimitSize, bool isLimitPosition, float deltaTime)
	{
		float newSize = m_camera.orthographicSize - sizeDelta;
		if (isLimitSize)
			newSize = Mathf.Clamp(newSize, m_minSize, m_maxSize);
		resize(newSize);
		if (isLimitPosition)
			moveTo(clampPosition(m_position, newSize));
	}

	/// <summary>
	/// Shakes the camera when bombs go off, harder for more bombs.
	/// </summary>
	public void animExplosion(int bombCount)
	{
		m_shake = Mathf.Min(bombCount, 4) * 0.06f;
		m_shakeStartTime = Time.time;
	}

	public Vector3 getMinConstraint()
	{
		return m_minConstraint;
	}

	public Vector3 getMaxConstraint()
	{
		return m_maxConstraint;
	}

	Vector3 clampPosition(Vector3 position, float size)
	{
		position.x = Mathf.Clamp(position.x, m_minConstraint.x + m_maxSize * m_camera.aspect,
		                         m_maxConstraint.x - m_maxSize * m_camera.aspect);
		if (m_bottom + size <= m_top - size)
			position.y = Mathf.Clamp(position.y, m_bottom + size, m_top - size);
		else
			position.y = (m_bottom + m_top) * 0.5f;
		return position;
	}

	void moveTo(Vector3 position)
	{
		BackgroundLayerManager.getInstance().move(position - m_position);
		m_position = position;
		transform.position = position;
	}

	void resize(float size)
	{
		BackgroundLayerManager.getInstance().scale(size - m_camera.orthographicSize);
		m_camera.orthographicSize = size;
	}
}
