// Stand-in for Unity's UnityWebRequest and AsyncOperation: a real HTTP request (3 s timeout) whose outcome is handed back on the main thread, in the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>An operation that finishes in a later frame; a coroutine can yield it (it waits while !isDone).</summary>
    public class AsyncOperation : IEnumerator
    {
        public bool isDone { get; internal set; }

        object IEnumerator.Current => null;

        bool IEnumerator.MoveNext() => !isDone;

        void IEnumerator.Reset()
        {
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; }
    }

    public class UnityWebRequest
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private Task<string> task;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");

        public string url { get; set; }
        public string method { get; set; }

        public bool isDone { get; private set; }
        public string error { get; private set; }

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        /// <summary>Starts the request; the returned operation is done in the first frame after the answer came.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation(this);
            task = Fetch();
            WebRequestPump.Add(op);
            return op;
        }

        /// <summary>Null on success, else the error.</summary>
        private async Task<string> Fetch()
        {
            try
            {
                using (var message = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    foreach (var h in headers)
                    {
                        message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    using (HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false))
                    {
                        return response.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (TaskCanceledException)
            {
                return "Request timeout";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>Main thread: takes the answer once the request finished. True when done.</summary>
        internal bool Poll()
        {
            if (!task.IsCompleted)
            {
                return false;
            }
            error = task.Result;
            isDone = true;
            return true;
        }
    }

    /// <summary>Hidden object whose Update hands finished requests back in the frame loop.</summary>
    internal class WebRequestPump : MonoBehaviour
    {
        private static readonly List<UnityWebRequestAsyncOperation> pending = new List<UnityWebRequestAsyncOperation>();
        private static WebRequestPump instance;

        internal static void Add(UnityWebRequestAsyncOperation op)
        {
            pending.Add(op);
            if (instance == null)
            {
                var go = new GameObject("UnityWebRequest");
                go.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(go);
                instance = go.AddComponent<WebRequestPump>();
            }
        }

        private void Update()
        {
            foreach (UnityWebRequestAsyncOperation op in pending.ToArray())
            {
                if (op.webRequest.Poll())
                {
                    pending.Remove(op);
                    op.isDone = true;
                }
            }
        }
    }
}
