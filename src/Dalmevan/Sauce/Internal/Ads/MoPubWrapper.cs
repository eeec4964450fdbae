/*
 * Makes sure MoPub plugins are loaded at most once per ad unit string, across banners,
 * interstitials and rewarded videos.
 */
using System.Collections.Generic;

namespace Dalmevan.Sauce.Internal.Ads
{
	public static class MoPubWrapper
	{
		private const string TAG = "MoPubWrapper";
		/// <summary>
		/// This list is private and never cleared, so entries last for the life of the process.
		/// </summary>
		private static List<string> _loadedAdUnits = new List<string>();

		public static void LoadBannerPluginsForAdUnits(string adUnit)
		{
			if (ContainsAdUnit(adUnit))
			{
				DalmevanLog.LogW(TAG, "Ad unit for banner " + adUnit + " has already been loaded.");
				return;
			}

			MoPubAndroid.LoadBannerPluginsForAdUnits(new[] { adUnit });
			// The ad unit is recorded only after the native call. Because the list is shared by
			// all three ad kinds, an ad unit already loaded as a banner is refused as an
			// interstitial and only a warning is logged.
			_loadedAdUnits.Add(adUnit);
		}

		public static void LoadInterstitialPluginsForAdUnits(string adUnit)
		{
			if (ContainsAdUnit(adUnit))
			{
				DalmevanLog.LogW(TAG, "Ad unit for interstitial " + adUnit + " has already been loaded.");
				return;
			}

			MoPubAndroid.LoadInterstitialPluginsForAdUnits(new[] { adUnit });
			_loadedAdUnits.Add(adUnit);
		}

		public static void LoadRewardedVideoPluginsForAdUnits(string adUnit)
		{
			if (ContainsAdUnit(adUnit))
			{
				DalmevanLog.LogW(TAG, "Ad unit for rewarded video " + adUnit + " has already been loaded.");
				return;
			}

			MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(new[] { adUnit });
			_loadedAdUnits.Add(adUnit);
		}

		private static bool ContainsAdUnit(string adUnit)
		{
			return _loadedAdUnits.Contains(adUnit);
		}
	}
}
