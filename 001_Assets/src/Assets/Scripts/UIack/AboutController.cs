/*
 * Shows and hides the about panel found under the UI camera and reports its close button to
 * whoever set onBtnClicked. Init registers the static instance and wires the button, so it must
 * run before a click can arrive.
 */
using UnityEngine;



public class AboutController : Controller
{
    public static AboutController i = null;
    protected override Transform _ROOT
    {
        get
        {
            if (null == root)
            {
                root = _UICamera.transform.Find("Anchor/Panel/UI_ABOUT");
            }
            return root;
        }
    }

    private void UpdateData()
    {

    }

    public override void Show()
    {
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

    public override void Init()
    {
        i = this;
        // Init overrides the base without calling it, so the component is not disabled here; going
        // through _ROOT also finds and caches the panel root.
        UIEventListener.Get(this._ROOT.transform.Find("BTN_CLOSE").gameObject).onClick = ON_BTN_CLOSE_CLICKED_ABOUTUI_MAINMENU_HANDLER;
    }


    private void ON_BTN_CLOSE_CLICKED_ABOUTUI_MAINMENU_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_ABOUT_CLOSE");
    }
}
