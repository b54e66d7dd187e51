/*
 * Shows and hides the loading panel under the UI camera; it has no buttons, and its Init only
 * registers the static instance, without calling the base Init.
 */
using UnityEngine;



public class LoadingController : Controller
{
    public static LoadingController i = null;

    protected override Transform _ROOT
    {
        get
        {
            if (null == root)
            {
                root = _UICamera.transform.Find("Anchor/Panel/UI_LOADING");
            }
            return root;
        }
    }
    public override void Init()
    {
        i = this;
    }

    public override void Show()
    {
        _ROOT.gameObject.SetActive(true);
    }

    public override void Hide()
    {
        _ROOT.gameObject.SetActive(false);
    }

    public override void Reset()
    {

    }
}
