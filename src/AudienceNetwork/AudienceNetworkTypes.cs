/*
 * Declares the banner size choices, the callback delegate shapes for the ad view, interstitial and
 * native ad bridges, and an interface for ad-settings calls. Each bridge has a public pair of
 * callbacks, one with no argument and one with an error string. It also has an internal pair that
 * puts an int uniqueId ahead of the same data, so one handler can tell which ad instance fired.
 */
namespace AudienceNetwork {
	public enum AdSize {
		BANNER_HEIGHT_50 = 0,
		BANNER_HEIGHT_90 = 1,
		RECTANGLE_HEIGHT_250 = 2
	}

	public delegate void FBAdViewBridgeCallback();
	public delegate void FBAdViewBridgeErrorCallback(string error);
	internal delegate void FBAdViewBridgeErrorExternalCallback(int uniqueId, string error);
	internal delegate void FBAdViewBridgeExternalCallback(int uniqueId);

	public delegate void FBInterstitialAdBridgeCallback();
	public delegate void FBInterstitialAdBridgeErrorCallback(string error);
	internal delegate void FBInterstitialAdBridgeErrorExternalCallback(int uniqueId, string error);
	internal delegate void FBInterstitialAdBridgeExternalCallback(int uniqueId);

	public delegate void FBNativeAdBridgeCallback();
	public delegate void FBNativeAdBridgeErrorCallback(string error);
	internal delegate void FBNativeAdBridgeErrorExternalCallback(int uniqueId, string error);
	internal delegate void FBNativeAdBridgeExternalCallback(int uniqueId);
	public delegate void FBNativeAdHandlerValidationCallback(bool success);

	internal interface IAdSettingsBridge {
		void addTestDevice(string deviceID);
		void setUrlPrefix(string urlPrefix);
	}
}
