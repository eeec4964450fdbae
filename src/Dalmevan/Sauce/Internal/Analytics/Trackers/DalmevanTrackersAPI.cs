/*
 * Turns a TrackersParams into a GET URL and sends it via Requests.Get, then logs the outcome and
 * invokes the optional callbacks. The URL is the base URL, then the query string from the params'
 * ToString, then a data_source token chosen by the crosspromo flag.
 */
using System;
using Dalmevan.Sauce.Internal.GDPR;
using UnityEngine.Networking;

namespace Dalmevan.Sauce.Internal.Analytics.Trackers
{
    public static class DalmevanTrackersAPI
    {
        const string TAG = "DalmevanTrackersAPI";

        const string BaseUrl = "https://trackers.events.example/";
        const string Token = "YOUR_DATA_SOURCE_TOKEN";
        const string DataSource = "&data_source=" + Token;

        const string TokenCrossPromo = "YOUR_CROSS_PROMO_DATA_SOURCE_TOKEN";
        const string DataSourceCrossPromo = "&data_source=" + TokenCrossPromo;

        public static void Track(TrackersParams data, Action onSuccess, Action onError, bool crosspromo = false)
        {
            // ToString throws on an empty event_name, so that error surfaces here before any
            // request is made.
            string url = BaseUrl + data + (crosspromo? DataSourceCrossPromo : DataSource);
            Requests.Get(
                url,
                null,
                (UnityWebRequest request) =>
                {
                    DalmevanLog.Log(TAG, "Successfully tracked: " + url);
                    onSuccess?.Invoke();
                },
                (UnityWebRequest request) =>
                {
                    DalmevanLog.Log(TAG, "Error while tracking: " + url);
                    onError?.Invoke();
                }
            );
        }
    }
}
