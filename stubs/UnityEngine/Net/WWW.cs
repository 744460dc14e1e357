// Stand-in for the Unity engine: WWW - http(s) through HttpClient (http_proxy, or the host's EngineLoop.HttpProxy), file:// from disk.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Requests time out after 60 seconds, and Fetch reports that as "Request aborted" because
        /// the timeout surfaces as a cancellation; Unity's WWW sets no such limit.
        /// </summary>
        static readonly HttpClient s_Http = new HttpClient(new HttpClientHandler { Proxy = new HostProxy(), UseProxy = true }) { Timeout = TimeSpan.FromSeconds(60) };

        // Asked on every request: the host's proxy (EngineLoop.HttpProxy) when set, else the environment's.
        sealed class HostProxy : IWebProxy
        {
            static IWebProxy Current => EngineLoop.HttpProxy ?? HttpClient.DefaultProxy;
            public ICredentials Credentials { get; set; }
            public Uri GetProxy(Uri destination) => Current.GetProxy(destination);
            public bool IsBypassed(Uri host) => Current.IsBypassed(host);
        }

        readonly string m_Url;
        readonly Task<(byte[] data, string error)> m_Task;
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        AssetBundle m_Bundle;
        bool m_BundleMade;

        public WWW(string url)
        {
            m_Url = url;
            m_Task = Fetch(url, m_Cancel.Token);
        }

        static async Task<(byte[], string)> Fetch(string url, CancellationToken ct)
        {
            try
            {
                bool bare = !url.Contains("://") && Path.IsPathRooted(url);   // streamingAssetsPath is a folder here, used as the URL it is on Android
                if (bare || url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = bare ? url : Uri.UnescapeDataString(url.Substring(url.IndexOf("file://", StringComparison.OrdinalIgnoreCase) + 7));
                    if (!File.Exists(path)) return (null, "Couldn't open file " + path);
                    return (await File.ReadAllBytesAsync(path, ct).ConfigureAwait(false), null);
                }
                using HttpResponseMessage resp = await s_Http.GetAsync(url, ct).ConfigureAwait(false);
                byte[] body = await resp.Content.ReadAsByteArrayAsync(ct).ConfigureAwait(false);
                if (!resp.IsSuccessStatusCode) return (body, (int)resp.StatusCode + " " + resp.ReasonPhrase);
                return (body, null);
            }
            catch (OperationCanceledException) { return (null, "Request aborted"); }
            catch (Exception ex) when (ex is HttpRequestException || ex is IOException || ex is UriFormatException || ex is InvalidOperationException || ex is UnauthorizedAccessException)
            {
                return (null, ex.InnerException?.Message ?? ex.Message);
            }
        }

        public string url => m_Url;
        public bool isDone => m_Task.IsCompleted;
        public override bool keepWaiting => !isDone;
        /// <summary>
        /// Unity's WWW reports progress as the download goes; here it stays 0 until the request
        /// ends, then jumps to 1.
        /// </summary>
        public float progress => isDone ? 1f : 0f;

        (byte[] data, string error) Result
        {
            get
            {
                if (!isDone) throw new UnityException("WWW is not ready downloading yet");
                return m_Task.Result;
            }
        }
        public string error => isDone ? Result.error : null;
        public byte[] bytes => isDone ? Result.data ?? Array.Empty<byte>() : Array.Empty<byte>();
        public string text => isDone ? AssetFiles.DecodeText(Result.data) : "";

        /// The download as a picture: a blank texture of the picture's size.
        public Texture2D texture => (Texture2D)AssetFiles.Make(Path.GetFileNameWithoutExtension(m_Url.Split('?')[0]), ".png", bytes, typeof(Texture2D));

        public AssetBundle assetBundle
        {
            get
            {
                if (!m_BundleMade && isDone && Result.error == null) { m_BundleMade = true; m_Bundle = AssetBundle.LoadFromMemory(bytes); }
                return m_Bundle;
            }
        }

        public void Dispose() { if (!isDone) m_Cancel.Cancel(); }

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
