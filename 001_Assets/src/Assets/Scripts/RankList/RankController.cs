/*
 * Leaderboard screen: Show starts the UpdateData coroutine, which clears the list grid, loads the
 * row prefab from an asset bundle and builds one row per entry of either the kill list or the rank
 * list from the game server, chosen by curListType. Rows are numbered from 1. The kill, rank and
 * OK buttons only forward message keys through onBtnClicked; curListType is public, so it must be
 * changed before Show for the other list to be built.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RankController : Controller {
	
	public static RankController i = null
	;
	protected override Transform _ROOT {
		get {
			if(null == root)
				root = Controller._UICamera.transform.Find ("Anchor/Panel/UI_RANK");
			return root;
		}
	}
	
	//work
	private Transform _gridtran;
	private Transform GridTran{
		get{
			if(null == _gridtran){_gridtran = _ROOT.Find("_OFFSET/ListView/Grid");}
			return _gridtran;}
	}
	private string assetName = "item_rank1";
	public enum LIST_TYPE{
		LIST_RANK,
		LIST_KILL
	}
	/// <summary>
	/// Kills are shown by default; UpdateData reads this once at its start, so changing it
	/// mid-build has no effect until the next Show.
	/// </summary>
	public LIST_TYPE curListType = LIST_TYPE.LIST_KILL;
	private IEnumerator UpdateData(){
		
		ArrayList topList = null;
		switch (curListType) {
		case LIST_TYPE.LIST_KILL:
			topList = _GameServer.topKills;
			break;
		case LIST_TYPE.LIST_RANK:
			topList = _GameServer.topRanks;
			break;
		}
		// Destroy is deferred to the end of the frame, so childCount stays fixed while this loop
		// runs and every old row is removed.
		for (int i = 0; i < GridTran.childCount; i++) {
			UnityEngine.Object.Destroy(GridTran.GetChild (i).gameObject);
		}

		AssetBundleLoader _ABLoader = new AssetBundleLoader ();
		// Rows are built only after the bundle load finishes; the old rows are already gone by
		// then, so the grid stays empty while loading.
		yield return StartCoroutine (_ABLoader.LoadBundle<GameObject> (assetName));
		Transform prefab = (_ABLoader.Obj as GameObject).transform;
		int count = 1;
		foreach (object _o in topList) {
			Top10Item r = _o as Top10Item;
			Transform newTran = UnityEngine.Object.Instantiate(prefab) as Transform;
			newTran.parent = GridTran;
			newTran.localScale = Vector3.one;
			newTran.localRotation = Quaternion.identity;
			// count starts at 1 and increments when the row is named, so the third entry shows "3"
			// and is named item3.
			newTran.Find("Label_NUM").GetComponent<UILabel>().text = (count).ToString();
			newTran.Find("Label_NAME").GetComponent<UILabel>().text = r.name;
			newTran.Find("Label_KILL").GetComponent<UILabel>().text = r.kills.ToString();
			newTran.Find("Sprite_CTRY").GetComponent<UISprite>().spriteName = r.ctryName.ToLower();
			newTran.Find("Sprite_RANK").GetComponent<UISprite>().spriteName = r.rankName;
			newTran.name = "item"+count++;
		}
		GridTran.GetComponent<UIGrid> ().repositionNow = true;
	}

	
	//------------------------------------------------
	#region Interface
	public override void Show(){
		StartCoroutine ("UpdateData");
		_ROOT.gameObject.SetActive (true);
		
	}
	public override void Hide(){
		_ROOT.gameObject.SetActive (false);		
	}
	public override void Reset(){}
	#endregion
	#region BtnListeners
	public override void Init(){
		RankController.i = this;
		UIEventListener.Get (_ROOT.Find ("_OFFSET/BUTTONS/BTN_KILL").gameObject).onClick = ON_BTN_KILL_CLICKED_RANK_HANDLER;
		UIEventListener.Get (_ROOT.Find ("_OFFSET/BUTTONS/BTN_RANK").gameObject).onClick = ON_BTN_RANK_CLICKED_RANK_HANDLER;
		UIEventListener.Get (_ROOT.Find ("_OFFSET/BUTTONS/BTN_OK").gameObject).onClick = ON_BTN_OK_CLICKED_RANK_HANDLER;

	}
	void ON_BTN_KILL_CLICKED_RANK_HANDLER (GameObject _GO){
		
		if(onBtnClicked == null){
			Debug.LogError ("onBtnClicked is mull");
			return;
		}
		onBtnClicked ("MSG_RANK_KILL", null);
	}
	void ON_BTN_RANK_CLICKED_RANK_HANDLER (GameObject _GO){
		
		if(onBtnClicked == null){
			Debug.LogError ("onBtnClicked is mull");
			return;
		}
		onBtnClicked ("MSG_RANK_RANK", null);
	}
	void ON_BTN_OK_CLICKED_RANK_HANDLER(GameObject _GO){
		
		if(onBtnClicked == null){
			Debug.LogError ("onBtnClicked is mull");
			return;
		}
		onBtnClicked ("MSG_RANK_OK", null);
	}
	#endregion
}
