/*
 * Drives the death screen. Show first recomputes the instant-relive cost from the death count in
 * _DCount, then activates the panel. Init sets the static i and binds the left, right and relive
 * buttons to handlers that pass a message string to onBtnClicked. The cost panel only appears
 * while the game server is online. The relive button only takes clicks when the player's money
 * covers the cost.
 */
using UnityEngine;
using System;

/// <summary>
/// 死亡UI
/// </summary>
public class DeadUIController : Controller {
    public static DeadUIController i = null;

    /// <summary>
    /// Death count used to price an instant relive; set it through _DCount before Show so the shown
    /// cost is current.
    /// </summary>
    private int dCount;
    protected override Transform _ROOT {
        get {
            if (null == root) {
                root = _UICamera.transform.Find("Anchor/Panel/UI_DEAD");
            }
            return root;
        }
    }

    public int _DCount {
        get {
            return dCount;
        }
        set {
            dCount = value;
        }
    }

    private void UpdateData() {
        // The cost grows with the square of the count: 3 deaths cost 3*3*2 = 18, and 4 deaths cost
        // 32.
        int needRMB = dCount * dCount * 2;
        UILabel labelLMoney = _ROOT.Find("_OFFSET/RIGHT/_OFFSET/Label_RELIVELMONEY").GetComponent<UILabel>();
        // The same cost replaces the %m% placeholder in the localized string.
        labelLMoney.text = DataMgr.lan.str("reliveatonce").Replace("%m%", (dCount * dCount * 2).ToString());
        if (_GameServer.online) {
            _ROOT.Find("_OFFSET/RIGHT").gameObject.SetActive(true);
            // Disabling only the BoxCollider keeps the button and its red cost on screen while it
            // ignores clicks.
            if (_GameServer.myPlyData.money >= needRMB) {
                labelLMoney.color = Color.green;
                _ROOT.Find("_OFFSET/RIGHT/_OFFSET/BTN_RELIVE").GetComponent<BoxCollider>().enabled = true;
            } else {
                labelLMoney.color = Color.red;
                _ROOT.Find("_OFFSET/RIGHT/_OFFSET/BTN_RELIVE").GetComponent<BoxCollider>().enabled = false;
            }
        } else {
            _ROOT.Find("_OFFSET/RIGHT").gameObject.SetActive(false);
        }
    }

    public override void Show() {
        UpdateData();
        _ROOT.gameObject.SetActive(true);
    }

    public override void Hide() {
        _ROOT.gameObject.SetActive(false);
    }

    public override void Reset() {
    }

    public override void Init() {
        i = this;

        UIEventListener.Get(_ROOT.Find("_OFFSET/BOTTOM/_OFFSET/BTN_ARROWLEFT").gameObject).onClick = ON_BTN_ARROWLEFT_CLICKED_GAMEUI_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET/BOTTOM/_OFFSET/BTN_ARROWRIGHT").gameObject).onClick = ON_BTN_ARROWRIGHT_CLICKED_GAMEUI_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET/RIGHT/_OFFSET/BTN_RELIVE").gameObject).onClick = ON_BTN_RELIVE_CLICKED_GAMEUI_HANDLER;
    }

    /// <summary>
    /// Each handler logs and returns when no onBtnClicked listener is set; otherwise it forwards a
    /// fixed message id with no extra data.
    /// </summary>
    private void ON_BTN_ARROWLEFT_CLICKED_GAMEUI_HANDLER(GameObject _GO) {
        if (null == onBtnClicked) {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_DEAD_ARROWLEFT", null);
    }

    private void ON_BTN_ARROWRIGHT_CLICKED_GAMEUI_HANDLER(GameObject _GO) {
        if (null == onBtnClicked) {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_DEAD_ARROWRIGHT", null);
    }

    private void ON_BTN_RELIVE_CLICKED_GAMEUI_HANDLER(GameObject _GO) {
        if (null == onBtnClicked) {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_DEAD_RELIVE", null);
    }
}
