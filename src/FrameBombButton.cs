/*
 * Keeps a fading overlay attached to the object it was last given, copying that object's local
 * position plus an offset and its local scale plus a fixed addition every frame. setButton picks
 * the target: from HIDDEN it snaps there and fades in; otherwise it fades out, and FixedUpdate
 * switches to the stored next target once AlphaController reports INVISIBLE, then fades in again.
 * Only Awake sets HIDDEN, so after the first target every change goes through a fade-out.
 */
using UnityEngine;

public class FrameBombButton : MonoBehaviour {
	public enum State
	{
		TO_SHOW=0,
		TO_HIDE,
		SHOWED,
		HIDDEN
	}
	
	private AlphaController m_alphaController;
	private State			m_state;
	private GameObject		m_parent;							// будет смещаться согласно target 
	private GameObject		m_nextParent;						// next target
	
	public  Vector3	   		m_relPosition;						// смещение относительно parent 
	public	Vector3			m_defLocalScale;
	
	void Awake() {
		m_alphaController = this.GetComponent<AlphaController>();
		m_alphaController.setState(AlphaController.State.INVISIBLE, true);
		
		m_state     = State.HIDDEN;
		m_parent    = this.gameObject;
	}
	// Use this for initialization
	void Start () 
	{
		RenderQueueGroups.getInstance()
						 .setRenderQueue(this.gameObject, RenderQueueGroups.QueueGroup.RQ_GUI_ELEMENT, false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// каждый кадр смещаю кнопку 
		this.transform.localPosition = m_parent.transform.localPosition + m_relPosition;
				
		// каждый кадр трансформирую бомбу к object
		this.transform.localScale 	 = m_parent.transform.localScale + m_defLocalScale;
	}
	
	void FixedUpdate()
	{
		switch(m_state)
		{
			case State.TO_SHOW: {
				if (m_alphaController.getState() == AlphaController.State.VISIBLE)
				    m_state = State.SHOWED;
				break;
			}
			case State.TO_HIDE: {
			    if (m_alphaController.getState() == AlphaController.State.INVISIBLE)
				{
					// The target changes only once fully transparent, so the jump to the new
					// position is not seen.
					m_parent = m_nextParent;	
					
					m_state = State.TO_SHOW;
					m_alphaController.setState(AlphaController.State.TO_VISIBLE, true);
				}
		
				break; 
			}
		}
	}
	
	public void setButton(GameObject go)
	{
		if (m_state == State.HIDDEN)
		{
			m_parent   = go;
			this.transform.localPosition = m_parent.transform.localPosition + m_relPosition;
			
			m_state    = State.TO_SHOW;
			m_alphaController.setState(AlphaController.State.TO_VISIBLE, true);
		}
		else
		{
			m_nextParent = go;
			
			m_state = State.TO_HIDE;
			m_alphaController.setState(AlphaController.State.TO_INVISIBLE, true);
		}
	}
}
