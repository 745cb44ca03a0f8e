// Stand-in for Unity's web requests (UnityEngine.Networking): each request is a real HTTP request,
// and its completion is seen on the frame loop, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Requests are real HTTP calls on one shared HttpClient; SendWebRequest queues each with
    /// Net.Start, and Net.Poll later hands finished ones to their callbacks, which set result and
    /// error, pass the body to the download handler and mark the operation done.
    /// </summary>
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }

        internal virtual void Receive(byte[] bytes, string url) { data = bytes; }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        public DownloadHandlerTexture(bool readable) { }

        internal override void Receive(byte[] bytes, string url)
        {
            base.Receive(bytes, url);
            texture = Texture2D.FromBytes(bytes, url.Substring(url.LastIndexOf('/') + 1));
        }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public string url;
        public string method = "GET";
        public DownloadHandler downloadHandler;
        internal HttpContent m_body;
        UnityWebRequestAsyncOperation m_operation;

        public UnityWebRequest(string url) { this.url = url; }

        public Result result { get; internal set; }
        public string error { get; internal set; }
        public bool isDone { get { return m_operation != null && m_operation.isDone; } }
        /// <summary>
        /// Jumps from 0 to 1 on completion, where Unity reports fractional progress while the body
        /// downloads.
        /// </summary>
        public float downloadProgress { get { return isDone ? 1f : 0f; } }

        public static UnityWebRequest Get(string url) { return new UnityWebRequest(url) { downloadHandler = new DownloadHandlerBuffer() }; }

        public static UnityWebRequest Post(string url, WWWForm form)
        {
            return new UnityWebRequest(url) { method = "POST", downloadHandler = new DownloadHandlerBuffer(), m_body = new FormUrlEncodedContent(form.m_fields) };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            m_operation = new UnityWebRequestAsyncOperation();
            Net.Start(url, method, m_body, (status, body, err) =>
            {
                if (err != null)
                {
                    result = Result.ConnectionError;
                    error = err;
                }
                else if (status >= 400)
                {
                    result = Result.ProtocolError;
                    error = "HTTP/1.1 " + status;
                }
                else
                {
                    result = Result.Success;
                }
                if (downloadHandler != null && body != null) downloadHandler.Receive(body, url);
                m_operation.isDone = true;
            });
            return m_operation;
        }

        /// <summary>Lets go of the download handler, as Unity does; no native buffer is held here.</summary>
        public void Dispose() { downloadHandler = null; }
    }

    /// <summary>The requests in flight; their answers are handed back on the loop.</summary>
    internal static class Net
    {
        sealed class Pending
        {
            public Task<(int, byte[], string)> task;
            public Action<int, byte[], string> done;
        }

        /// <summary>
        /// Requests are cut off after 30 seconds, whereas a UnityWebRequest waits without limit
        /// while its timeout stays at 0.
        /// </summary>
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static List<Pending> s_pending = new List<Pending>();

        internal static void Start(string url, string method, HttpContent body, Action<int, byte[], string> done)
        {
            s_pending.Add(new Pending { task = Fetch(url, method, body), done = done });
        }

        static async Task<(int, byte[], string)> Fetch(string url, string method, HttpContent body)
        {
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url) { Content = body })
                using (HttpResponseMessage response = await s_client.SendAsync(request).ConfigureAwait(false))
                {
                    byte[] bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    return ((int)response.StatusCode, bytes, null);
                }
            }
            catch (Exception e)
            {
                return (0, null, e.GetBaseException().Message);
            }
        }

        internal static void Poll()
        {
            foreach (Pending p in s_pending.Where(p => p.task.IsCompleted).ToArray())
            {
                s_pending.Remove(p);
                (int status, byte[] body, string err) = p.task.Result;
                Messages.Guard(() => p.done(status, body, err));
            }
        }

        internal static void WaitPending(TimeSpan timeout)
        {
            Task[] tasks = s_pending.Select(p => (Task)p.task).ToArray();
            if (tasks.Length > 0) Task.WaitAll(tasks, timeout);
        }

        internal static void Clear() { s_pending = new List<Pending>(); }
    }
}
