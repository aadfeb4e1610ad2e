// Stand-in for UnityEngine.WWW (the legacy download class) and UnityEngine.Caching.
// http(s):// addresses are fetched with HttpClient, file:// ones read from disk, both in the background.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly object sync = new object();
        private volatile bool done;
        private byte[] data;
        private string errorText;
        private AssetBundle bundle;
        private bool bundleLoaded;

        private readonly string url;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(() => Fetch(url, null));
        }

        private WWW(string url, string cacheKey)
        {
            this.url = url;
            byte[] cached = Caching.Get(cacheKey);
            if (cached != null)
                Finish(cached, null);
            else
                Task.Run(() => Fetch(url, cacheKey));
        }

        // Keeps the downloaded bytes per url and version, so a second call does not fetch again.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url, url + "#" + version);
        }

        public bool isDone { get { return done; } }

        public override bool keepWaiting { get { return !done; } }

        // Null on success, else the failure text (e.g. "404 Not Found").
        public string error
        {
            get { lock (sync) return done ? errorText : null; }
        }

        public byte[] bytes
        {
            get { lock (sync) return done && data != null ? data : new byte[0]; }
        }

        public string text
        {
            get
            {
                byte[] b = bytes;
                if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF)
                    return Encoding.UTF8.GetString(b, 3, b.Length - 3);
                return Encoding.UTF8.GetString(b);
            }
        }

        // The downloaded bytes read as an asset bundle (loaded once); null until done, on error, or when the data is no bundle.
        public AssetBundle assetBundle
        {
            get
            {
                if (!done || error != null)
                    return null;
                if (!bundleLoaded)
                {
                    bundleLoaded = true;
                    bundle = AssetBundle.LoadFromMemory(bytes);
                    if (bundle == null)
                        Debug.LogError("The data from " + url + " is not an asset bundle");
                }
                return bundle;
            }
        }

        // Releases the downloaded data.
        public void Dispose()
        {
            lock (sync)
                data = null;
        }

        private async Task Fetch(string address, string cacheKey)
        {
            try
            {
                if (address.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = new Uri(address).LocalPath;
                    if (!File.Exists(path))
                    {
                        Finish(null, "Couldn't open file " + path);
                        return;
                    }
                    Finish(File.ReadAllBytes(path), null, cacheKey);
                    return;
                }
                if (!address.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                    && !address.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    Finish(null, "Unsupported URL " + address);
                    return;
                }
                using (HttpResponseMessage response = await client.GetAsync(address).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (response.IsSuccessStatusCode)
                        Finish(body, null, cacheKey);
                    else
                        Finish(body, (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                Finish(null, e.InnerException != null ? e.InnerException.Message : e.Message);
            }
        }

        private void Finish(byte[] result, string failure, string cacheKey = null)
        {
            lock (sync)
            {
                data = result;
                errorText = failure;
            }
            if (failure == null && cacheKey != null)
                Caching.Put(cacheKey, result);
            done = true;
        }
    }

    public static class Caching
    {
        private static readonly Dictionary<string, byte[]> stored = new Dictionary<string, byte[]>();

        public static bool ready { get { return true; } }

        // Drops everything LoadFromCacheOrDownload kept.
        public static bool ClearCache()
        {
            lock (stored)
                stored.Clear();
            return true;
        }

        internal static byte[] Get(string key)
        {
            lock (stored)
            {
                byte[] data;
                return stored.TryGetValue(key, out data) ? data : null;
            }
        }

        internal static void Put(string key, byte[] data)
        {
            lock (stored)
                stored[key] = data;
        }
    }
}
