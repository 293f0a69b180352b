// Stand-in for UnityEngine.WWW (Unity engine): reads file:// URLs and plain paths from disk at once,
// plain HTTP only on loopback (background request); any other host fails like an unreachable network.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private volatile bool _isDone;
        private byte[] _bytes = new byte[0];
        private string _error;
        private string _localPath;     // set when the URL names something on disk
        private bool _bundleRequest;   // made by LoadFromCacheOrDownload: a folder is accepted
        private AssetBundle _assetBundle;
        private bool _assetBundleMade;

        public string url { get; private set; }
        public bool isDone { get { return _isDone; } }
        /// <summary>
        /// Jumps from 0 to 1 on completion; Unity reports partial progress while a download runs.
        /// </summary>
        public float progress { get { return _isDone ? 1f : 0f; } }
        public string error { get { return _isDone ? _error : null; } }
        public byte[] bytes { get { return _isDone ? _bytes : new byte[0]; } }

        public string text
        {
            get
            {
                if (!_isDone)
                {
                    return string.Empty;
                }
                byte[] b = _bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public override bool keepWaiting { get { return !_isDone; } }

        public WWW(string url) : this(url, false)
        {
        }

        private WWW(string url, bool bundleRequest)
        {
            this.url = url;
            _bundleRequest = bundleRequest;
            Start();
        }

        /// <summary>
        /// Nothing is stored: each call reads or fetches the URL again and only records the request
        /// in Caching, unlike Unity, which serves a cached copy when the version matches.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            WWW w = new WWW(url, true);
            Caching.Record(url, "v" + version, w);
            return w;
        }

        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
        {
            WWW w = new WWW(url, true);
            Caching.Record(url, "h" + hash.ToString(), w);
            return w;
        }

        // The bundle is made on first access (on the caller's thread) and the same object is
        // returned afterwards, so Unload on it is seen by every later reader.
        public AssetBundle assetBundle
        {
            get
            {
                if (!_isDone || _error != null)
                {
                    return null;
                }
                if (!_assetBundleMade)
                {
                    _assetBundleMade = true;
                    if (_localPath != null)
                    {
                        _assetBundle = AssetBundle.LoadFromFile(_localPath);
                    }
                    else
                    {
                        _assetBundle = AssetBundle.FromBytes(NameFromUrl(url), _bytes);
                    }
                }
                return _assetBundle;
            }
        }

        public void Dispose()
        {
            _cancel.Cancel();
        }

        // Size of what this request "downloaded": the file, or every file of a bundle folder.
        internal long SizeOnDisk()
        {
            if (_localPath != null && Directory.Exists(_localPath))
            {
                long total = 0;
                foreach (string f in Directory.GetFiles(_localPath, "*", SearchOption.AllDirectories))
                {
                    total += new FileInfo(f).Length;
                }
                return total;
            }
            return _bytes.Length;
        }

        private void Start()
        {
            string u = url ?? string.Empty;
            string lower = u.ToLowerInvariant();
            if (lower.StartsWith("http://") || lower.StartsWith("https://"))
            {
                Uri uri;
                if (!Uri.TryCreate(u, UriKind.Absolute, out uri))
                {
                    Finish(null, "Could not resolve host: " + u);
                    return;
                }
                if (!uri.IsLoopback)
                {
                    Finish(null, "Could not resolve host: " + uri.Host);
                    return;
                }
                CancellationToken token = _cancel.Token;
                Task.Run(() => HttpGet(uri, token));
                return;
            }
            // File reads complete inside the constructor, so isDone is already true on return,
            // while in Unity the request finishes on a later frame.
            ReadLocal(ToLocalPath(u));
        }

        private async Task HttpGet(Uri uri, CancellationToken token)
        {
            try
            {
                using (HttpResponseMessage resp = await Http.GetAsync(uri, token))
                {
                    byte[] body = await resp.Content.ReadAsByteArrayAsync(token);
                    string err = resp.IsSuccessStatusCode ? null : (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    Finish(body, err);
                }
            }
            catch (OperationCanceledException)
            {
                Finish(null, token.IsCancellationRequested ? "Request aborted" : "Request timeout");
            }
            catch (HttpRequestException e)
            {
                Finish(null, "Failed to connect to " + uri.Host + " port " + uri.Port + ": " + e.Message);
            }
        }

        private void ReadLocal(string path)
        {
            if (_bundleRequest && Directory.Exists(path))
            {
                _localPath = path;
                Finish(null, null);
                return;
            }
            try
            {
                byte[] data = File.ReadAllBytes(path);
                _localPath = path;
                Finish(data, null);
            }
            catch (Exception)
            {
                Finish(null, "Couldn't open file " + path);
            }
        }

        private void Finish(byte[] data, string err)
        {
            _bytes = data ?? new byte[0];
            _error = err;
            _isDone = true;
        }

        // "file:///a/b", "file:////a/b", "file:///C:/a" and plain paths give a path on disk; a query
        // ("?t=...") is dropped.
        internal static string ToLocalPath(string u)
        {
            string p = u;
            bool isFileUrl = p.StartsWith("file:", StringComparison.OrdinalIgnoreCase);
            if (isFileUrl)
            {
                p = p.Substring(5);
            }
            int q = p.IndexOf('?');
            if (q >= 0)
            {
                p = p.Substring(0, q);
            }
            if (isFileUrl)
            {
                p = Uri.UnescapeDataString(p);
                string trimmed = p.TrimStart('/');
                bool drive = trimmed.Length >= 2 && trimmed[1] == ':';
                p = drive ? trimmed : "/" + trimmed;
            }
            return p;
        }

        private static string NameFromUrl(string u)
        {
            string p = u;
            int q = p.IndexOf('?');
            if (q >= 0)
            {
                p = p.Substring(0, q);
            }
            int slash = p.LastIndexOf('/');
            return slash >= 0 ? p.Substring(slash + 1) : p;
        }
    }
}
