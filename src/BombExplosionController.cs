/*
 * Holds an explosion back behind an optional one-shot animation. After enable, Update either marks
 * the bomb ready at once or shows and plays m_animatedObject. Once the animation stops playing, it
 * marks the bomb ready and turns itself off. Callers poll isReady.
 */
using UnityEngine;

public class BombExplosionController : MonoBehaviour {

	enum State{
		DISABLED,
		ENADLED,
		ANIMATED,
		READY_EXPLODE,
	}

	public GameObject m_animatedObject;
	public bool m_immediatelyExplode;
	private bool m_enabled;
	private State m_state;

	// Use this for initialization
	void Awake () {
		m_enabled=false;
		m_state=State.DISABLED;
	}
	
	void Start () {
	}
	
	
	
	// Update is called once per frame
	void Update () {
		if(m_enabled){
			if(m_state!=State.READY_EXPLODE){
				// With neither immediate explosion nor an animated object, the state stays ENADLED
				// and isReady keeps returning false.
				if(m_immediatelyExplode){
					m_state=State.READY_EXPLODE;
					enabled=false;
				}else if(m_animatedObject!=null){
					if(m_state!=State.ANIMATED){
						m_state=State.ANIMATED;
						m_animatedObject.GetComponent<Renderer>().enabled=true;
						m_animatedObject.GetComponent<Animation>().Play();
						m_animatedObject.GetComponent<Animation>().wrapMode=WrapMode.Once;
						GKitUtils.getInstance().setChildRenderer(m_animatedObject,true);
					}else if(!m_animatedObject.GetComponent<Animation>().isPlaying){
						m_state=State.READY_EXPLODE;
						enabled=false;
					}
				}
			}
		}
	}
	
	public void enable(){
		// Only a disabled controller can be enabled, so repeated calls do not restart the
		// animation.
		if(m_state==State.DISABLED){
			m_state=State.ENADLED;
			m_enabled=true;
			enabled=true;
		}
	}
	
	public void disable(){
		// Clearing m_enabled makes Update skip all work even though the component itself stays on.
		m_state=State.DISABLED;
		m_enabled=false;
	}
	
	public bool isReady(){
		if(m_state==State.READY_EXPLODE){
			return true;
		}
		return false;
	}
}
