/*
 * A ScriptableObject that holds the game's catalogues (mesh stats, weapon templates with prefabs,
 * shop items), the player's PlayerInfo, the GameRecord, and the current mesh and weapon
 * selections. Read is the entry point. On the first run it wipes PlayerPrefs, builds every
 * catalogue and a starting player through _INIT_, and then sets the initialised flag. Each Read
 * then loads the selections, player stats and scene records, and rebuilds the owned aura, mesh and
 * weapon lists by probing the per-template keys written by PlayerInfo.Save. Save clears stale item
 * keys before the player rewrites its own. The static bCanDebug switch gates most logging here and
 * in the other two classes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SingleInfo : ScriptableObject 
{
	//将当前数据保存记录
#region 数据的保存以及记录,
	
	//已经拥有的
	public List<MeshInfo> mMeshInfo;
	/// <summary>
	/// Weapon catalogue consulted by ResetWeaponData, GetWeapons and Read; owned weapons end up
	/// referring to these same objects.
	/// </summary>
	public List<WeaponInfo> mWeaponInfo;

	/// <summary>
	/// Shop list; besides pricing, Save and Read walk it to learn which aura template keys to clear
	/// or probe.
	/// </summary>
	public List<SItem > mShopItems;
	public PlayerInfo mPlayerInfo;
	
	/// <summary>
	/// Index into mPlayerInfo.mMyMeshs, not a template id.
	/// </summary>
	public int curSelect ;

	/// <summary>
	/// Template id of the selected weapon; 4000 is the first catalogue weapon and also Read's
	/// default.
	/// </summary>
	public int curSelectWeapon = 4000;

	public GameRecord mGameRecord;

	public int levels = 5;

	public SingleInfo()
	{

	}

	//初始化基本的数据,第一个运行游戏有用
	public static bool bCanDebug = false;
	/// <summary>
	/// Builds every catalogue and the starting player from fixed values, then wipes PlayerPrefs and
	/// writes everything through Save. Read calls this only when its initialised flag is missing,
	/// and it sets that flag afterwards, so the DeleteAll at the end does not erase it.
	/// </summary>
	public void _INIT_()
	{
        bCanDebug = false;	
		/////////////////////////////MeshINFO
		mMeshInfo = null;
		mWeaponInfo = null;
		
		mShopItems = null;
		mPlayerInfo = null;

		Debug.LogError("SItemForSingleShop\t\tINIT");

		// A new GameRecord already holds the two fixed scenes. The listing prints nothing because
		// bCanDebug was just set false.
		mGameRecord = new GameRecord();
		mGameRecord.ListGameRecord();

		//游戏的数据初始化,已经拥有的；
		mMeshInfo = new List<MeshInfo>();

		// The mesh catalogue has seven entries keyed by meshId, all with skin 2000.
		// getMaxLevelMeshInfo and UpdateMyItems read stats from here, and Read probes a stored
		// mesh key for every meshId.
		MeshInfo mf0 = new MeshInfo();
		mf0.meshId = 1025;
		mf0.skinId = 2000;
		mf0.maxHealth = 150 ;
		mf0.armor = 12 ;
		mf0.damage = 65 ;
		mf0.speed = 5.5f ;
		mMeshInfo.Add(mf0);
		
		MeshInfo mf = new MeshInfo();
		mf.meshId = 1100;
		mf.skinId = 2000;
		mf.maxHealth = 120 ;
		mf.armor = 10 ;
		mf.damage = 63 ;
		mf.speed = 5.3f ;
		mMeshInfo.Add(mf);

		MeshInfo mf1 = new MeshInfo();
		mf1.meshId = 1112;
		mf1.skinId = 2000;
		mf1.maxHealth = 120 ;
		mf1.armor = 8.5f ;
		mf1.damage = 58 ;
		mf1.speed = 5.1f ;
		mMeshInfo.Add(mf1);

		MeshInfo mf2 = new MeshInfo();
		mf2.meshId = 1222;
		mf2.skinId = 2000;
		mf2.maxHealth = 150 ;
		mf2.armor = 6.3f ;
		mf2.damage = 50 ;
		mf2.speed = 4.5f ;
		mMeshInfo.Add(mf2);

		MeshInfo mf3 = new MeshInfo();
		mf3.meshId = 1307;
		mf3.skinId = 2000;
		mf3.maxHealth = 100 ;
		mf3.armor = 5f ;
		mf3.damage = 45 ;
		mf3.speed = 5 ;
		mMeshInfo.Add(mf3);

		MeshInfo mf4 = new MeshInfo();
		mf4.meshId = 1308;
		mf4.skinId = 2000;
		mf4.maxHealth = 110 ;
		mf4.armor = 18 ;
		mf4.damage = 45 ;
		mf4.speed = 4.5f ;
		mMeshInfo.Add(mf4);

		MeshInfo mf5 = new MeshInfo();
		mf5.meshId = 1413;
		mf5.skinId = 2000;
		mf5.maxHealth = 110 ;
		mf5.armor = 5 ;
		mf5.damage = 60 ;
		mf5.speed = 5 ;
		mMeshInfo.Add(mf5);

		// Sixteen CJ entries, three aura entries and five weapon entries are added below.
		mShopItems = new List<SItem>();
		
		SItem si3001 = new SItem();
		si3001.tmpl = 3001;
		si3001.num = 1;
		si3001.money = 1;
		si3001.fmoney = 1f;
		si3001.day = 30;
		// Because of paytype 2, buying this entry through UpdateMyItems deducts neither money nor
		// gold, since UpdateMyMoney acts only on 0 and 1. The same holds for every CJ entry.
		si3001.paytype = 2;
		si3001.coin = 103;

		si3001.shopType = TYPE_SHOP.CJ;
		mShopItems.Add(si3001);
		
		SItem si3115 = new SItem();
		si3115.tmpl = 3115;
		si3115.num = 1;
		si3115.money = 1;
		si3115.fmoney = 1.5f;
		si3115.day = 30;
		si3115.paytype = 2;
		si3115.coin = 156;

		si3115.shopType = TYPE_SHOP.CJ;
		mShopItems.Add(si3115);
		
		SItem si3002 = new SItem();
		si3002.tmpl = 3002;
		si3002.num = 1;
		si3002.money = 2;
		si3002.fmoney = 2;
		si3002.day = 30;
		si3002.paytype = 2;
		si3002.coin = 209;

		si3002.shopType = TYPE_SHOP.CJ;
		mShopItems.Add(si3002);
		
		SItem si3125 = new SItem();
		si3125.tmpl = 3125;
		si3125.num = 2;
		si3125.money = 2;
		si3125.fmoney = 2.5f;
		si3125.day = 30;
		si3125.paytype = 2;
		si3125.coin = 265;

		si3125.shopType = TYPE_SHOP.CJ;
		mShopItems.Add(si3125);
		
		SItem si3003 = new SItem();
		si3003.tmpl = 3003;
		si3003.num = 1;
		si3003.money = 3;
		si3003.fmoney = 3f;
		si3003.day = 30;
		si3003.paytype = 2;
		si3003.coin = 321;
		si3003.shopType = TYPE_SHOP.CJ;
		mShopItems.Add(si3003);
		
		SItem si3004 = new SItem();
		si3004.tmpl = 3004;
		si3004.num = 1;
		si3004.money = 4;
		si3004.fmoney = 4;
		si3004.day = 30;
		si3004.paytype = 2;
		si3004.coin = 434;

		si3004.shopType = TYPE_SHOP.CJ;
		mShopItems.Add(si3004);
		
		SItem si3005 = new SItem();
		si3005.tmpl = 3005;
		si3005.num = 1;
		si3005.money = 5;
		si3005.fmoney = 5;
		si3005.day = 30;
		si3005.paytype = 2;
		si3005.coin = 547;

		si3005.shopType = TYPE_SHOP.CJ;
		mShopItems.Add(si3005);
		
		SItem si3006 = new SItem();
		si3006.tmpl = 3006;
		si3006.num = 1;
		si3006.money = 6;
		si3006.fmoney = 6;
		si3006.day = 30;
		si3006.paytype = 2;
		si3006.coin = 662;

		si3006.shopType = TYPE_SHOP.CJ;
		mShopItems.Add(si3006);
		
		SItem si3008 = new SItem();
		si3008.tmpl = 3008;
		si3008.num = 1;
		si3008.money = 8;
		si3008.fmoney = 8;
		si3008.day = 30;
		si3008.paytype = 2;
		si3008.coin = 889;
		si3008.shopType = TYPE_SHOP.CJ;
		mShopItems.Add(si3008);
		
		SItem si3010 = new SItem();
		si3010.tmpl = 3010;
		si3010.num = 1;
		si3010.money = 10;
		si3010.fmoney = 10;
		si3010.day = 30;
		si3010.paytype = 2;
		si3010.coin = 1115;

		si3010.shopType = TYPE_SHOP.CJ;
		mShopItems.Add(si3010);
		
		SItem si3012 = new SItem();
		si3012.tmpl = 3012;
		si3012.num = 1;
		si3012.money = 12;
		si3012.fmoney = 12;
		si3012.day = 30;
		si3012.paytype = 2;
		si3012.coin = 1365;

		si3012.shopType = TYPE_SHOP.CJ;
		mShopItems.Add(si3012);
		
		SItem si3015 = new SItem();
		si3015.tmpl = 3015;
		si3015.num = 1;
		si3015.money = 15;
		si3015.fmoney = 15;
		si3015.day = 30;
		si3015.paytype = 2;
		si3015.coin = 1721;

		si3015.shopType = TYPE_SHOP.CJ;
		mShopItems.Add(si3015);
		
		SItem si3018 = new SItem();
		si3018.tmpl = 3018;
		si3018.num = 1;
		si3018.money = 18;
		si3018.fmoney = 18;
		si3018.day = 30;
		si3018.paytype = 2;
		si3018.coin = 2069;

		si3018.shopType = TYPE_SHOP.CJ;
		mShopItems.Add(si3018);
		
		SItem si3020 = new SItem();
		si3020.tmpl = 3020;
		si3020.num = 1;
		si3020.money = 20;
		si3020.fmoney = 20;
		si3020.day = 30;
		si3020.paytype = 2;
		si3020.coin = 2364;

		si3020.shopType = TYPE_SHOP.CJ;
		mShopItems.Add(si3020);
		
		SItem si3025 = new SItem();
		si3025.tmpl = 3025;
		si3025.num = 1;
		si3025.money = 25;
		si3025.fmoney = 25;
		si3025.day = 30;
		si3025.paytype = 2;
		si3025.coin = 2999;

		si3025.shopType = TYPE_SHOP.CJ;
		mShopItems.Add(si3025);
		
		SItem si3030 = new SItem();
		si3030.tmpl = 3030;
		si3030.num = 1;
		si3030.money = 30;
		si3030.fmoney = 30;
		si3030.day = 30;
		si3030.paytype = 2;
		si3030.coin = 3689;

		si3030.shopType = TYPE_SHOP.CJ;
		mShopItems.Add(si3030);

        // Buying an aura entry adds its num to the owned aura with the same tmpl through
        // PlayerInfo.AddAura.
        SItem au1 = new SItem();
		au1.tmpl = 1;
		au1.num = 1;
		au1.money = 2000;
		au1.day = 30;
        au1.shopType = TYPE_SHOP.AURA;
		mShopItems .Add(au1);
		
		SItem au3 = new SItem();
		au3.tmpl = 3;
		au3.num = 1;
		au3.money = 2000;
		au3.day = 30;
        au3.shopType = TYPE_SHOP.AURA;
		mShopItems .Add(au3);		

        SItem au8 = new SItem();
		au8.tmpl = 8;
		au8.num = 1;
		au8.money = 2000;
		au8.day = 30;
        au8.shopType = TYPE_SHOP.AURA;
		mShopItems .Add(au8);

		#region add weapon
		// Prefabs load from Resources at paths such as Gun2/weapon4000, and a missing asset leaves
		// prefab null. GetWeapons indexes the first entry, so this list must be filled before Read
		// runs.
		mWeaponInfo = new List<WeaponInfo>();

		WeaponInfo wi0 = new WeaponInfo();
		wi0.tmpl = 4000;
		wi0.meshId = 4000;
		wi0.damage = 40;
		wi0.prefab = Resources.Load("Gun2/weapon" + wi0.tmpl , typeof(GameObject)) as GameObject;
		mWeaponInfo.Add(wi0);
		
		WeaponInfo wi1 = new WeaponInfo();
		wi1.tmpl = 4001;
		wi1.meshId = 4001;
		wi1.damage = 50;
		wi1.prefab = Resources.Load("Gun2/weapon" + wi1.tmpl , typeof(GameObject)) as GameObject;
		mWeaponInfo.Add(wi1);
		
		WeaponInfo wi2 = new WeaponInfo();
		wi2.tmpl = 4002;
		wi2.meshId = 4002;
		wi2.damage = 60;
		wi2.prefab = Resources.Load("Gun2/weapon" + wi2.tmpl , typeof(GameObject)) as GameObject;
		mWeaponInfo.Add(wi2);
		
		WeaponInfo wi3 = new WeaponInfo();
		wi3.tmpl = 4003;
		wi3.meshId = 4003;
		wi3.damage = 70;
		wi3.prefab = Resources.Load("Gun2/weapon" + wi3.tmpl , typeof(GameObject)) as GameObject;
		mWeaponInfo.Add(wi3);
		
		WeaponInfo wi4 = new WeaponInfo();
		wi4.tmpl = 4004;
		wi4.meshId = 4004;
		wi4.damage = 80;
		wi4.prefab = Resources.Load("Gun2/weapon" + wi4.tmpl , typeof(GameObject)) as GameObject;
		mWeaponInfo.Add(wi4);



		SItem si4000 = new SItem();
		si4000.tmpl = 4000;
		si4000.num = 1;
		si4000.money = 180000;
		si4000.day = -1;
		si4000.shopType = TYPE_SHOP.WEAPON;
		mShopItems.Add(si4000);
		
		SItem si4001 = new SItem();
		si4001.tmpl = 4001;
		si4001.num = 1;
		si4001.money = 180000;
		si4001.day = -1;
		si4001.shopType = TYPE_SHOP.WEAPON;
		mShopItems.Add(si4001);
		
		SItem si4002 = new SItem();
		si4002.tmpl = 4002;
		si4002.num = 1;
		si4002.money = 18000;
		si4002.day = -1;
		si4002.shopType = TYPE_SHOP.WEAPON;
		mShopItems.Add(si4002);
		
		SItem si4003 = new SItem();
		si4003.tmpl = 4003;
		si4003.num = 1;
		// paytype 1 makes UpdateMyItems charge this weapon, and 4004 below, in gold.
		si4003.paytype = 1;
		si4003.money = 1800;
		si4003.day = -1;
		si4003.shopType = TYPE_SHOP.WEAPON;
		mShopItems.Add(si4003);
		
		SItem si4004 = new SItem();
		si4004.tmpl = 4004;
		si4004.num = 1;
		si4004.paytype = 1;
		si4004.money = 3600;
		si4004.day = -1;
		si4004.shopType = TYPE_SHOP.WEAPON;
		mShopItems.Add(si4004);
		#endregion

		#region 玩家数据 
		// The exp and nextExp set here are saved, but Read recomputes nextExp from level, so it
		// becomes 500 at level 1.
		mPlayerInfo = new PlayerInfo();
		mPlayerInfo.vip = 0;
		mPlayerInfo.money = 1500;
		mPlayerInfo.gold = 100;
		mPlayerInfo.name = "TEST";
		mPlayerInfo.exp = 50;
		mPlayerInfo.nextExp =200 ;
		
		// The starting mesh copies the stats of catalogue entry 1307, with health starting at its
		// maximum.
		PlayerTmpl pt = new PlayerTmpl();
		pt.tmpl = 1307;
		pt.meshID = 1307;
		pt.skinID = 2000;
		pt.armor = 5;
		pt.damage = 45;
		pt.speed = 5;
		pt.health = 100;
		pt.maxHealth = 100;
		mPlayerInfo.AddMesh(pt);
		
		Aura ar1 = new Aura();
		ar1.tmpl = 1;
		ar1 .num = 3;
		ar1 .bUsed = true;
		mPlayerInfo.AddAura(ar1);
		
		WeaponInfo w3 = new WeaponInfo();
		w3.tmpl = 4000;
		w3.meshId = 4000;
		w3.damage = 45;
		
		// Replaces w3 with the catalogue object for tmpl 4000. The player's weapon becomes that
		// shared instance with damage 40, and the 45 assigned above is lost.
		ResetWeaponData(ref w3);
		mPlayerInfo.AddWeapon(w3);

		
		Aura ar3 = new Aura();
		ar3.tmpl = 3;
		ar3.num = 3;
		ar3 .bUsed = true;
		mPlayerInfo.AddAura (ar3);
		
		
		Aura ar8 = new Aura();
		ar8.tmpl = 8;
		ar8.num = 3;
		ar8 .bUsed = false;
		mPlayerInfo.AddAura (ar8);
		#endregion
		
		// Wiping first leaves only the data built here in storage, and also removes any new-player
		// marker.
		PlayerPrefs.DeleteAll();
		Save();
	}

	/// <summary>
	/// Swaps the caller's reference for the catalogue entry with the same tmpl. The ref parameter
	/// is what lets the assignment reach the caller. With no match, the caller keeps its own object
	/// unchanged.
	/// </summary>
	void ResetWeaponData(ref WeaponInfo weapon)
	{
		if (weapon == null) {
			Debug.LogError(" weapon must not be null!");
			return;
		}

		foreach (var v in mWeaponInfo) {
			if (v.tmpl == weapon.tmpl) {
				weapon = v;
				break ;
			}
		}
	}

	/// <summary>
	/// 通过对当前Mesh获取 经过升级多次后的Mesh
	/// </summary>
	public MeshInfo getMaxLevelMeshInfo(int tmpl)
	{
		// Returns stats scaled as after three upgrades: health ×8, damage ×3.375, armor ×2.197 and
		// speed ×1.728. For example, meshId 1025 with 150 health gives 1200. A tmpl matching no
		// meshId leaves index 0, so the first catalogue entry is used.
		MeshInfo mi = new MeshInfo();
		int index = 0;
		for (int i = 0; i < mMeshInfo.Count; i++) {
			if(mMeshInfo[i] .meshId == tmpl)
			{
				index = i ;
				break ;
			}
		}

		MeshInfo mf = mMeshInfo[index];

					mi.maxHealth = mf.maxHealth * Mathf.Pow(2 , 3);
					mi.damage = mf.damage * Mathf.Pow(1.5f ,3);
					mi.armor = mf.armor * Mathf.Pow(1.3f ,3);
					mi.speed = mf.speed * Mathf.Pow(1.2f ,3);
					mi.meshId = mf.meshId ;
					mi.skinId = mf.skinId ;
		
		return mi ;

	}

	public PlayerTmpl getCurSelectMesh()
	{
		// curSelect is used unchecked, so callers rely on ResetSelectMesh or CheckVaild to keep it
		// inside mMyMeshs.
		return mPlayerInfo .mMyMeshs[curSelect];
	}
	
	/// <summary>
	/// 将游戏中的角色选择和商店的角色选择习惯起来
	/// </summary>
	public void ResetSelectMesh(int tmpl)
	{
		// Maps a template id to its index among owned meshes. An id the player does not own resets
		// the selection to the first mesh.
		int count = mPlayerInfo .mMyMeshs .Count; 
		for (int i = 0; i < count; i++) {
			if(tmpl == mPlayerInfo .mMyMeshs[i].tmpl )
			{
				curSelect = i ;
				return;
			}
		}
		curSelect = 0;
	}
	
	/// <summary>
	///Debug 查看 mMyMeshs的信息
	/// </summary>
	public void ListMyMeshs()
	{
		Debug.Log("<color=white>ListMyMeshs</color>");
	
		foreach (var v in mPlayerInfo .mMyMeshs) {
			Debug.Log("BEGIN" );
			Debug.LogError(v.tmpl + "\t\t" + v.meshID + "\t\t" + v.skinID);

			Debug.Log("END" );
		}
	}
	
	/// <summary>
	///Debug 查看 mMyAuras的信息
	/// </summary>
	public void ListMyAuras()
	{
		Debug.Log("<color=white>ListMyAuras</color>");
		
		foreach (var v in mPlayerInfo .mMyAuras) {
			Debug.Log("BEGIN" );
			Debug.LogError(v.name + "\t\t" + v.tmpl + "\t\t" + v.icon + "\t\t" + v.day);
			
			Debug.Log("END" );
		}
	}

	
	/// <summary>
	///Debug 查看 mShopItems的信息
	/// </summary>
	public void ListShopItems()
	{
		Debug.Log("<color=white>ListShopItems</color>");
		
		foreach (var v in mShopItems) {
			Debug.Log("BEGIN" );
			Debug.LogError(v.tmpl + "\t\t" + v.icon + "\t\t\t" + v.money );
			
			Debug.Log("END" );
		}
	}
	
	public void CheckVaild()
	{
		// Clamps the selection to the last owned mesh when the list has shrunk.
		if (curSelect >= mPlayerInfo .mMyMeshs .Count) {
			curSelect = mPlayerInfo .mMyMeshs .Count - 1 ;
		}
		
		List<Aura> myAuras = mPlayerInfo .mMyAuras ;
		
		// Drops used-up auras (num ≤ 0). The i-- re-checks the slot the removal shifted down, so
		// two empty auras in a row are both removed.
		for (int i = 0; i < myAuras.Count ; i++) {
			if(myAuras[i] .num <= 0 )
			{
				myAuras.Remove( myAuras[i]);
				i--;
			}
		}
		
		
	}
	
	///////////////////
	/// <summary>
	/// 当购买了装备的时候,更新信息
	/// </summary>
	public void UpdateMyItems(SItem si)
	{
		// A mesh purchase copies catalogue stats into a new PlayerTmpl with health at its maximum.
		// If no meshId matches, the default-constructed PlayerTmpl is still added.
		if (si.shopType == TYPE_SHOP.MESH ) {
			PlayerTmpl pt = new PlayerTmpl();
			foreach (var v in mMeshInfo ) {
				if(v.meshId == si.tmpl)
				{
					pt.tmpl = v.meshId;
					pt.meshID = v.meshId;
					pt.skinID = v.skinId;
					pt.maxHealth = v.maxHealth;
					pt.health = v.maxHealth;
					pt.armor = v.armor;
					pt.speed = v.speed;
					pt.damage = v.damage ;
					break ;
				}
			}
			mPlayerInfo.AddMesh(pt);
		}else if(si.shopType == TYPE_SHOP.AURA)
		{
			mPlayerInfo.AddAura(si.tmpl , si.num);
		}else if(si.shopType == TYPE_SHOP.WEAPON)
		{
			// A weapon purchase resolves to the shared catalogue instance through ResetWeaponData
			// before it is added.
			WeaponInfo weapon = new WeaponInfo();
			weapon.tmpl = si.tmpl;
			ResetWeaponData(ref weapon);
			
			mPlayerInfo.AddWeapon(weapon);
		}
		
		// The price is charged by passing it negated, which also runs PlayerInfo.Save.
		mPlayerInfo.UpdateMyMoney(si.paytype , si.money * -1); 
		
	}
	

#endregion
	
	public void Save()
	{
		// Deletes the template key of every aura and mesh shop entry before mPlayerInfo.Save
		// rewrites keys only for items still owned. Items dropped by CheckVaild are therefore not
		// found by the next Read. Reversing the order would erase the keys just written.
		foreach (var v in mShopItems ) {
			if(v .shopType == TYPE_SHOP.AURA )
			{
				if (PlayerPrefs.HasKey("AURA_TMPL_" + v .tmpl))
				{
					PlayerPrefs.DeleteKey("AURA_TMPL_" + v .tmpl);
				}
			}else if(v .shopType == TYPE_SHOP.MESH )
			{
				if(PlayerPrefs.HasKey("MESH_TMPL_" + v .tmpl))
				{
					PlayerPrefs.DeleteKey("MESH_TMPL_" + v.tmpl);
				}
			}

		}

		// Selections are stored here rather than in PlayerInfo, and Read restores them before the
		// player data.
		PlayerPrefs.SetInt("MESH_CURSELECT" , curSelect);

		PlayerPrefs.SetInt("WEAPON_CURSELECT" , curSelectWeapon);

		//存储游戏记录
		mGameRecord.Save();
		//存储玩家信息
		mPlayerInfo.Save();
	}

	public void Read()
	{
		// First run: nothing is stored yet, so build the defaults. The flag is written after
		// _INIT_ because its DeleteAll would otherwise remove it.
		if (!PlayerPrefs.HasKey("_HAS_INIT_")) {
			PlayerPrefs.DeleteAll();
			_INIT_();
			Debug.LogError("SINGLE INFO INIT-----------------------------");
			PlayerPrefs.SetString("_HAS_INIT_" , "TRUE");
		}
		
		//游戏开始时候运行,主要是药初始化自己
		if (mPlayerInfo == null) {
			// Ensures there is a player object for the Read below when this object was not
			// initialised this session.
			mPlayerInfo = new PlayerInfo();
		}
		
		if (bCanDebug) {
			Debug.LogError("SINGLEINFO READ-------------------------BEGIN\t\t" + mShopItems.Count);
		}
		
		// Absent keys fall back to the first owned mesh and weapon 4000.
		curSelect = PlayerPrefs.GetInt("MESH_CURSELECT" , 0) ;
		curSelectWeapon = PlayerPrefs.GetInt("WEAPON_CURSELECT" , 4000);
		
		// Player stats load first, then scene records; neither touches the owned lists rebuilt
		// below.
		mPlayerInfo.Read();
		
		mGameRecord.Read();
		
		List<Aura> auras = mPlayerInfo.mMyAuras;
		List<PlayerTmpl> meshs = mPlayerInfo.mMyMeshs;
		
		// The owned lists are rebuilt only from stored keys, so unsaved in-memory entries are lost
		// here.
		auras.Clear();
		meshs.Clear();
		
		//表示重新读取
		List<SItem> known = new List<SItem>(mShopItems);
		// Adds a mesh probe for each catalogue meshId, since the shop list built by _INIT_ holds
		// no mesh entries.
		foreach (var m in mMeshInfo) known.Add(new SItem { tmpl = m.meshId, shopType = TYPE_SHOP.MESH });
		foreach (var v in known ) {
			if(v .shopType == TYPE_SHOP.AURA )
			{
				// The template key decides ownership. Count and used flag default to 0 and false
				// when their own keys are missing.
				if(PlayerPrefs .HasKey("AURA_TMPL_" + v .tmpl ))
				{
					Aura au = new Aura();
					au .tmpl = PlayerPrefs .GetInt ("AURA_TMPL_" + v .tmpl);
					au.num = PlayerPrefs .GetInt ("AURA_NUM_" + au .tmpl);
					au .bUsed = PlayerPrefs.GetInt ("AURA_USED" + au.tmpl , 0) == 1;
					
					if(bCanDebug)
					{
						Debug.LogError(au .tmpl + "\tAURA\t" + au .num);
					}
					auras .Add (au);
				}
			}else if(v .shopType == TYPE_SHOP.MESH )
			{
				if(bCanDebug)
				{
					Debug.LogError(v.tmpl + "\tREAD\t\tMESH" );
				}
				if (PlayerPrefs.HasKey("MESH_TMPL_" + v .tmpl ))
				{
					
					PlayerTmpl pt = new PlayerTmpl();
					pt .tmpl = PlayerPrefs .GetInt ("MESH_TMPL_" + v .tmpl);
					pt .meshID = PlayerPrefs .GetInt("MESH_MESH_" + pt .tmpl);
					pt .skinID = PlayerPrefs .GetInt ("MESH_SKIN_" + pt .tmpl );
					pt .level = PlayerPrefs .GetInt ("MESH_LEVEL_" + pt .tmpl);
					pt .maxHealth = PlayerPrefs .GetFloat ("MESH_MAXHEALTH_" + pt .tmpl);
					// Health is not stored, so it starts full at maxHealth.
					pt .health = pt .maxHealth ;
					pt .armor = PlayerPrefs .GetFloat ("MESH_ARMOR_" + pt .tmpl);
					pt .speed = PlayerPrefs .GetFloat ("MESH_SPEED_" + pt .tmpl);
					pt .damage = PlayerPrefs .GetFloat ("MESH_DAMAGE_" + pt .tmpl);
					
					if(bCanDebug)
					{
						Debug.LogError(pt .tmpl + "\tMESH\t\t" + pt .meshID);
					}
					meshs .Add (pt);
				}
				
			}
		}
		
		List<WeaponInfo> weapons = mPlayerInfo.mMyWeapons;
		weapons.Clear();
		
		// Weapons are probed per catalogue entry. GetWeapons returns that same catalogue object,
		// so the three assignments write back its own values and the owned list shares instances
		// with the catalogue.
		foreach (var v in mWeaponInfo) {
			if (PlayerPrefs.HasKey("WEAPON_TMPL_" + v.tmpl)) {
				WeaponInfo info = GetWeapons(v.tmpl);
				info.tmpl = v.tmpl;
				info.damage = v.damage;
				info.speed = v.speed;
				
				weapons.Add(info);
			}
		}
		
		Debug.LogError("SINGLEINFO READ-------------------------END");
		
	}

	/// <summary>
	/// Linear search by tmpl. An unknown id returns the first catalogue weapon.
	/// </summary>
	WeaponInfo GetWeapons(int tmpl)
	{
		WeaponInfo info = mWeaponInfo[0];
		foreach (var v in mWeaponInfo) {
			if (v.tmpl == tmpl) {
				info = v;
				break;
			}
		}
		return info;
	}
}
