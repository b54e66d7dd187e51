/*
 * Drives the front-end menu scene: it sets up shared helper objects and audio settings, sends
 * every button message from the menu controllers through one handler, and lets a D-pad or gamepad
 * move a highlight over the visible buttons. Start runs the setup, then shows either the main
 * screen or the map, depending on the game server mode. ShowUI hides every panel and shows one.
 * For the keyboard-driven screens it also starts ResetGOList, which rebuilds goList, the ordered
 * buttons that Navigate steps through. Selecting an entry sends OnClick, and the resulting message
 * comes back through onBtnClicked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainListener : Controller{
	#region fields
	/// <summary>
	/// Root used to look up the map panel and the FPS shop list views when scrolling. The other
	/// navigation lists are found under _UICamera.
	/// </summary>
	public Transform planeTr;
	public GameObject gameServerObj;
	public GameObject singleGameMaster;
	public GameObject initGameObj;
	
	public TankShow tankshow;
	
	/// <summary>
	/// The buttons of the current navigation layout, in a fixed order. Navigate treats every index
	/// as a specific button, so the order of the Add calls in ResetGOList is part of the navigation
	/// rules.
	/// </summary>
	public List<GameObject> goList;
	
	/// <summary>
	/// The navigation layout that Navigate applies. It is separate from SUI_CURINDEX, because the
	/// map screen has two layouts and the FPS shop has a list layout and a prompt layout.
	/// </summary>
	public UI_INDEX curSelectUI = UI_INDEX.UI_MAIN;
	
	/// <summary>
	/// The layout that was active before the last ResetGOList. The main layout uses it to highlight
	/// the button the player came back from.
	/// </summary>
	public UI_INDEX lastSelectUI = UI_INDEX.UI_MAIN;
	
	
	/// <summary>
	/// Index into goList of the highlighted entry. It stays -1 until the first ResetGOList runs,
	/// which sets it to 0 or to a layout-specific start.
	/// </summary>
	public int curSelectIndex = -1;
	
	public int lastSelectIndex = -1;
	
	/// <summary>
	/// Current and previous screens. Every ShowUI call moves the current value into the previous
	/// one, even when the same screen is shown again.
	/// </summary>
	public SUI SUI_CURINDEX = SUI.MAINUI;
	private SUI SUI_LASTINDEX = SUI.SUBMENU;
	
	//markStr : MAP_TO_SHOP
	private string markStr = string.Empty;
	
	/// <summary>
	/// Tint applied to a button's Background sprite when the button has no SpriteSelect child.
	/// normalColor restores it.
	/// </summary>
	private Color normalColor  = Color.white;
	private Color selectedColor = Color.green;
	
	/// <summary>
	/// Navigation layouts used by ResetGOList and Navigate.
	/// </summary>
	public enum UI_INDEX
	{
		UI_MAIN,
		UI_MAP,
		UI_MAP_LEVELS,
		UI_OPTION,
		UI_BATTLE,
		UI_WEAPON_SHOP,
		UI_CJ_SHOP,
		UI_WEAPON_SECPROMPT,
		UI_CJ_SECPROMPT,
	}
	#endregion
	
	void Start(){
		_INIT_();
		// With no game server, no screen is shown here and InitMusic also returns early. Mode 0
		// opens the current screen, MAINUI at start, and mode 1 opens the map directly.
		if(null!=_GameServer){
			if(_GameServer.mode==0){
				ShowUI(SUI_CURINDEX);
			}else if(_GameServer.mode==1){
				ShowUI(SUI.MAP);
			}
		}
		UpdateUserInfo();
	}
	
	/// <summary>
	/// Order matters: handlers are wired first, then the _INIT_ and _SingleMaster objects exist
	/// before the config is read and music starts.
	/// </summary>
	private void _INIT_(){
		InitController();
		CreateInitGameObect();
		CreateSingleMaster();
		InitMusic();
	}
	private void UpdateUserInfo(){
		SingleMaster.CheckVaild();
	}
	
	private void InitController(){
		LoadingController.i.onBtnClicked = onBtnClicked;
		SOptionController.i.onBtnClicked = onBtnClicked;
		SMapController.i.onBtnClicked = onBtnClicked;
		SMainUIFSPController.i.onBtnClicked = onBtnClicked;
		SShopFpsController.i.onBtnClicked = onBtnClicked;
		// The chained assignments give both controllers the same handler.
		SMainUIController.i.onBtnClicked = SShopUIController.i.onBtnClicked = onBtnClicked;
		SGarageUIController.i.onBtnClicked = SExitUIController.i.onBtnClicked = onBtnClicked;
	}
	
	private void CreateInitGameObect(){
		GameObject initGameObject = GameObject.Find("_INIT_");
		// Reuses an existing _INIT_ object found by name, so the prefab is created and its
		// GameMode set to 0 only once.
		if(null ==initGameObject){
			initGameObject = Instantiate(initGameObj) as GameObject;
			initGameObject.name = "_INIT_";
			initGameObject.GetComponent<CheckUpdate>().GameMode = 0;
		}
	}
	private void CreateSingleMaster(){
		GameObject singleMaster = GameObject.Find("_SingleMaster");
		// SingleMaster.Read runs only when the master object is newly created. Coming back to this
		// scene while _SingleMaster still exists does not read it again.
		if(null == singleMaster){
			singleMaster  = Instantiate(singleGameMaster) as GameObject;
			singleMaster.name="_SingleMaster";
			SingleMaster.Read();
		}
	}
	
	
	private void InitMusic(){
		if(null ==_GameServer ){
			return ;
		}
		// Reads the saved config, copies each value into the option controller so the settings
		// screen starts from it, then starts music and sound with the saved on/off flags and
		// volumes.
		ConfigParser cfg = _GameServer.cfg;
		cfg.read();
		SOptionController.i.bOpenMusic = cfg.bOpenMusic;
		SOptionController.i.bOpenSound = cfg.bOpenSound;
		SOptionController.i.bshowPlayerName = cfg.teamName;
		SOptionController.i.musicvolumn = cfg.musicVolume;
		SOptionController.i.soundvolumn = cfg.soundVolume;
		SOptionController.i.lodfactor = cfg.lodfactor;
		SMusicController.PlayMusic(cfg.bOpenMusic,cfg.musicVolume,0f,true,0,false);
		SMusicController.PlaySound(cfg.bOpenSound,cfg.soundVolume,0,false,0,false);
	}
	
	private void SaveCFG(){
		// The reverse of InitMusic: the option screen's values are written back to the config,
		// which is read through GameServer.i here, saved, and applied to music and sound at once.
		ConfigParser cfg = GameServer.i.cfg;
		cfg.bOpenMusic = SOptionController.i.bOpenMusic;
		cfg.bOpenSound = SOptionController.i.bOpenSound;
		cfg.teamName = SOptionController.i.bshowPlayerName;
		cfg.musicVolume = SOptionController.i.musicvolumn;
		cfg.soundVolume = SOptionController.i.soundvolumn;
		cfg.lodfactor       = SOptionController.i.lodfactor;
		cfg.write();
		SMusicController.PlayMusic(cfg.bOpenMusic,cfg.musicVolume,0f,true,0,false);
		SMusicController.PlaySound(cfg.bOpenSound,cfg.soundVolume,0,false,0,false);
	}
	
	private void ShowUI(SUI sui){
		// The previous screen is recorded before switching. The settings and map back buttons rely
		// on it to know where to return.
		SUI_LASTINDEX = SUI_CURINDEX;
		SUI_CURINDEX = sui;
		HideAllUI();
		if(sui == SUI.LOADING){
			LoadingController.i.Show();
		}else if(sui==SUI.OPTION){
			SOptionController.i.Show();
			// Only the option, map, main FPS and FPS shop screens start ResetGOList. The other
			// screens keep the old goList and curSelectUI.
			StartCoroutine(ResetGOList(UI_INDEX.UI_OPTION));
		}else if(sui==SUI.MAP){
			SMapController.i.Show();
			StartCoroutine(ResetGOList(UI_INDEX.UI_MAP));
		}else if(sui==SUI.MAINUIFPS){			
			SMainUIFSPController.i.Show();
			StartCoroutine(ResetGOList(UI_INDEX.UI_MAIN));
			
		}else if(sui == SUI.FPSHOP){
			SShopFpsController.i.Show();
			// The caller sets _CURTYPEOFSHOP before showing this screen, and it picks the weapon
			// or CJ navigation list. Any other shop type gets no navigation reset.
			TYPE_SHOP curShop = SShopFpsController.i._CURTYPEOFSHOP;
			Debug.Log("curShop: " + curShop.ToString());
			if(curShop == TYPE_SHOP.WEAPON){
				StartCoroutine(ResetGOList(UI_INDEX.UI_WEAPON_SHOP));
			}else if(curShop == TYPE_SHOP.CJ){
				StartCoroutine(ResetGOList(UI_INDEX.UI_CJ_SHOP));
			}
		}else if(sui == SUI.MAINUI){
			// The main screen refreshes the garage mesh, the owned items and the status before it
			// becomes visible.
			SGarageUIController.i.ResetMyMesh(); SMainUIController.i.refreshMyItems(); SMainUIController.i.UpdateStatus(); SMainUIController.i.Show();
		}else if(sui == SUI.SHOP){ SShopUIController.i.Show();
		}else if(sui == SUI.GARAGE){ SGarageUIController.i.Show();
		}else if(sui == SUI.EXIT){ SExitUIController.i.Show();
		}
	}
	
	private void HideAllUI(){

		LoadingController.i.Hide();

		SOptionController.i.Hide();
	
		SMapController.i.Hide();
		
		SMainUIFSPController.i.Hide();
		
		SShopFpsController.i.Hide();
		SMainUIController.i.Hide(); SShopUIController.i.Hide(); SGarageUIController.i.Hide(); SExitUIController.i.Hide();
	}
	
	/// <summary>
	/// Refreshes user info, shows the success text and returns to the FPS shop screen.
	/// </summary>
	private void BuySuccessfullForCJ(){
		UpdateUserInfo();
		SMainUIFSPController.i.ShowMsg(DataMgr.lan.str("buysuccessfull"));
		Debug.LogError("BuySuccessfullForCJ_________________________TEST");
		ShowUI(SUI.FPSHOP);
	}
	
	private void BuySuccessFailedForCJ(){
		SMainUIFSPController.i.ShowMsg(DataMgr.lan.str("buyfailure"));
		ShowUI(SUI.FPSHOP);
		Debug.LogError("BuySuccessFailedForCJ____________________________TEST");

	}
	
	/// <summary>
	/// Records the bought item through SingleMaster.UpdateMyItems, refreshes user info and returns
	/// to the FPS shop, even when the purchase started in the other shop.
	/// </summary>
	private void BuySuccessfull(SItem si){
		Debug.LogError("TEST  \t\tBuySuccessfull\t\t\t" + si.tmpl + "\t\t" + si.num);
		SingleMaster.UpdateMyItems(si);
		UpdateUserInfo();
		SMainUIFSPController.i.ShowMsg(DataMgr.lan.str("buysuccessfull"));
		ShowUI(SUI.FPSHOP);
		
	}
	
	private void BuyFailed(SItem si){
		Debug.LogError("TEST  \t\tBuyFailed\t\t\t" + si.tmpl);
		SMainUIFSPController.i.ShowMsg(DataMgr.lan.str("buyfailure"));
		ShowUI(SUI.FPSHOP);
	}
	
	private void BuyGoods(){
		// The item comes from the shop controller behind the current screen: the SHOP screen uses
		// SShopUIController, any other screen uses SShopFpsController.
		SItem si = (SUI_CURINDEX == SUI.SHOP ? SShopUIController.i._CurSelected : SShopFpsController.i._CurSelected).sit;
		PlayerInfo pi = SingleMaster.i._PlayerInfo;
	
		Debug.LogError("TEST  \t\tTmpl: " + si.tmpl + "\t\tMoney: " + si.money + "\t\tPaytype" + si.paytype + "\t\tNum: " + si.num + "\t\t" +si.shopType);
		// paytype 0 is checked against the player's money and 1 against gold. A price equal to the
		// balance succeeds, so a price of 100 with 100 money buys. Any paytype other than 0, 1 or
		// 2 does nothing.
		if(si.paytype == 0){
			if(si.money <=pi.money){
				BuySuccessfull(si);
			}else{
				BuyFailed(si);
			}
		}else if(si.paytype == 1){
			if(si.money <=pi.gold){
				BuySuccessfull(si);
			}else{
				BuyFailed(si);
			}
		}else if(si.paytype == 2){
			// paytype 2 skips the balance check and hands the template id, the localized prop name
			// and fmoney to SDKController.RechargeByTno.
			PropData pd = DataMgr.prop(si.tmpl);
			SDKController.RechargeByTno(si.tmpl,pd.localName,si.fmoney);
		}
	}
	
	#region MESSAGE
	/// <summary>
	/// Messages follow PREFIX_ACTION. The prefix is everything before the last underscore, so
	/// MSG_FPSSHOP_BACK routes to MSG_FPSSHOP. A message without an underscore makes Substring
	/// throw, because LastIndexOf returns -1.
	/// </summary>
	private void onBtnClicked(string message,object obj){
		string preStr = message.Substring(0,message.LastIndexOf("_"));
		
		switch(preStr){
		case "MSG_MAIN":
			if ( "MSG_MAIN_BATTLE" == message) {
				ShowUI(SUI.MAP);
			} else if ( "MSG_MAIN_FPS" == message) {
				// Loads the AnimatedGuns scene through gameServer instead of switching panels.
				string sceneName = "AnimatedGuns";
				gameServer.loadScene(sceneName);
			} else if ( "MSG_MAIN_GARAGE" == message) {
				ShowUI(SUI.GARAGE);
			} else if ( "MSG_MAIN_SHOP" == message) {
				ShowUI(SUI.SHOP);
			} else if ( "MSG_MAIN_SETTING" == message) {
				ConfigParser cfg = _GameServer.cfg;
				Debug.LogError(cfg.soundVolume + "//" + cfg.musicVolume);
				ShowUI(SUI.OPTION);
			}else if ( "MSG_MAIN_BACK" == message) {
				// When SDKController.isTno is 1, exiting goes through the CmBillingAndroid exit
				// dialog instead of the in-game exit screen.
				if(SDKController.isTno==1){
					CmBillingAndroid.Instance.ExitWithUI();
				}else{
					ShowUI(SUI.EXIT);
				}
				
			}
			break;	
		case "MSG_SHOP":
			if ( "MSG_SHOP_BACK" == message) {
				ShowUI(SUI.MAINUIFPS);
			} else if ( "MSG_SHOP_ALL" == message){
				// Each category tab changes the shop type and re-shows the shop only when the type
				// differs. Pressing the tab that is already active does nothing.
				if(SShopUIController.i._CURTYPEOFSHOP != TYPE_SHOP.ALL){
					SShopUIController.i._CURTYPEOFSHOP = TYPE_SHOP.ALL;
					ShowUI(SUI.SHOP);
				}
			}else if ( "MSG_SHOP_AURAS" == message){
				if(SShopUIController.i._CURTYPEOFSHOP != TYPE_SHOP.AURA){
					SShopUIController.i._CURTYPEOFSHOP = TYPE_SHOP.AURA;
					ShowUI(SUI.SHOP);
				}
			}else if ( "MSG_SHOP_CJS" == message){
				if(SShopUIController.i._CURTYPEOFSHOP != TYPE_SHOP.CJ){
					SShopUIController.i._CURTYPEOFSHOP = TYPE_SHOP.CJ;
					ShowUI(SUI.SHOP);
				}
			}else if ( "MSG_SHOP_MESHS" == message){
				if(SShopUIController.i._CURTYPEOFSHOP != TYPE_SHOP.MESH){
					SShopUIController.i._CURTYPEOFSHOP = TYPE_SHOP.MESH;
					ShowUI(SUI.SHOP);
				}
			} else if ( "MSG_SHOP_SECPROPTBUY" == message){
				BuyGoods();
			} else if ( "MSG_SHOP_SECPROPTCANCEL" == message){
				// Cancel redraws the shop list through ShowShop without calling ShowUI, so the
				// screen indices stay as they are.
				SShopUIController.i.ShowShop();
			}
			break;
		
		case "MSG_GARAGE":
			if ( "MSG_GARAGE_BACK" == message) {
				UpdateUserInfo();
				ShowUI(SUI.MAINUI);
			}
			break;
		case "MSG_SETTING":
			if ( "MSG_SETTING_CLOSE" == message) {
				// Settings are saved before leaving. Only MAINUI, SUBMENU or MAINUIFPS as the
				// previous screen leads to a ShowUI call here.
				SaveCFG();
				if(SUI_LASTINDEX == SUI.MAINUI){
					ShowUI(SUI.MAINUI);
				}else if(SUI_LASTINDEX == SUI.SUBMENU){
					ShowUI(SUI.SUBMENU);
				}else if(SUI_LASTINDEX == SUI.MAINUIFPS){
					ShowUI(SUI.MAINUIFPS);
				}
			}
			break;
		case "MSG_MAP":
			if ( "MSG_MAP_SHOP" == message) {
					// Opens the FPS shop on the weapon list. Navigate sets markStr to MAP_TO_SHOP
					// before clicking this button, so the shop's back button can return to the
					// map.
					SShopFpsController.i._CURTYPEOFSHOP = TYPE_SHOP.WEAPON;
					ShowUI(SUI.FPSHOP);
			} else if ( "MSG_MAP_BACK" == message) {
				// Back returns to MAINUI only if that was the screen before the map. Every other
				// case goes to MAINUIFPS.
				if(SUI_LASTINDEX == SUI.MAINUI){
					ShowUI(SUI.MAINUI);
				}else{
					ShowUI(SUI.MAINUIFPS);
				}
			} else if ( "MSG_MAP_BATTLE" == message) {
				
				// Shows the loading panel, fixes the difficulty at 1, and seeds UnityEngine.Random
				// from the hash of the current time text. It then copies the selected map and
				// level into SingleMaster and loads the scene named by that map.
				ShowUI(SUI.LOADING);
				_GameServer.singleGameHardLevel = 1;
				Random.seed = System.DateTime.Now.ToString().GetHashCode();
				
				SingleMaster.i.selectFPSMap = SMapController.i._CurSelectMap.map;
				SingleMaster.i.selectFPLevel = SMapController.i._CurSelectLevel.level;
				gameServer.loadScene(SingleMaster.i.selectFPSMap.map);
					
			}
			break;
		case "MSG_SUBMENU":
			if ( "MSG_SUBMENU_BATTLE" == message) {
				ShowUI(SUI.MAINUI);
			} else if ("MSG_SUBMENU_SETTING" == message) {
				ShowUI(SUI.OPTION);
			} else if ("MSG_SUBMENU_EXIT" == message) {
				QuidApplication();
			}
			break;
		case "MSG_EXIT":
			if ("MSG_EXIT_CANCEL" == message) {
				ShowUI(SUI.MAINUI);
			} else if ( "MSG_EXIT_CONFIRM" == message) {
				QuidApplication();
			}
			break;
		case "MSG_MAINFPS":
			
			if("MSG_MAINFPS_HELP" == message){
				SDKController.ShowHelp();
			}else if("MSG_MAINFPS_BATTLE" == message){
				ShowUI(SUI.MAP);
			}else if("MSG_MAINFPS_WEAPON" == message){
				SShopFpsController.i._CURTYPEOFSHOP = TYPE_SHOP.WEAPON;
				ShowUI(SUI.FPSHOP);
			}else if("MSG_MAINFPS_CJSHOP" == message){
				SShopFpsController.i._CURTYPEOFSHOP = TYPE_SHOP.CJ;
				ShowUI(SUI.FPSHOP);
			}else if("MSG_MAINFPS_SETTING" == message){
				ShowUI(SUI.OPTION);
			}else if ( "MSG_MAINFPS_EXIT" == message) {
				QuidApplication();
			}
			break;
			
		case "MSG_FPSSHOP":
			if ( "MSG_FPSSHOP_BACK" == message) {
				// markStr is cleared on the way back, so later visits to the shop return to
				// MAINUIFPS again.
				if("MAP_TO_SHOP" == markStr){
					markStr = string.Empty;
					ShowUI(SUI.MAP);
				}else{
					ShowUI(SUI.MAINUIFPS);
				}
				
			} else if ("MSG_FPSSHOP_SECPROPTBUY" == message){
				BuyGoods();
			} else if ("MSG_FPSSHOP_SECPROPTCANCEL" == message){
				ShowUI(SUI.FPSHOP);
			} else if("MSG_FPSSHOP_SHOWCJ" == message){
				ShowUI(SUI.FPSHOP);
			} else if("MSG_FPSSHOP_CJBACK" == message){
				ShowUI(SUI.MAINUIFPS);			
			}
			break;			
		default:break;
		}
	}
	#endregion
	
	#region 内部函数
	private void QuidApplication(){
		Application.Quit();
	}
	
	
	public List<GameObject> _GOList{
		get{
			// Creates the list lazily, so callers never see a null goList.
			if(null == goList){
				goList = new List<GameObject>();
			}
			return goList;
		}
	}
	
	
	
	/// <summary>
	/// Rebuilds the navigation list for a layout after a 0.03 second wait. Until the wait ends,
	/// Navigate still works on the old list.
	/// </summary>
	private IEnumerator  ResetGOList(UI_INDEX curUIndex){
		yield return new WaitForSeconds(0.03f);
		// The old highlights are cleared while the old buttons are still in the list. Clearing the
		// list first would leave them lit.
		ResetSelected();
		_GOList.Clear();
		if(lastSelectUI != curSelectUI){
			lastSelectUI = curSelectUI;
		}
		// The outgoing layout becomes lastSelectUI, and the index starts at 0 unless the branch
		// below picks another start.
		curSelectIndex = 0;
		curSelectUI = curUIndex;
		if(curUIndex == UI_INDEX.UI_MAIN){			
			// Main layout order: 0 battle, 1 weapon, 2 setting and 3 exit on the bottom row, 4
			// help, 5 CJ. Returning from options, the weapon shop or the CJ shop highlights the
			// button that opened it.
			Transform _ROOT = _UICamera.transform.Find("Anchor/Panel/UI_MAINFPS");
			
			_GOList.Add(_ROOT.Find("_OFFSET/BTN1_EATTLE").gameObject);
			_GOList.Add(_ROOT.Find("_OFFSET/BTN2_WEAPON").gameObject);
			_GOList.Add(_ROOT.Find("_OFFSET/BTN3_SETTING").gameObject);
			_GOList.Add(_ROOT.Find("_OFFSET/BTN4_EXIT").gameObject);
			_GOList.Add(_ROOT.Find("TOPLEFT/BTN_HELP").gameObject);
			_GOList.Add(_ROOT.Find("TOPRIGHT/BTN_CJ").gameObject);
			if(lastSelectUI == UI_INDEX.UI_OPTION){
				curSelectIndex = 2;
				HightLightTr(_GOList[curSelectIndex].transform);
			}else if(lastSelectUI == UI_INDEX.UI_WEAPON_SHOP){
				curSelectIndex = 1;
				HightLightTr(_GOList[curSelectIndex].transform);
			}else if(lastSelectUI == UI_INDEX.UI_CJ_SHOP){
				curSelectIndex = 5;
				HightLightTr(_GOList[curSelectIndex].transform);
			}else{
				HightLightTr(_GOList[curSelectIndex].transform);
			}
			
		}else if(curUIndex == UI_INDEX.UI_OPTION){
			// Option layout order: 0 close, 1 music, 2 sound, 3 volume slider, 4 graphic slider.
			Transform _ROOT = _UICamera.transform.Find("Anchor/Panel/UI_SETTING");
			_GOList.Add(_ROOT.transform.Find ("_OFFSET/BTN_CLOSE").gameObject);
			_GOList.Add(_ROOT.Find("_OFFSET/CHECKBOX_MUSIC").gameObject);
			_GOList.Add(_ROOT.Find("_OFFSET/CHECKBOX_SOUND").gameObject);
			_GOList.Add(_ROOT.Find("_OFFSET/SLIDER_VOLUM").gameObject);
			_GOList.Add(_ROOT.Find("_OFFSET/SLIDER_GRAPHIC").gameObject);
			HightLightTr(_GOList[curSelectIndex].transform);
		}else if(curUIndex == UI_INDEX.UI_WEAPON_SHOP){
			// Index 0 is the back button, and the list items follow from index 1. They must be
			// named item1 through itemN, counted by childCount, or Find returns null and
			// .gameObject throws.
			Transform _ROOT = _UICamera.transform.Find("Anchor/Panel/UI_SHOPFPS/_OFFSET");
			_GOList.Add(_ROOT.Find("BTN_BACK").gameObject);
			Transform gridTr = _ROOT.Find("ListView/Grid");
			int nCount = gridTr.childCount;
			for(int i=1;i<= gridTr.childCount;i++){
				_GOList.Add(gridTr.Find("item" + i).gameObject);
			}
			HightLightTr(_GOList[curSelectIndex].transform);
		}else if(curUIndex == UI_INDEX.UI_WEAPON_SECPROMPT){
			Transform _ROOT = _UICamera.transform.Find("Anchor/Panel/UI_SHOPFPS/_SECPROMPT/BUTTONS");
			
			// Prompt order is 0 close, 1 cancel, 2 buy, with buy highlighted first.
			curSelectIndex = 2;
			
			_GOList.Add(_ROOT.Find("BTN_CLOSE").gameObject);
			_GOList.Add(_ROOT.Find("BTN_CANCEL").gameObject);
			_GOList.Add(_ROOT.Find("BTN_BUY").gameObject);
			HightLightTr(_GOList[curSelectIndex].transform);
		}else if(curUIndex == UI_INDEX.UI_CJ_SHOP){
			Transform _ROOT = _UICamera.transform.Find("Anchor/Panel/UI_SHOPFPS/_SHOP_CJ");
			_GOList.Add(_ROOT.Find("BTN_BACK").gameObject);
			Transform gridTr = _ROOT.Find("ListView/Grid");
			int nCount = gridTr.childCount;
			for(int i=1;i<= gridTr.childCount;i++){
				_GOList.Add(gridTr.Find("item" + i).gameObject);
			}
			HightLightTr(_GOList[curSelectIndex].transform);
		}else if(curUIndex == UI_INDEX.UI_CJ_SECPROMPT){
			Transform _ROOT = _UICamera.transform.Find("Anchor/Panel/UI_SHOPFPS/_SECPROMPT_CJ/BUTTONS");
			
			curSelectIndex = 2;
			_GOList.Add(_ROOT.Find("BTN_CLOSE").gameObject);
			_GOList.Add(_ROOT.Find("BTN_CANCEL").gameObject);
			_GOList.Add(_ROOT.Find("BTN_BUY").gameObject);
			HightLightTr(_GOList[curSelectIndex].transform);
		}else if(curSelectUI == UI_INDEX.UI_MAP){
			// Map items are named item0 to itemN-1, and the back button is added last at index
			// Count-1. Both the map and level lists scroll back to the top.
			Transform _ROOT = planeTr.transform.Find("UI_MAP/_OFFSET");
			Transform mapTr = _ROOT.Find("MAPS/ListView/Grid");			
			int nCount = mapTr.childCount;			
			for(int i=0;i<nCount;i++){
				_GOList.Add(mapTr.Find("item" + i).gameObject);
			}
			_GOList.Add(_ROOT.Find("BTN_BACK").gameObject);
			curSelectIndex = 0;						
			HightLightTr(_GOList[curSelectIndex].transform);
			ResetListPos(mapTr);
			ResetListPos(_ROOT.Find("LEVELS/ListView/Grid"));
		}else if(curSelectUI == UI_INDEX.UI_MAP_LEVELS){
			Transform _ROOT = planeTr.transform.Find("UI_MAP/_OFFSET");
			// Same as the map layout but built from the level list, and only that list's scroll is
			// reset.
			Transform mapTr = _ROOT.Find("LEVELS/ListView/Grid");
			int nCount = mapTr.childCount;			
			for(int i=0;i<nCount;i++){
				_GOList.Add(mapTr.Find("item" + i).gameObject);
			}
			_GOList.Add(_ROOT.Find("BTN_BACK").gameObject);
			curSelectIndex = 0;						
			HightLightTr(_GOList[curSelectIndex].transform);
			ResetListPos(mapTr);			
		}
		
	}
	/// <summary>
	/// Resets the scroll position of the grid.
	/// </summary>
	/// <param name="mapTr">The grid transform.</param>
	private void ResetListPos(Transform mapTr){
		((UIDraggablePanel)mapTr.parent.GetComponent("UIDraggablePanel")).verticalScrollBar.scrollValue = 0f;
		((UIGrid)mapTr.GetComponent("UIGrid")).repositionNow= true;
		// clipRange is a Vector4 struct, so it is copied, changed and assigned back. Setting v.x
		// alone would not reach the panel.
		Vector4 v = ((UIPanel)mapTr.parent.GetComponent("UIPanel")).clipRange;
		v.x = v.y = 0;
		((UIPanel)mapTr.parent.GetComponent("UIPanel")).clipRange = v;
		mapTr.parent.localPosition = Vector3.zero;
	}
	
	#endregion
	
	#region KEEYCODE
	/// <summary>
	/// Each key method turns one key name into a KEYCODE value for Navigate.
	/// </summary>
	private void KEYCODE_DPAD_UP(){
		Navigate(KEYCODE.KEYCODE_UP);
	}
	
	private void KEYCODE_DPAD_DOWN(){
		Navigate(KEYCODE.KEYCODE_DOWN);
	}
	
	private  void KEYCODE_DPAD_LEFT(){
		Navigate(KEYCODE.KEYCODE_LEFT);
	}
	
	private void KEYCODE_DPAD_RIGHT(){
		Navigate(KEYCODE.KEYCODE_RIGHT);
	}
	
	private void KEYCODE_DPAD_CENTER(){
		Navigate(KEYCODE.KEYCODE_CENTER);
	}
	
	private void KEYCODE_BACK () {
		Navigate(KEYCODE.KEYCODE_BACK);
	}
	
	private void KEYCODE_BUTTON_A(){
		Navigate(KEYCODE.KEYCODE_BUTTON_A);
	}

	private void KEYCODE_BUTTON_B(){
		Navigate(KEYCODE.KEYCODE_BUTTON_B);
	}
	
	private void KEYCODE_BUTTON_X(){
		Navigate(KEYCODE.KEYCODE_BUTTON_X);
	}
	
	private void KEYCODE_BUTTON_Y(){
		Navigate(KEYCODE.KEYCODE_BUTTON_Y);
	}
	
	/// <summary>
	/// SELECT behaves exactly like the D-pad center.
	/// </summary>
	private void KEYCODE_BUTTON_SELECT(){
		KEYCODE_DPAD_CENTER();
	}
	
	/// <summary>
	/// Moves the highlight according to curSelectUI. After that, center or A clicks the entry, B or
	/// back clicks the layout's back button, and X on the map opens the shop.
	/// </summary>
	private void Navigate(KEYCODE keyCode){
		if(curSelectUI == UI_INDEX.UI_MAIN){			
			if( keyCode ==KEYCODE.KEYCODE_DOWN || keyCode == KEYCODE.KEYCODE_UP || keyCode == KEYCODE.KEYCODE_LEFT || keyCode== KEYCODE.KEYCODE_RIGHT){
				ResetSelected();
				// On the bottom row, LEFT adds 1 and RIGHT subtracts 1, with wrapping, so LEFT on
				// 3 gives 0 and RIGHT on 0 gives 3. Between help (4) and CJ (5), left and right
				// toggle.
				if(keyCode == KEYCODE.KEYCODE_LEFT || keyCode == KEYCODE.KEYCODE_RIGHT){
					if(curSelectIndex <=3 && curSelectIndex >=0){
						if(keyCode == KEYCODE.KEYCODE_LEFT){
							curSelectIndex ++;
							curSelectIndex = curSelectIndex > 3 ? 0 : curSelectIndex;
						}else{
							curSelectIndex --;
							curSelectIndex = curSelectIndex < 0 ? 3 : curSelectIndex;
						}
					}else if(curSelectIndex == 4){
						curSelectIndex = 5;
					}else if(curSelectIndex == 5){
						curSelectIndex = 4;
					}
				}else if(keyCode == KEYCODE.KEYCODE_UP){
					if(curSelectIndex == 3 || curSelectIndex== 2){
						curSelectIndex = 4;
					}else if(curSelectIndex == 1 || curSelectIndex == 0){
						curSelectIndex = 5;
					}
				}else{
					if(curSelectIndex == 4){
						curSelectIndex = 2;
					}else if(curSelectIndex ==5){
						curSelectIndex = 1;
					}
				}		
				HightLightTr( _GOList[curSelectIndex].transform);
			}	
		}else if(curSelectUI == UI_INDEX.UI_OPTION){
			if( keyCode ==KEYCODE.KEYCODE_DOWN || keyCode == KEYCODE.KEYCODE_UP ){
				ResetSelected();
				// Up and down clamp at both ends without wrapping.
				if(keyCode == KEYCODE.KEYCODE_DOWN){
					curSelectIndex ++;
					curSelectIndex = curSelectIndex > _GOList.Count - 1 ? _GOList.Count - 1 : curSelectIndex;
				}else{
					curSelectIndex --;
					curSelectIndex = curSelectIndex < 0 ? 0 : curSelectIndex;
				}				
				HightLightTr( _GOList[curSelectIndex].transform);
			}else if(keyCode == KEYCODE.KEYCODE_LEFT || keyCode == KEYCODE.KEYCODE_RIGHT ){
				// Left and right change a slider by 0.1 per press, so 0.5 becomes 0.4 on LEFT.
				// Buttons and checkboxes ignore left and right.
				if(keyCode == KEYCODE.KEYCODE_LEFT ){
					if (null != _GOList[curSelectIndex].GetComponent<UISlider>())
					{
						_GOList[curSelectIndex].GetComponent<UISlider>().sliderValue -= 0.1f;
					}
					
				}else{
					if (null != _GOList[curSelectIndex].GetComponent<UISlider>())
					{
						_GOList[curSelectIndex].GetComponent<UISlider>().sliderValue += 0.1f;
					}
				}
			}
		}else if(curSelectUI == UI_INDEX.UI_WEAPON_SHOP){
			if(keyCode == KEYCODE.KEYCODE_DOWN || keyCode == KEYCODE.KEYCODE_UP){
				ResetSelected();
				if(keyCode == KEYCODE.KEYCODE_DOWN){
					curSelectIndex ++;
					curSelectIndex = curSelectIndex > _GOList.Count - 1? _GOList.Count -1 :curSelectIndex;
				}else{
					curSelectIndex --;
					curSelectIndex = curSelectIndex < 0? 0 : curSelectIndex;
				}
				Transform item = planeTr.Find("UI_SHOPFPS/_OFFSET/ListView");			
				// Scrolling is skipped on the back button, index 0. foreItem 1 removes it from the
				// offset, so item1 is row 0.
				if(curSelectIndex >= 1){				
					MoveItemForGridView(item,keyCode == KEYCODE.KEYCODE_DOWN ? 1:-1,2,1);
				}
				HightLightTr( _GOList[curSelectIndex].transform);
			}
			
		}else if(curSelectUI == UI_INDEX.UI_WEAPON_SECPROMPT){
			if(keyCode == KEYCODE.KEYCODE_DOWN || keyCode == KEYCODE.KEYCODE_UP || keyCode == KEYCODE.KEYCODE_LEFT || keyCode == KEYCODE.KEYCODE_RIGHT){
				ResetSelected();
				// Left and right swap between cancel (1) and buy (2), wrapping both ways, but do
				// nothing while close (0) is highlighted. UP jumps to close, and DOWN from close
				// goes to cancel.
				if(keyCode == KEYCODE.KEYCODE_LEFT || keyCode == KEYCODE.KEYCODE_RIGHT){
					
					if(curSelectIndex != 0){
						if(keyCode == KEYCODE.KEYCODE_LEFT){
							curSelectIndex --;
							curSelectIndex = curSelectIndex < 1? 2 : curSelectIndex;
						}else{
							curSelectIndex ++;
							curSelectIndex = curSelectIndex > 2? 1 :curSelectIndex;
						}
					}
					
				}else if(keyCode == KEYCODE.KEYCODE_UP){
					if(curSelectIndex > 0){
						curSelectIndex = 0;
					}
				}else if(curSelectIndex == 0){
					curSelectIndex = 1;
				}
				HightLightTr( _GOList[curSelectIndex].transform);
				
			
			}
		}else if(curSelectUI == UI_INDEX.UI_CJ_SHOP){
			if(keyCode == KEYCODE.KEYCODE_DOWN || keyCode == KEYCODE.KEYCODE_UP){
				ResetSelected();
				if(keyCode == KEYCODE.KEYCODE_DOWN){
					curSelectIndex ++;
					curSelectIndex = curSelectIndex > _GOList.Count - 1? _GOList.Count -1 :curSelectIndex;
				}else{
					curSelectIndex --;
					curSelectIndex = curSelectIndex < 0? 0 : curSelectIndex;
				}
				HightLightTr( _GOList[curSelectIndex].transform);
				Transform item = planeTr.Find("UI_SHOPFPS/_SHOP_CJ/ListView");
				if(curSelectIndex >= 1){				
					MoveItemForGridView(item,keyCode == KEYCODE.KEYCODE_DOWN ? 1:-1,2,1);
				}
			}
			
		}else if(curSelectUI == UI_INDEX.UI_CJ_SECPROMPT){
			if(keyCode == KEYCODE.KEYCODE_DOWN || keyCode == KEYCODE.KEYCODE_UP || keyCode == KEYCODE.KEYCODE_LEFT || keyCode == KEYCODE.KEYCODE_RIGHT){
				ResetSelected();
				if(keyCode == KEYCODE.KEYCODE_LEFT || keyCode == KEYCODE.KEYCODE_RIGHT){
					
					if(curSelectIndex != 0){
						if(keyCode == KEYCODE.KEYCODE_LEFT){
							curSelectIndex --;
							curSelectIndex = curSelectIndex < 1? 2 : curSelectIndex;
						}else{
							curSelectIndex ++;
							curSelectIndex = curSelectIndex > 2? 1 :curSelectIndex;
						}
					}
					
				}else if(keyCode == KEYCODE.KEYCODE_UP){
					if(curSelectIndex > 0){
						curSelectIndex = 0;
					}
				}else if(curSelectIndex == 0){
					curSelectIndex = 1;
				}
				
				HightLightTr( _GOList[curSelectIndex].transform);
			}
		}else if(curSelectUI == UI_INDEX.UI_MAP){
			
			if(keyCode == KEYCODE.KEYCODE_DOWN || keyCode == KEYCODE.KEYCODE_UP){
				ResetSelected();
				if(keyCode == KEYCODE.KEYCODE_DOWN){
					curSelectIndex ++;
					// The clamp stops at Count-2, the last map item, so up and down never reach
					// the back button at Count-1.
					curSelectIndex = curSelectIndex >_GOList.Count - 2 ? _GOList.Count - 2 : curSelectIndex;
				}else{
					curSelectIndex --;
					curSelectIndex = curSelectIndex < 0 ? 0 : curSelectIndex;
				}
				
				if(curSelectIndex < _GOList.Count - 1){
					Transform mapTr = planeTr.Find("UI_MAP/_OFFSET/MAPS/ListView");
					MoveItemForGridView(mapTr,keyCode == KEYCODE.KEYCODE_DOWN ? 1:-1,2,0);
				}
				HightLightTr(_GOList[curSelectIndex].transform);
			}else if(keyCode == KEYCODE.KEYCODE_LEFT || keyCode == KEYCODE.KEYCODE_RIGHT){
				// LEFT moves focus into the level list. RIGHT here does nothing.
				if(keyCode == KEYCODE.KEYCODE_LEFT){
					StartCoroutine(ResetGOList(UI_INDEX.UI_MAP_LEVELS));
				}
			}
		}else if(curSelectUI == UI_INDEX.UI_MAP_LEVELS){
			if(keyCode == KEYCODE.KEYCODE_DOWN || keyCode == KEYCODE.KEYCODE_UP){
				ResetSelected();
				if(keyCode == KEYCODE.KEYCODE_DOWN){
					curSelectIndex ++;
					curSelectIndex = curSelectIndex >_GOList.Count - 2 ? _GOList.Count - 2 : curSelectIndex;
				}else{
					curSelectIndex --;
					curSelectIndex = curSelectIndex < 0 ? 0 : curSelectIndex;
				}
				
				if(curSelectIndex < _GOList.Count - 1){
					Transform mapTr = planeTr.Find("UI_MAP/_OFFSET/LEVELS/ListView");
					// The level list scrolls in its own ListView. RIGHT returns focus to the map
					// list.
					MoveItemForGridView(mapTr,keyCode == KEYCODE.KEYCODE_DOWN ? 1:-1,4,0);
				}
				HightLightTr(_GOList[curSelectIndex].transform);
			}else if(keyCode == KEYCODE.KEYCODE_LEFT || keyCode == KEYCODE.KEYCODE_RIGHT){
				if( keyCode == KEYCODE.KEYCODE_RIGHT){
					StartCoroutine(ResetGOList(UI_INDEX.UI_MAP));
				}
			}
		}
		
		//SELECT
		if(keyCode == KEYCODE.KEYCODE_CENTER || keyCode == KEYCODE.KEYCODE_BUTTON_A){
			// Only entries that carry a UIButtonSound receive the click. SendMessage calls OnClick
			// on the object's components, which leads back into onBtnClicked.
			if(null != _GOList[curSelectIndex].GetComponent<UIButtonSound>()){
				_GOList[curSelectIndex].SendMessage("OnClick");
			}
		}else if(keyCode == KEYCODE.KEYCODE_BUTTON_B || keyCode == KEYCODE.KEYCODE_BACK){
			if(curSelectUI == UI_INDEX.UI_WEAPON_SHOP || curSelectUI == UI_INDEX.UI_MAP  || curSelectUI== UI_INDEX.UI_MAP_LEVELS){
				// On the map layouts the back button is the last entry, while on the shop, option
				// and prompt layouts it is entry 0. The main layout has no back action here.
				if(curSelectUI == UI_INDEX.UI_MAP || curSelectUI == UI_INDEX.UI_MAP_LEVELS){
					_GOList[_GOList.Count - 1].SendMessage("OnClick");
				}else{
					_GOList[0].SendMessage("OnClick");
				}
			}else if(curSelectUI == UI_INDEX.UI_CJ_SHOP || curSelectUI == UI_INDEX.UI_OPTION || curSelectUI == UI_INDEX.UI_CJ_SECPROMPT || curSelectUI == UI_INDEX.UI_WEAPON_SECPROMPT){
				_GOList[0].SendMessage("OnClick");
			}
		}else if(keyCode == KEYCODE.KEYCODE_BUTTON_X && curSelectUI == UI_INDEX.UI_MAP){
			// The flag is set before the click, so the shop's back button can later send the
			// player to the map.
			markStr = "MAP_TO_SHOP";
			Transform inTr = planeTr.transform.Find("UI_MAP/_OFFSET/BTN_SHOP");
			inTr.SendMessage("OnClick");
			Debug.Log(inTr.name);
		}
	}
	
	private void HightLightTr(Transform target){
		// A button shows selection either by enabling a SpriteSelect sprite or by tinting its
		// Background sprite green. It needs one of these children, or the call throws.
		if(null != target.Find("SpriteSelect")){
			target.Find("SpriteSelect").GetComponent<UISprite>().enabled = true;
		}else{
			target.Find("Background").GetComponent<UISprite>().color = selectedColor;
		}
	}
	
	private void ResetSelected(){
		// Null entries are skipped, and every other entry is reset whether it was highlighted or
		// not.
		foreach(GameObject _GO in _GOList){
			if(null != _GO){
				if(null != _GO.transform.Find("SpriteSelect")){
					_GO.transform.Find("SpriteSelect").GetComponent<UISprite>().enabled = false;
				}else{
					_GO.transform.Find("Background").GetComponent<UISprite>().color= normalColor;
				}
			}
			
		}
	}			
	
	

	
	
	/// <summary>
	/// Scrolls a list view by at most one cell so the selected row stays visible. The visible
	/// window runs from the panel's local y to y plus the clip height. For example, with cellHeight
	/// 100, clip height 200 and y 0, selecting weapon index 3 with foreItem 1 gives row 2 at 200.
	/// Going down, 200 plus 100 is more than 200, so the panel moves up 100 and y becomes 100.
	/// </summary>
	private void MoveItemForGridView(Transform target,int mode,int viewCount,int foreItem = 3){
		UIDraggablePanel dragPanel = target.GetComponent<UIDraggablePanel>();
		float cellHeight =target.GetChild(0).GetComponent<UIGrid>().cellHeight;
		int vcnt = viewCount; 
		Vector4 clipRange =  target.GetComponent<UIPanel>().clipRange;	
		
		float Height = clipRange.w;
		
		float startPos = dragPanel.transform.localPosition.y;
		float endPos = startPos + Height;
		int index = curSelectIndex - foreItem;
		float destPos =  index * cellHeight;
		int step = 0;
		if(mode >0){
			if(destPos + cellHeight > endPos){
				step = 1;
			}else if(destPos < startPos){
				step = -1;
			}
		}else{
			// Going up, the list scrolls forward only when the row starts at or past the window's
			// end, and it scrolls back when the row begins above the window's start.
			if(destPos >= endPos){
				step = 1;
			}else if(destPos < startPos){
				step = -1;
			}
		}
		dragPanel.MoveRelative(Vector2.up * cellHeight * step);
			
	}
	
	/// <summary>
	/// Switches navigation to the weapon purchase prompt's three buttons, with buy highlighted.
	/// </summary>
	private void SHOW_SECPROMPT(){
		StartCoroutine(ResetGOList(UI_INDEX.UI_WEAPON_SECPROMPT));
	}
	
	private void SHOW_CJ_SECPROMPT(){}
	#endregion
}
