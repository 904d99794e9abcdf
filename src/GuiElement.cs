/*
 * One GUI item placed by screen fractions or local offsets, with optional mesh colliders, a child
 * list, show/hide that walks the children, and a pop-in/pop-out scale animation. Awake adds
 * colliders and records the rest scale; postInit detects the item type, gathers direct child
 * elements and applies start visibility; init sets the layer and render queue, initialises
 * attached alpha, button and quad components and places the element through removed. move,
 * setPosition and moveFromStatingPos all re-place through removed, and startAnimScale drives the
 * scale state machine in Update, which ends a shrink by calling activate(false).
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiElement : MonoBehaviour {
	
	public enum ElementType
	{
		NULL = 0,
		BUTTON,
		TEXT_AREA,
		IMAGE
	};
	
	public enum ScaleState{
		UNACTIVE = 0,
		ACTIVE_POSITIVE,
		ACTIVE_NEGATIVE
	}
	
	public enum CenterQuad{
		LEFT = 0,
		MIDDLE,
		RIGHT,
		BOTTOM,
		TOP
	} // задает триггер на центр по X/Y для данного квадрата 
		
	public 	bool 				m_isLocalPosition;
	public	bool				m_autoParentCorePivot;
	public  bool                m_isChildSetQueue;
	public 	Vector3				m_position;
	public 	Vector3				m_scale;
	public  GuiElementType 		m_elementType;
	public	string				m_name;
	public  string[] 			m_childNameCreateCollider;
	
	[HideInInspector]
	public  List<GuiElement>	m_children = new List<GuiElement>();
	[HideInInspector]
	public  List<MeshCollider>  m_collider = new List<MeshCollider>();
	
	[HideInInspector]
	public  bool                m_enabled;
	public	bool				m_disabledAutoEnable = false;
	[HideInInspector]
	public 	Vector3 			m_move;
	[HideInInspector]
	public 	ElementType 		m_type;
	[HideInInspector]
	public	bool				m_removeEnabled;
	[HideInInspector]
	public  Transform           m_parent;
	
	public	float				m_pickAlpha        = 0.05f;
	public 	bool				m_startVisibled    = true;
	public	bool				m_isCreateCollider = true;
	public	bool				m_isAutoDestroy	   = true; 
	public	bool				m_isUseQueue       = true;
	public	float				m_alpha            = -1.0f;
	public	bool				m_isSetPosition    = true;
	
	
	//
	// Button's vars
	//
	[HideInInspector]
	public BL_Button			m_buttonComponent;
	
	//
	// User vars
	//
	[HideInInspector]
	public GameObject			m_userObject;
	[HideInInspector]
	public float				m_userFloat;
	[HideInInspector]
	public Vector3				m_userVector;
	[HideInInspector]
	public bool					m_userBool;
	
	[HideInInspector]
	public TextArea				m_textAreaComponent;
	[HideInInspector]
	public MoveController		m_moveController;
	[HideInInspector]
	public ScaleController		m_scaleController;

	//
	// Quad data
	//
	[HideInInspector]
	public  GuiQuad             m_quad;
	
	//
	// scale data
	//
	private	ScaleState			m_scaleState;
	private	Vector3				m_scrScale;
	private Vector3				m_beginScale;
	private	float				m_speedScale;
	private Vector3				m_marginScale;
	
	//
	// event data
	//
	private bool m_initialized = false;
	
	void Awake () 
	{
		m_removeEnabled = true;
		m_enabled       = true;
		
		if (!m_isAutoDestroy)
	    {
	        DontDestroyOnLoad(this.gameObject);
	    }
	    
	    // создаю G-меш
	    if (GetComponent<Renderer>() && m_isCreateCollider)
		{
			MeshCollider g = this.gameObject.AddComponent<MeshCollider>();
			g.convex   = false;
		}
		
		// увеличиваю scale на заданное значение
		this.transform.localScale += m_scale;
		
		// создаю меши(коллайдеры) для квадов/текста/прочего
		if (m_childNameCreateCollider != null)
		{
			for(int i = 0; i < this.transform.childCount; ++i)
			{
				for(int k = 0; k < m_childNameCreateCollider.Length; ++k)
				{
					// Each direct child whose name is listed gets layer 8 and its own collider,
					// kept in m_collider so activate toggles it; break stops at the first matching
					// name so a child never gets two colliders.
					if (this.transform.GetChild(i).name == m_childNameCreateCollider[k])
					{
						this.transform.GetChild(i).gameObject.layer = 8;
				    	
						MeshCollider g = this.transform.GetChild(i).gameObject.AddComponent<MeshCollider>();
						m_collider.Add(g);
						g.convex = false;
						
						break;
					}
				}
			}
		}
	
		// Taken after m_scale was added, so this is the rest scale that ResetScale, init and the
		// animation return to.
		m_scrScale  = this.transform.localScale;
		m_scaleState = ScaleState.UNACTIVE;
	}
	
	public void ResetScale(){
		transform.localScale = m_scrScale;
	}

	void Update()
	{
		float deltaScaleTime = 0.0f;
		
		// Time.deltaTime is scaled, so dividing by timeScale gives real time: 0.01 at timeScale
		// 0.5 gives 0.02; at timeScale 0 the step stays 0 and the animation freezes.
		if (Time.timeScale > 0.000001f)
			deltaScaleTime = Time.deltaTime / Time.timeScale;
		
		switch(m_scaleState)
		{
			case ScaleState.ACTIVE_POSITIVE:
			{
				// Lerps toward the rest scale plus the margin, so the rest scale is crossed.
				Vector3 s = Vector3.Lerp(this.transform.localScale, 
			                             m_scrScale + m_marginScale,
										 m_speedScale * deltaScaleTime);
				
				// Lerp only approaches its target, so aiming a margin past rest lets every axis
				// cross it; speed 12 at 0.016 s closes 19.2% of the gap per frame, and on crossing
				// the scale snaps to rest.
				if (s.x > m_scrScale.x && s.y > m_scrScale.y && s.z > m_scrScale.z)
				{
					this.transform.localScale = m_scrScale;
					m_scaleState = ScaleState.UNACTIVE;
				}
				else
				{
					this.transform.localScale = s;
				}
				break;
			}
			
			case ScaleState.ACTIVE_NEGATIVE:
			{
				Vector3 s = Vector3.Lerp(this.transform.localScale,
			                             m_beginScale - m_marginScale,
										 m_speedScale * deltaScaleTime);
				
				// Shrinking ends once every axis is below the start scale; the rest scale is put
				// back while the element is hidden.
				if (s.x < m_beginScale.x && s.y < m_beginScale.y && s.z < m_beginScale.z)
				{
					this.transform.localScale = m_scrScale;
					m_scaleState = ScaleState.UNACTIVE;
					
					activate(false);
				}
				else
				{
					this.transform.localScale = s;
				}
				break;
			}
		}
	}

	void FixedUpdate()
	{
	}
	
	public void onDestroy()
	{
		if (!m_isAutoDestroy)
		{
			if (m_autoParentCorePivot)
				this.transform.parent = null; // повисаем в воздухе, чтобы не грохнуть, после выгрузки GuiManager
			
			this.gameObject.active = true;
		}
	}
	
	public void init()
	{
		// m_initialized is set only in postInit, so this block runs on each init call until
		// postInit has run.
		if (!m_initialized)
		{
			this.gameObject.layer = 8;
			
			if (this.GetComponent<Renderer>() != null)
			{
				RenderQueue rq = this.GetComponent<RenderQueue>();
				// An existing RenderQueue component is left as is.
				if (!rq && m_isUseQueue)
            	{
					RenderQueueGroups.getInstance()
									 .setRenderQueue(this.gameObject, RenderQueueGroups.QueueGroup.RQ_GUI_ELEMENT, m_isChildSetQueue);
            	}
			}

            AlphaController alpha = this.GetComponent<AlphaController>();
            if (alpha)
            {
                alpha.init();
            }
		}
		
		// сбрасываю scale
		this.transform.localScale = m_scrScale;
		
		BL_Button btn = this.GetComponent<BL_Button>();
		if (btn) {
			btn.init();
		}
		
		if (m_autoParentCorePivot)
			this.transform.parent = GuiManager.getInstance().m_guiCorePivot.transform;		
		
		m_quad = this.GetComponent<GuiQuad>();
        if (m_quad)
        {
            m_quad.init();
        }
        		
		// Placement comes after reparenting to the core pivot, so a local position is taken
		// relative to that pivot.
		removed();
	}
	
	
	public void removed()
	{
		if (m_removeEnabled)
		{
			float w = (float)Screen.width;
			float h = (float)Screen.height; 
			
			if (m_isSetPosition)
			{
				Vector3 pos  = Vector3.zero;
				// Screen mode: position plus move are screen fractions; on 1920×1080, x 0.5 + 0.1
				// gives pixel 1152. The point goes through Camera.main and the current z is kept.
				if (!m_isLocalPosition)
				{
					Vector3 scrToScr = Vector3.zero;
					scrToScr.x = w * (m_position.x + m_move.x);
					scrToScr.y = h * (m_position.y + m_move.y);
					
					pos = Camera.main.ScreenToWorldPoint(scrToScr);
					pos.z = transform.position.z;
					transform.position = pos;
				}
				else
				{
					pos = m_position + m_move;
					this.transform.localPosition = pos;
				}
			}
		}
	}
	
	public void move(Vector3 move)
	{
		// Offsets accumulate here, while moveFromStatingPos replaces them.
		m_move += move;
		removed();
	}
	
	public void setPosition(Vector3 pos)
	{
		m_position = pos;
		removed();
	}

	public void activate(bool _enabled, bool isUseActive = true, bool isChildren = true)
	{
		enabled = _enabled;
		GKitUtils.getInstance().setChildRenderer(this.gameObject, _enabled);

		if (GetComponent<Renderer>())
		{
			GetComponent<Renderer>().enabled = _enabled;
			
			// деактивирую сам объект через active
			if (isUseActive)
			    this.gameObject.active = _enabled;
				
			if (GetComponent<Collider>()) {
				GetComponent<Collider>().enabled = _enabled;
			}
		}
		
		// деактивирую детеи
		if (isChildren)
		{
			// Children with m_disabledAutoEnable are skipped. A child with a renderer is recursed
			// with default arguments, so isUseActive counts as true for it whatever was passed; a
			// child without a renderer only has its collider toggled.
			foreach(GuiElement go in m_children)
			{
				if (!go.m_disabledAutoEnable)
				{
					if (go.GetComponent<Renderer>())
					{
						go.GetComponent<Renderer>().enabled = _enabled;
						go.activate(_enabled);
					
						// деактивирую сам объект через active
						 if (isUseActive)
			           		 go.gameObject.active = _enabled;
					}
				
					if (go.GetComponent<Collider>())
						go.GetComponent<Collider>().enabled = _enabled;
				}
			}
		}
		 
		// коллайдеры
		foreach(MeshCollider go in m_collider)
		{
			go.GetComponent<Collider>().enabled = _enabled;
		}
		
		// оповещаю о показе/скрытии
		if (_enabled)
		{
			BL_Button button = this.GetComponent<BL_Button>();
			if (button != null) {
				button.updateSing();
			}
			
			GuiListener.getInstance().onGuiElementShow(this);
		}
		else
		{
            GuiListener.getInstance().onGuiElementHide(this);
		}
	}
	
	public void startAnimScale(bool isPositive = true, float speed = 12f, float beginScale = 0.1f, float margin = 0.01f)
	{
		// A call while an animation is running is ignored.
		if (m_scaleState == ScaleState.UNACTIVE)
		{
			m_speedScale = speed;
			m_marginScale.Set(margin, margin, margin);
			
			// Growing shows the element first and starts from beginScale (0.1 by default);
			// shrinking starts from rest and ends once every axis is below beginScale.
			if (isPositive)
			{
				activate(true);
				m_beginScale.Set(beginScale, beginScale, beginScale);
				this.transform.localScale = m_beginScale;
			
				m_scaleState = ScaleState.ACTIVE_POSITIVE;
			}
			else
			{
				m_beginScale.Set(beginScale, beginScale, beginScale);
				this.transform.localScale = m_scrScale;
				
				m_scaleState = ScaleState.ACTIVE_NEGATIVE;
			}
		}
	}
	
	
	public void postInit()
	{
		m_buttonComponent  = this.GetComponent<BL_Button>();
		m_textAreaComponent  = this.GetComponent<TextArea>();
		
		if (m_textAreaComponent)
		{
			// A TextArea takes precedence over a BL_Button when both are present.
			m_type = ElementType.TEXT_AREA; 
			m_textAreaComponent.init();
			m_textAreaComponent.m_guiElement = this;
		}
		else if (m_buttonComponent)
		{
		    m_type = ElementType.BUTTON;
		}
		else
		{
			m_type = ElementType.NULL;
		}
		
		// ищем детей
		for( int i = 0; i < this.transform.childCount; ++i)
		{
			GuiElement g = this.transform.GetChild(i).GetComponent<GuiElement>();
			// Only direct children are gathered, and the Contains check lets postInit run again
			// without duplicates.
			if (g && !m_children.Contains(g))
			{
				m_children.Add(g);
			}
		}
		
		// если прозрачность задана, то ставим ее сразу 60%
		if (m_alpha >= 0.0f)
		{
			Color c = GetComponent<Renderer>().material.color;
			c.r = 0.0f;
			c.g = 0.0f;
			c.b = 0.0f;
			c.a = 0.6f;
			GetComponent<Renderer>().material.color = c;
		}
		
		//
		// Первая инициализация
		//
		if (!m_initialized)
		{
			m_initialized = true;
			
			// Start visibility is applied only the first time, so later postInit calls don't hide
			// an element shown since.
			if (!m_startVisibled)
			{
				activate(false);
			}
		}
		
		m_moveController   = this.GetComponent<MoveController>();
		if (m_moveController)
		{
			m_moveController.m_srcPosition = this.transform.localPosition;
		}
		
		m_scaleController = this.GetComponent<ScaleController>();
	}
	
	public void moveFromStatingPos(Vector3 move)
	{
		m_move = move;
		removed();
	}
	
	public ScaleState getScaleState()
	{
		return m_scaleState;
	}
	
	public void setEnable(bool _enabled)
	{
		m_enabled = _enabled;
		// Changes flags only, one level down; m_disabledAutoEnable children keep theirs.
		foreach(GuiElement go in m_children)
		{
			if (!go.m_disabledAutoEnable) {
				go.m_enabled = _enabled;
			}
		}
	}
	
	public GuiElement getChild(string name)
	{
		// First direct child with a matching m_name wins; null when none matches.
		foreach(GuiElement go in m_children)
		{
			if (go.m_name == name)
				return go;
		}
		
		return null;
	}
}
