using UnityEngine;
using Velralix.Utils;
using Velralix.Monetization;

/// <summary>
/// Persistent game side of the ads. A level load allows one full-screen advert (SetShowAd), the new
/// level shows it (ShowAdFullscreen) and Hide takes it down after a delay in real seconds. A
/// rewarded video watched to the end skips the level.
/// </summary>
public class AdController : Singleton<AdController>
{
	private bool m_isShowAd;
	private bool m_isHiding;
	private float m_hideTime;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void OnEnable()
	{
		MonetizationSystem.OnAdNetworkEvent += OnAdNetworkEvent;
	}

	void OnDisable()
	{
		MonetizationSystem.OnAdNetworkEvent -= OnAdNetworkEvent;
	}

	void Update()
	{
		// Real time, so the advert still goes at its time while the game is paused.
		if (m_isHiding && Time.realtimeSinceStartup >= m_hideTime)
		{
			m_isHiding = false;
			MonetizationSystem.Instance.GetMediator(AdType.Interstitial).Hide();
		}
	}

	public void SetShowAd(bool isShowAd)
	{
		m_isShowAd = isShowAd;
	}

	public void Hide(float delay = 0f)
	{
		m_isHiding = true;
		m_hideTime = Time.realtimeSinceStartup + delay;
	}

	public void ShowAdFullscreen()
	{
		if (m_isShowAd)
		{
			m_isShowAd = false;
			MonetizationSystem.Instance.GetMediator(AdType.Interstitial).Show();
		}
	}

	public void PlayRewardVideo()
	{
		MonetizationSystem.Instance.GetMediator(AdType.Incentivized).Show();
	}

	private void OnAdNetworkEvent(AdNetworkAdapter network, AdType adType, AdNetworkAdapter.AdEvent adEvent)
	{
		if (adType == AdType.Incentivized && adEvent == AdNetworkAdapter.AdEvent.IncentivizedComplete)
		{
			InputListener.getInstance().SkipLevel();
		}
	}
}
