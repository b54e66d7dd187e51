/*
 * Runs a shop screen under UI_SHOPFPS that has two lists: a weapon list in _OFFSET and a CJ list
 * in _SHOP_CJ. Each list is rebuilt from SingleMaster.i._ShopItems by creating one prefab copy per
 * matching item. Clicking a weapon stores it as the current selection and fills the _SECPROMPT
 * detail panel, while clicking a CJ item raises the buy message at once. Buttons do not act here;
 * they send string keys through onBtnClicked, and the listener decides what happens and can call
 * ShowShop afterwards to refresh the list. A weapon counts as owned when its template id appears
 * in a comma-delimited string built from the player's weapons.
 */
using UnityEngine;
using System.Collections.Generic;
//fps的商城系统
public class SShopFpsController : Controller
{
    public static SShopFpsController i = null;
    /// <summary>
    /// Chooses which list Show opens; the item click handler sets it from the clicked item's shop
    /// type.
    /// </summary>
    public TYPE_SHOP _CURTYPEOFSHOP
    {
        get { return curTypeOfShop; }
        set { curTypeOfShop = value; }
    }
    protected override Transform _ROOT
    {
        get
        {
            if (null == root)
            {
                root = Controller._UICamera.transform.Find("Anchor/Panel/UI_SHOPFPS");
            }
            return root;
        }
    }

    /// <summary>
    /// Starts at WEAPON, so the first Show opens the weapon list.
    /// </summary>
    private TYPE_SHOP curTypeOfShop = TYPE_SHOP.WEAPON;
    private int SelectMode;
    //service page
    #region service page
    private Transform _gridtran;  //装item的Grid
    /// <summary>
    /// Looks up the weapon grid on first use and caches it; a null lookup is tried again on the
    /// next access.
    /// </summary>
    private Transform GridTran
    {
        get
        {
            if (null == _gridtran)
            {
                _gridtran = _ROOT.Find("_OFFSET/ListView/Grid");
            }
            return _gridtran;
        }
    }
    private Transform itemprefabForShop; //item 模板
    /// <summary>
    /// Loads the prefab from Resources once and caches it; if the load returns null, it is
    /// attempted again on the next access.
    /// </summary>
    private Transform _ItemPrefabForShop
    {
        get
        {
            if (null == itemprefabForShop)
            {
                itemprefabForShop = Resources.Load("Single/Prefabs/item_fps_shop", typeof(Transform)) as Transform;
            }
            return itemprefabForShop;
        }
    }
    #endregion
    #region 车技商店
    private Transform _gridTranCJShop;  //装item的Grid
    private Transform GridTranCJShop
    {
        get
        {
            if (null == _gridTranCJShop)
            {
                _gridTranCJShop = _ROOT.Find("_SHOP_CJ/ListView/Grid");
            }
            return _gridTranCJShop;
        }
    }
    private Transform itemprefabForCJShop; //item 模板
    private Transform _ItemPrefabForCJShop
    {
        get
        {
            if (null == itemprefabForCJShop)
            {
                itemprefabForCJShop = Resources.Load("Single/Prefabs/item_shop_cjfps", typeof(Transform)) as Transform;
            }
            return itemprefabForCJShop;
        }
    }
    #endregion
    public override void Init()
    {
        base.Init();
        i = this;
        UIEventListener.Get(_ROOT.Find("_OFFSET/BTN_BACK").gameObject).onClick = ON_BTN_BACK_CLICKED_SINGLE_HANDLER;
        // The buy buttons of both prompts send the same key, and the cancel and close buttons all
        // share one handler. The listener therefore has to use _CurSelected or _CURTYPEOFSHOP to
        // tell which prompt was used.
        UIEventListener.Get(_ROOT.Find("_SECPROMPT/BUTTONS/BTN_BUY").gameObject).onClick = ON_BTN_BUY_CLICKED_SINGLE_HANDLER;
        UIEventListener.Get(_ROOT.Find("_SECPROMPT/BUTTONS/BTN_CANCEL").gameObject).onClick = ON_BTN_CANCEL_CLICKED_SINGLE_HANDLER;
        UIEventListener.Get(_ROOT.Find("_SECPROMPT/BUTTONS/BTN_CLOSE").gameObject).onClick = ON_BTN_CANCEL_CLICKED_SINGLE_HANDLER;

        UIEventListener.Get(_ROOT.Find("_SECPROMPT_CJ/BUTTONS/BTN_BUY").gameObject).onClick = ON_BTN_BUY_CLICKED_SINGLE_HANDLER;     
        UIEventListener.Get(_ROOT.Find("_SECPROMPT_CJ/BUTTONS/BTN_CANCEL").gameObject).onClick = ON_BTN_CANCEL_CLICKED_SINGLE_HANDLER;
        UIEventListener.Get(_ROOT.Find("_SECPROMPT_CJ/BUTTONS/BTN_CLOSE").gameObject).onClick = ON_BTN_CANCEL_CLICKED_SINGLE_HANDLER;
        UIEventListener.Get(_ROOT.Find("_SHOP_CJ/BTN_BACK").gameObject).onClick = ON_BTN_CJPBACK_CLICKED_SINGLE_HANDLER;
    }

    private void UpdatePlyInfo()
    {
    }

    public override void Show()
    {
        base.Show();
        UpdateData();
        UpdatePlyInfo();
        _ROOT.gameObject.SetActive(true);
        // Picks the sub-page from _CURTYPEOFSHOP; any other shop type leaves whatever sub-panels
        // were last active.
        if (_CURTYPEOFSHOP == TYPE_SHOP.WEAPON)
        {
            ShowWeaponShop();
        }
        else if (_CURTYPEOFSHOP == TYPE_SHOP.CJ)
        {
            ShowCJShop();
        }
    }

    public override void Hide()
    {
        base.Hide();
        _ROOT.gameObject.SetActive(false);
    }

    public override void Reset()
    {
    }
    //点击的item
    private SItemInfo curSelected = null;
    public SItemInfo _CurSelected
    {
        get { return curSelected; }
    }
    /// <summary>
    /// Rebuilds the weapon list. Object.Destroy takes effect at the end of the frame, so childCount
    /// stays the same while the loop runs and every old child is removed. The grid is switched off
    /// while new items are added and switched back on at the end.
    /// </summary>
    private void UpdateData()
    {
        //清楚item
        for (int i = 0; i < GridTran.childCount; i++)
        {
            Object.Destroy(GridTran.GetChild(i).gameObject);
        }
        List<WeaponInfo> _MyWeapon = SingleMaster.i._PlayerInfo.mMyWeapons;
        // Wrapping every id in commas makes the Contains checks match whole ids only. For example,
        // with weapons 1001 and 1005 the string is ",4000,1001,1005,". Then ",1005," is found, but
        // ",100," is not. Template 4000 is seeded, so it always shows as owned.
        string _MyWt = ",4000,";
        foreach (WeaponInfo wt in _MyWeapon)
        {
            _MyWt += wt.tmpl.ToString() + ",";
        }
        Debug.LogError(_MyWt + "______________");
        GridTran.GetComponent<UIGrid>().repositionNow = true;
        List<SItem> shopItems = SingleMaster.i._ShopItems;
        PropData pd = null;
        int cnt = 1;
        GridTran.gameObject.SetActive(false);
        Vector3 v;
        Transform item = _ItemPrefabForShop;
        // The prefab icon's x scale becomes the target size passed to ResetLocalScale for every
        // icon except template 4000.
        float ICONSCALE = _ItemPrefabForShop.Find("ICON").GetComponent<UISprite>().cachedTransform.localScale.x;
        foreach (SItem s in shopItems)
        {
            if (s.shopType != TYPE_SHOP.WEAPON)
                continue;
            pd = DataMgr.prop(s.tmpl);
            Transform item_shop = Object.Instantiate(item) as Transform;
            item_shop.name = "item" + cnt++;
            item_shop.parent = GridTran;
            item_shop.localScale = Vector3.one;
            item_shop.localRotation = Quaternion.identity;
            item_shop.localPosition = Vector3.zero;
            item_shop.GetComponent<SItemInfo>().sit = s;
            item_shop.GetComponent<SItemInfo>().pd = pd;
            item_shop.Find("Label_Name").GetComponent<UILabel>().text = pd.localName;
            item_shop.Find("Label_Desc").GetComponent<UILabel>().text = pd.localDesc;
            item_shop.Find("ICON").GetComponent<UISprite>().spriteName = pd.icon;
            // Template 4000 gets a fixed icon scale of 50 by 36.5 instead.
            if (s.tmpl == 4000)//小刀
            {
                v = item_shop.Find("ICON").localScale;
                v.x = 50f;
                v.y = 36.5f;
                item_shop.Find("ICON").localScale = v;
            }
            else
            {
                this.ResetLocalScale(item_shop.Find("ICON").GetComponent<UISprite>(), ICONSCALE);
            }
            // paytype 0, 1 and 2 select the currency sprite; any other value keeps the sprite name
            // set in the prefab.
            if (s.paytype == 0)
            {
                item_shop.Find("Sprite_Money").GetComponent<UISprite>().spriteName = "silivercoin";
            }
            else if (s.paytype == 1)
            {
                item_shop.Find("Sprite_Money").GetComponent<UISprite>().spriteName = "coin";
            }
            else if (s.paytype == 2)
            {
                item_shop.Find("Sprite_Money").GetComponent<UISprite>().spriteName = "rmb";
            }
            // Owned items show the bought mark and hide the price. They get no click listener, so
            // they cannot open the prompt.
            if (_MyWt.Contains("," + s.tmpl + ",") && s.shopType == TYPE_SHOP.WEAPON)//已经购买
            {
                item_shop.Find("Sprite_Buy").GetComponent<UISprite>().enabled = true;
                item_shop.Find("Label_Money").GetComponent<UILabel>().enabled = false;
                item_shop.Find("Sprite_Money").GetComponent<UISprite>().enabled = false;
            }
            else
            {
                item_shop.Find("Sprite_Buy").GetComponent<UISprite>().enabled = false;
                UIEventListener.Get(item_shop.gameObject).onClick = ON_ITEM_CLICKED_HANDLER;
                item_shop.Find("Label_Money").GetComponent<UILabel>().text = s.money.ToString();
                item_shop.Find("Sprite_Money").GetComponent<UISprite>().enabled = true;
            }
        }
        // Resets the scroll bar, the panel position and the clip offset so the rebuilt list starts
        // at the top.
        GridTran.parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 0;
        GridTran.GetComponent<UIGrid>().repositionNow = true;
        GridTran.parent.localPosition = Vector3.zero;

        Vector4 v4 = GridTran.parent.GetComponent<UIPanel>().clipRange;
        v4.x = v4.y = 0;
        GridTran.parent.GetComponent<UIPanel>().clipRange = v4;

        GridTran.gameObject.SetActive(true);
    }

    /// <summary>
    /// 显示和商店页面
    /// </summary>
    public void ShowShop()
    {
        // Requires curSelected to have been set by an earlier item click, since the branch below
        // reads curSelected.sit.
        UpdatePlyInfo();
        // Updates ownership marks on the existing weapon items instead of rebuilding them.
        RefreshShopItems();
        if (curSelected.sit.shopType == TYPE_SHOP.WEAPON)
        {
            _ROOT.Find("_SECPROMPT").gameObject.SetActive(false);
            ShowWeaponShop();
        }
        else if (curSelected.sit.shopType == TYPE_SHOP.CJ)
        {
            _ROOT.Find("_SECPROMPT_CJ").gameObject.SetActive(false);
            ShowCJShop();
        }
    }

    private void RefreshShopItems()
    {
        List<WeaponInfo> _MyWeapon = SingleMaster.i._PlayerInfo.mMyWeapons;
        string _MyWt = ",4000,";
        foreach (WeaponInfo wt in _MyWeapon)
        {
            _MyWt += wt.tmpl.ToString() + ",";
        }
        // Only marks items that are now owned. It never clears a mark, and it removes the click
        // listener so the item can't be bought again.
        for (int i = 0, max = GridTran.childCount; i < max; i++)
        {
            Transform tmp = GridTran.GetChild(i);
            SItem st = tmp.GetComponent<SItemInfo>().sit;
            if (_MyWt.Contains("," + st.tmpl + ",") && st.shopType == TYPE_SHOP.WEAPON)//已经购买
            {
                tmp.Find("Sprite_Buy").GetComponent<UISprite>().enabled = true;
                tmp.Find("Sprite_Money").GetComponent<UISprite>().enabled = false;
                tmp.Find("Label_Money").GetComponent<UILabel>().enabled = false;
                UIEventListener uiEventListener = tmp.GetComponent<UIEventListener>();
                if (null != uiEventListener)
                {
                    uiEventListener.onClick = null;
                }
            }
        }
    }

    #region 事件 call back 处理
    //点击物品处理
    void ON_ITEM_CLICKED_HANDLER(GameObject _GO)
    {
        // The clicked GameObject must carry SItemInfo, which both list builders fill before they
        // attach this handler.
        curSelected = _GO.GetComponent<SItemInfo>();
        if (curSelected.sit.shopType == TYPE_SHOP.CJ)
        {
            // A CJ item skips the detail fill-in and sends the buy message straight away. It then
            // sets the type and calls SendMessage, which invokes any method named
            // SHOW_CJ_SECPROMPT on components of this GameObject.
            ON_BTN_BUY_CLICKED_SINGLE_HANDLER(_GO);
            _CURTYPEOFSHOP = TYPE_SHOP.CJ;
            SendMessage("SHOW_CJ_SECPROMPT");
            return;
        }
        _CURTYPEOFSHOP = TYPE_SHOP.WEAPON;
        _ROOT.Find("_SECPROMPT/Label_Name").GetComponent<UILabel>().text = curSelected.pd.localName;
        _ROOT.Find("_SECPROMPT/Label_Desc").GetComponent<UILabel>().text = curSelected.pd.localDesc;
        _ROOT.Find("_SECPROMPT/Label_Money").GetComponent<UILabel>().text = curSelected.sit.money.ToString();
        UISprite tempspr = _ROOT.Find("_SECPROMPT/ICON").GetComponent<UISprite>();
        _ROOT.Find("_SECPROMPT/ICON").GetComponent<UISprite>().spriteName = curSelected.pd.icon;
        // In the prompt, template 4000 gets a fixed 68 by 50 icon, and every other template is
        // passed to ResetLocalScale with 115.
        if (curSelected.sit.tmpl == 4000)
        {
            Vector3 v = _ROOT.Find("_SECPROMPT/ICON").localScale;
            v.x = 68;
            v.y = 50;
            _ROOT.Find("_SECPROMPT/ICON").localScale = v;
        }
        else
        {
            this.ResetLocalScale(tempspr, 115f);
        }
        if (curSelected.sit.paytype == 0)
        {
            _ROOT.Find("_SECPROMPT/Sprite_Money").GetComponent<UISprite>().spriteName = "silivercoin";
        }
        else if (curSelected.sit.paytype == 1)
        {
            _ROOT.Find("_SECPROMPT/Sprite_Money").GetComponent<UISprite>().spriteName = "coin";
        }
        else if (curSelected.sit.paytype == 2)
        {
            _ROOT.Find("_SECPROMPT/Sprite_Money").GetComponent<UISprite>().spriteName = "rmb";
        }
        // Hides the main list while the weapon prompt is open; ShowWeaponShop turns it back on.
        _ROOT.Find("_OFFSET").gameObject.SetActive(false);
        _ROOT.Find("_SECPROMPT").gameObject.SetActive(true);
        SendMessage("SHOW_SECPROMPT");
    }

    void ON_BTN_BACK_CLICKED_SINGLE_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_FPSSHOP_BACK", null);
    }

    /// <summary>
    /// Called by both the prompt buy buttons and CJ item clicks, so the same key covers both
    /// purchase kinds.
    /// </summary>
    void ON_BTN_BUY_CLICKED_SINGLE_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_FPSSHOP_SECPROPTBUY", null);
    }
    void ON_BTN_CANCEL_CLICKED_SINGLE_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_FPSSHOP_SECPROPTCANCEL", null);
    }
    #endregion
    /// <summary>
    /// Rebuilds the CJ list the same way as the weapon list, but with no ownership check: every CJ
    /// item gets a click listener, and its price comes from fmoney rather than money.
    /// </summary>
    private void UpdataCJShop()
    {
        //清楚item
        for (int i = 0; i < GridTranCJShop.childCount; i++)
        {
            Object.Destroy(GridTranCJShop.GetChild(i).gameObject);
        }
        GridTranCJShop.GetComponent<UIGrid>().repositionNow = true;
        List<SItem> shopItems = SingleMaster.i._ShopItems;
        PropData pd = null;
        int cnt = 1;
        GridTranCJShop.gameObject.SetActive(false);
        Vector3 v;
        Transform item = _ItemPrefabForCJShop;
        Debug.LogError(item.name);
        float ICONSCALE = _ItemPrefabForCJShop.Find("ICON").GetComponent<UISprite>().cachedTransform.localScale.x;
        bool bBoughtYesNo = SingleMaster.i._PlayerInfo.bNewPlayer;
        foreach (SItem s in shopItems)
        {
            if (s.shopType != TYPE_SHOP.CJ)
                continue;
            // Template 3117 is listed only when bNewPlayer is true. With bNewPlayer false, the
            // item is skipped and never appears.
            if (s.tmpl == 3117 && !bBoughtYesNo)
            {
                continue;   //如果过滤掉高级车技，那么，shop页面就不会显示 高级车技
            }

            pd = DataMgr.prop(s.tmpl);
            Transform item_shop = Object.Instantiate(item) as Transform;
            item_shop.name = "item" + cnt++;
            item_shop.parent = GridTranCJShop;
            item_shop.localScale = Vector3.one;
            item_shop.localRotation = Quaternion.identity;
            item_shop.localPosition = Vector3.zero;
            item_shop.GetComponent<SItemInfo>().sit = s;
            item_shop.GetComponent<SItemInfo>().pd = pd;
            item_shop.Find("Label_Name").GetComponent<UILabel>().text = pd.localName;
            item_shop.Find("Label_Desc").GetComponent<UILabel>().text = pd.localDesc;
            item_shop.Find("ICON").GetComponent<UISprite>().spriteName = pd.icon;
            item_shop.Find("Label_Money").GetComponent<UILabel>().text = s.fmoney.ToString();
            UIEventListener.Get(item_shop.gameObject).onClick = ON_ITEM_CLICKED_HANDLER;
        }
        // Only the scroll bar is reset here; the panel position and clip offset are left
        // unchanged.
        GridTranCJShop.parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 0;
        GridTranCJShop.GetComponent<UIGrid>().repositionNow = true;
        GridTranCJShop.gameObject.SetActive(true);
    }

    public void ShowCJShop()
    {
        // Hides the weapon list and its prompt before rebuilding, so only the CJ page is visible.
        _ROOT.Find("_OFFSET").gameObject.SetActive(false);
        _ROOT.Find("_SECPROMPT").gameObject.SetActive(false);
        _ROOT.Find("_SHOP_CJ").gameObject.SetActive(true);
        UpdataCJShop();
    }

    public void ShowWeaponShop()
    {
        UpdatePlyInfo();
        // Turns off every sub-page except the main list before rebuilding it, which also closes
        // any open prompt.
        _ROOT.Find("_OFFSET").gameObject.SetActive(true);   //主商店页
        _ROOT.Find("_SECPROMPT").gameObject.SetActive(false);   //武器购买详细页
        _ROOT.Find("_SECPROMPT_CJ").gameObject.SetActive(false);    //车技购买详细页
        _ROOT.Find("_SHOP_CJ").gameObject.SetActive(false);    //车技商店页
        UpdateData();
    }

    #region 车技
    void ON_BTN_SHOPCJSHOP_CLICKED_SINGLE_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_FPSSHOP_SHOWCJ", null);
    }
    /// <summary>
    /// Wired to the CJ page's back button in Init; it sends its own key so the listener can go back
    /// to the weapon list.
    /// </summary>
    void ON_BTN_CJPBACK_CLICKED_SINGLE_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_FPSSHOP_CJBACK", null);
    }
    #endregion
}
