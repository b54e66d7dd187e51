/*
 * Drives the exit confirmation panel. The panel root is found once under the UI camera and cached.
 * Show and Hide switch it on and off. Init must run before any click: it stores the instance in
 * the static field and wires the cancel and confirm buttons to handlers that send a message name
 * through onBtnClicked.
 */
using UnityEngine;

public class SExitUIController : Controller {
	
	public static SExitUIController i = null;
    #region internal data

    #endregion

    #region Interface

    //////////////////////////////////////////////////////////////////////////
    //Interface

	public SExitUIController() {

	}

	protected override Transform _ROOT {
        get {
            // The lookup runs only while root is null, so UI_EXIT must exist at this path under
            // _UICamera when the property is first read.
            if (null == root) {
                root = _UICamera.transform.Find("Anchor/Panel/UI_EXIT");
            }
			return root;
        }
	}

	public override void Show() {
		_ROOT.gameObject.SetActive(true);
    }

    public override void Hide() {
		_ROOT.gameObject.SetActive(false);
    }

    public override void Init(){
        i = this;
        // Both buttons are found under the cached root, so Init also forces the root lookup.
        UIEventListener.Get(_ROOT.transform.Find("BUTTONS/BTN_CANCEL").gameObject).onClick = ON_BTN_CANCEL_CLICKED_SETTINGUI_MAINMENU_HANDLER;
        UIEventListener.Get(_ROOT.transform.Find("BUTTONS/BTN_CONFIRM").gameObject).onClick = ON_BTN_CONFIRM_CLICKED_SETTINGUI_MAINMENU_HANDLER;	
    }
    //////////////////////////////////////////////////////////////////////////

    //Logic Function
    private void ON_BTN_CANCEL_CLICKED_SETTINGUI_MAINMENU_HANDLER(GameObject _GO){
        // With no subscriber, the click is logged and dropped, and no message is sent.
        if(onBtnClicked == null){
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_EXIT_CANCEL", null);
    }

    private void ON_BTN_CONFIRM_CLICKED_SETTINGUI_MAINMENU_HANDLER(GameObject _GO){
        if(onBtnClicked == null){
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_EXIT_CONFIRM", null);   
    }

    #endregion
}
