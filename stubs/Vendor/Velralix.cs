// Stand-in for the maker's promotion and store libraries (Velralix). No promotion server is
// reached: the product the host sets (ProductUrl) is offered at start, and completing it is
// recorded and printed.
// There is no billing here; the store type set is ignored.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velralix
{
	public enum StoreType
	{
		GooglePlay,
		iOSStore,
		Amazon
	}

	public class StoreTypeHolder : MonoBehaviour
	{
		public bool m_autoDetection = true;

		public void SetStoreType(StoreType storeType)
		{
		}
	}

	/// <summary>A scene object: Instance is the one found in the scene.</summary>
	public class PromotionSystem : MonoBehaviour
	{
		/// <summary>What the game did with the promotion, oldest first: "complete".</summary>
		public static List<string> Records = new List<string>();

		/// <summary>Raised when a promotion product arrives: at Start, when ProductUrl is set.</summary>
		public static Action OnPromotionProductAvailable;

		private static PromotionSystem m_instance;

		public static PromotionSystem Instance
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = FindObjectOfType<PromotionSystem>();
				}
				return m_instance;
			}
		}

		public Texture2D LandscapePromoTexture { get; }

		public string ProductUrl { get; set; } = string.Empty;

		void Start()
		{
			if (ProductUrl != string.Empty && OnPromotionProductAvailable != null)
			{
				OnPromotionProductAvailable();
			}
		}

		public void CompletePromotion()
		{
			Records.Add("complete");
			Debug.Log("[Promotion] complete");
		}
	}
}
