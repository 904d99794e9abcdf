using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene singleton that owns the scene's GUI: init() loads the fonts under the core pivot, runs
/// init and then postInit on every GuiElement of the scene and builds the side menus. The input
/// listeners pass the pointer to injectClick each frame, which picks the element under it (layer 8
/// colliders) and reports presses and releases through the two notify delegates.
/// </summary>
public class GuiManager : MonoBehaviour
{
	public GameObject m_guiCorePivot;

	public delegate void delegateGuiElementDown(GuiElement element);
	public delegate void delegateGuiElementUp(GuiElement element);

	[HideInInspector]
	public delegateGuiElementDown notifyGuiElementDown;
	[HideInInspector]
	public delegateGuiElementUp notifyGuiElementUp;

	private List<GuiElement> m_elements = new List<GuiElement>();

	private GuiElement m_elementDown;		// элемент, на котором началось нажатие
	private bool m_isPressed;
	private bool m_isFocus;
	private bool m_isFocusDown;

	private float   m_cameraSize;
	private Vector3 m_pivotScale;
	private Vector3 m_pivotOffset;

	private static GuiManager m_Instance;

	public static GuiManager getInstance()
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

	/// <summary>
	/// Fonts first, because text areas build their meshes in postInit. Every element gets init
	/// before any gets postInit, then each side menu is handed to GuiListener.onInitLMenu.
	/// </summary>
	public void init()
	{
		FontManager.getInstance().init(m_guiCorePivot);

		GuiElement[] elements = Object.FindObjectsOfType(typeof(GuiElement)) as GuiElement[];
		foreach (GuiElement element in elements)
		{
			m_elements.Add(element);
			element.init();
		}
		foreach (GuiElement element in elements)
		{
			element.postInit();
		}

		ButtonLMenu[] menus = Object.FindObjectsOfType(typeof(ButtonLMenu)) as ButtonLMenu[];
		foreach (ButtonLMenu menu in menus)
		{
			GuiListener.getInstance().onInitLMenu(menu);
		}

		// The GUI was placed for the camera as it is now; update keeps it there on screen.
		m_cameraSize  = Camera.main.orthographicSize;
		m_pivotScale  = m_guiCorePivot.transform.localScale;
		m_pivotOffset = m_guiCorePivot.transform.position - Camera.main.transform.position;
	}

	/// <summary>
	/// isInit false is for an element whose init and postInit have already been run by the caller.
	/// </summary>
	public void addElement(GuiElement element, bool isInit)
	{
		if (isInit)
		{
			element.init();
			element.postInit();
		}
		m_elements.Add(element);
	}

	public GuiElement getElement(string name)
	{
		foreach (GuiElement element in m_elements)
		{
			if (element.m_name == name)
				return element;
		}
		return null;
	}

	public GameObject getObjectOfElement(string name)
	{
		GuiElement element = getElement(name);
		if (element)
			return element.gameObject;
		return null;
	}

	public GameObject getParentObject(string name)
	{
		return getElement(name).transform.parent.gameObject;
	}

	public TextArea getTextArea(string name)
	{
		GuiElement element = getElement(name);
		if (element)
			return element.m_textAreaComponent;
		return null;
	}

	/// <summary>
	/// The core pivot follows the camera and grows with its zoom, so the GUI keeps its place and
	/// size on screen while the camera moves.
	/// </summary>
	public void update()
	{
		float zoom = Camera.main.orthographicSize / m_cameraSize;

		Vector3 scale = m_pivotScale * zoom;
		scale.z = m_pivotScale.z;
		m_guiCorePivot.transform.localScale = scale;

		Vector3 offset = m_pivotOffset * zoom;
		offset.z = m_pivotOffset.z;
		m_guiCorePivot.transform.position = Camera.main.transform.position + offset;
	}

	/// <summary>
	/// isFucusDown outlives the release by one frame, so the frame of the release still reads as a
	/// press on the GUI.
	/// </summary>
	public void updateFocus()
	{
		if (!m_isPressed)
			m_isFocusDown = false;
	}

	public void injectClick(Vector3 position, bool down, bool up)
	{
		GuiElement element = null;

		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(position);
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << 8))
			element = getElementOfCollider(hit.collider);

		m_isFocus = element != null;

		if (down)
		{
			m_isPressed   = true;
			m_isFocusDown = m_isFocus;

			// A disabled element holds the focus but takes no press.
			if (element && element.m_enabled)
			{
				m_elementDown = element;

				BL_Button button = element.m_buttonComponent;
				if (button)
				{
					button.onMouseDown();

					ButtonLMenu menu = button.transform.parent.GetComponent<ButtonLMenu>();
					if (menu)
						menu.onButtonDown(button.m_type);
				}

				if (notifyGuiElementDown != null)
					notifyGuiElementDown(element);
			}
		}

		if (m_elementDown)
		{
			BL_Button button = m_elementDown.m_buttonComponent;
			if (element != m_elementDown && !up)
			{
				// Leaving the element lets go of it, except for buttons that stay pressed until
				// the release (sliders).
				if (!button || button.onMouseUpCutsorOut(false))
					m_elementDown = null;
			}
			if (button && m_elementDown)
			{
				Vector3 worldPos = Camera.main.ScreenToWorldPoint(position);
				button.update(worldPos - button.transform.position, worldPos);
			}
		}

		if (up)
		{
			m_isPressed = false;

			if (m_elementDown)
			{
				if (m_elementDown.m_buttonComponent)
					m_elementDown.m_buttonComponent.onMouseUp();

				// Only a release over the pressed element counts as a click.
				if (element == m_elementDown && notifyGuiElementUp != null)
					notifyGuiElementUp(element);

				m_elementDown = null;
			}
		}
	}

	public bool isFucus()
	{
		return m_isFocus;
	}

	public bool isFucusDown()
	{
		return m_isFocusDown;
	}

	/// <summary>
	/// Called before a scene load: the font objects and the elements kept between scenes are
	/// detached from the core pivot, so they outlive this scene.
	/// </summary>
	public void shutdown()
	{
		FontManager.getInstance().free();

		foreach (GuiElement element in m_elements)
		{
			element.onDestroy();
		}
		m_elements.Clear();
	}

	/// <summary>
	/// A collider made for a child (m_childNameCreateCollider) picks the element that made it.
	/// </summary>
	private GuiElement getElementOfCollider(Collider collider)
	{
		Transform parent = collider.transform.parent;
		if (parent)
		{
			GuiElement element = parent.GetComponent<GuiElement>();
			if (element && element.m_collider.Contains(collider as MeshCollider))
				return element;
		}
		return collider.GetComponent<GuiElement>();
	}
}
