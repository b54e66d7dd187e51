/*
 * Controls the in-game pause panel, whose five buttons send MSG_PAUSE messages through
 * onBtnClicked, with the close and resume buttons both sending MSG_PAUSE_RESUME. Unlike the other
 * panels it calls the base Init, Show and Hide, so the component is disabled from Awake and
 * enabled only while the panel is shown. Init also collects four of the buttons into goList.
 */
using System.Collections.Generic;
using UnityEngine;


public class PauseUIController : Controller
{
    public static PauseUIController i = null;
    /// <summary>
    /// Public, so it may already hold objects set in the editor; _GOList creates it only when null,
    /// and Init appends to whatever is there.
    /// </summary>
    public List<GameObject> goList;
    
    private float lastChTime = 0;
    private int curSelectIndex = -1;
    private Color normalColor = Color.white;
    private Color selectedColor = Color.green;

    protected override Transform _ROOT
    {
        get
        {
            if (null == root)
            {
                root = _UICamera.transform.Find("Anchor/Panel/UI_PAUSE");
            }
            return root;
        }
    }

    void UpdateData()
    {

    }

    /// <summary>
    /// The component's enabled flag follows the panel: base.Show sets it here and base.Hide clears
    /// it in Hide.
    /// </summary>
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

    public override void Reset()
    {

    }

    private List<GameObject> _GOList
    {
        get
        {
            if (null == goList)
            {
                goList = new List<GameObject>();
            }
            return goList;
        }
    }

    public override void Init()
    {
        base.Init();
        i = this;
        UIEventListener.Get(_ROOT.Find("_OFFSET/BTN_SETTING").gameObject).onClick = ON_BTN_SETTING_CLICKED_GAMEUI_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET/BTN_RANK").gameObject).onClick = ON_BTN_RANK_CLICKED_GAMEUI_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET/BTN_EXIT").gameObject).onClick = ON_BTN_EXIT_CLICKED_GAMEUI_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET/BTN_CLOSE").gameObject).onClick = ON_BTN_RESUME_CLICKED_GAMEUI_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET/BTN_RESUME").gameObject).onClick = ON_BTN_RESUME_CLICKED_GAMEUI_HANDLER;

        // Order is close, setting, exit, resume; the rank button is wired for clicks but not added
        // to the list.
        _GOList.Add(_ROOT.Find("_OFFSET/BTN_CLOSE").gameObject);
        _GOList.Add(_ROOT.Find("_OFFSET/BTN_SETTING").gameObject);
        _GOList.Add(_ROOT.Find("_OFFSET/BTN_EXIT").gameObject);
        _GOList.Add(_ROOT.Find("_OFFSET/BTN_RESUME").gameObject);
    }


    private void ON_BTN_SETTING_CLICKED_GAMEUI_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_PAUSE_SETTING");
    }

    private void ON_BTN_RANK_CLICKED_GAMEUI_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_PAUSE_RANK");
    }
    private void ON_BTN_EXIT_CLICKED_GAMEUI_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_PAUSE_EXIT");
    }
    private void ON_BTN_RESUME_CLICKED_GAMEUI_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_PAUSE_RESUME");
    }
}
