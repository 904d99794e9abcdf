using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Floating score texts: each rises m_height (local units) above where it was put, easing at its
/// own speed and fading out on the way, and is destroyed on arrival. While any is showing,
/// isAddScoreShow keeps the round open.
/// </summary>
public class AddScoreShow : MonoBehaviour {

	public GameObject m_prefabText;		// GuiElement with a TextArea, for create
	public float      m_height = 1.5f;
	public float      m_speed  = 6.0f;		// speed of the texts made by create

	private List<GuiElement> m_elements = new List<GuiElement>();

	private static AddScoreShow m_Instance;

	public static AddScoreShow getInstance()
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

	void Awake()
	{
		initSingleton();
	}

	void Update()
	{
		float deltaTime = 0.0f;
		if (Time.timeScale > 0.000001f)
			deltaTime = Time.deltaTime / Time.timeScale;

		for (int i = m_elements.Count - 1; i >= 0; --i)
		{
			GuiElement element = m_elements[i];

			// m_userVector is the top, m_userFloat the speed
			Vector3 pos = Vector3.Lerp(element.transform.localPosition, element.m_userVector, element.m_userFloat * deltaTime);
			element.transform.localPosition = pos;

			float rest = (element.m_userVector.y - pos.y) / m_height;
			if (rest < 0.01f)
			{
				m_elements.RemoveAt(i);
				Object.Destroy(element.gameObject);
			}
			else
			{
				GKitUtils.getInstance().setAlpha(element.gameObject, rest, true);
			}
		}
	}

	/// <summary>
	/// Starts the text of an element already placed; speed is the rate of its ease upward.
	/// </summary>
	public void addElement(GuiElement element, float speed)
	{
		element.m_userFloat  = speed;
		element.m_userVector = element.transform.localPosition + new Vector3(0.0f, m_height, 0.0f);
		m_elements.Add(element);
	}

	/// <summary>
	/// Shows "+score" of addScore at its object's position plus offset; isAddScore also adds the
	/// score to ScoreSystem.
	/// </summary>
	public void create(AddScore addScore, Vector3 offset, bool isAddScore)
	{
		GameObject go = (GameObject)Instantiate(m_prefabText);
		GuiElement element = go.GetComponent<GuiElement>();
		element.transform.parent = GuiManager.getInstance().m_guiCorePivot.transform;

		GuiManager.getInstance().addElement(element, true);
		element.m_textAreaComponent.setText("+" + addScore.m_score.ToString());

		// Keeps the prefab's own depth in front of the button.
		Vector3 position = addScore.transform.position + offset;
		position.z += m_prefabText.transform.position.z;
		element.transform.position = position;

		if (isAddScore)
			ScoreSystem.getInstance().addScore(addScore.m_score);

		addElement(element, m_speed);
	}

	public bool isAddScoreShow()
	{
		return m_elements.Count > 0;
	}
}
