/*
 * Loads the main UI asset bundle from the ip held by the game server object in a coroutine, and
 * raises _BFINISHUPDATED once the load finishes. Instance points at whichever component ran Awake
 * last.
 */
using UnityEngine;
using System.Collections;
using Downloader;


public class AssetUpdateMgr : MonoBehaviour
{
	private bool bFinishUpdated;
	public bool _BFINISHUPDATED
	{
		get
		{
			return bFinishUpdated;
		}
	}

	public static AssetUpdateMgr Instance
	{
		get
		{
			return i;
		}
	}
	private static AssetUpdateMgr i;

	void Awake()
	{
		i = this;
	}

	public static void UpdateMainAssets()
	{
		Instance.StartCoroutine("BeginUpdate");
	}

	IEnumerator BeginUpdate()
	{	
		bFinishUpdated = false;
		
		string url = "http://" + GameServer.i.ip + "/Prefabs/GameUI/_UIROOT.assetbundle";
		Debug.LogError("TEST BeginUpdate\t\t" + url);
		AssetBundleLoader loader = new AssetBundleLoader();
		yield return StartCoroutine(loader.LoadBundle<GameObject>(url, 15, "_UIROOT", string.Empty));
		
		bFinishUpdated = true;
	}
}
