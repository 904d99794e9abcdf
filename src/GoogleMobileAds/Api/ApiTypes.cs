/*
 * Public types for the ads API: a gender enum, in-app purchase processor and purchase interfaces,
 * a native ad template kind and purchase outcomes. A custom purchase reports its outcome through
 * RecordResolution with a PurchaseResolutionType. A default processor validates SKUs and receives
 * completed IInAppPurchaseResult objects, which expose FinishPurchase.
 */
namespace GoogleMobileAds.Api {
	public enum Gender {
		Unknown = 0,
		Male = 1,
		Female = 2
	}

	public interface ICustomInAppPurchase {
		string ProductId {
			get;
		}
		void RecordResolution(PurchaseResolutionType resolution);
	}

	public interface ICustomInAppPurchaseProcessor {
		void ProcessInAppPurchase(ICustomInAppPurchase purchase);
	}

	public interface IDefaultInAppPurchaseProcessor {
		void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);
		bool IsValidPurchase(string sku);
		string AndroidPublicKey {
			get;
		}
	}

	public interface IInAppPurchaseResult {
		string ProductId {
			get;
		}
		void FinishPurchase();
	}

	public enum NativeAdType {
		CustomTemplate = 0
	}

	public enum PurchaseResolutionType {
		Failure = 0,
		Success = 1,
		Cancelled = 2,
		InvalidProduct = 3
	}
}
