/*
 * Runs the single-player main menu screen: it finds its panel under the UI camera, fills in the
 * player's money and gold, and turns button clicks into message keys. Init stores the static
 * instance and attaches the six button handlers, so it has to run before any click can be handled.
 * Each handler forwards its fixed key, with a null argument, through the onBtnClicked callback
 * inherited from Controller. ShowMsg writes a translated text into a label next to the panel and
 * fades it out.
 */
using UnityEngine;

public class SMainUIFSPController : Controller
{
    /// <summary>
    /// Init sets this field, so it stays null until Init has run, and each later Init replaces it.
    /// </summary>
    public static SMainUIFSPController i = null;

    protected override Transform _ROOT
    {
        get
        {
            // The root is searched for only once and then cached in the inherited root field, so
            // the UI_MAINFPS panel must already exist under the UI camera the first time it is
            // read.
            if (null == root)
            {
                root = Controller._UICamera.transform.Find("Anchor/Panel/UI_MAINFPS");
            }

            return root;
        }
    }

    private UILabel _labelMSG;
    protected UILabel MsgLabel
    {
        get
        {
            if (null == _labelMSG)
            {
                // The message label is a sibling of the menu root, found through its parent, so it
                // is not a child of the panel.
                _labelMSG = _ROOT.parent.Find("_Label_MSG").GetComponent<UILabel>();
            }
            return _labelMSG;
        }
    }

    public void ShowMsg(string msg)
    {
        Debug.Log("MSG:\t" + msg);
        // An empty string is still logged but leaves the label text and its fade unchanged.
        if (msg.Length <= 0)
        {
            return;
        }
        // The message is treated as a key and passed through DataMgr.lan.str before it is shown.
        MsgLabel.text = DataMgr.lan.str(msg);

        // TweenAlpha.Begin starts a 5-second fade toward alpha 0. Setting from to 1 afterwards
        // makes every call start again from fully visible, even while an earlier message is still
        // fading.
        TweenAlpha
            ta = TweenAlpha.Begin(MsgLabel.gameObject, 5, 0);
        ta.from = 1;
        ta.to = 0;
    }



    private void UpdateData()
    {
        // Player info is read again on each Show, so the labels always show the values current at
        // that moment: money at top left and gold at top right.
        PlayerInfo _PInfo = SingleMaster.i._PlayerInfo;
        _ROOT.Find("TOPLEFT/Label_Money").GetComponent<UILabel>().text = _PInfo.money.ToString();
        _ROOT.Find("TOPRIGHT/Label_Money").GetComponent<UILabel>().text = _PInfo.gold.ToString();
    }

    public override void Show()
    {
        base.Show();
        UpdateData();
        _ROOT.gameObject.SetActive(true);
    }

    public override void Hide()
    {
        base.Hide();
        _ROOT.gameObject.SetActive(false);
    }

    public override void Init()
    {
        base.Init();
        // Set after base.Init, so the static handle only becomes available once the base setup has
        // finished.
        i = this;

        //TOP
        UIEventListener.Get(_ROOT.transform.Find("TOPLEFT/BTN_HELP").gameObject).onClick = ON_BTN_HELP_CLICKED_SETTINGUI_MAINMENU_HANDLER;

        //MID
        UIEventListener.Get(_ROOT.transform.Find("_OFFSET/BTN1_EATTLE").gameObject).onClick = ON_BTN1_EATTLE_CLICKED_SETTINGUI_MAINMENU_HANDLER;
        UIEventListener.Get(_ROOT.transform.Find("_OFFSET/BTN2_WEAPON").gameObject).onClick = ON_BTN2_WEAPON_CLICKED_SETTINGUI_MAINMENU_HANDLER;
        UIEventListener.Get(_ROOT.transform.Find("_OFFSET/BTN3_SETTING").gameObject).onClick = ON_BTN3_SETTING_CLICKED_SETTINGUI_MAINMENU_HANDLER;
        UIEventListener.Get(_ROOT.transform.Find("_OFFSET/BTN4_EXIT").gameObject).onClick = ON_BTN4_EXIT_CLICKED_SETTINGUI_MAINMENU_HANDLER;

        UIEventListener.Get(_ROOT.transform.Find("TOPRIGHT/BTN_CJ").gameObject).onClick = ON_BTN_CJ_CLICKED_SETTINGUI_MAINMENU_HANDLER;
    }

    /// <summary>
    /// If no listener is set on onBtnClicked, the click is only logged and then dropped. Every
    /// handler below works the same way and differs only in the key it sends.
    /// </summary>
    private void ON_BTN_HELP_CLICKED_SETTINGUI_MAINMENU_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
        }
        else
        {
            onBtnClicked("MSG_MAINFPS_HELP", null);
        }
    }

    private void ON_BTN1_EATTLE_CLICKED_SETTINGUI_MAINMENU_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
        }
        else
        {
            onBtnClicked("MSG_MAINFPS_BATTLE", null);
        }
    }

    private void ON_BTN2_WEAPON_CLICKED_SETTINGUI_MAINMENU_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
        }
        else
        {
            onBtnClicked("MSG_MAINFPS_WEAPON", null);
        }
    }

    private void ON_BTN3_SETTING_CLICKED_SETTINGUI_MAINMENU_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
        }
        else
        {
            onBtnClicked("MSG_MAINFPS_SETTING", null);
        }
    }

    private void ON_BTN4_EXIT_CLICKED_SETTINGUI_MAINMENU_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
        }
        else
        {
            onBtnClicked("MSG_MAINFPS_EXIT", null);
        }
    }

    /// <summary>
    /// The top-right BTN_CJ button sends MSG_MAINFPS_CJSHOP.
    /// </summary>
    private void ON_BTN_CJ_CLICKED_SETTINGUI_MAINMENU_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
        }
        else
        {
            onBtnClicked("MSG_MAINFPS_CJSHOP", null);
        }
    }
}
