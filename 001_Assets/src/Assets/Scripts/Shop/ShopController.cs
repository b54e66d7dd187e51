/*
 * Shop screen: Show starts UpdateData, which clears the grid, loads the shop row prefab from an
 * asset bundle and creates one clickable row per server item. Each row is labelled with the
 * localized name from the item's property data and carries the Item in an ItemInfo component.
 * Clicking a row selects it and fills the info panel with name, count, price, description, icon
 * and the player's money. BuyAura then sends a one-unit purchase request when online, or a
 * back-to-menu message when offline.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ShopController : Controller {
	
	public static ShopController i = null
	;
	protected override Transform _ROOT {
		get {
			if(null == root)
				root = Controller._UICamera.transform.Find ("Anchor/Panel/UI_SHOP");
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
	private string assetName = "item_shop";
	private IEnumerator UpdateData(){
		ArrayList items = _GameServer.items;
		for (int i = 0; i < GridTran.childCount; i++) {
			UnityEngine.Object.Destroy(GridTran.GetChild (i).gameObject);
		}

		AssetBundleLoader _ABLoader = new AssetBundleLoader ();
		yield return StartCoroutine (_ABLoader.LoadBundle<GameObject> (assetName));
		Transform prefab = (_ABLoader.Obj as GameObject).transform;
		PropData  p = null;
		foreach (object _o in items) {
			Item r = _o as Item;
			// Display data is looked up by the item's template id, so the shown name comes from
			// the template rather than the item itself.
			p = DataMgr.prop(r.tmpl);
			Transform newTran = UnityEngine.Object.Instantiate(prefab) as Transform;
			newTran.parent = GridTran;
			newTran.localScale = Vector3.one;
			newTran.localRotation = Quaternion.identity;
			newTran.GetComponent<ItemInfo>().it = r;
			newTran.Find("Label").GetComponent<UILabel>().text = p.localName;
			UIEventListener.Get(newTran.gameObject).onClick = ON_ITEM_CLICKED_HANDLER;
			newTran.name = "item"+r.id;
		}
		GridTran.GetComponent<UIGrid> ().repositionNow = true;
		// Waits one frame after asking the grid to reposition before selecting the first item.
		yield return 0;

		// Reset clears curSelected, so after a Reset the next Show selects the first item again;
		// otherwise the earlier selection stays.
		if (curSelected == null &&items .Count> 0) {
			curSelected = (items[0] as Item);
			UpdateShopInfo();
		}
	}

	private void UpdateShopInfo(){
		PropData  p = DataMgr.prop(curSelected.tmpl);
		_ROOT.Find ("_OFFSET/INFO/Label_AuraName").GetComponent<UILabel>().text = p.localName;
		// A count below 1 is shown as 1: num 0 gives "X 1", while num 5 gives "X 5".
		_ROOT.Find ("_OFFSET/INFO/Label_AuraNum").GetComponent<UILabel>().text = "X "+Mathf.Clamp(curSelected.num,1,curSelected.num).ToString();
		_ROOT.Find ("_OFFSET/INFO/Label_AuraMoney").GetComponent<UILabel>().text = "$ " + curSelected.money.ToString();
		_ROOT.Find ("_OFFSET/INFO/Label_Desc").GetComponent<UILabel>().text = p.localDesc;
		_ROOT.Find ("_OFFSET/INFO/Label_MyMoney").GetComponent<UILabel>().text = "$ " + _GameServer.myPlyData.money.ToString();

		_ROOT.Find ("_OFFSET/ICON").GetComponent<UISprite> ().spriteName = p.icon;
	}

	private Item curSelected;
	//------------------------------------------------
	#region Interface
	public override void Show(){
		StartCoroutine ("UpdateData");
		_ROOT.gameObject.SetActive (true);
		
	}
	public override void Hide(){
		_ROOT.gameObject.SetActive (false);

	}
	public override void Reset(){
		curSelected = null;
	}
	#endregion
	
	#region BtnListeners
	public override void Init(){
		ShopController.i = this;

		Debug.LogError ("Init___________SHOP__________________________________________");
		UIEventListener.Get (_ROOT.Find ("_OFFSET/BUTTONS/BTN_BACK").gameObject).onClick = ON_BTN_BACK_CLICKED_SINGLE_HANDLER;
		UIEventListener.Get (_ROOT.Find ("_OFFSET/BUTTONS/BTN_BUY").gameObject).onClick = ON_BTN_BUY_CLICKED_SINGLE_HANDLER;
		Debug.LogError (_ROOT.Find ("_OFFSET/BUTTONS/BTN_BUY").name);
		
	}
	void ON_BTN_BACK_CLICKED_SINGLE_HANDLER(GameObject _GO){
		
		if(onBtnClicked == null){
			Debug.LogError ("onBtnClicked is mull");
			return;
		}
		onBtnClicked ("MSG_SHOP_BACK", null);
	}
	void ON_BTN_BUY_CLICKED_SINGLE_HANDLER(GameObject _GO){
		
		if(onBtnClicked == null){
			Debug.LogError ("onBtnClicked is mull");
			return;
		}
		onBtnClicked ("MSG_SHOP_BUY", null);
	}
	void ON_ITEM_CLICKED_HANDLER(GameObject _GO){
		
		curSelected = _GO.GetComponent<ItemInfo>().it;
		UpdateShopInfo ();
	}
	#endregion
	
	/// <summary>
	/// Online, requests one unit of the selected item by its id, so curSelected must be set;
	/// offline, the back-to-main-menu key is sent instead.
	/// </summary>
	public void BuyAura(){
		if (_GameServer.online) {
			_GameServer.requestShopBuy (curSelected.id, true, 1);
		} else {
			//backToLocalMenu
			onBtnClicked("MSG_SHOP_BACKTOMAINMENU", null);
		}
	}

}
