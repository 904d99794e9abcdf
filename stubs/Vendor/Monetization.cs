// Stand-in for the maker's ad mediation library (Velralix.Monetization). No ad network is reached:
// every mediator is ready, an ad shown is recorded and printed, and a rewarded (Incentivized) video
// plays to the end at once, raising IncentivizedComplete and then Hide.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velralix.Monetization
{
	public enum AdType
	{
		Interstitial,
		Incentivized
	}

	public class AdNetworkAdapter
	{
		public enum AdEvent
		{
			Show,
			Hide,
			Selected,
			IncentivizedComplete,
			IncentivizedIncomplete
		}
	}

	public class AdMediator
	{
		private AdType m_type;
		private AdNetworkAdapter m_adapter = new AdNetworkAdapter();
		private bool m_isShowing;

		public bool IsReadyToShow { get; } = true;

		public AdMediator(AdType type)
		{
			m_type = type;
		}

		public void Show()
		{
			MonetizationSystem.record("show " + m_type);
			m_isShowing = true;
			MonetizationSystem.raise(m_adapter, m_type, AdNetworkAdapter.AdEvent.Show);
			if (m_type == AdType.Incentivized)
			{
				MonetizationSystem.record("complete " + m_type);
				MonetizationSystem.raise(m_adapter, m_type, AdNetworkAdapter.AdEvent.IncentivizedComplete);
				Hide();
			}
		}

		public void Hide()
		{
			if (m_isShowing)
			{
				m_isShowing = false;
				MonetizationSystem.record("hide " + m_type);
				MonetizationSystem.raise(m_adapter, m_type, AdNetworkAdapter.AdEvent.Hide);
			}
		}
	}

	public class MonetizationSystem
	{
		/// <summary>What was shown and hidden, oldest first: "show Interstitial", "hide Interstitial",
		/// "show Incentivized", "complete Incentivized", "hide Incentivized".</summary>
		public static List<string> Records = new List<string>();

		public static event Action<AdNetworkAdapter, AdType, AdNetworkAdapter.AdEvent> OnAdNetworkEvent;

		public static MonetizationSystem Instance { get; } = new MonetizationSystem();

		private Dictionary<AdType, AdMediator> m_mediators = new Dictionary<AdType, AdMediator>();

		public AdMediator GetMediator(AdType type)
		{
			if (!m_mediators.ContainsKey(type))
			{
				m_mediators[type] = new AdMediator(type);
			}
			return m_mediators[type];
		}

		internal static void raise(AdNetworkAdapter network, AdType type, AdNetworkAdapter.AdEvent adEvent)
		{
			OnAdNetworkEvent?.Invoke(network, type, adEvent);
		}

		internal static void record(string entry)
		{
			Records.Add(entry);
			Debug.Log("[Ads] " + entry);
		}
	}
}
