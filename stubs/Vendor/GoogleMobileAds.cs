// Stand-in for the Google Mobile Ads SDK types that src/GoogleMobileAds names but does not hold.
using System;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
	}

	public class AdRequest
	{
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	public class CustomNativeEventArgs : EventArgs
	{
	}

	public enum AdPosition
	{
	}
}
