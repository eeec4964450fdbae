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
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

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
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError,
        }

        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private Task<(long code, string text, string error)> task;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandler() };

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public bool isDone { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        /// <summary>Starts the request; the returned operation is done in the first frame after the answer came.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation(this);
            task = Fetch();
            WebRequestPump.Add(op);
            return op;
        }

        private async Task<(long code, string text, string error)> Fetch()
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
                        string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        string error = response.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        return ((long)response.StatusCode, body, error);
                    }
                }
            }
            catch (TaskCanceledException)
            {
                return (0, null, "Request timeout");
            }
            catch (Exception e)
            {
                return (0, null, e.Message);
            }
        }

        /// <summary>Main thread: takes the answer once the request finished. True when done.</summary>
        internal bool Poll()
        {
            if (!task.IsCompleted)
            {
                return false;
            }
            (long code, string text, string err) = task.Result;
            responseCode = code;
            error = err;
            result = err == null ? Result.Success : code == 0 ? Result.ConnectionError : Result.ProtocolError;
            if (downloadHandler != null)
            {
                downloadHandler.text = text;
            }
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
