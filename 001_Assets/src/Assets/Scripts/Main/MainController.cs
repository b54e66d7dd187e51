/*
 * Main menu controller: Init registers this instance as i and wires four menu buttons that only
 * forward their message keys through onBtnClicked. ShowMsg displays a translated message on a
 * label beside the menu and fades it out. Show and Hide just toggle the menu root.
 */
using UnityEngine;
using System.Net.Sockets;

public class MainController : Controller {
	public static MainController i = null;
	private UILabel _labelMSG;
	protected UILabel MsgLabel{
		get{
			if(null == _labelMSG){
				_labelMSG = _ROOT.parent.Find("_Label_MSG").GetComponent<UILabel>();
			}
			return _labelMSG;
		}
	}
	/// <summary>
	/// msg must not be null because Length is read first; an empty string is logged and then
	/// ignored, leaving the label unchanged.
	/// </summary>
	public void ShowMsg(string msg){
		Debug.Log ("MSG:\t"+msg);
		if(msg.Length <= 0)return;

		// Looking the label up again on every call means the lazy MsgLabel getter always returns
		// this fresh reference.
		_labelMSG = _ROOT.parent.Find("_Label_MSG").GetComponent<UILabel>();
		
		MsgLabel.text = DataMgr.lan.str (msg);
		// NGUI starts a five-second alpha tween on the label; forcing from to 1 makes each message
		// start fully visible even if a previous fade left it transparent.
		TweenAlpha _tw = TweenAlpha.Begin(MsgLabel.gameObject, 5,0);
		_tw.from = 1.0f;
		_tw.to = 0.0f;
	}
	protected override Transform _ROOT {
		get {
			if(null == root)
				root = Controller._UICamera.transform.Find ("Anchor/Panel/UI_MAIN");
			return root;
		}
	}
	
	public override void Init(){

		MainController.i = this;
		UIEventListener.Get (_ROOT.Find ("BUTTONS/BTN_SINGLE").gameObject).onClick = ON_BTN_SINGLE_CLICKED_SINGLE_HANDLER;
		UIEventListener.Get (_ROOT.Find ("BUTTONS/BTN_MUTIPLE").gameObject).onClick = ON_BTN_MUTIPLE_CLICKED_MUTIPLE_HANDLER;
		UIEventListener.Get (_ROOT.Find ("BUTTONS/BTN_SETTING").gameObject).onClick = ON_BTN_SETTING_CLICKED_SETTING_HANDLER;
		UIEventListener.Get (_ROOT.Find ("BUTTONS/BTN_ABOUT").gameObject).onClick = ON_BTN_ABOUT_CLICKED_ABOUT_HANDLER;

	}
	
	public override void Show(){
		_ROOT.gameObject.SetActive (true);
		
	}
	public override void Hide(){
		_ROOT.gameObject.SetActive (false);
		
	}
	public override void Reset(){}
	
	#region BtnListeners
	
	void ON_BTN_ABOUT_CLICKED_ABOUT_HANDLER (GameObject _GO){
		
		if(onBtnClicked == null){
			Debug.LogError ("onBtnClicked is mull");
			return;
		}
		onBtnClicked ("MSG_MAINMENU_ABOUT", null);
	}
	
	void ON_BTN_MUTIPLE_CLICKED_MUTIPLE_HANDLER (GameObject _GO){
		
		if(onBtnClicked == null){
			Debug.LogError ("onBtnClicked is mull");
			return;
		}
		onBtnClicked ("MSG_MAINMENU_MUTIPLE", null);
	}
	
	void ON_BTN_SETTING_CLICKED_SETTING_HANDLER(GameObject _GO){
		
		if(onBtnClicked == null){
			Debug.LogError ("onBtnClicked is mull");
			return;
		}
		onBtnClicked ("MSG_MAINMENU_SETTING", null);
	}
	void ON_BTN_SINGLE_CLICKED_SINGLE_HANDLER(GameObject _GO){
		
		if(onBtnClicked == null){
			Debug.LogError ("onBtnClicked is mull");
			return;
		}
		onBtnClicked ("MSG_MAINMENU_SINGLE", null);
		
	}
	#endregion
	

}
