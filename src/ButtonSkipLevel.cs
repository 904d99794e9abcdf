using UnityEngine;
using System.Collections;
using Velralix.Utils;
using Velralix.Monetization;

/// <summary>
/// Skip-level button that is clickable only while a rewarded (incentivized) advert is ready; it
/// polls the mediator and is disabled by advert events.
/// </summary>
public class ButtonSkipLevel : MonoBehaviour {
	public BL_Button m_button;					// кнопка
	public TextArea	m_textArea;					// текст на кнопке
	public Color	m_textNormalColor;			// цвет текста в активном состоянии
	public Color	m_textDisableColor;			// цвет текста в неактивном состоянии
	public Color	m_backgroundDisableColor;	// цвет фона кнопки в неактивном состоянии
	
	private AdMediator m_adMediator;			// mediator для AdType.Incentivized
	private AdMediator Mediator{
		get{
            // The mediator is fetched lazily on first use, so MonetizationSystem.Instance must
            // exist before Start runs.
            if (m_adMediator == null)
            {
                m_adMediator = MonetizationSystem.Instance.GetMediator(AdType.Incentivized);
            }
            return m_adMediator;
		}
	}
	private float m_checkPeriodTime = 0;			// период времени для опроса doshow в AdType.Incentivized
	private bool m_enabledButton;					// кнопка доступна к нажатию, если ЕСТЬ incentivized
	public bool EnabledButton{
		get {return m_enabledButton;}
		set {
				m_enabledButton = value;
				
				// выставляю статус кнопки
				if (m_enabledButton){
					m_button.GetComponent<Renderer>().material.color = Color.white;
					// Layer 8 is the layer GuiElement puts clickable elements on; layer 0 takes
					// the button out of that set, so the button is disabled by layer as well as by
					// colour.
					m_button.gameObject.layer = 8;
					m_textArea.setColor(m_textNormalColor);
				}
				else{
					m_button.GetComponent<Renderer>().material.color = m_backgroundDisableColor;
					m_button.gameObject.layer = 0;
					// Resetting here keeps the button from staying in a pressed or highlighted
					// state after it becomes unclickable.
					m_button.ResetState();
					m_textArea.setColor(m_textDisableColor);
				}
			}
	}
	
	// Use this for initialization
	void Start () {
		// выставляю состояние кнопки исходя из наличия incentivized
		EnabledButton = Mediator.IsReadyToShow;
		
		// выставляю таймер проверки doShow по умолчанию
		m_checkPeriodTime = 2;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnEnable ()
	{
		// Starting the wait at the full period makes the first poll happen on the first frame
		// after enabling. If Start has not run yet, the period is still 0, so every frame polls.
		m_waitCheckTime = (float)m_checkPeriodTime; 
		// Unity stops this coroutine when the object is disabled, so OnEnable must start it again
		// each time.
		StartCoroutine(CheckAvaliablityIncentivized());
		MonetizationSystem.OnAdNetworkEvent += OnAdNetworkEvent;
	}
	
	void OnDisable ()
	{
		// Unsubscribing is required because the event is static and would otherwise keep calling a
		// disabled or destroyed button.
		MonetizationSystem.OnAdNetworkEvent -= OnAdNetworkEvent;
	}
	
	/// <summary>
	/// Отлавливаю события AdType.Incentivized
	/// </summary>
	/// <param name="network">Network.</param>
	/// <param name="adType">Ad type.</param>
	/// <param name="adEvent">Ad event.</param>
	private void OnAdNetworkEvent(AdNetworkAdapter network, AdType adType, AdNetworkAdapter.AdEvent adEvent) {
		if (adType == AdType.Incentivized)
		{
			switch (adEvent)
			{
				// Any of these events means the current rewarded advert has been used or
				// dismissed, so the button goes off until the next poll finds one ready.
				case AdNetworkAdapter.AdEvent.Hide:
				case AdNetworkAdapter.AdEvent.IncentivizedComplete:
				case AdNetworkAdapter.AdEvent.IncentivizedIncomplete:
				case AdNetworkAdapter.AdEvent.Selected:
					{
						if (EnabledButton){
		            		EnabledButton = false;
						}
						break;
					}
			}
		}
	}
	
	/// <summary>
	/// Безопасный метод проверки на доступность AdType.Incentivized
	/// </summary>
	/// <returns>The avaliablity incentivized.</returns>
	private float m_waitCheckTime = 0;	// время до последнего цикла проверки рекламы AdType.Incentivized
	private IEnumerator CheckAvaliablityIncentivized(){
		while (true){
			yield return new WaitForEndOfFrame();
			
			// Unscaled time keeps the polling going while the game is paused with timeScale 0.
			m_waitCheckTime += Time.unscaledDeltaTime;
			if (m_waitCheckTime > m_checkPeriodTime){
				m_waitCheckTime = 0; 
				 // The mediator is only polled while the button is off. Turning it off is left to
				 // the advert events.
				 if (!EnabledButton) {
					EnabledButton = Mediator.IsReadyToShow;
	            }
			}
		}
	}
}
