/*
 * Fills the garage screen with one list entry per owned tank template and shows the stats and
 * model of the selected one. Show rebuilds the coin labels and the list before it turns the panel
 * on. Clicking an entry copies that template, scaled by player level, into the shared
 * _GameServer.myPlyData.tmpl. It then redraws the stat bars and the model, records the selection
 * through SingleMaster, and moves the equipped marker. Child transforms and the item prefab are
 * looked up once and cached in fields. Init must run first so that i is set and the back button is
 * wired.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SGarageUIController : Controller {	
	public static SGarageUIController i = null;
    #region internal data
   

    #endregion

    #region Interface

    //////////////////////////////////////////////////////////////////////////
    //Interface

    public TankShow tankshow;
	public SGarageUIController() {

	}

	protected override Transform _ROOT {
        get {
            if (null == root) {
                root = _UICamera.transform.Find("Anchor/Panel/UI_GARAGE");
            }
			return root;
        }
	}
    private Transform griTran;
    Transform _GridTran {
        get {
            if (null == griTran) {
                griTran = _ROOT.Find("_OFFSET/ListView/Grid");
            }
            return griTran;
        }
    }

    Transform itemprefab;
    /// <summary>
    /// Loaded from Resources on first use and cached. It serves as the template for every list
    /// entry that is created.
    /// </summary>
    Transform _ItemPrefab {
        get {
            if (null == itemprefab) {
                itemprefab = Resources.Load("Single/Prefabs/item_mesh", typeof(Transform)) as Transform;
            }
            return itemprefab;
        }
    }

    Transform statusTr;
    Transform _StatusTr
    {
        get {
            if (null == statusTr)
            {
                statusTr = _ROOT.Find("_OFFSET/_MESHINFO/_OFFSET");
            }
            return statusTr;
        }
    }

    #region override

    public override void Init()
    {
        i = this;
        UIEventListener.Get(_ROOT.Find("_OFFSET_LEFTBOTTOM/BTN_BACK").gameObject).onClick = ON_BTN_BACK_CLICKED_SINGLE_HANDLER;
       
    }
    public override void Show()
    {
        // Data is refreshed before activation, so the panel never appears with stale labels or
        // list.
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
    #endregion

    #region data process

    void UpdatePlyInfo()
    {
        PlayerInfo player_info = SingleMaster.i._PlayerInfo;
        _ROOT.Find("_OFFSET/_MESHINFO/_PLAYERINFO/Label_GoldCoin").GetComponent<UILabel>().text = player_info.gold.ToString();
        _ROOT.Find("_OFFSET/_MESHINFO/_PLAYERINFO/Label_SliverCoin").GetComponent<UILabel>().text = player_info.money.ToString();
    }

    void UpdateData()
    {
        UpdatePlyInfo();
        UpdateMyMeshs();
    }

    void UpdateMyMeshs()
    {
        // Destroy takes effect at the end of the frame. childCount and GetChild indices therefore
        // stay stable while this loop runs, and the old entries sit beside the new ones until
        // then.
        for (int i = 0; i < _GridTran.childCount; i++)
        {
            Destroy(_GridTran.GetChild(i).gameObject);
        }
        List<PlayerTmpl> my_meshes = SingleMaster.i._PlayerInfo.mMyMeshs;
        PlayerTmpl curpt = SingleMaster.getCurSelectMesh();        
        int index = 0;
        PropData pd = null;
        // The grid stays inactive while entries are added and is switched back on only after
        // repositionNow is set.
        _GridTran.gameObject.SetActive(false);
        // The prefab's name-sprite Y scale is read once and used as the target height that
        // ResetLocalScale applies to every entry's name sprite.
        float localscaley = _ItemPrefab.Find("Sprint_Name").GetComponent<UISprite>().cachedTransform.localScale.y;
        foreach (PlayerTmpl item in my_meshes)
        {
            pd = DataMgr.prop(item.tmpl);
            Transform tr = (Instantiate(_ItemPrefab) as Transform);
            tr.name = "item" + index;
            tr.parent = _GridTran;
            tr.localScale = Vector3.one;
            tr.localRotation = Quaternion.identity;
            tr.localPosition = Vector3.zero;
            tr.Find("Label_Name").GetComponent<UILabel>().text = pd.localName;
            tr.Find("Background").GetComponent<UISprite>().spriteName = pd.icon;
            // The equipped marker shows only on the entry whose template id matches the current
            // selection.
            tr.Find("Sprite_EQUIPED").GetComponent<UISprite>().enabled = curpt.tmpl == item.tmpl;
            UISprite nameSprite = tr.Find("Sprint_Name").GetComponent<UISprite>();
            nameSprite.spriteName = "name" + item.tmpl;
            ResetLocalScale(nameSprite,localscaley);
            nameSprite.spriteName = "name" + item.tmpl;
            UIEventListener.Get(tr.gameObject).onClick = ON_ITEM_CLICKED_HANDLER;
            // MeshTmpl carries the template back to ON_ITEM_CLICKED_HANDLER. The index counts from
            // 0 in list order.
            tr.GetComponent<MeshTmpl>().pt = item;
            tr.GetComponent<MeshTmpl>().index = index++;
        }
        // Scrolls the list back to the top after each rebuild.
        _GridTran.parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 0;
        _GridTran.GetComponent<UIGrid>().repositionNow = true;
        _GridTran.gameObject.SetActive(true);
        UpdateMeshInfo(curpt);
    }

    /// <summary>
    /// Calls UpdateMeshStatus first and then reads the shared template rather than the argument, so
    /// the labels show level-scaled values. Each slider is a value divided by the max-level value
    /// for the same meshID. For example, a scaled maxHealth of 240 against a maximum of 400 gives
    /// 0.6.
    /// </summary>
    void UpdateMeshInfo(PlayerTmpl curSelectTmpl)
    {
        UpdateMeshStatus(curSelectTmpl);
        PlayerTmpl curpt = _GameServer.myPlyData.tmpl;
        PropData pd = DataMgr.prop(curpt.tmpl);      
        
        _StatusTr.Find("Label_Name").GetComponent<UILabel>().text = pd.localName;
        MeshInfo ptmax = SingleMaster.getMaxLevelMeshInfo(curpt.meshID);
        float value = curpt.maxHealth * 1.0f;
        // "f0" shows the stat rounded to a whole number.
        _StatusTr.Find("STATUS1/Label_value").GetComponent<UILabel>().text = value.ToString("f0");
        _StatusTr.Find("STATUS1/SLIDER_VALUE").GetComponent<UISlider>().sliderValue = value / ptmax.maxHealth;

		value = curpt.armor;
		_StatusTr.Find("STATUS2/Label_value").GetComponent<UILabel>().text = value.ToString("f0");
		_StatusTr.Find("STATUS2/SLIDER_VALUE").GetComponent<UISlider>().sliderValue = value / ptmax.armor;

		value = curpt.speed;
		_StatusTr.Find("STATUS3/Label_value").GetComponent<UILabel>().text = value.ToString("f0");
		_StatusTr.Find("STATUS3/SLIDER_VALUE").GetComponent<UISlider>().sliderValue = value / ptmax.speed;

		value = curpt.damage;
		_StatusTr.Find("STATUS4/Label_value").GetComponent<UILabel>().text = value.ToString("f0");
		_StatusTr.Find("STATUS4/SLIDER_VALUE").GetComponent<UISlider>().sliderValue = value / ptmax.damage;
      	
        ResetMesh(curpt.tmpl, curpt.skinID);
    }

    private void ResetMesh(int tmpl, int skinId)
    {
        // Redraws the displayed tank, then records the template as the current selection in
        // SingleMaster's single-play info.
        tankshow.resetTankBody(tmpl, skinId);
        SingleMaster.i._SingleInfo.ResetSelectMesh(tmpl);
    }

    #endregion

    #region Logic Function
    private void ON_ITEM_CLICKED_HANDLER(GameObject _GO)
    {
        PlayerTmpl pt = _GO.GetComponent<MeshTmpl>().pt;
        // UpdateMeshInfo runs first, so RefreshMeshItem reads the selection after ResetMesh has
        // recorded the clicked template.
        UpdateMeshInfo(pt);
        RefreshMeshItem();
    }
    /// <summary>
    /// Turns on the equipped marker only for the children whose stored template id equals the
    /// current selection, and turns it off on all others.
    /// </summary>
    private void RefreshMeshItem()
    {
        int count = _GridTran.childCount;
        int tmpl = SingleMaster.getCurSelectMesh().tmpl;
        for (int i = 0; i < _GridTran.childCount; i++)
        {
            if (_GridTran.GetChild(i).GetComponent<MeshTmpl>().pt.tmpl == tmpl)
                _GridTran.GetChild(i).Find("Sprite_EQUIPED").GetComponent<UISprite>().enabled = true;
            else
                _GridTran.GetChild(i).Find("Sprite_EQUIPED").GetComponent<UISprite>().enabled = false;
        }
    }
   
    private void ON_BTN_BACK_CLICKED_SINGLE_HANDLER(GameObject _GO)
    {
        if (onBtnClicked == null)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_GARAGE_BACK", null);
    }
    /// <summary>
    /// Overwrites the shared template in place with the given template's ids and its stats scaled
    /// by 1.2^(level-1). At level 1 the factor is 1. At level 3 it is 1.44, so a maxHealth of 100
    /// becomes 144. The template's own level is copied unscaled. The argument is only read. Any
    /// other reader of _GameServer.myPlyData.tmpl sees the new values.
    /// </summary>
    void UpdateMeshStatus(PlayerTmpl pt)
    {
        int level = SingleMaster.i._PlayerInfo.level;
        float param = Mathf.Pow(1.2f,level-1);
        PlayerTmpl curpt = _GameServer.myPlyData.tmpl;
        curpt.tmpl = pt.tmpl;
        curpt.meshID = pt.meshID;
        curpt.skinID = pt.skinID;
        curpt.health = pt.health*param;
        curpt.maxHealth = pt.maxHealth * param;
        curpt.damage = pt.damage * param;
        curpt.armor = pt.armor * param;
        curpt.speed = pt.speed *param;
        curpt.level = pt.level;
    }

    /// <summary>
    /// Resets the shared template from the current selection and redraws the tank from its meshID.
    /// It does not rebuild the list or touch the stat labels.
    /// </summary>
    public void ResetMyMesh()
    {
        this.UpdateMeshStatus(SingleMaster.getCurSelectMesh());
        PlayerTmpl pt = _GameServer.myPlyData.tmpl;
        tankshow.resetTankBody(pt.meshID, pt.skinID);
    }
    #endregion

    #endregion
}
