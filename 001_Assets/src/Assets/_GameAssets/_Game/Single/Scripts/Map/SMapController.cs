/*
 * Drives the single-player map and level selection screen. Each Show rebuilds a grid of map items
 * from DataMgr.getFPSMaps and locks the maps above the player's unlock level. It then rebuilds the
 * level grid for the selected map, using SingleMaster.GetSeceneLevel to decide which levels show
 * as cleared, open or locked. The selected map and level are stored as components on the spawned
 * items; they survive between rebuilds and are cleared by the shop and back buttons. Clicking a
 * map changes the selection and rebuilds only the level list. Clicking a level selects it and then
 * either opens the LEVELINFO panel or sends MSG_MAP_BATTLE through onBtnClicked. Init must run
 * first so the fixed buttons have handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using garvoTia.PreDefine;

public class SMapController : Controller
{
    public static SMapController i = null;
    protected override Transform _ROOT
    {
        get
        {
            if (null == root)
            {
                root = Controller._UICamera.transform.Find("Anchor/Panel/UI_MAP");
            }

            return root;
        }
    }
    private Transform _gridtranForMap;
    private Transform _GridTranForMap
    {
        get
        {
            if (null == _gridtranForMap)
            {
                // Both grid transforms are looked up once under the root and cached, so the MAPS
                // and LEVELS hierarchy must not be rebuilt while this controller is alive.
                _gridtranForMap = _ROOT.Find("_OFFSET/MAPS/ListView/Grid");
            }
            return _gridtranForMap;
        }
    }

    private Transform itemprefabForMap;
    private Transform _ItemPrefabForMap
    {
        get
        {
            if (null == itemprefabForMap)
            {
                // The item prefab is loaded from Resources on first use and then reused for every
                // rebuild. If the asset is missing or is not a Transform, the cast gives null.
                itemprefabForMap = Resources.Load("Single/Prefabs/item_map", typeof(Transform)) as Transform;
            }
            return itemprefabForMap;
        }
    }

    private Transform _gridtranForLevel;
    private Transform _GridTranForLevel
    {
        get
        {
            if (null == _gridtranForLevel)
            {
                _gridtranForLevel = _ROOT.Find("_OFFSET/LEVELS/ListView/Grid");
            }
            return _gridtranForLevel;
        }
    }

    private Transform itemprefabForLevel;
    private Transform _ItemPrefabForLevel
    {
        get
        {
            if (null == itemprefabForLevel)
            {
                itemprefabForLevel = Resources.Load("Single/Prefabs/item_level", typeof(Transform)) as Transform;
            }
            return itemprefabForLevel;
        }
    }

    public List<GameObject> goList;
    private int curLevelIndex = -1;
    private int curMapIndex = 0;
    private float lastChTime;
    private bool bHomeTV = true;

    private Int32 SelectMode;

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
    /// <summary>
    /// Overridden with an empty body, so whatever the base Reset does is skipped for this screen.
    /// </summary>
    public override void Reset() { }

    private List<GameObject> _GOList
    {
        get
        {
            // Created on first access, so ResetGOList and RestLevelListItem can run before
            // anything has filled the list.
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
        UIEventListener.Get(_ROOT.Find("_OFFSET/BTN_SHOP").gameObject).onClick = ON_BTN_SHOP_CLICKED_MAP_SINGLE_HANDLER;
        UIEventListener.Get(_ROOT.Find("_OFFSET/BTN_BACK").gameObject).onClick = ON_BTN_BACK_CLICKED_MAP_SINGLE_HANDLER;

        UIEventListener.Get(_ROOT.Find("LEVELINFO/BTN_BACK").gameObject).onClick = ON_BTN_BACK_CLICKED_MAP_LEVELINFO_SINGLE_HANDLER;
        UIEventListener.Get(_ROOT.Find("LEVELINFO/BTN_BATTLE").gameObject).onClick = ON_BTN_BATTLE_CLICKED_MAP_LEVELINFO_SINGLE_HANDLER;
    }

    private void UpdateData()
    {
        UpdataMapListView();
    }

    /// <summary>
    /// Both selections point to components on grid items, not to the data itself. Highlighting
    /// during a rebuild is decided by comparing the item's map or level data against the
    /// selection's data.
    /// </summary>
    public SMapInfo _CurSelectMap { get { return curSelectMap; } }
    SMapInfo curSelectMap = null;

    public SLevelInfo _CurSelectLevel { get { return curSelectLevel; } }
    SLevelInfo curSelectLevel = null;

    private void UpdataMapListView()
    {
        // Destroy is deferred until the end of the frame, so childCount does not shrink inside
        // this loop and every old item gets removed.
        for (int i = 0; i < _GridTranForMap.childCount; ++i)
        {
            Destroy(_GridTranForMap.GetChild(i).gameObject);
        }

        var Maps = DataMgr.getFPSMaps();
        int _index = 0;
        // The grid stays inactive while items are added and is switched back on after the
        // reposition request below.
        _GridTranForMap.gameObject.SetActive(false);

        // Maps whose mapLevel is at most this value get a click handler and hide their lock. For
        // example, with a value of 2, maps of level 1 and 2 are clickable, and a level 3 map shows
        // the lock and has no handler, so it can never become the clicked map.
        Int32 bCanOpenMaxMapLevel = SingleMaster.i._PlayerInfo._CanOpenMaxMapLevel;
        Debug.LogError("UpdataMapListView_________" + bCanOpenMaxMapLevel);
        SMapInfo mapInfo = null;
        foreach (garvoTia.PreDefine.FPSMapDes map in Maps)
        {
            Transform t = GameObject.Instantiate(_ItemPrefabForMap) as Transform;
            t.name = "item" + _index++;
            t.parent = _GridTranForMap;
            t.localScale = Vector3.one;
            t.localRotation = Quaternion.identity;
            t.localPosition = Vector3.zero;


            t.Find("Label").GetComponent<UILabel>().text = map.map;
            t.Find("Background").GetComponent<UISprite>().spriteName = map.icon;

            // When nothing is selected yet, the first map in the list becomes the selection and is
            // highlighted, whether or not it is locked. After that, only the item whose map
            // matches the selection is highlighted.
            mapInfo = t.GetComponent<SMapInfo>();
            mapInfo.map = map;

            // 选中
            if (null != curSelectMap && curSelectMap.map == map)
            {
                t.Find("SpriteSelect").GetComponent<UISprite>().enabled = true;
            }
            else
            {
                t.Find("SpriteSelect").GetComponent<UISprite>().enabled = false;
                if (null == curSelectMap)
                {
                    curSelectMap = mapInfo;
                    t.Find("SpriteSelect").GetComponent<UISprite>().enabled = true;
                }
            }

            if (map.mapLevel <= bCanOpenMaxMapLevel)
            {
                UIEventListener.Get(t.gameObject).onClick = ON_ITEM_MAP_CLICKED_HANDLER;
                t.Find("Sprite_Lock").GetComponent<UISprite>().enabled = false;
            }
            else
            {
                t.Find("Sprite_Lock").GetComponent<UISprite>().enabled = true;
            }

        }
        // Resets the scroll bar to the top; repositionNow asks the UIGrid to lay out the new
        // children on its next update.
        _GridTranForMap.parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 0;
        _GridTranForMap.GetComponent<UIGrid>().repositionNow = true;
        _GridTranForMap.GetComponent<UIGrid>().gameObject.SetActive(true);

        Debug.Log(curSelectMap.name + "_____________________SEKECT SCEBE");

        // The level list reads curSelectMap.map, so it relies on the loop above having picked a
        // map, which happens whenever at least one map exists.
        UpdateLevelListView();
    }



    private void UpdateLevelListView()
    {
        for (int i = 0; i < _GridTranForLevel.childCount; ++i)
        {
            Destroy(_GridTranForLevel.GetChild(i).gameObject);
        }

        _GridTranForLevel.gameObject.SetActive(false);


        int _index = 0;
        FPSMapDes mapDes = curSelectMap.map;
        List<FPSLevel> listLevels = mapDes.mFPSLevel;
        string Secenename = curSelectMap.map.name;
        // Gives the number of levels treated as cleared for this map, looked up by the map's name.
        int canopenMaxlevel = SingleMaster.GetSeceneLevel(Secenename);

        foreach (FPSLevel level in listLevels)
        {
            Transform t = GameObject.Instantiate(_ItemPrefabForLevel) as Transform;
            t.name = "item" + _index++;
            t.parent = _GridTranForLevel;
            t.localScale = Vector3.one;
            t.localRotation = Quaternion.identity;
            t.localPosition = Vector3.zero;

            t.Find("Label_Level").GetComponent<UILabel>().text = "LEVEL " + level.level;
            t.Find("Label_TASK").GetComponent<UILabel>().text = DataMgr.lan.str(Secenename + "_LEVEL_" + level.level);
            t.GetComponent<SLevelInfo>().level = level;

            // _index has already been incremented, so it is the level's 1-based position. With
            // canopenMaxlevel 2, positions 1 and 2 show the check mark and are clickable, position
            // 3 is clickable with no mark and no lock, and positions 4 and later are locked with
            // no handler.
            if (_index <= canopenMaxlevel)
            {
                t.Find("Sprite_Right").gameObject.SetActive(true);
                t.Find("Sprite_Lock").GetComponent<UISprite>().enabled = false;
                UIEventListener.Get(t.gameObject).onClick = ON_ITEM_LEVEL_CLICKED_HANDLER;
            }
            else if (_index > canopenMaxlevel + 1)
            {
                t.Find("Sprite_Right").gameObject.SetActive(false);
                t.Find("Sprite_Lock").GetComponent<UISprite>().enabled = true;
            }
            else
            {
                t.Find("Sprite_Right").gameObject.SetActive(false);
                t.Find("Sprite_Lock").GetComponent<UISprite>().enabled = false;
                UIEventListener.Get(t.gameObject).onClick = ON_ITEM_LEVEL_CLICKED_HANDLER;
            }
            //level选中
            Color _colorsel = new Color(255 / 255f, 123 / 255f, 0 / 255f, 255 / 255f);

            if (null != curSelectLevel && curSelectLevel.level == level)
            {
                t.Find("Label_Level").GetComponent<UILabel>().color = Color.green;
            }
            else
            {
                // With no level selected, the default is the first level not yet cleared, at
                // position canopenMaxlevel + 1. For example, a value of 2 picks the third item. If
                // every level is cleared, no position matches and curSelectLevel stays null.
                if (null == curSelectLevel && _index == canopenMaxlevel + 1)
                {
                    curSelectLevel = t.GetComponent<SLevelInfo>();
                    t.Find("Label_Level").GetComponent<UILabel>().color = Color.green;
                }
                else
                {
                    t.Find("Label_Level").GetComponent<UILabel>().color = _colorsel;
                }
            }
        }
        _GridTranForLevel.parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 0;
        _GridTranForLevel.GetComponent<UIGrid>().repositionNow = true;
        _GridTranForLevel.gameObject.SetActive(true);
    }

    private void UpdateLevelInfo()
    {
    }




    private void ON_BTN_SHOP_CLICKED_MAP_SINGLE_HANDLER(GameObject _GO)
    {
        // Clearing both selections makes the next Show fall back to the default map and level.
        curSelectMap = null;
        curSelectLevel = null;
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
        }
        else
        {
            onBtnClicked("MSG_MAP_SHOP", null);
        }
    }

    private void ON_BTN_BACK_CLICKED_MAP_SINGLE_HANDLER(GameObject _GO)
    {
        curSelectMap = null;
        curSelectLevel = null;
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
        }
        else
        {
            onBtnClicked("MSG_MAP_BACK", null);
        }
    }
    /// <summary>
    /// While this is false, a level click sends MSG_MAP_BATTLE at once instead of switching to the
    /// LEVELINFO panel.
    /// </summary>
    bool bShowLevelInfo = false;
    private void showLevelInfo(bool bTrue)
    {
        // The list area and the LEVELINFO panel are shown one at a time; passing true hides the
        // lists and shows the info panel.
        _ROOT.Find("_OFFSET").gameObject.SetActive(!bTrue);
        _ROOT.Find("LEVELINFO").gameObject.SetActive(bTrue);
        if (bTrue)
        {
            UpdateLevelInfo();
        }
    }

    private void ON_BTN_BACK_CLICKED_MAP_LEVELINFO_SINGLE_HANDLER(GameObject _GO)
    {
        // Leaves the level selection as it is and only switches back to the list view.
        showLevelInfo(false);
    }

    private void ON_BTN_BATTLE_CLICKED_MAP_LEVELINFO_SINGLE_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
        }
        else
        {
            onBtnClicked("MSG_MAP_BATTLE", null);
        }
    }
    private void ON_ITEM_MAP_CLICKED_HANDLER(GameObject _GO)
    {
        SMapInfo mInfo = _GO.GetComponent<SMapInfo>();
        // Maps are compared by name, so clicking the map that is already selected returns early
        // and the level list is not rebuilt.
        Debug.LogError("ON_ITEM_MAP_CLICKED_HANDLER____________________" + Time.time + "___EQUAL:_" + (mInfo.map.name == curSelectMap.map.name));
        Debug.LogError(mInfo.map.name + "______________" + curSelectMap.map.name);
        if (mInfo.map.name == curSelectMap.map.name)
        {
            return;
        }
        //先恢复，再点击
        curSelectMap.transform.Find("SpriteSelect").GetComponent<UISprite>().enabled = false;

        // The old item's highlight is cleared before the selection changes, because afterwards
        // nothing refers to that item any more.
        curSelectMap = mInfo;
        curSelectMap.transform.Find("SpriteSelect").GetComponent<UISprite>().enabled = true;

        //恢复 level 选中状态
        curSelectLevel = null;

        UpdateLevelListView();
    }

    private void ON_ITEM_LEVEL_CLICKED_HANDLER(GameObject _GO)
    {
        // Locked levels have no handler, so lInfo always comes from a cleared or next-open item.
        SLevelInfo lInfo = _GO.GetComponent<SLevelInfo>();

        //先选中目标
        if (null != curSelectLevel)
            curSelectLevel.transform.Find("Label_Level").GetComponent<UILabel>().color = new Color(255 / 255f, 123 / 255f, 0 / 255f, 255 / 255f);
        curSelectLevel = lInfo;
        curSelectLevel.transform.Find("Label_Level").GetComponent<UILabel>().color = Color.green;

        if (bShowLevelInfo)
        {
            showLevelInfo(true);
        }
        else
        {
            if (null == onBtnClicked)
            {
                Debug.LogError("onBtnClicked is mull");
            }
            else
            {
                onBtnClicked("MSG_MAP_BATTLE", null);
            }
        }
    }

    /// <summary>
    /// MODE=0(map) =1(level)
    /// </summary>
    private void ResetGOList(int mode)
    {
        // Collects the children of the chosen grid in display order. Any mode other than 1 selects
        // the map grid.
        _GOList.Clear();
        Transform parTrans = null;
        if (mode == 1)
        {
            parTrans = _GridTranForLevel;
        }
        else
        {
            parTrans = _GridTranForMap;
        }
        for (int i = 0; i < parTrans.childCount; ++i)
        {
            _GOList.Add(parTrans.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Scrolls the list by one row when the item at nextIndex falls outside the visible window:
    /// level rows are 40 high with a window of 4 rows, and map rows are 85 high with a window of 1
    /// row. For example, with levels and the panel at y 0, nextIndex 4 gives 5 × 40 = 200, which is
    /// more than 160, so the panel moves up by 40. With the panel at y 40, nextIndex 0 gives 0,
    /// which is less than 40, so it moves down by 40.
    /// </summary>
    private void CheckInViewField(int nextIndex, int mode)
    {
        if (mode == 1)
        {
            UIDraggablePanel dPanel = _GridTranForLevel.parent.GetComponent<UIDraggablePanel>();
            Vector3 parPos = dPanel.transform.localPosition;

            float itemHeight = 40;
            float panelTop = parPos.y;
            float panelBottom = parPos.y + 4 * itemHeight;

            if ((nextIndex + 1) * itemHeight > panelBottom)
            {
                dPanel.MoveRelative(Vector3.up * itemHeight);
            }
            else if (nextIndex * itemHeight < panelTop)
            {
                dPanel.MoveRelative(Vector3.up * itemHeight * -1);
            }
        }
        else
        {
            UIDraggablePanel dPanel = _GridTranForMap.parent.GetComponent<UIDraggablePanel>();
            Vector3 parPos = dPanel.transform.localPosition;

            float itemHeight = 85f;
            float panelTop = parPos.y;
            float panelBottom = parPos.y + 1 * itemHeight;

            if ((nextIndex + 1) * itemHeight > panelBottom)
            {
                dPanel.MoveRelative(Vector3.up * itemHeight);
            }
            else if (nextIndex * itemHeight < panelTop)
            {
                dPanel.MoveRelative(Vector3.up * itemHeight * -1);
            }
        }
    }

    private void RestLevelListItem()
    {
        // Works on whatever ResetGOList collected last and turns off the SpriteSelect highlight on
        // each of those objects.
        foreach (GameObject g in _GOList)
        {
            g.transform.Find("SpriteSelect").GetComponent<UISprite>().enabled = false;
        }
    }
}
