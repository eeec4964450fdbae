using System;
using UnityEngine;

namespace Dalmevan.Sauce.Internal.GDPR
{
    /// <summary>
    /// The player's GDPR consent and advertising id, both kept in PlayerPrefs.
    /// </summary>
    public static class DalmevanGDPR
    {
        private const string PrefsConsent = "DalmevanGDPR.Consent";
        private const string PrefsAdvertisingId = "DalmevanGDPR.AdvertisingId";

        public static bool HasAnswered()
        {
            return PlayerPrefs.HasKey(PrefsConsent);
        }

        public static bool IsConsentGiven()
        {
            return PlayerPrefs.GetInt(PrefsConsent, 0) == 1;
        }

        public static void SetConsent(bool consent)
        {
            PlayerPrefs.SetInt(PrefsConsent, consent ? 1 : 0);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The device's advertising id: made once for this install, then kept.
        /// </summary>
        public static string GetIDFA()
        {
            if (!PlayerPrefs.HasKey(PrefsAdvertisingId))
            {
                PlayerPrefs.SetString(PrefsAdvertisingId, Guid.NewGuid().ToString());
                PlayerPrefs.Save();
            }
            return PlayerPrefs.GetString(PrefsAdvertisingId);
        }
    }
}
