/*
 * Builds tracking events and hands them to DalmevanTrackersAPI as TrackersParams, stamping each
 * with app identity, the SDK version string, the platform and a session ID. TrackAppOpen creates
 * that session ID, so it should run before other events; events sent earlier carry a null
 * session_id. SetConsent decides whether the device ID from DalmevanGDPR or a no-consent marker is
 * sent. Cross-promo events go to a separate data source and carry no device ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Dalmevan.Sauce.Internal.GDPR;

namespace Dalmevan.Sauce.Internal.Analytics.Trackers
{
    public static class DalmevanTrackers
    {
        const string TAG = "DalmevanTrackers";

        /// <summary>
        /// Defaults to false, so the device ID is withheld until SetConsent(true) is called.
        /// </summary>
        static bool _consent = false;
        const string os = "android";

        static string _sessionId;

        public static void SetConsent(bool consent)
        {
            _consent = consent;
        }

        public static void TrackAppOpen()
        {
            _sessionId = System.Guid.NewGuid().ToString();
            TrackEvent("app_open");
        }

        public static void TrackFsShown()
        {
            TrackEvent("fs_shown");
        }

        public static void TrackRvShown()
        {
            TrackEvent("rv_shown");
        }

        public static void TrackCrossPromoEvent(string eventName, string promotedBundleId, string videoName)
        {
            Dictionary<string, string> param = new Dictionary<string, string>
            {
                { "bundle_id_source_game", Application.identifier },
                { "bundle_id_promoted_game", promotedBundleId },
                { "video_name", videoName.Split('/').Last() },
                { "platform", os },
                { "session_id", _sessionId },
                { "voodoosauce_version", "3.5.0" },
            };

            TrackersParams data = new TrackersParams()
            {
                event_name = eventName,
                parameters = param
            };

            DalmevanTrackersAPI.Track(data, null, null, crosspromo: true);
        }

        static void TrackEvent(string eventName, Dictionary<string, string> parameters = null)
        {
            if (parameters == null) {
                parameters = new Dictionary<string, string>();
            }

            // Add throws if a caller-supplied dictionary already holds any of these keys.
            parameters.Add("bundle_id", Application.identifier);
            parameters.Add("voodoosauce_version", "3.5.0");
            parameters.Add("app_version", Application.version);
            parameters.Add("session_id", _sessionId);
            parameters.Add("platform", os);
            parameters.Add("idfa", _consent ? DalmevanGDPR.GetIDFA() : "no_consent_given");
            parameters.Add("__localisation", "true");

            TrackersParams data = new TrackersParams()
            {
                event_name = eventName,
                parameters = parameters
            };

            DalmevanTrackersAPI.Track(data, null, null);
        }
    }
}
