// Part of the engine stand-in for Unity: stands in for UnityWebRequest and its download handlers, WWW, and Caching.
// http(s) goes through HttpClient, file:// through plain file reads; requests run on a background task and
// complete on the frame loop. GAME_HOST_MAP ("host=127.0.0.1:port,host2=...") rewrites host names the game
// names to loopback addresses; any request whose address is not loopback after mapping fails, so nothing ever
// leaves this machine. Bundles downloaded with a version are cached under persistentDataPath/UnityCache.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    internal static class HostMap
    {
        static readonly Dictionary<string, string> s_Set = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static Dictionary<string, string> s_Env = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static string s_EnvSeen;
        static readonly object s_Lock = new object();

        internal static void Set(string host, string target)
        {
            lock (s_Lock)
            {
                if (target == null) s_Set.Remove(host);
                else s_Set[host] = target;
            }
        }

        static string Lookup(string host, int port)
        {
            lock (s_Lock)
            {
                string v = Environment.GetEnvironmentVariable("GAME_HOST_MAP") ?? "";
                if (v != s_EnvSeen)
                {
                    s_EnvSeen = v;
                    s_Env = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (string pair in v.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        int eq = pair.IndexOf('=');
                        if (eq > 0) s_Env[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
                    }
                }
                string t;
                string hp = host + ":" + port;
                // An exact "host:port" entry wins over a bare host entry. At each level, a value
                // given to Set wins over GAME_HOST_MAP. The variable is parsed again only when its
                // text differs from the last value seen.
                if (s_Set.TryGetValue(hp, out t) || s_Env.TryGetValue(hp, out t) || s_Set.TryGetValue(host, out t) || s_Env.TryGetValue(host, out t)) return t;
                return null;
            }
        }

        internal static bool IsLoopback(string host)
        {
            if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)) return true;
            IPAddress ip;
            return IPAddress.TryParse(host.Trim('[', ']'), out ip) && IPAddress.IsLoopback(ip);
        }

        // The URI to request after mapping (a mapped host is served over plain http by the local stand-ins),
        // or null with an error when the address is not loopback.
        internal static Uri Rewrite(Uri uri, out string error)
        {
            error = null;
            string target = Lookup(uri.Host, uri.Port);
            if (target != null)
            {
                UriBuilder b = new UriBuilder(uri);
                int colon = target.LastIndexOf(':');
                int port;
                if (colon > 0 && int.TryParse(target.Substring(colon + 1), out port)) { b.Host = target.Substring(0, colon); b.Port = port; }
                else b.Host = target;
                if (b.Scheme == Uri.UriSchemeHttps) b.Scheme = Uri.UriSchemeHttp;
                uri = b.Uri;
            }
            if (!IsLoopback(uri.Host))
            {
                Debug.LogWarning("Blocked a request to " + uri.Host + ": only loopback addresses are reachable (map the host with GAME_HOST_MAP)");
                error = "Cannot resolve destination host";
                return null;
            }
            return uri;
        }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
        public static bool enabled { get; set; } = true;
        static string Root { get { return Path.Combine(Application.persistentDataPath, "UnityCache"); } }

        // One folder per bundle URL (query left out), one file per version hash.
        static string FileFor(string url, Hash128 hash)
        {
            string u = url ?? "";
            int q = u.IndexOf('?');
            if (q >= 0) u = u.Substring(0, q);
            string file = u.Substring(u.LastIndexOf('/') + 1);
            foreach (char c in Path.GetInvalidFileNameChars()) file = file.Replace(c, '_');
            string key = BitConverter.ToString(MD5.HashData(Encoding.UTF8.GetBytes(u)), 0, 4).Replace("-", "").ToLowerInvariant();
            return Path.Combine(Root, file + "_" + key, hash.ToString());
        }
        internal static Hash128 VersionHash(uint version) { return new Hash128(0, 0, 0, version); }
        internal static bool TryRead(string url, Hash128 hash, out byte[] data)
        {
            string f = FileFor(url, hash);
            data = File.Exists(f) ? File.ReadAllBytes(f) : null;
            return data != null;
        }
        internal static void Store(string url, Hash128 hash, byte[] data)
        {
            if (!enabled) return;
            string f = FileFor(url, hash);
            Directory.CreateDirectory(Path.GetDirectoryName(f));
            File.WriteAllBytes(f, data);
        }

        public static bool IsVersionCached(string url, int version) { return IsVersionCached(url, VersionHash((uint)version)); }
        public static bool IsVersionCached(string url, Hash128 hash) { return File.Exists(FileFor(url, hash)); }
        public static bool MarkAsUsed(string url, int version) { return MarkAsUsed(url, VersionHash((uint)version)); }
        public static bool MarkAsUsed(string url, Hash128 hash)
        {
            string f = FileFor(url, hash);
            if (!File.Exists(f)) return false;
            File.SetLastWriteTimeUtc(f, DateTime.UtcNow);
            return true;
        }
        public static bool CleanCache()
        {
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
            return true;
        }
        public static bool ClearCache() { return CleanCache(); }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest m_Request;
        AssetBundle m_Bundle;
        bool m_BundleOpened;

        public WWW(string url)
        {
            m_Request = UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }
        WWW(UnityWebRequest request) { m_Request = request; m_Request.SendWebRequest(); }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(UnityWebRequest.GetAssetBundle(url, (uint)version, crc)); }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc = 0) { return new WWW(UnityWebRequest.GetAssetBundle(url, hash, crc)); }

        public override bool keepWaiting { get { return !isDone; } }
        public string url { get { return m_Request.url; } }
        public bool isDone { get { return m_Request.isDone; } }
        public float progress { get { return m_Request.downloadProgress; } }
        /// <summary>Null while downloading and after success.</summary>
        public string error { get { return isDone ? m_Request.error : null; } }
        public byte[] bytes { get { return isDone && m_Request.downloadHandler.m_Data != null ? m_Request.downloadHandler.m_Data : new byte[0]; } }
        public string text { get { return isDone ? DownloadHandler.Decode(bytes) : ""; } }
        public Texture2D texture { get { Texture2D t = new Texture2D(1, 1) { name = url ?? "" }; t.LoadImage(bytes); return t; } }
        public AssetBundle assetBundle
        {
            get
            {
                if (!isDone) return null;
                DownloadHandlerAssetBundle h = m_Request.downloadHandler as DownloadHandlerAssetBundle;
                if (h != null) return h.assetBundle;
                if (!m_BundleOpened && m_Request.error == null) { m_BundleOpened = true; m_Bundle = AssetBundle.Open(bytes, UnityWebRequest.BundleName(url)); }
                return m_Bundle;
            }
        }
        public void Dispose() { m_Request.Dispose(); }

        // Unity's form: letters, digits and "-_." stay, a space becomes '+', the rest %xx of its UTF-8 bytes.
        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            StringBuilder sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; private set; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        internal override void Poll()
        {
            webRequest.TryComplete();
            if (!webRequest.m_Completed) SetProgress(webRequest.downloadProgress);
            else SetDone();
        }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        internal bool m_Done;
        public bool isDone { get { return m_Done; } }
        public byte[] data { get { return m_Data; } }
        public string text { get { return m_Data == null ? null : Decode(m_Data); } }
        internal virtual void Receive(UnityWebRequest request, byte[] received) { m_Data = received; m_Done = true; }
        public void Dispose() { m_Data = null; }
        internal static string Decode(byte[] b)
        {
            int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, skip, b.Length - skip);
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) { return www.downloadHandler.text; }
    }

    /// <summary>The texture is a 1x1 placeholder, resized to the image's size when the data is a PNG or JPEG.</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D m_Texture;
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null && m_Done)
                {
                    m_Texture = new Texture2D(1, 1) { name = "downloaded" };
                    if (m_Data != null) m_Texture.LoadImage(m_Data);
                }
                return m_Texture;
            }
        }
        public static Texture2D GetContent(UnityWebRequest www)
        {
            DownloadHandlerTexture h = www.downloadHandler as DownloadHandlerTexture;
            if (h == null) throw new InvalidOperationException("The request's download handler is not a DownloadHandlerTexture");
            return h.texture;
        }
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly string m_Url;
        AssetBundle m_Bundle;
        bool m_Opened;
        /// <summary>
        /// The crc argument is ignored by all three constructors, so a checksum mismatch never
        /// fails the download here. Unity, by contrast, checks a nonzero crc against the received
        /// bundle and reports an error when they differ.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc) { m_Url = url; }
        public DownloadHandlerAssetBundle(string url, uint version, uint crc) { m_Url = url; }
        public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc) { m_Url = url; }
        /// <summary>The bundle made from the downloaded (or cached) bytes; null when they are not a bundle.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!m_Opened && m_Done && m_Data != null)
                {
                    m_Opened = true;
                    m_Bundle = AssetBundle.Open(m_Data, UnityWebRequest.BundleName(m_Url));
                }
                return m_Bundle;
            }
        }
        public static AssetBundle GetContent(UnityWebRequest www)
        {
            DownloadHandlerAssetBundle h = www.downloadHandler as DownloadHandlerAssetBundle;
            if (h == null) throw new InvalidOperationException("The request's download handler is not a DownloadHandlerAssetBundle");
            return h.assetBundle;
        }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbDELETE = "DELETE";

        sealed class Result
        {
            public long Code;
            public byte[] Data;
            public string Error;
            public bool NetworkError;
            public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public bool FromCache;
        }

        /// <summary>
        /// Automatic redirects are off, so Execute follows each 3xx itself and passes every hop
        /// through HostMap.Rewrite. That way a redirect cannot reach a host that is not loopback.
        /// </summary>
        static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler
        {
            UseProxy = false,
            AllowAutoRedirect = false,
            SslOptions = { RemoteCertificateValidationCallback = (a, b, c, d) => true },
        }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        UnityWebRequestAsyncOperation m_Op;
        Task<Result> m_Task;
        readonly CancellationTokenSource m_Abort = new CancellationTokenSource();
        long m_Received, m_Expected = -1;
        internal bool m_Completed;
        bool m_UseCache;
        Hash128 m_CacheHash;

        public UnityWebRequest() { method = kHttpVerbGET; }
        public UnityWebRequest(string url) : this() { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        /// <summary>
        /// Takes the body as raw bytes, unlike Unity, whose four-argument constructor takes an
        /// UploadHandler. Execute sends these bytes as ByteArrayContent, and headers that the
        /// request-header collection rejects are retried on that content.
        /// </summary>
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, byte[] body) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            m_Body = body;
        }
        byte[] m_Body;

        public string url { get; set; }
        public string method { get; set; }
        /// <summary>Seconds; 0 means no timeout.</summary>
        public int timeout { get; set; }
        public int redirectLimit { get; set; } = 32;
        public DownloadHandler downloadHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        /// <summary>The Unity 5 name: true for network (system) errors only, not for HTTP error codes.</summary>
        public bool isError { get { return isNetworkError; } }
        public bool isDone { get { return m_Op != null && m_Op.isDone; } }
        public float downloadProgress
        {
            get
            {
                if (m_Completed) return 1f;
                long e = Interlocked.Read(ref m_Expected);
                return e > 0 ? Math.Min(0.99f, (float)Interlocked.Read(ref m_Received) / e) : 0f;
            }
        }

        public void SetRequestHeader(string name, string value)
        {
            if (m_Op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request headers cannot be altered");
            m_Headers[name] = value;
        }

        // ---- constructors Unity offers ----
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() }; }
        public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, kHttpVerbHEAD) { downloadHandler = new DownloadHandlerBuffer() }; }
        public static UnityWebRequest GetTexture(string uri) { return GetTexture(uri, false); }
        /// <summary>
        /// nonReadable is ignored in this stub, so the texture is always built from the bytes and
        /// left readable. Unity instead keeps a non-readable texture's pixel data off the CPU.
        /// </summary>
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) { return new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerTexture() }; }
        public static UnityWebRequest GetAssetBundle(string uri) { return GetAssetBundle(uri, 0u); }
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) { return new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerAssetBundle(uri, crc) }; }
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) { return GetAssetBundle(uri, Caching.VersionHash(version), crc); }
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
        {
            UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerAssetBundle(uri, hash, crc) };
            r.m_UseCache = true;
            r.m_CacheHash = hash;
            return r;
        }

        internal static string BundleName(string url)
        {
            string u = url ?? "";
            int q = u.IndexOf('?');
            if (q >= 0) u = u.Substring(0, q);
            return u.Substring(u.LastIndexOf('/') + 1);
        }

        // ---- sending ----
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; a request can only be sent once");
            if (downloadHandler == null) downloadHandler = new DownloadHandlerBuffer();
            m_Op = new UnityWebRequestAsyncOperation(this);
            byte[] cached;
            // A cached copy for this url (with its query left out) and version completes the
            // request without any network traffic. FromCache keeps TryComplete from writing that
            // copy back, and Caching.enabled is not checked on this read path.
            if (m_UseCache && Caching.TryRead(url, m_CacheHash, out cached))
                m_Task = Task.FromResult(new Result { Code = 200, Data = cached, FromCache = true });
            else
            {
                EngineHost.BackgroundStarted();
                m_Task = Task.Run(() => Execute()).ContinueWith(t =>
                {
                    EngineHost.BackgroundFinished();
                    return t.IsFaulted ? new Result { Error = t.Exception.GetBaseException().Message, NetworkError = true } : t.Result;
                });
            }
            EngineHost.TrackOperation(m_Op);
            return m_Op;
        }
        public AsyncOperation Send() { return SendWebRequest(); }

        public void Abort() { if (!m_Completed) m_Abort.Cancel(); }

        public void Dispose()
        {
            Abort();
            if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
        }

        // Applies the background result on the frame loop (or when polled).
        internal void TryComplete()
        {
            if (m_Completed || m_Task == null || !m_Task.IsCompleted) return;
            Result r = m_Task.Result;
            m_Completed = true;
            responseCode = r.Code;
            m_ResponseHeaders = r.Headers;
            isNetworkError = r.NetworkError;
            isHttpError = !r.NetworkError && r.Code >= 400;
            error = r.Error;
            byte[] data = r.Data ?? new byte[0];
            Interlocked.Exchange(ref m_Received, data.Length);
            if (!isNetworkError && !isHttpError && m_UseCache && !r.FromCache) Caching.Store(url, m_CacheHash, data);
            downloadHandler.Receive(this, data);
        }

        async Task<Result> Execute()
        {
            Uri uri;
            if (!Uri.TryCreate(url ?? "", UriKind.Absolute, out uri))
            {
                if (!string.IsNullOrEmpty(url) && Path.IsPathRooted(url)) uri = new Uri(Path.GetFullPath(url));
                else return new Result { Error = "Malformed URL", NetworkError = true };
            }
            if (uri.IsFile)
            {
                string path = uri.LocalPath;
                if (!File.Exists(path)) return new Result { Error = "Cannot connect to destination host", NetworkError = true };
                byte[] bytes = File.ReadAllBytes(path);
                return new Result { Code = 200, Data = bytes };
            }
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                return new Result { Error = "Unsupported Protocol", NetworkError = true };

            using (CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(m_Abort.Token))
            {
                if (timeout > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeout));
                try
                {
                    for (int hop = 0; ; hop++)
                    {
                        string err;
                        Uri target = HostMap.Rewrite(uri, out err);
                        if (target == null) return new Result { Error = err, NetworkError = true };
                        using (HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), target))
                        {
                            if (m_Body != null) msg.Content = new ByteArrayContent(m_Body);
                            foreach (KeyValuePair<string, string> h in m_Headers)
                                if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                                    msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            using (HttpResponseMessage resp = await s_Client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, cts.Token).ConfigureAwait(false))
                            {
                                int code = (int)resp.StatusCode;
                                // Once hop reaches redirectLimit, the 3xx response is returned as
                                // the result, with no error set because its code is below 400.
                                // Unity instead fails the request with an error when the redirect
                                // limit is exceeded.
                                if (code >= 300 && code < 400 && resp.Headers.Location != null && hop < redirectLimit)
                                {
                                    uri = resp.Headers.Location.IsAbsoluteUri ? resp.Headers.Location : new Uri(uri, resp.Headers.Location);
                                    continue;
                                }
                                Result r = new Result { Code = code };
                                foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) r.Headers[h.Key] = string.Join(", ", h.Value);
                                foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) r.Headers[h.Key] = string.Join(", ", h.Value);
                                Interlocked.Exchange(ref m_Expected, resp.Content.Headers.ContentLength ?? -1);
                                using (Stream s = await resp.Content.ReadAsStreamAsync(cts.Token).ConfigureAwait(false))
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    byte[] buf = new byte[81920];
                                    int n;
                                    while ((n = await s.ReadAsync(buf, 0, buf.Length, cts.Token).ConfigureAwait(false)) > 0)
                                    {
                                        ms.Write(buf, 0, n);
                                        Interlocked.Add(ref m_Received, n);
                                    }
                                    r.Data = ms.ToArray();
                                }
                                if (code >= 400) r.Error = "HTTP/1.1 " + code + " " + resp.ReasonPhrase;
                                return r;
                            }
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    return new Result { Error = m_Abort.IsCancellationRequested ? "Request aborted" : "Request timeout", NetworkError = true };
                }
                catch (HttpRequestException)
                {
                    return new Result { Error = "Cannot connect to destination host", NetworkError = true };
                }
            }
        }
    }
}
