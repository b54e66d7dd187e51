/*
 * Keeps a ranking of players in memory and draws it as rows in a grid when shown. UpdatePlayerInfo
 * adds players or adds to their counts and resorts the list, removeScoreItem drops a player, and
 * neither touches the grid. Show starts UpdateData, which clears the grid and builds one row per
 * stored player from a prefab loaded from an asset bundle when online or from Resources otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RankListUIController : Controller
{
    private Transform _gridtran;
    private List<PlayerInfo> mPlayerInfos;
    private String assetName = "item_rank2";

    public static RankListUIController i = null;

    protected override Transform _ROOT
    {
        get
        {
            if (null == root)
            {
                root = _UICamera.transform.Find("Anchor/Panel/UI_RANKLIST");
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
                _gridtran = _ROOT.Find("_OFFSET/ListView/Grid");
            }
            return _gridtran;
        }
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
        mPlayerInfos = new List<PlayerInfo>();
        UIEventListener.Get(_ROOT.Find("_OFFSET/BTN_CLOSE").gameObject).onClick = ON_BTN_CLOSE_CLICKED_RANKLIST_GAMEUI_HANDLER;
    }

    private void ON_BTN_CLOSE_CLICKED_RANKLIST_GAMEUI_HANDLER(GameObject _GO)
    {
        if (null == onBtnClicked)
        {
            Debug.LogError("onBtnClicked is mull");
            return;
        }
        onBtnClicked("MSG_RANKLIST_CLOSE");
    }

    public override void Show()
    {
        StartCoroutine("UpdateData");
        _ROOT.gameObject.SetActive(true);
    }

    IEnumerator UpdateData()
    {
        
        for (int i = 0; i < GridTran.childCount;i++ )
        {
            Destroy(GridTran.GetChild(i).gameObject);
        }
        Transform prefab = null;
        // Unity's implicit object check treats a missing game server as offline, so the local
        // Resources prefab is used then.
        if (_GameServer && _GameServer.online)
        {
            AssetBundleLoader _ABL = new AssetBundleLoader ();
		    yield return StartCoroutine(_ABL.LoadBundle<GameObject>(assetName));
		    prefab =(_ABL.Obj as GameObject).transform;

        }
        else
        {
            prefab = Resources.Load("Prefabs/GameUI/" + assetName, typeof(Transform)) as Transform;
        }

        int index = 1;
        foreach (PlayerInfo pi in mPlayerInfos)
        {
            Transform newTran = Instantiate(prefab) as Transform;
            newTran.parent = GridTran;
            newTran.localScale = Vector3.one;
            newTran.localRotation = Quaternion.identity;
            newTran.name = "item" + index;
            // Rows are numbered from 1 in list order, which is the sorted rank.
            newTran.Find("Label_NUM").GetComponent<UILabel>().text = ""+(index++);
            newTran.Find("Label_NAME").GetComponent<UILabel>().text = pi.name;
            newTran.Find("Label_KILLANDDEATH").GetComponent<UILabel>().text = pi.kills + "/" + pi.death;
            // The country code is lowercased to form the flag sprite name, and the team id is
            // appended to teamlogo.
            newTran.Find("Sprite_CTRY").GetComponent<UISprite>().spriteName = pi.ctry.ToLower();
            newTran.Find("Sprite_GROUP").GetComponent<UISprite>().spriteName = "teamlogo" + pi.teamid;
        }
        GridTran.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Counts passed for a known id are added to the stored totals, so callers pass increments;
    /// name, country and team are kept from the first call for that id.
    /// </summary>
    public void UpdatePlayerInfo(int id, string name, int kills, int death, int teamid, string ctry)
    {
        PlayerInfo pi = null;
        foreach (PlayerInfo tpi in mPlayerInfos)
        {
            if (tpi.id == id)
            {
                pi = tpi;
                break;
            }
        }
        if (pi == null)
        {
            pi = new PlayerInfo();
            pi.id = id;
            pi.ctry = ctry;
            pi.name = name;
            pi.teamid = teamid;
            pi.kills = kills;
            pi.death = death;
            mPlayerInfos.Add(pi);
        }
        else
        {
            pi.kills += kills;
            pi.death += death;
        }
        // Sorting on every update keeps the list in rank order for the next UpdateData.
        mPlayerInfos.Sort(new PlayerInfoSorter());
    }

    public void removeScoreItem(int id)
    {
        foreach (PlayerInfo pi in mPlayerInfos)
        {
            if (pi.id == id)
            {
                // Breaking right after Remove is required, since continuing a foreach over a list
                // that was just changed throws.
                mPlayerInfos.Remove(pi);
                break;
            }
        }
    }

    // Inner classes

    class PlayerInfoSorter : IComparer<PlayerInfo>
    {
        /// <summary>
        /// Orders by kills descending, then deaths ascending: players with 7/9, 5/1 and 5/2
        /// kills/deaths rank in that order.
        /// </summary>
        public int Compare(PlayerInfo a, PlayerInfo b)
        {
            int kc1 = b.kills.CompareTo(a.kills);
            if (kc1 == 0)
            {
                return a.death.CompareTo(b.death);
            }
            return kc1;
        }
    }

    class PlayerInfo
    {
        public int id;
        public string name;
        public string ctry;
        public int kills;
        public int death;
        public int teamid;
    }
}
