using UnityEngine;
using System.Collections;

/// <summary>
/// The start-up component of the "_INIT_" object (which also holds SDKController, the target of the billing callbacks).
/// The object lives for the whole run. At start it initialises the billing SDK, and for an online game (GameMode != 0)
/// it brings the main UI assets up to date; the single-player menu sets GameMode to 0.
/// </summary>
public class CheckUpdate : MonoBehaviour
{
	public int GameMode = 1;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		SDKController._INIT_();

		if (0 != GameMode && null != AssetUpdateMgr.Instance)
		{
			AssetUpdateMgr.UpdateMainAssets();
		}
	}
}
