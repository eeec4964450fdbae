/*
 * Sends HTTP GETs on the SDK runner. Get may point the url at the configured server, copies the
 * headers onto the request and starts Send as a coroutine on DalmevanSauceBehaviour. Send polls
 * until the request is done, then hands it to onSuccess or onError, chosen by whether its error
 * text is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Dalmevan.Sauce.Internal
{
    public static class Requests
    {
        private const string TAG = "Requests";

        /// <summary>
        /// Sends an HTTP GET and calls onSuccess or onError with the finished request. When the
        /// settings name a server (ServerUrl), the request goes there with the url's path and query.
        /// </summary>
        public static void Get(string url, Dictionary<string, string> headers, Action<UnityWebRequest> onSuccess,
            Action<UnityWebRequest> onError)
        {
            DalmevanSettings settings = Resources.Load<DalmevanSettings>("DalmevanSettings");
            if (settings != null && !string.IsNullOrEmpty(settings.ServerUrl))
            {
                // Only the path and query of url are kept, so url must be absolute or new Uri
                // throws. Trimming the trailing slash avoids a doubled one: a ServerUrl ending in
                // /api/ plus the path /v1/x gives /api/v1/x.
                url = settings.ServerUrl.TrimEnd('/') + new Uri(url).PathAndQuery;
            }

            UnityWebRequest request = UnityWebRequest.Get(url);
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    request.SetRequestHeader(header.Key, header.Value);
                }
            }
            DalmevanSauceBehaviour.Instance.StartCoroutine(Send(request, onSuccess, onError));
        }

        private static IEnumerator Send(UnityWebRequest request, Action<UnityWebRequest> onSuccess,
            Action<UnityWebRequest> onError)
        {
            request.SendWebRequest();
            while (!request.isDone)
            {
                yield return null;
            }

            if (string.IsNullOrEmpty(request.error))
            {
                onSuccess?.Invoke(request);
            }
            else
            {
                DalmevanLog.Log(TAG, "GET " + request.url + " failed: " + request.error);
                onError?.Invoke(request);
            }
        }
    }
}
