/*
 * Shows the garage panel with the player's kills, money, online player and room counts and name,
 * and forwards each of its seven buttons to onBtnClicked as a fixed MSG_GARAGE message. Show
 * refreshes the labels from the game server's player data before it activates the panel, so the
 * values are only as fresh as the last Show or a direct UpdateData call.
 */
using UnityEngine;



public class GarageController : Controller
{
    public static GarageController i = null;

    protected override Transform _ROOT
    {
        get
        {
            if (null == root)
            {
                root = _UICamera.transform.Find("Anchor/Panel/UI_GARAGE");
            }
            return root;
        }
    }

    /// <summary>
    /// Reads myPlyData once; the kill and money labels put the localized text before the value,
    /// while the player and room counts put the number before their localized suffix.
    /// </summary>
    public void UpdateData()
    {
        PlayerNetData _MyPlyData = _GameServer.myPlyData;
        Transform _State = _ROOT.Find("AREA_MIDDLE/_OFFSET/STATUS");

        _State.Find("Label_KILLS").GetComponent<UILabel>().text = DataMgr.lan.str("Killed") + _MyPlyData.kills;
        _State.Find("Label_MONEY").GetComponent<UILabel>().text = DataMgr.lan.str("$ ") + _MyPlyData.money;
        _State.Find("Label_NUM_ONLINE").GetComponent<UILabel>().text = _MyPlyData.playerNum + (DataMgr.lan.str(" players"));
        _State.Find("Label_NUM_ROOM").GetComponent<UILabel>().text = _MyPlyData.roomNum + DataMgr.lan.str(" rooms");
        _State.Find("Label_PLAYERNAME").GetComponent<UILabel>().text = _MyPlyData.name;
    }

    public override void Show()
    {
        // Labels are filled before the panel is activated, so the first frame shown already has
        // the new values.
        UpdateData();
        _ROOT.gameObject.SetActive(true);
    }

    public override void Hide()
    {
        _ROOT.gameObject.SetActive(false);
    }

    public override void Reset()
    {

    }

    /// <summary>
    /// Resolves the panel root through _ROOT and so needs the UI camera present; it skips the base
    /// Init, so the component is not disabled. The top-list button is found under AREA_RIGHT while
    /// the others are under AREA_MIDDLE.
    /// </summary>
    public override void Init()
    {
        i = this;
        UIEventListener.Get(_ROOT.Find("AREA_MIDDLE/_OFFSET/BTN_BATTLE").gameObject).onClick = ON_BTN_BATTLE_CLICKED_BATTLE_HANDLER;
        UIEventListener.Get(_ROOT.Find("AREA_MIDDLE/_OFFSET/BTN_AURA").gameObject).onClick = ON_BTN_AURA_CLICKED_AURA_HANDLER;
        UIEventListener.Get(_ROOT.Find("AREA_MIDDLE/_OFFSET/BTN_SHOP").gameObject).onClick = ON_BTN_SHOP_CLICKED_SHOP_HANDLER;
        UIEventListener.Get(_ROOT.Find("AREA_MIDDLE/_OFFSET/BTN_RELOGIN").gameObject).onClick = ON_BTN_RELOGIN_CLICKED_RELOGIN_HANDLER;
        UIEventListener.Get(_ROOT.Find("AREA_MIDDLE/_OFFSET/BTN_ROOMLIST").gameObject).onClick = ON_BTN_ROOMLIST_CLICKED_ROOMLIST_HANDLER;
        UIEventListener.Get(_ROOT.Find("AREA_RIGHT/_OFFSET/BTN_TOPLIST").gameObject).onClick = ON_BTN_TOPLIST_CLICKED_TOPLIST_HANDLER;
        UIEventListener.Get(_ROOT.Find("AREA_MIDDLE/_OFFSET/BTN_BACK").gameObject).onClick = ON_BTN_BACK_CLICKED_BACK_HANDLER;
    }

    #region delegate

    /// <summary>
    /// Each handler logs and returns when no listener is set; otherwise it sends its message with
    /// no extra object.
    /// </summary>
    private void ON_BTN_BATTLE_CLICKED_BATTLE_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_GARAGE_BATTLE");
    }

    private void ON_BTN_AURA_CLICKED_AURA_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_GARAGE_AURA");
    }

    private void ON_BTN_SHOP_CLICKED_SHOP_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_GARAGE_SHOP");
    }

    private void ON_BTN_RELOGIN_CLICKED_RELOGIN_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_GARAGE_RELOGIN");
    }

    private void ON_BTN_ROOMLIST_CLICKED_ROOMLIST_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_GARAGE_ROOMLIST");
    }

    private void ON_BTN_TOPLIST_CLICKED_TOPLIST_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_GARAGE_TOPLIST");
    }

    private void ON_BTN_BACK_CLICKED_BACK_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_GARAGE_BACK");
    }

    #endregion
}
