/*
 * Room list screen: Show starts UpdateData, which clears the grid, loads the room row prefab from
 * an asset bundle and creates one clickable row per room from the game server, each carrying its
 * Room in a RoomInfo component. Clicking a row makes that room curSelected and refreshes the info
 * panel; JoinRoom then asks the server to join it. If nothing is selected once the list is built,
 * the first room is picked automatically.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RoomController : Controller {
	
	public static RoomController i = null
	;
	protected override Transform _ROOT {
		get {
			if(null == root)
				root = Controller._UICamera.transform.Find ("Anchor/Panel/UI_ROOM");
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
	private string assetName = "item_room";

	private IEnumerator UpdateData(){

		ArrayList rooms = _GameServer.rooms;
		for (int i = 0; i < GridTran.childCount; i++) {
			UnityEngine.Object.Destroy(GridTran.GetChild (i).gameObject);
		}
		AssetBundleLoader _ABLoader = new AssetBundleLoader ();
		yield return StartCoroutine (_ABLoader.LoadBundle<GameObject> (assetName));
		Transform prefab = (_ABLoader.Obj as GameObject).transform;
		foreach (object _o in rooms) {
			Room r = _o as Room;
			Transform newTran = UnityEngine.Object.Instantiate(prefab) as Transform;
			newTran.parent = GridTran;
			newTran.localScale = Vector3.one;
			newTran.localRotation = Quaternion.identity;
			// The row keeps its Room so ON_ITEM_CLICKED_HANDLER can recover it from the clicked
			// GameObject.
			newTran.GetComponent<RoomInfo>().r = r;
			newTran.Find("Label").GetComponent<UILabel>().text = DataMgr.lan.str("Room NO.")+r.id;
			UIEventListener.Get(newTran.gameObject).onClick = ON_ITEM_CLICKED_HANDLER;
			newTran.name = "item"+r.id;
		}

		GridTran.GetComponent<UIGrid> ().repositionNow = true;
		
		// Reset does nothing here, so a selection from an earlier Show is kept across refreshes
		// and only a first visit selects rooms[0].
		if (curSelected == null&& _GameServer.rooms.Count > 0) {
			curSelected = (_GameServer.rooms[0] as Room);
			UpdateRoomInfo();
		}
	}
	/// <summary>
	/// Stays null until a row is clicked or the list auto-selects; JoinRoom and UpdateRoomInfo need
	/// it set.
	/// </summary>
	private Room curSelected;
	private void UpdateRoomInfo(){
		_ROOT.Find ("_OFFSET/INFO/Label_RoomName").GetComponent<UILabel>().text = DataMgr.lan.str("Room NO.") + curSelected.id;
		_ROOT.Find ("_OFFSET/INFO/Label_PlayerNum").GetComponent<UILabel>().text = DataMgr.lan.str("Player : ") + curSelected.plyNum +"/"+ curSelected.maxNum.ToString();
		// Mode 2 is shown as Free For All and every other value as Team Death Match; a room with 3
		// of 8 players reads "Player : 3/8" after the prefix is translated.
		_ROOT.Find ("_OFFSET/INFO/Label_Mode").GetComponent<UILabel>().text = DataMgr.lan.str("Mode : ") + (curSelected.mode == 2 ? DataMgr.lan.str("Free For All") : DataMgr.lan.str("Team Death Match"));
		_ROOT.Find ("_OFFSET/INFO/Label_SceneName").GetComponent<UILabel>().text = DataMgr.lan.str("Map : ") + DataMgr.lan.str (MenuUI.i.gameScenes [curSelected.map].name);
		// map both indexes gameScenes for the scene name and builds the sprite name, so map 3
		// shows sprite "map3".
		_ROOT.Find ("_OFFSET/ICON").GetComponent<UISprite> ().spriteName = "map"+curSelected.map;
	}
	public void JoinRoom(){
		_GameServer.joinRoom (curSelected.id);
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
		RoomController.i = this;
		UIEventListener.Get (_ROOT.Find ("_OFFSET/BUTTONS/BTN_BACK").gameObject).onClick = ON_BTN_BACK_CLICKED_SINGLE_HANDLER;
		UIEventListener.Get (_ROOT.Find ("_OFFSET/BUTTONS/BTN_JOIN").gameObject).onClick = ON_BTN_JOIN_CLICKED_SINGLE_HANDLER;
		
	}
	
	void ON_BTN_JOIN_CLICKED_SINGLE_HANDLER (GameObject _GO){
		
		if(onBtnClicked == null){
			Debug.LogError ("onBtnClicked is mull");
			return;
		}
		onBtnClicked ("MSG_ROOM_JOIN", null);
	}
	void ON_BTN_BACK_CLICKED_SINGLE_HANDLER(GameObject _GO){
		
		if(onBtnClicked == null){
			Debug.LogError ("onBtnClicked is mull");
			return;
		}
		onBtnClicked ("MSG_ROOM_BACK", null);
	}
	void ON_ITEM_CLICKED_HANDLER(GameObject _GO){

		curSelected = _GO.GetComponent<RoomInfo>().r;
		UpdateRoomInfo ();
	}
	#endregion
		

}
