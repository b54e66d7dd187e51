using UnityEngine;
using System.Collections;
using garvoTia.PreDefine;

// AssetUpdateMgr imports this namespace; the loader itself is global so the UI controllers reach it without a using.
namespace Downloader {}

/// <summary>
/// Loads one asset from an asset bundle on the asset server, as a coroutine.
/// The loaded asset is left in Obj.
/// </summary>
public class AssetBundleLoader
{
	public Object Obj;

	/// <summary>
	/// Address and version come from VersionList.xml (DataMgr.gav).
	/// </summary>
	public IEnumerator LoadBundle<T>(string assetName)
	{
		Obj = null;
		AssetVersion av = DataMgr.gav(assetName);
		if(null == av)
		{
			Debug.LogError("AssetBundleLoader: no version entry for " + assetName);
			yield break;
		}

		IEnumerator load = LoadBundle<T>(av.assetPath, av.version, assetName, string.Empty);
		while(load.MoveNext())
		{
			yield return load.Current;
		}
	}

	/// <summary>
	/// version > 0 goes through the bundle cache; localPath (may be empty) is a Resources path used when the bundle can't be fetched.
	/// </summary>
	public IEnumerator LoadBundle<T>(string url, int version, string assetName, string localPath)
	{
		Obj = null;
		WWW www = version > 0 ? WWW.LoadFromCacheOrDownload(url, version) : new WWW(url);
		yield return www;

		if(!string.IsNullOrEmpty(www.error) || null == www.assetBundle)
		{
			Debug.LogError("AssetBundleLoader: " + url + "\t" + www.error);
			if(!string.IsNullOrEmpty(localPath))
			{
				Obj = Resources.Load(localPath, typeof(T));
			}
			yield break;
		}

		AssetBundle bundle = www.assetBundle;
		Obj = bundle.Load(assetName, typeof(T));
		bundle.Unload(false);
	}
}
