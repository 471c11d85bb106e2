// Stand-in for UnityEngine.Networking (UnityWebRequest, its AsyncOperation, DownloadHandler) and
// UnityEngine.WWW: real reads. A file:// address or a plain path reads the file; an http(s) address is
// fetched with a GET (System.Net.Http). A failure gives an error, never a made-up answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>The fetch behind UnityWebRequest and WWW, run off the main thread.</summary>
    internal static class WebFetch
    {
        internal sealed class Result
        {
            public byte[] data = new byte[0];
            public string error;
            public long responseCode;
        }

        private static readonly HttpClient http = new HttpClient();

        public static Task<Result> Start(string url)
        {
            return Task.Run(() => Fetch(url));
        }

        private static async Task<Result> Fetch(string url)
        {
            Result r = new Result();
            try
            {
                Uri uri;
                bool absolute = Uri.TryCreate(url, UriKind.Absolute, out uri);
                if (absolute && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                {
                    using (HttpResponseMessage response = await http.GetAsync(uri))
                    {
                        r.responseCode = (long)response.StatusCode;
                        r.data = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            r.error = "HTTP/1.1 " + r.responseCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                else if (!absolute || uri.IsFile)
                {
                    r.data = File.ReadAllBytes(absolute ? uri.LocalPath : url);
                }
                else
                {
                    r.error = "Unsupported protocol: " + uri.Scheme;
                }
            }
            catch (Exception e)
            {
                r.data = new byte[0];
                r.error = e.Message;
            }
            return r;
        }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;

        public byte[] data { get { return m_Data; } }

        /// <summary>The data as UTF-8 text.</summary>
        public string text { get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); } }

        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        private static readonly List<UnityWebRequest> sent = new List<UnityWebRequest>();

        private Task<WebFetch.Result> task;
        private UnityWebRequestAsyncOperation operation;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            UnityWebRequest request = new UnityWebRequest(uri, "GET");
            request.downloadHandler = new DownloadHandler();
            return request;
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public bool isDone
        {
            get
            {
                if (task == null || !task.IsCompleted)
                {
                    return false;
                }
                if (downloadHandler != null && downloadHandler.m_Data == null)
                {
                    downloadHandler.m_Data = task.Result.data;
                }
                return true;
            }
        }

        /// <summary>Null unless it failed.</summary>
        public string error { get { return isDone ? task.Result.error : null; } }

        public long responseCode { get { return isDone ? task.Result.responseCode : 0; } }

        public ulong downloadedBytes { get { return isDone ? (ulong)task.Result.data.Length : 0; } }

        /// <summary>Starts the request; the operation is done on the first frame after it finishes.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call returns the same operation and sends nothing new; Unity throws an
            // InvalidOperationException when a request that was already sent is sent again.
            if (task == null)
            {
                // Only the address is passed on, so every request is fetched as a GET whatever
                // method was set; Unity sends the request with its own method.
                task = WebFetch.Start(url);
                operation = new UnityWebRequestAsyncOperation { webRequest = this };
                sent.Add(this);
            }
            return operation;
        }

        /// <summary>
        /// Does nothing in this stub; Unity's Dispose releases the request's native resources.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>On the main thread: completes the operations of the requests that have finished.</summary>
        internal static void Step()
        {
            foreach (UnityWebRequest request in sent.ToArray())
            {
                if (!request.isDone)
                {
                    continue;
                }
                sent.Remove(request);
                request.operation.Complete();
            }
        }
    }
}

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private readonly Task<Networking.WebFetch.Result> task;

        public WWW(string url)
        {
            this.url = url;
            task = Networking.WebFetch.Start(url);
        }

        public string url { get; }

        public bool isDone { get { return task.IsCompleted; } }

        /// <summary>Empty until done.</summary>
        public byte[] bytes { get { return isDone ? task.Result.data : new byte[0]; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        /// <summary>Null unless it failed.</summary>
        public string error { get { return isDone ? task.Result.error : null; } }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void Dispose()
        {
        }
    }
}
