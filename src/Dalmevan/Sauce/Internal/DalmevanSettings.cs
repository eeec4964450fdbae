using System;
using UnityEngine;

namespace Dalmevan.Sauce.Internal
{
    /// <summary>
    /// The SDK's settings asset, loaded from Resources as "DalmevanSettings": the ad units of each
    /// platform, the A/B test cohorts running now, whether GDPR applies, and the server the SDK's
    /// requests go to.
    /// </summary>
    public class DalmevanSettings : ScriptableObject
    {
        [Serializable]
        public class AdUnits
        {
            public string BannerAdUnit;
            public string InterstitialAdUnit;
            public string InterstitialAtLaunchAdUnit;
            public string RewardedVideoAdUnit;
        }

        public AdUnits AndroidAdUnits;
        public AdUnits IosAdUnits;
        public string[] RunningABTests;
        public bool GdprApplicable;
        public string ServerUrl;
    }
}
