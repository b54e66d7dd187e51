/*
 * Runs the main single-player menu. It shows a status panel with level, experience, coins and tank
 * stats, a scrolling list of owned auras, and three equipped-aura slots. Init must run first: it
 * creates the equipped list and wires the buttons. Menu buttons forward message names through
 * onBtnClicked, while aura clicks are handled here. They toggle Aura.bUsed, edit mEquipedAura and
 * redraw the slots. Each Aura keeps its list entry's transform in tr so that handlers can update
 * its checkmark. ShowMsg displays localized text that fades out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SMainUIController : Controller {
    public static SMainUIController i = null;
    #region internal data

    public SMainUIController() {

    }

    protected override Transform _ROOT {
        get {
            if (null == root) {
                root = _UICamera.transform.Find("Anchor/Panel/UI_MAIN");
            }
            return root;
        }
    }

    UILabel _labelMSG;
    /// <summary>
    /// The message label is looked up as a sibling under the root's parent, not inside UI_MAIN.
    /// </summary>
    protected UILabel MsgLabel {
        get {
            if (null == _labelMSG) {
                _labelMSG = _ROOT.parent.Find("_Label_MSG").GetComponent<UILabel>();
            }
            return _labelMSG;
        }
    }
    /// <summary>
    /// An empty message is only logged. Any other message is localized through DataMgr.lan.str and
    /// faded from full opacity to zero over five seconds.
    /// </summary>
    public void ShowMsg(string msg) {

        Debug.Log("MSG:\t"+msg);
        if (msg.Length <= 0) {
            return;
        }
        MsgLabel.text = DataMgr.lan.str(msg);
        TweenAlpha tweena = TweenAlpha.Begin(MsgLabel.gameObject, 5, 0);
        // from is forced to 1 after Begin, so each new message starts fully visible even if an
        // earlier fade has not finished.
        tweena.from = 1;
        tweena.to = 0;
      
    }

    #endregion

    #region Interface

    //////////////////////////////////////////////////////////////////////////
    //Interface
    Transform _gridtran;
    Transform GridTran {
        get {
            if (null == _gridtran) {
                _gridtran = _ROOT.Find("AURAS/_OFFSET/ListView/Grid");
            }
            return _gridtran;
        }
    }

    Transform itemprefab;
    Transform _ItemPrefab {
        get {
            if (null == itemprefab) {
                itemprefab = Resources.Load("Single/Prefabs/item_MyItem", typeof(Transform)) as Transform;
            }
            return itemprefab;
        }
    }

    Transform equipedAurasTr;
    Transform _EquipedAurasTr {
        get {
            if (null == equipedAurasTr) {
                equipedAurasTr = _ROOT.Find("EquipedAuras/_OFFSET");
            }
            return equipedAurasTr;
        }
    }
    Transform statusTr;
    Transform _StatusTr {
        get {
            if (null == statusTr) {
                statusTr = _ROOT.Find("STATUS");
            }
            return statusTr;
        }
    }

    SItemInfo curSelected;
    /// <summary>
    /// Equipped auras, oldest first. Entry i is drawn in slot AURA(i+1). UpdateData and
    /// ON_ITEM_CLICKED_HANDLER keep the list at three entries or fewer. The list is created in
    /// Init, so UpdateData and the click handlers need Init to have run.
    /// </summary>
    private List<Aura> mEquipedAura;
    /// <summary>
    /// Rebuilds the aura list from SingleMaster.i._PlayerInfo.mMyAuras. It also rebuilds
    /// mEquipedAura from the bUsed flags and then redraws the slots.
    /// </summary>
    void UpdateData() {
        mEquipedAura.Clear();
        for (int i = 0; i < GridTran.childCount; i++) {
            Destroy(GridTran.GetChild(i).gameObject);
        }

        List<Aura> auras = SingleMaster.i._PlayerInfo.mMyAuras;
        PropData pd = null;
        int index = 1;
        // The prefab icon's Y scale is the target height. Each icon is made pixel-perfect, then
        // rescaled to that height with its aspect ratio kept. For example, a native 64×32 icon
        // with a target of 40 becomes 80×40.
        float localscaley = _ItemPrefab.Find("ICON").localScale.y;
        foreach (Aura item in auras) {
            pd = DataMgr.prop(item.tmpl);
            Transform tr = (Instantiate(_ItemPrefab) as Transform);
            tr.name = "item" + index++;
            tr.parent = GridTran;
            tr.localScale = Vector3.one;
            tr.localRotation = Quaternion.identity;
            tr.localPosition = Vector3.zero;
            // The icon and name are copied onto the Aura so refreshEquipAuras can draw slots
            // without another prop lookup. tr lets the handlers reach this entry's checkmark.
            item.icon = pd.icon;
            item.name = pd.localName;
            item.tr = tr;
            tr.GetComponent<AuraItem>().ar = item;
            tr.Find("Label_Name").GetComponent<UILabel>().text = pd.localName;
            UISprite sp = tr.Find("ICON").GetComponent<UISprite>();
            sp.spriteName = pd.icon;
            sp.MakePixelPerfect();
            Vector3 scale = sp.transform.localScale;
            float rate = scale.x / scale.y;
            scale.x = localscaley * rate;
            scale.y = localscaley;
            sp.transform.localScale = scale;
            // Only the first three used auras, in list order, enter mEquipedAura.
            if (mEquipedAura.Count < 3 && item.bUsed)
            {
                mEquipedAura.Add(item);
            }
            tr.Find("Sprite_Right").GetComponent<UISprite>().enabled = item.bUsed;
            UIEventListener.Get(tr.gameObject).onClick = ON_ITEM_CLICKED_HANDLER;
        }
        // Resets the scroll position and bar to the top before the grid repositions.
        GridTran.parent.GetComponent<UIDraggablePanel>().ResetPosition();
        GridTran.parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 0;
        GridTran.GetComponent<UIGrid>().repositionNow = true;
        refreshEquipAuras();
    }

    /// <summary>
    /// First hides the icon and count and disables the collider on every slot. It then fills AURA1,
    /// AURA2, … in mEquipedAura order. Slots left over stay blank and cannot be clicked. The slot
    /// children must be named AURA1 to AURA3.
    /// </summary>
    void refreshEquipAuras() {
        int childc = _EquipedAurasTr.childCount;
        for (int i = 0; i < childc; i++) {
            Transform child = _EquipedAurasTr.GetChild(i);
            child.Find("ICON").gameObject.SetActive(false);
            child.Find("Label_NUM").gameObject.SetActive(false);
            child.collider.enabled = false;
        }
        for (int i = 0; i < mEquipedAura.Count; i++)
        {
            Transform child = _EquipedAurasTr.Find("AURA" + (i+1));
            child.Find("ICON").gameObject.SetActive(true);
            // The slot's AuraItem receives the aura so ON_BTN_AURAEQUIPED_CLICKED_SINGLE_HANDLER
            // knows which one to unequip.
            child.GetComponent<AuraItem>().ar = mEquipedAura[i];
            UISprite sp = child.Find("ICON").GetComponent<UISprite>();
            child.Find("Label_NUM").GetComponent<UILabel>().text = mEquipedAura[i].num.ToString();
            sp.spriteName = mEquipedAura[i].icon;
            child.Find("Label_NUM").gameObject.SetActive(true);
            ResetLocalScale(sp, sp.cachedTransform.localScale.y);
            child.collider.enabled = true;
        }
    }

    /// <summary>
    /// Fills the level, experience and coin labels, and the stat bars, from player info and the
    /// shared template. The experience bar is exp/nextExp, so 30 of 120 gives 0.25. Each stat bar
    /// is that stat over the max-level value for the same meshID.
    /// </summary>
    public void UpdateStatus() {
        PlayerInfo player_info = SingleMaster.i._PlayerInfo;
        _StatusTr.Find("PINFO/Label_level").GetComponent<UILabel>().text = "LV:" + player_info.level.ToString("f0");
        _StatusTr.Find("PINFO/Slider_exp").GetComponent<UISlider>().sliderValue = player_info.exp / player_info.nextExp;
        _StatusTr.Find("PINFO/Slider_exp/Label_ExpTip").GetComponent<UILabel>().text = player_info.exp.ToString("f0") + "/" + player_info.nextExp.ToString("f0");
        // The hero sprite name comes from the level; for example, level 3 selects "level3".
        _StatusTr.Find("PINFO/Sprite_Hero").GetComponent<UISprite>().spriteName = "level" + player_info.level;

        _StatusTr.Find("_OFFSET/_PLAYERINFO/Label_GoldCoin").GetComponent<UILabel>().text = player_info.gold.ToString();
        _StatusTr.Find("_OFFSET/_PLAYERINFO/Label_SliverCoin").GetComponent<UILabel>().text = player_info.money.ToString();
        PlayerTmpl curpt = _GameServer.myPlyData.tmpl;
        MeshInfo ptmax = SingleMaster.getMaxLevelMeshInfo(curpt.meshID);
        float value = curpt.maxHealth * 1.0f;
        _StatusTr.Find("_OFFSET/STATUS1/Label_value").GetComponent<UILabel>().text = value.ToString("f0");
        _StatusTr.Find("_OFFSET/STATUS1/SLIDER_VALUE").GetComponent<UISlider>().sliderValue = value / ptmax.maxHealth;

        value = curpt.armor;
        _StatusTr.Find("_OFFSET/STATUS2/Label_value").GetComponent<UILabel>().text = value.ToString("f0");
        _StatusTr.Find("_OFFSET/STATUS2/SLIDER_VALUE").GetComponent<UISlider>().sliderValue = value / ptmax.armor;

        value = curpt.speed;
        _StatusTr.Find("_OFFSET/STATUS3/Label_value").GetComponent<UILabel>().text = value.ToString("f0");
        _StatusTr.Find("_OFFSET/STATUS3/SLIDER_VALUE").GetComponent<UISlider>().sliderValue = value / ptmax.speed;

        value = curpt.damage;
        _StatusTr.Find("_OFFSET/STATUS4/Label_value").GetComponent<UILabel>().text = value.ToString("f0");
        _StatusTr.Find("_OFFSET/STATUS4/SLIDER_VALUE").GetComponent<UISlider>().sliderValue = value / ptmax.damage;
    }
    #endregion

    #region override

    /// <summary>
    /// Creates the equipped list before any handler that uses it can run. It also wires the five
    /// menu buttons, the FPS button and the three equipped slots.
    /// </summary>
    public override void Init() {
        i = this;
        mEquipedAura = new List<Aura>();
        UIEventListener.Get(_ROOT.Find("_OFFSET_RIGHTBOTTOM/BTN_BATTLE").gameObject).onClick = ON_BTN_BATTLE_CLICKED_SINGLE_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET_LEFTTOP/BTN_SHOP").gameObject).onClick = ON_BTN_SHOP_CLICKED_SINGLE_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET_RIGHTTOP/BTN_GAGAGE").gameObject).onClick = ON_BTN_GAGAGE_CLICKED_SINGLE_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET_LEFTBOTTOM/BTN_BACK").gameObject).onClick = ON_BTN_BACK_CLICKED_SINGLE_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET_RIGHTTOP/BTN_SETTING").gameObject).onClick = ON_BTN_SETTING_CLICKED_SINGLE_HANDLER;
        UIEventListener.Get(_EquipedAurasTr.Find("AURA1").gameObject).onClick = ON_BTN_AURAEQUIPED_CLICKED_SINGLE_HANDLER;
        UIEventListener.Get(_EquipedAurasTr.Find("AURA2").gameObject).onClick = ON_BTN_AURAEQUIPED_CLICKED_SINGLE_HANDLER;
        UIEventListener.Get(_EquipedAurasTr.Find("AURA3").gameObject).onClick = ON_BTN_AURAEQUIPED_CLICKED_SINGLE_HANDLER;

       UIEventListener.Get(_ROOT.Find("BTN_FPS").gameObject).onClick = ON_BTN_FPS_CLICKED_SINGLE_HANDLER;
       
    }
    public override void Show() {
        _ROOT.gameObject.SetActive(true);
    }

    public override void Hide() {
        _ROOT.gameObject.SetActive(false);
    }

    public override void Reset() {

    }
    #endregion

    #region Logic Function
    private void ON_BTN_BATTLE_CLICKED_SINGLE_HANDLER(GameObject _GO) {
        if (onBtnClicked == null) {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_MAIN_BATTLE", null);
    }

	private void ON_BTN_FPS_CLICKED_SINGLE_HANDLER(GameObject _GO) {
		if (onBtnClicked == null) {
			Debug.LogError ("onBtnClicked is mull");
			return;
		}
		onBtnClicked ("MSG_MAIN_FPS", null);
	}

    private void ON_BTN_GAGAGE_CLICKED_SINGLE_HANDLER(GameObject _GO) {
        if (onBtnClicked == null) {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_MAIN_GARAGE", null);
    }

    private void ON_BTN_SHOP_CLICKED_SINGLE_HANDLER(GameObject _GO) {
        if (onBtnClicked == null) {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_MAIN_SHOP", null);
    }

    private void ON_BTN_BACK_CLICKED_SINGLE_HANDLER(GameObject _GO) {
        if (onBtnClicked == null) {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_MAIN_BACK", null);
    }

    private void ON_BTN_SETTING_CLICKED_SINGLE_HANDLER(GameObject _GO) {
        if (onBtnClicked == null) {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_MAIN_SETTING", null);
    }

    /// <summary>
    /// When fewer than three auras are equipped, a click toggles the aura on or off. When three are
    /// equipped, clicking a used aura unequips it. Clicking an unused one evicts the oldest and
    /// clears that aura's checkmark. For example, [A,B,C] with D clicked becomes [B,C,D]. The
    /// clicked entry's checkmark and the slots are then redrawn.
    /// </summary>
    private void ON_ITEM_CLICKED_HANDLER(GameObject _GO) {
        Aura ar = _GO.GetComponent<AuraItem>().ar;
        if (mEquipedAura.Count < 3)
        {
            //no full
            if (ar.bUsed)
            {
                ar.bUsed = false;
                mEquipedAura.Remove(ar);
            }
            else
            {
                ar.bUsed = true;
                mEquipedAura.Add(ar);
            }
        }else{
            if (ar.bUsed)
            {
                ar.bUsed = false;
                mEquipedAura.Remove(ar);
            }
            else
            {
                ar.bUsed = true;
                Aura lastfirstone = mEquipedAura[0];
                lastfirstone.bUsed = false;
                lastfirstone.tr.Find("Sprite_Right").GetComponent<UISprite>().enabled = lastfirstone.bUsed;
                mEquipedAura.Remove(mEquipedAura[0]);
                mEquipedAura.Add(ar);
            }
        }
        ar.tr.Find("Sprite_Right").GetComponent<UISprite>().enabled = ar.bUsed;
        refreshEquipAuras();
    }

    /// <summary>
    /// Unequips the aura shown in the clicked slot. After the redraw, the auras in later slots each
    /// move down one slot.
    /// </summary>
    private void ON_BTN_AURAEQUIPED_CLICKED_SINGLE_HANDLER(GameObject _GO) {
        Aura ar = _GO.GetComponent<AuraItem>().ar;        
        ar.bUsed = false;
        ar.tr.Find("Sprite_Right").GetComponent<UISprite>().enabled = ar.bUsed;
        mEquipedAura.Remove(ar);
        refreshEquipAuras();
    }

    #endregion

    #region interface

    /// <summary>
    /// Public rebuild of the aura list and slots. Clicks flip bUsed on the same Aura objects held
    /// in mMyAuras, so a rebuild keeps the current equipped set, capped at the first three in list
    /// order.
    /// </summary>
    public void refreshMyItems() {
        UpdateData();
    }
    #endregion
}
