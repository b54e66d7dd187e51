/*
 * Fills a grid with one row per inventory slot from the game server, applies equipped mesh and
 * skin items to the tank preview and shows equipped auras as icons in a status area. Show restarts
 * the UpdateData coroutine, which loads the row prefab from an asset bundle, rebuilds the rows and
 * equipedAura, then refreshes the score and aura icons. Clicking a row works out which template to
 * equip or unequip and sends that pair to the game server; the click does not rebuild the grid.
 * Four buttons only forward fixed message strings through onBtnClicked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AuraController: Controller
{
    /// <summary>
    /// Used slots of type aura, refilled by each UpdateData run and read by the click handler to
    /// toggle and cap auras; Init must create it before UpdateData clears it.
    /// </summary>
    private List<Slot> equipedAura;
    private TankShow tankShow;

    private Transform _gridtran;
    private Transform _auraequipTran;

    private String assetName = "item_aura";

    public static AuraController i = null;
    protected TankShow _TankShow
    {
        get
        {
            if (null == tankShow)
            {
                tankShow = GameObject.FindWithTag("TankShow").GetComponent<TankShow>();
            }
            return tankShow;
        }
    }
    protected override Transform _ROOT
    {
        get
        {
            if (null == root)
            {
                root = _UICamera.transform.Find("Anchor/Panel/UI_AURAS");
            }
            return root;
        }
    }

    private Transform GridTran
    {
        get
        {
            if (null == _gridtran)
            {
                _gridtran = _ROOT.Find("_LIST/ListView/Grid");
            }
            return _gridtran;
        }
    }

    private Transform AuraEquipTran
    {
        get
        {
            if (null == _auraequipTran)
            {
                _auraequipTran = _ROOT.Find("_OFFSET/STATUS/_OFFSET/AURAEQUIPED");
            }
            return _auraequipTran;
        }        
    }

    IEnumerator UpdateData()
    {
        // Destroy takes effect later in the frame, so childCount does not shrink while this loop
        // runs and each old row is reached by its index.
        equipedAura.Clear();
        for (int i = 0; i < GridTran.childCount;i++ )
        {
            Destroy(GridTran.GetChild(i).gameObject);
        }

        AssetBundleLoader _ABL = new AssetBundleLoader ();
        // Waits for the bundle before any row is built; the loaded object is taken as a GameObject
        // and its transform is cloned once per slot.
        yield return StartCoroutine(_ABL.LoadBundle<GameObject>(assetName));
        Transform prefab =(_ABL.Obj as GameObject).transform;
        ArrayList slots = _GameServer.slots;
        int count = 0;
        PropData p = null;
        bool meshEquiped = false;
        bool skinEquiped = false;
        foreach (object obj in slots)
        {
            Slot sl = obj as Slot;
            p = DataMgr.prop(sl.tmpl);
            Transform newTran = Instantiate(prefab) as Transform;
            newTran.parent = GridTran;
            newTran.localScale = Vector3.one;
            newTran.localRotation = Quaternion.identity;
            newTran.GetComponent<SlotInfo>().sl = sl;
            newTran.Find("Label").GetComponent<UILabel>().text = p.localName;
            newTran.Find("ICON").GetComponent<UISprite>().spriteName = p.icon;
            newTran.name = "item" + ++count;            
            UIEventListener.Get(newTran.gameObject).onClick = ON_ITEM_CLICKED_HANDLER;
            // Used slots of type mesh or skin are applied to the tank preview at once; a used aura
            // slot is only collected here, to be drawn by UpdateMyEquipedAuraInfo.
            if (sl.used)
            {
                if (p.type.Equals("mesh"))
                {
                    _TankShow.resetTankMesh(sl.tmpl);
                    meshEquiped = true;
                }
                else if (p.type.Equals("skin"))
                {
                    _TankShow.resetTankSkin(sl.tmpl);
                    skinEquiped = true;
                }
                else if (p.type.Equals("aura"))
                {
                    equipedAura.Add(sl);
                }
                newTran.Find("Mark_USED").gameObject.SetActive(true);
            }
            else
            {
                newTran.Find("Mark_USED").gameObject.SetActive(false);
            }
            
        }
        GridTran.GetComponent<UIGrid>().repositionNow = true;
        // When no used mesh or skin slot turned up, templates 1000 and 2000 are sent as equipped
        // items with nothing unequipped.
        if (!meshEquiped)
        {
            onItemEquiped(1000);
        }
        if (!skinEquiped)
        {
            onItemEquiped(2000);
        }
        UpdateMyScoreData();
        UpdateMyEquipedAuraInfo();
    }

    private void UpdateMyScoreData()
    {
        Transform _Level = _ROOT.Find("_OFFSET/STATUS/_OFFSET/LEVEL");
        
        PlayerNetData _MyPlyData = _GameServer.myPlyData;
        // Score shows as current over maximum experience, for example 40/100; rank text and icon
        // both come from the level number, so level 3 gives the text key level3name and the sprite
        // level3.
        _Level.Find("Label_Score").GetComponent<UILabel>().text = (DataMgr.lan.str("Score:") + _MyPlyData.exp + '/' + _MyPlyData.maxExp);
        _Level.Find("Label_Rank").GetComponent<UILabel>().text = DataMgr.lan.str("level" + _MyPlyData.level + "name");
        _Level.Find("RankIcon").GetComponent<UISprite>().spriteName = "level" + _MyPlyData.level;
    }

    private void UpdateMyEquipedAuraInfo()
    {
        // Every icon is hidden first, so a slot freed by unequipping an aura does not keep its old
        // icon.
        for (int i = 0; i < AuraEquipTran.childCount;i++ )
        {
            AuraEquipTran.GetChild(i).Find("ICON").GetComponent<UISprite>().enabled = false;
        }
        int index = 1;
        UISprite sp = null;
        PropData p = null;
        foreach (object obj in equipedAura)
        {
            Slot sl = obj as Slot;
            p = DataMgr.prop(sl.tmpl);
            // Auras fill AURA1, AURA2 and so on in list order; with two equipped auras, AURA1 and
            // AURA2 show icons and the rest stay hidden.
            sp = AuraEquipTran.Find("AURA" + (index++) + "/ICON").GetComponent<UISprite>();
            sp.spriteName = p.icon;
            sp.enabled = true;
        }

    }

    public override void Show()
    {
        // Stopping by name first keeps two rebuilds from running at once when Show is called again
        // before the bundle load finishes.
        StopCoroutine("UpdateData");
        StartCoroutine("UpdateData");
        _TankShow.show();
        _ROOT.gameObject.SetActive(true);
    }

    public override void Hide()
    {
        _TankShow.hide();
        _ROOT.gameObject.SetActive(false);
    }

    public override void Reset()
    {

    }

    /// <summary>
    /// Does not call the base Init, so this component stays enabled; equipedAura has to exist
    /// before Show starts UpdateData.
    /// </summary>
    public override void Init()
    {
        i = this;
        equipedAura = new List<Slot>();
        UIEventListener.Get(_ROOT.Find("_OFFSET/BUTTONS/LEFT/_OFFSET/BTN_BACK").gameObject).onClick = ON_BTN_BACK_CLICKED_AURA_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET/BUTTONS/LEFT/_OFFSET/BTN_SHOP").gameObject).onClick = ON_BTN_SHOP_CLICKED_AURA_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET/BUTTONS/RIGHT/_OFFSET/BTN_AURA").gameObject).onClick = ON_BTN_AURA_CLICKED_AURA_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET/BUTTONS/RIGHT/_OFFSET/BTN_MESH").gameObject).onClick = ON_BTN_MESH_CLICKED_AURA_HANDLER;

    }
    #region delegate

    private void ON_BTN_AURA_CLICKED_AURA_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_AURA_SKIN1");
    }
    private void ON_BTN_MESH_CLICKED_AURA_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_AURA_SKIN2");
    }

    private void ON_BTN_SHOP_CLICKED_AURA_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_AURA_SHOP");
    }
    private void ON_BTN_BACK_CLICKED_AURA_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_AURA_BACK");
    }
    #endregion
    /// <summary>
    /// Sends the template to equip and the one to unequip to the game server, with -1 for a missing
    /// side; the error log call serves as a trace of each request.
    /// </summary>
    private void onItemEquiped(int on, int off = -1)
    {
        Debug.LogError(on + "\t\tonItemEquiped\t\t" + off);
        _GameServer.equipItem(on, off);
    }

    
    private void ON_ITEM_CLICKED_HANDLER(GameObject _GO)
    {
        Slot sl = _GO.GetComponent<SlotInfo>().sl;
        PropData p = DataMgr.prop(sl.tmpl);
        // For mesh or skin, the first used slot of the same type decides: if it holds the clicked
        // template nothing is sent, otherwise the clicked one is equipped and that one unequipped
        // in one request. With no used slot of that type, nothing is sent.
        if (p.type.Equals("mesh")||p.type.Equals("skin"))
        {
            int ele = sl.tmpl;
            int derEle = -1;
            PropData pp = null;
            foreach (object obj in _GameServer.slots)
            {
                Slot tsl = obj as Slot;
                pp = DataMgr.prop(tsl.tmpl);
                if (!pp.type.Equals(p.type)) 
                {
                    continue;
                }
                if (pp.type.Equals("mesh") || pp.type.Equals("skin"))
                {
                    if (tsl.used)
                    {
                        if (tsl.tmpl == ele)
                        {
                            break;
                        }
                        else
                        {
                            derEle = tsl.tmpl;
                            onItemEquiped(ele, derEle);
                            break;
                        }
                    }
                }
                else
                {
                    continue;
                }
            }
        }
        else if (p.type.Equals("aura"))
        {
            // Auras toggle: a clicked aura already in equipedAura is unequipped, and a new one is
            // equipped only while fewer than three are equipped. With three equipped, clicking a
            // fourth sends nothing, while clicking one of the three unequips it.
            if (equipedAura.Count <= 0)
            {
                onItemEquiped(sl.tmpl);
            }
            else
            {
                foreach (Slot tsl in equipedAura)
                
                {
                    if (tsl.tmpl == sl.tmpl)
                    {
                        onItemEquiped(-1, sl.tmpl);
                        return;
                    }
                }
                if (equipedAura.Count < 3)
                {
                    onItemEquiped(sl.tmpl);
                }
            }
        }
    }
}
