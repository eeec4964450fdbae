using System;
using System.Collections.Generic;
using System.Net;

namespace Dalmevan.Sauce.Internal.Analytics.Trackers
{
    [Serializable]
    public class TrackersParams
    {
        public string event_name;
        public Dictionary<string, string> parameters;

        /// <summary>
        /// Builds the query part, e.g. "?event_name=app_open&amp;platform=android". Throws when
        /// event_name is empty; entries with an empty key are skipped. Values are URL-encoded.
        /// </summary>
        override public string ToString()
        {
            string queryString = "?";

            if (!string.IsNullOrEmpty(event_name)) {
                queryString += "event_name=" + WebUtility.UrlEncode(event_name);
            } else {
                throw new Exception("Parameter: event_name is mandatory.");
            }

            foreach (KeyValuePair<string, string> pair in parameters) {
                if (!string.IsNullOrEmpty(pair.Key))
                {
                    queryString += "&" + pair.Key + "=" + WebUtility.UrlEncode(pair.Value);
                }
            }
            return queryString;
        }
    }
}
