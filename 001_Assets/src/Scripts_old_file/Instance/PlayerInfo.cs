/*
 * Holds one player's currency, level, experience and lists of owned meshes, auras and weapons, and
 * writes them to PlayerPrefs. Scalar stats are stored under keys prefixed by the player name, and
 * the name is stored under a fixed key, so Read must fetch the name before anything else. Owned
 * items are keyed by template id instead. Read restores only the scalar fields and the new-player
 * flag, and the item lists are rebuilt by SingleInfo.Read from the per-template keys that Save
 * writes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 玩家信息
/// </summary>
[System.Serializable]
public class PlayerInfo  {

	public string name = string.Empty;
	public int money ;
	public int gold;
	
	public int level = 1 ;
	public float exp ;
	public float nextExp = 1000;
	
	public int vip ;

	public List<PlayerTmpl> mMyMeshs;
	public List<Aura> mMyAuras;
	public List<WeaponInfo> mMyWeapons;

	/// <summary>
	/// 玩家在最上面的等级
	/// </summary>
	int maxMaplevel = 1;

	/// <summary>
	/// 玩家的关卡等级
	/// </summary>
	public int _CanOpenMaxMapLevel
	{
		get
		{
			return maxMaplevel;
		}
		set
		{
			maxMaplevel = value;
		}
	}

	/// <summary>
	/// 新手玩家，标志位，当第一次进入游戏的时候初始化为FALSE
	/// </summary>
	public bool bNewPlayer = true;

	public PlayerInfo()
	{
		mMyMeshs = new List<PlayerTmpl>();
		mMyAuras = new List<Aura>();
		mMyWeapons = new List<WeaponInfo>();
	}

	public void AddMesh(PlayerTmpl pt)
	{
		mMyMeshs .Add(pt );
	}

	public void AddAura(Aura ar)
	{
		mMyAuras .Add( ar);
	}
	
	public void AddWeapon(WeaponInfo weapon)
	{
		mMyWeapons.Add(weapon);
	}
	
	/// <summary>
	/// The requirement doubles with each level: level 1 needs 500, level 2 needs 1000 and level 3
	/// needs 2000.
	/// </summary>
	public float GetNextExp()
	{
		return 500 * Mathf.Pow(2 , level - 1);
	}
	
	/// <summary>
	/// Merges by template: a matching aura has num added to its count, otherwise a new entry with
	/// day 30 and bUsed false is appended. This keeps one entry per tmpl, unlike the overload that
	/// takes an Aura and appends without checking.
	/// </summary>
	public void AddAura(int tmpl , int num)
	{
		var isExist = false;

		for (int i = 0; i < mMyAuras.Count; ++i) {
			if(tmpl == mMyAuras[i] .tmpl)
			{
				Debug.LogError("mMyAuras\t\t" + mMyAuras[i].name + "\t\t" + mMyAuras[i].num );
				mMyAuras[i].num +=  num;
				Debug.LogError("mMyAuras\t\t" + mMyAuras[i].name + "\t\t" + mMyAuras[i].num );
				

				isExist = true;
				break;
			}
		}

		if (!isExist) {
			Aura aura = new Aura();
			aura .tmpl = tmpl;
			aura .num = num;
			aura .day = 30;
			aura .bUsed = false;
			mMyAuras .Add(aura);
			
		}
	}


	/// <summary>
	/// payType 0 changes money and 1 changes gold, while any other value changes neither. Save runs
	/// in every case, so the change is stored at once.
	/// </summary>
	public void UpdateMyMoney(int payType , int m)
	{
		if(payType == 0)
		{
			money += m ;
		}
		else if(payType == 1)
		{
			gold += m ;
		}
		Save();
	}

	/// <summary>
	/// Surplus carries across level-ups. With exp 900 at level 1 (nextExp 1000) and addExp 1300,
	/// exp reaches 2200. It then drops to 1200 at level 2 (nextExp 1000) and to 200 at level 3
	/// (nextExp 2000).
	/// </summary>
	public void AddExp(float addExp)
	{
		exp += addExp;
		while (exp >= nextExp) {
			level ++ ;
			exp -= nextExp;
			nextExp = GetNextExp();
		}
	}
	
	public void Save()
	{
		//将记录存储下来
		PlayerPrefs.SetInt("_CAN_OPEN_MAXMAP_LEVEL_" , _CanOpenMaxMapLevel);
		// Storing the name lets Read rebuild the key prefix. Renaming before Save writes the stats
		// under new keys.
		PlayerPrefs.SetString ("TK_NAME" , name);
		PlayerPrefs.SetInt(name + "_MONEY" , money);
		PlayerPrefs.SetInt(name + "_GOLD" , gold);
		PlayerPrefs.SetInt(name + "_LEVEL" , level);
		PlayerPrefs.SetFloat(name + "_EXP" , exp);
		PlayerPrefs.SetInt(name + "_VIP" , vip);

		// Item keys depend only on tmpl, so two entries with the same tmpl leave the values of the
		// later one in list order.
		foreach (var v in mMyAuras) {
			PlayerPrefs.SetInt("AURA_TMPL_" + v .tmpl , v.tmpl) ;
			PlayerPrefs.SetInt("AURA_NUM_" + v .tmpl , v.num);
			PlayerPrefs.SetInt("AURA_USED" + v.tmpl , v.bUsed ? 1 : 0);
		}
		
		foreach (var v in mMyMeshs) {
			PlayerPrefs.SetInt("MESH_TMPL_" + v.tmpl , v.tmpl);
			PlayerPrefs.SetInt("MESH_MESH_" + v.tmpl , v.meshID);
			PlayerPrefs.SetInt("MESH_SKIN_" + v.tmpl , v.skinID);
			PlayerPrefs.SetInt("MESH_LEVEL_" + v.tmpl , v.level);
			PlayerPrefs.SetFloat("MESH_MAXHEALTH_" + v.tmpl , v.maxHealth);
			PlayerPrefs.SetFloat("MESH_ARMOR_" + v.tmpl , v.armor);
			PlayerPrefs.SetFloat("MESH_SPEED_" + v.tmpl , v.speed);
			PlayerPrefs.SetFloat("MESH_DAMAGE_" + v.tmpl , v.damage);
		}

		// Only the presence of this key matters; the weapon's stats come from the catalogue when
		// it is read back.
		foreach (var v in mMyWeapons) {
			
			PlayerPrefs.SetInt("WEAPON_TMPL_" + v .tmpl , v.tmpl);

		}
		
		//保存
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// 给玩家做个mark
	/// </summary>
	public void MarKPlayer()
	{
		// Sets the marker once. There is no PlayerPrefs.Save call here, so it is written to disk
		// by a later save such as the one in Save.
		if (bNewPlayer) {
			PlayerPrefs.SetString("___BNEW_PLAYER___" , "TRUE");
			bNewPlayer = false;
		}
	}

	public void Read()
	{
		// The player counts as new until the marker written by MarKPlayer exists.
		bNewPlayer = !PlayerPrefs.HasKey ("___BNEW_PLAYER___");

		_CanOpenMaxMapLevel = PlayerPrefs.GetInt("_CAN_OPEN_MAXMAP_LEVEL_" , 1);
		
		bool bRecord = SingleInfo.bCanDebug;
		if (bRecord) {
			Debug.LogError("PLAYER INFO\t---------------------- BEGIN");
		}
		name = PlayerPrefs.GetString("TK_NAME");
		money = PlayerPrefs.GetInt(name +"_MONEY");
		
		gold = PlayerPrefs.GetInt(name + "_GOLD");
		level = PlayerPrefs.GetInt(name + "_LEVEL", 1);
		exp = PlayerPrefs.GetFloat(name + "_EXP");
		vip = PlayerPrefs.GetInt(name + "_VIP");
		
		// nextExp is not stored but recomputed from the loaded level, so a saved level 3 yields
		// 2000.
		nextExp = GetNextExp();
		
		if (bRecord) {
			Debug.Log(name +"\t\t" + money + "\t\t" + gold + "\t\t" + level + "\t\t\t" + exp + "\t\t\t" + vip);
			Debug.LogError("PLAYER INFO\t---------------------- END");
		}
	}
}
