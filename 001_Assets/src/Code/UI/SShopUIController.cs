/*
 * Runs the single-player shop screen: a scrollable grid of shop items and a purchase prompt, both
 * under the UI_SHOP node. Show rebuilds the grid from SingleMaster.i._ShopItems, filtered by
 * _CURTYPEOFSHOP, and fills the coin labels from the player info. Clicking an unbought item stores
 * it as _CurSelected, copies its details into the _SECPROMPT prompt and swaps the grid out for it.
 * The tab, back, buy and cancel buttons only send message strings through onBtnClicked, and
 * ShowShop refreshes coins and bought marks in place and brings the grid back.
 */
using UnityEngine;
using System.Collections.Generic;

public class SShopUIController : Controller
{
    /// <summary>
    /// UpdateData treats default(TYPE_SHOP) as no filter, so every shop item is listed while the
    /// field holds that value.
    /// </summary>
    private TYPE_SHOP curTypeOfShop;
    public TYPE_SHOP _CURTYPEOFSHOP
    {
        get { return curTypeOfShop; }
        set { curTypeOfShop = value; }
    }
	protected override Transform _ROOT
	{
		get
		{
			if(null == root){
				root = _UICamera.transform.Find("Anchor/Panel/UI_SHOP");
			}
			return root;
		}
	}

    private Transform _gridtran = null;
    /// <summary>
    /// Cached on first use; the grid sits under ListView, whose UIDraggablePanel UpdateData reaches
    /// through GridTran.parent.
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

    private Transform itemprefabForShop = null;
    /// <summary>
    /// The row prefab is loaded from Resources once and used as the template for every row.
    /// </summary>
    private Transform _ItemPrefabForShop
    {
        get
        {
            if (null == itemprefabForShop)
            {
                itemprefabForShop = Resources.Load("Single/Prefabs/item_shop_shop", typeof(Transform)) as Transform;
            }

            return itemprefabForShop;
        }
    }

	public static SShopUIController i = null;
	public override void Init(){
		i = this;
        UIEventListener.Get(_ROOT.Find("_OFFSET/_OFFSET_LEFTBOTTOM/BTN_BACK").gameObject).onClick = ON_BTN_BACK_CLICKED_SINGLE_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET/BUTTONS/BTN_ALL").gameObject).onClick = ON_BTN_ALL_CLICKED_SINGLE_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET/BUTTONS/BTN_AURA").gameObject).onClick = ON_BTN_AURAS_CLICKED_SINGLE_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET/BUTTONS/BTN_CJ").gameObject).onClick = ON_BTN_CJS_CLICKED_SINGLE_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET/BUTTONS/BTN_MESH").gameObject).onClick = ON_BTN_MESHS_CLICKED_SINGLE_HANDLER;
        UIEventListener.Get(_ROOT.Find("_SECPROMPT/BUTTONS/BTN_BUY").gameObject).onClick = ON_BTN_BUY_CLICKED_SINGLE_HANDLER;
        UIEventListener.Get(_ROOT.Find("_SECPROMPT/BUTTONS/BTN_CANCEL").gameObject).onClick = ON_BTN_CANCEL_CLICKED_SINGLE_HANDLER;
	}

    void UpdatePlyInfo()
    {
        PlayerInfo playerInfo = SingleMaster.i._PlayerInfo;
        // gold fills the gold-coin label and money the silver-coin label.
        _ROOT.Find("_OFFSET_RIGHTTOP/_PLAYERINFO/Label_GoldCoin").GetComponent<UILabel>().text = playerInfo.gold.ToString();
        _ROOT.Find("_OFFSET_RIGHTTOP/_PLAYERINFO/Label_SliverCoin").GetComponent<UILabel>().text = playerInfo.money.ToString();
    }

	/// <summary>
	/// Rebuilds the rows before the panel becomes visible; unlike ShowShop, it leaves the active
	/// state of _OFFSET and _SECPROMPT as it was.
	/// </summary>
	public override void Show(){
        UpdateData();
        UpdatePlyInfo();
		_ROOT.gameObject.SetActive(true);
	}
	public override void Hide(){
		_ROOT.gameObject.SetActive(false);
	}
	public override void Reset(){
	}

    private SItemInfo curSelected = null;
    public SItemInfo _CurSelected
    {
        get { return curSelected; }
    }
	/// <summary>
	/// Works in three steps: destroy the old rows, build an owned-items string, then clone one
	/// prefab row for each shop item that passes the type filter.
	/// </summary>
	private void UpdateData(){
        //cleans the temp gameobjects, for example 
        //when the shop was opened and closed again,
        //we just recreate the gameobject of the items...
        for (int i = 0; i < GridTran.childCount; ++i)
        {
            // Unity's Destroy only takes effect at the end of the frame, so childCount does not
            // shrink during this loop and indexing by i reaches every old row.
            Destroy(GridTran.GetChild(i).gameObject);
        }

        List<PlayerTmpl> myItems = SingleMaster.i._PlayerInfo.mMyMeshs;
        // Owned items are found by substring search. The string starts as "1000" and each owned
        // template number is appended, so owning 1005 and 1012 gives "100010051012". Because of
        // that seed, an item with tmpl 1000 always shows as bought.
        string myItemsStr = "1000";
        foreach (PlayerTmpl pt in myItems)
        {
            myItemsStr += pt.tmpl;
        }

        GridTran.GetComponent<UIGrid>().repositionNow = true;
        #region for real shop
        List<SItem> sitems = SingleMaster.i._ShopItems;
        PropData pd = null;
        int seqid = 1;
        // The grid stays inactive while rows are added and is turned back on, with a reposition
        // request, once all are in place.
        GridTran.gameObject.SetActive(false);
        Vector3 tmpScale = Vector3.zero;
        Transform itemPrefab = _ItemPrefabForShop;
        // Read once from the prefab's icon and passed to ResetLocalScale for every row.
        float iconScale = _ItemPrefabForShop.Find("ICON").GetComponent<UISprite>().cachedTransform.localScale.y;
        foreach (SItem item in sitems)
        {
            // With the filter on one type, items of any other shopType get no row; at the default
            // value nothing is skipped.
            if (curTypeOfShop != default(TYPE_SHOP) && item.shopType != curTypeOfShop)
            {
                continue;
            }
            // pd is used right away for the row's name, description and icon, so every listed tmpl
            // needs an entry in DataMgr.
            pd = DataMgr.prop(item.tmpl);
            Transform itemLocal = Instantiate(itemPrefab) as Transform;
            // Rows are named item1, item2 and so on; seqid counts only items that pass the filter.
            itemLocal.name = "item" + seqid++;
            // Scale, rotation and position are reset after parenting so the clone is laid out
            // within the grid rather than keeping the prefab's values.
            itemLocal.parent = GridTran;
            itemLocal.localScale = Vector3.one;
            itemLocal.localRotation = Quaternion.identity;
            itemLocal.localPosition = Vector3.zero;
            itemLocal.GetComponent<SItemInfo>().sit = item;
            itemLocal.GetComponent<SItemInfo>().pd = pd;
            itemLocal.Find("Label_Name").GetComponent<UILabel>().text = pd.localName;
            itemLocal.Find("Label_Desc").GetComponent<UILabel>().text = pd.localDesc;
            itemLocal.Find("ICON").GetComponent<UISprite>().spriteName = pd.icon;
            ResetLocalScale(itemLocal.Find("ICON").GetComponent<UISprite>(), iconScale);
            
            // paytype picks the currency sprite: 0 silver, 1 gold coin, 2 the "rmb" sprite; any
            // other value keeps the prefab's sprite.
            if (item.paytype == 0)
            {
                itemLocal.Find("Sprite_Money").GetComponent<UISprite>().spriteName = "silivercoin";
            }
            else if (item.paytype == 1)
            {
                itemLocal.Find("Sprite_Money").GetComponent<UISprite>().spriteName = "coin";
            }
            else if (item.paytype == 2)
            {
                itemLocal.Find("Sprite_Money").GetComponent<UISprite>().spriteName = "rmb";
            }
            //bought already
            if (myItemsStr.Contains(item.tmpl.ToString())
                && item.tmpl >= 1000
                && item.tmpl < 2000)
            {
                itemLocal.Find("Sprite_Buy").GetComponent<UISprite>().enabled = true;
                itemLocal.Find("Label_Money").GetComponent<UILabel>().enabled = false;
                itemLocal.Find("Sprite_Money").GetComponent<UISprite>().enabled = false;
            }
            else
            {
                itemLocal.Find("Sprite_Buy").GetComponent<UISprite>().enabled = false;
                // Only unbought rows get a click handler, so a bought row cannot open the prompt.
                UIEventListener.Get(itemLocal.gameObject).onClick = ON_ITEM_CLICKED_HANDLER;
                itemLocal.Find("Label_Money").GetComponent<UILabel>().text = item.money.ToString();
                itemLocal.Find("Sprite_Money").GetComponent<UISprite>().enabled = true;
            }
        }
        // Puts the scroll bar back at its start so a rebuilt list is not left scrolled part way.
        GridTran.parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 0.0f;
        GridTran.GetComponent<UIGrid>().repositionNow = true;
        GridTran.gameObject.SetActive(true);
        #endregion
	}

    #region common
	void ON_BTN_BACK_CLICKED_SINGLE_HANDLER(GameObject _GO)
	{
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_SHOP_BACK", null);
	}
    /// <summary>
    /// Turns the underline on for all four tabs; each tab handler then turns off its own, so the
    /// selected tab is the one without a line.
    /// </summary>
    void HideSelecctedLine()
    {
        _ROOT.Find("_OFFSET/BUTTONS/BTN_ALL/Sprite_Line").GetComponent<UISprite>().enabled = true;
        _ROOT.Find("_OFFSET/BUTTONS/BTN_AURA/Sprite_Line").GetComponent<UISprite>().enabled = true;
        _ROOT.Find("_OFFSET/BUTTONS/BTN_CJ/Sprite_Line").GetComponent<UISprite>().enabled = true;
        _ROOT.Find("_OFFSET/BUTTONS/BTN_MESH/Sprite_Line").GetComponent<UISprite>().enabled = true;
    }
	void ON_BTN_ALL_CLICKED_SINGLE_HANDLER(GameObject _GO)
	{
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        HideSelecctedLine();
        // _GO is the clicked tab and must have a Sprite_Line child.
        _GO.transform.Find("Sprite_Line").GetComponent<UISprite>().enabled = false;
        onBtnClicked("MSG_SHOP_ALL", null);
	}
	void ON_BTN_AURAS_CLICKED_SINGLE_HANDLER(GameObject _GO)
	{
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        HideSelecctedLine();
        _GO.transform.Find("Sprite_Line").GetComponent<UISprite>().enabled = false;
        onBtnClicked("MSG_SHOP_AURAS", null);
	}
	void ON_BTN_CJS_CLICKED_SINGLE_HANDLER(GameObject _GO)
	{
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        HideSelecctedLine();
        _GO.transform.Find("Sprite_Line").GetComponent<UISprite>().enabled = false;
        onBtnClicked("MSG_SHOP_CJS", null);
	}
	void ON_BTN_MESHS_CLICKED_SINGLE_HANDLER(GameObject _GO)
	{
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        HideSelecctedLine();
        _GO.transform.Find("Sprite_Line").GetComponent<UISprite>().enabled = false;
        onBtnClicked("MSG_SHOP_MESHS", null);
	}
	/// <summary>
	/// Only reports the request; the chosen item stays available through _CurSelected, which this
	/// class never clears.
	/// </summary>
	void ON_BTN_BUY_CLICKED_SINGLE_HANDLER(GameObject _GO)
	{
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_SHOP_SECPROPTBUY", null);
	}
    void ON_BTN_CANCEL_CLICKED_SINGLE_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_SHOP_SECPROPTCANCEL", null);
    }
    #endregion

	
	/// <summary>
	/// Returns from the prompt to the grid: coins and bought marks are refreshed on the existing
	/// rows without rebuilding them.
	/// </summary>
	public void ShowShop()
	{
        UpdatePlyInfo();
        RefreshShopItems();
        _ROOT.Find("_OFFSET").gameObject.SetActive(true);
        _ROOT.Find("_SECPROMPT").gameObject.SetActive(false);
	}

    /// <summary>
    /// Repeats UpdateData's owned-items test on the existing rows. It only turns rows into bought
    /// ones and never back, and each row must carry an SItemInfo with sit set.
    /// </summary>
    private void RefreshShopItems()
    {
        List<PlayerTmpl> myItems = SingleMaster.i._PlayerInfo.mMyMeshs;
        string myItemsStr = "1000";
        foreach (PlayerTmpl pt in myItems)
        {
            myItemsStr += pt.tmpl;
        }
        int idxc = GridTran.childCount;
        for (int i = 0; i < idxc; ++i)
        {
            Transform item = GridTran.GetChild(i);
            SItem sitem = item.GetComponent<SItemInfo>().sit;
            if (myItemsStr.Contains(sitem.tmpl.ToString()) &&
                sitem.tmpl >= 1000 &&
                sitem.tmpl < 2000)
            {
                item.Find("Sprite_Buy").GetComponent<UISprite>().enabled = true;
                item.Find("Sprite_Money").GetComponent<UISprite>().enabled = false;
                item.Find("Label_Money").GetComponent<UILabel>().enabled = false;
                // Removes the handler UpdateData attached, so a newly bought row stops opening the
                // prompt.
                UIEventListener uvl = item.GetComponent<UIEventListener>();
                if (null != uvl)
                {
                    uvl.onClick = null;
                }
            }
        }
    }

    private void ON_ITEM_CLICKED_HANDLER(GameObject _GO)
    {
        curSelected = _GO.GetComponent<SItemInfo>();
        _ROOT.Find("_SECPROMPT/Label_Name").GetComponent<UILabel>().text = curSelected.pd.localName;
        _ROOT.Find("_SECPROMPT/Label_Desc").GetComponent<UILabel>().text = curSelected.pd.localDesc;
        _ROOT.Find("_SECPROMPT/Label_Money").GetComponent<UILabel>().text = curSelected.sit.money.ToString();
        // iconspt is the same ICON sprite renamed below; its current y scale is read first and
        // passed back to ResetLocalScale.
        UISprite iconspt = _ROOT.Find("_SECPROMPT/ICON").GetComponent<UISprite>();
        _ROOT.Find("_SECPROMPT/ICON").GetComponent<UISprite>().spriteName = curSelected.pd.icon;
        ResetLocalScale(iconspt, iconspt.cachedTransform.localScale.y);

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
        // The grid and the prompt are swapped here; ShowShop swaps them back.
        _ROOT.Find("_OFFSET").gameObject.SetActive(false);
        _ROOT.Find("_SECPROMPT").gameObject.SetActive(true);
    }

}
