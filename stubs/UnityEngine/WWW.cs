// Stand-in for Unity 4's WWW and AssetBundle: own code; file:// and plain paths and an APK's jar:file://...!/assets/ read files
// (the assets from StreamingAssets), http:// asks the server for real; a bundle's data is a prefab text file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    // Coroutines that yield a WWW wait while isDone is false.
    public class WWW : IDisposable
    {
        static readonly HttpClient sHttp = new HttpClient();

        readonly string mUrl;
        volatile bool mDone;
        byte[] mBytes;
        string mError;
        AssetBundle mBundle;

        public WWW(string url)
        {
            mUrl = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Task.Run(async () =>
                {
                    try
                    {
                        HttpResponseMessage res = await sHttp.GetAsync(url);
                        byte[] body = await res.Content.ReadAsByteArrayAsync();
                        if (res.IsSuccessStatusCode) mBytes = body;
                        else mError = (int)res.StatusCode + " " + res.ReasonPhrase;
                    }
                    catch (Exception e)
                    {
                        mError = e.Message;
                    }
                    mDone = true;
                });
                return;
            }
            // Local files are read synchronously here, so the object is already done when the
            // constructor returns, unlike Unity, where loading completes asynchronously.
            string path = LocalPath(url);
            try
            {
                mBytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                mError = "Couldn't open file " + path;
            }
            mDone = true;
        }

        // jar:file://<dataPath>!/assets/<name> is the APK's assets folder: StreamingAssets/<name>.
        static string LocalPath(string url)
        {
            const string jarAssets = "!/assets/";
            if (url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase))
            {
                int at = url.IndexOf(jarAssets, StringComparison.Ordinal);
                string name = at < 0 ? url.Substring("jar:file://".Length) : url.Substring(at + jarAssets.Length);
                return Path.Combine(Engine.DataRoot, "StreamingAssets", name);
            }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                return url.Substring("file://".Length);
            return url;
        }

        /// <summary>
        /// The version is ignored and nothing is cached, so each call starts a new load, unlike
        /// Unity, which keeps bundles in a cache keyed by URL and version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public string url { get { return mUrl; } }

        public bool isDone { get { return mDone; } }

        /// <summary>
        /// Progress jumps straight from 0 to 1 in this stub, unlike Unity, which reports values in
        /// between while downloading.
        /// </summary>
        public float progress { get { return mDone ? 1f : 0f; } }

        public string error { get { return mDone ? mError : null; } }

        public byte[] bytes { get { return mDone && mBytes != null ? mBytes : new byte[0]; } }

        public string text
        {
            get
            {
                if (!mDone || mBytes == null) return "";
                string s = Encoding.UTF8.GetString(mBytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!mDone || mBytes == null) return null;
                if (mBundle == null)
                {
                    int query = mUrl.IndexOf('?');
                    mBundle = new AssetBundle(text, Path.GetFileNameWithoutExtension(query < 0 ? mUrl : mUrl.Substring(0, query)));
                }
                return mBundle;
            }
        }

        public void Dispose()
        {
            mBytes = null;
        }
    }

    // A bundle holds one prefab (the scene/prefab text format); each name asked for gets that prefab under the name.
    public class AssetBundle : Object
    {
        readonly string mText;
        readonly Dictionary<string, Object> mLoaded = new Dictionary<string, Object>();
        bool mUnloaded;

        internal AssetBundle(string text, string bundleName)
        {
            mText = text;
            name = bundleName;
        }

        public Object mainAsset { get { return Load(name); } }

        public Object Load(string assetName)
        {
            return Load(assetName, typeof(Object));
        }

        public Object Load(string assetName, Type type)
        {
            if (mUnloaded) return null;
            Object asset;
            if (!mLoaded.TryGetValue(assetName, out asset))
            {
                asset = Engine.LoadPrefabText(mText, assetName);
                mLoaded[assetName] = asset;
            }
            GameObject go = asset as GameObject;
            if (type != null && go != null && typeof(Component).IsAssignableFrom(type))
                return go.GetComponent(type);
            return asset;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            mUnloaded = true;
            if (unloadAllLoadedObjects)
                foreach (Object o in mLoaded.Values)
                    if (o != null) Object.DestroyImmediate(o);
            mLoaded.Clear();
        }
    }
}
