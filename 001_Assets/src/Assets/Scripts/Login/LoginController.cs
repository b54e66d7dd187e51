/*
 * Login screen controller: Show copies the stored user name and password into the screen's input
 * labels, and LoginAccount later reads those labels back, cleans them the same way, stores them
 * and hands them to the game server's login call. The three buttons only forward message keys
 * through onBtnClicked, so whoever set that callback decides what confirm, exit and register do.
 * Init must run before the buttons work, and it also publishes this instance through the static i.
 */
using System;
using UnityEngine;
using System.Net.Sockets;
using System.Text.RegularExpressions;

public class LoginController : Controller {

	public static LoginController i = null
	;
	protected override Transform _ROOT {
		get {
			if(null == root)
				root = Controller._UICamera.transform.Find ("Anchor/Panel/UI_LOGIN");
			return root;
		}
	}

	//work
	private string userName;
	private string password;
	public string _UserName {
		set{userName = value;}
		get{return userName;}
	}
	public string _Password {
		set{password = value;}
		get{return password;}
	}
	/// <summary>
	/// Negated character class: Regex.Replace with it deletes every character outside ASCII
	/// letters, digits, underscore, space and the listed punctuation, so "pä ss" becomes "p ss".
	/// </summary>
	private string mRegularStr = "[^A-Za-z0-9_ `~!@#\\$%\\^&\\*\\(\\)-\\+=\\{\\[\\}\\]\\\\\\|;:'\",<.>/\\?]";
	private void UpdateData(){
		Debug.LogError ("UpdateData\t\t"+this.name);
		Transform _offset = _ROOT.Find ("_OFFSET");
		// Both properties must be non-null here, since Regex.Replace throws on null input; the
		// name loses all whitespace, so " a b " becomes "ab".
		_offset.Find ("INPUT_NAME/Label").GetComponent<UILabel> ().text = Regex.Replace (_UserName, "\\s", string.Empty);
		_offset.Find ("INPUT_PWD/Label").GetComponent<UILabel> ().text = Regex.Replace (_Password,mRegularStr, string.Empty);
	}

	//------------------------------------------------
	#region Interface
	public override void Show(){
		UpdateData ();
		_ROOT.gameObject.SetActive (true);
		
	}
	public override void Hide(){
		_ROOT.gameObject.SetActive (false);		
	}
	public override void Reset(){}
	#endregion

	#region BtnListeners
	public override void Init(){

		LoginController.i = this;
		UIEventListener.Get (_ROOT.Find ("_OFFSET/BUTTONS/BTN_CONFIRM").gameObject).onClick = ON_BTN_CONFIRM_CLICKED_ABOUT_HANDLER;
		UIEventListener.Get (_ROOT.Find ("_OFFSET/BUTTONS/BTN_EXIT").gameObject).onClick = ON_BTN_EXIT_CLICKED_MUTIPLE_HANDLER;
		UIEventListener.Get (_ROOT.Find ("_OFFSET/BUTTONS/BTN_REGISTER").gameObject).onClick = ON_BTN_REGISTER_CLICKED_LOGIN_HANDLER;
		
	}
	
	void ON_BTN_CONFIRM_CLICKED_ABOUT_HANDLER (GameObject _GO){
		
		if(onBtnClicked == null){
			Debug.LogError ("onBtnClicked is mull");
			return;
		}
		onBtnClicked ("MSG_LOGIN_CONFIRM", null);
	}

	void ON_BTN_EXIT_CLICKED_MUTIPLE_HANDLER (GameObject _GO){
		
		if(onBtnClicked == null){
			Debug.LogError ("onBtnClicked is mull");
			return;
		}
		onBtnClicked ("MSG_LOGIN_EXIT", null);
	}

	void ON_BTN_REGISTER_CLICKED_LOGIN_HANDLER(GameObject _GO){
		
		if(onBtnClicked == null){
			Debug.LogError ("onBtnClicked is mull");
			return;
		}
		onBtnClicked ("MSG_LOGIN_REGISTER", null);
	}
	#endregion

	//Server
	public void LoginAccount()
	{
		Transform _offset = _ROOT.Find ("_OFFSET");
		userName = Regex.Replace (_offset.Find ("INPUT_NAME/Label").GetComponent<UILabel> ().text, "\\s", string.Empty);
		password = Regex.Replace (_offset.Find ("INPUT_PWD/Label").GetComponent<UILabel> ().text,mRegularStr, string.Empty);
		
		_GameServer.loginAccount (userName, password);
	}



}
