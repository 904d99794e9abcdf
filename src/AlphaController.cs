/*
 * Fades a game object's alpha between zero and m_maxAlpha using a small state machine. setState
 * picks the state, resets the alpha and turns the component on or off. Update then steps the alpha
 * each frame until it reaches an end state, applies the value through GKitUtils and calls the
 * matching delegate. init applies the start state chosen in the inspector.
 */
using UnityEngine;

public class AlphaController : MonoBehaviour {

	public enum State{
		INVISIBLE,
		VISIBLE,
		TO_VISIBLE,
		TO_INVISIBLE,
	}

	public State m_startState;
	public bool m_isSetChild;
	public bool m_isAutoRenderer;
	public bool m_isAutoInvisible;

	public float m_maxAlpha=1.0f;
	public float m_speed=0.05f;
	private float m_alpha=1.0f;
	public delegateReachedInvisible notifyReachedInvisible;
	public delegateReachedVisible notifyReachedVisible;
	private State m_state;
	private int m_timerFirstUpdate;

	void Update () {

		// Dividing out timeScale makes the fade run in real time even when the game is slowed; at
		// a time scale near zero the step is zero and the fade holds.
		float deltaTime=0.0f;
		if(Time.timeScale > 0.000001f){
			deltaTime=Time.deltaTime/Time.timeScale;
		}

		if(m_timerFirstUpdate <= 0){
			switch(m_state){
			case State.TO_VISIBLE:
				// m_speed is alpha per real second: at 0.05, a full fade from 1.0 takes 20
				// seconds.
				m_alpha+=m_speed*deltaTime;
				if(m_alpha >= m_maxAlpha)
				{
					// setState(VISIBLE) resets m_alpha to m_maxAlpha, so an overshoot such as 1.02
					// is applied as 1.0.
					setState(State.VISIBLE);
					if(notifyReachedVisible != null)
						notifyReachedVisible();
				}
				setAlpha(m_alpha);
				break;
			case State.TO_INVISIBLE:
				m_alpha-=m_speed*deltaTime;
				if(m_alpha <= 0.0f){
					setState(State.INVISIBLE);
					if(notifyReachedInvisible != null)
						notifyReachedInvisible();
				}
				setAlpha(m_alpha);
				break;
			}
		}else{
			// Counts down the frames set when a fade-out starts, so the first five Updates leave
			// the alpha unchanged.
			m_timerFirstUpdate--;
		}
	}

	public void init()
	{
		setState(m_startState);
	}
	public State getState()
	{
		return m_state;
	}
	
	public void setState(State state,bool changedAlpha=true)
	{
		m_state=state;
		switch(m_state){
		case State.INVISIBLE:
			if(GetComponent<Renderer>()!=null){
				if(m_isAutoRenderer){
					GetComponent<Renderer>().enabled=false;
					GKitUtils.getInstance().setChildRenderer(gameObject,false);
				}
				if(changedAlpha)
					m_alpha=0.0f;
			}
			// Turning the component off stops Update, so no fading happens until setState enables
			// it again.
			enabled=false;
			break;
		case State.VISIBLE:
			if(m_isAutoRenderer){
				if(GetComponent<Renderer>()!=null)
					GetComponent<Renderer>().enabled=true;
				GKitUtils.getInstance().setChildRenderer(gameObject,true);
			}
			// With auto invisible, reaching full visibility starts a fade-out at once; the state
			// ends as TO_INVISIBLE, and the lines below still set m_maxAlpha.
			if(m_isAutoInvisible)
				setState(State.TO_INVISIBLE);
			if(changedAlpha)
				m_alpha=m_maxAlpha;
			enabled=true;
			break;
		case State.TO_VISIBLE:
			if(changedAlpha)
				m_alpha=0.0f;
			enabled=true;
			break;
		case State.TO_INVISIBLE:
			m_timerFirstUpdate=5;
			if(changedAlpha)
				m_alpha=m_maxAlpha;
			enabled=true;
			break;
		}
		setAlpha(m_alpha);
	}

	public void setAlpha(float alpha)
	{
		GKitUtils.getInstance().setAlpha(gameObject,alpha,m_isSetChild);
	}

	public delegate void delegateReachedInvisible();
	public delegate void delegateReachedVisible();

}
