/*
 * Keeps single-player state across scenes. A SingleMaster registers itself as SingleMaster.i,
 * survives scene loads and lazily loads one SingleInfo asset from Resources, then reads and caches
 * shop items, game record and player info from it. Static helpers forward to that asset, cycle the
 * selected weapon and look up enemies of the selected level. At match end, UpdateGameRecord turns
 * KillInfo into experience, coins, map unlocks and a game record entry, and Save runs again
 * through a coroutine on quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using garvoTia.PreDefine;
/// <summary>
/// Tally for one match; UpdateGameRecord derives bWin, bNewLevel and prizeExp from it and adds
/// rewards to coin and exp.
/// </summary>
public class KillInfo
{
	public int coin;

	public int score;

	public int kills;

	public float exp;

	public bool bWin;

	public float prizeExp;

	public bool bNewLevel;

	public KillInfo()
	{
		this.coin = 0;
		this.score = 0;
		this.kills = 0;
		this.exp = 0f;
		this.prizeExp = 0f;
		this.bNewLevel = false;
	}

	/// <summary>
	/// Clears the same fields as the constructor; bWin is left as is and is reassigned by
	/// UpdateGameRecord.
	/// </summary>
	public void Reset()
	{
		this.coin = 0;
		this.score = 0;
		this.kills = 0;
		this.exp = 0f;
		this.prizeExp = 0f;
		this.bNewLevel = false;
	}
}
public class SingleMaster : MonoBehaviour
{
	public PlayerTmpl tmpl;

	public static SingleMaster i;

	private SingleInfo singleInfo;

	public bool bHaveSavedPlayerData;

	public MapDes selectMap;

	public Level selectLevel;

	public FPSMapDes selectFPSMap;

	public FPSLevel selectFPLevel;

	public KillInfo mKillInfo;

	private List<SItem> shopItems;

	private GameRecord gameRecord;

	private PlayerInfo playerInfo;

	public SingleInfo _SingleInfo
	{
		get
		{
			if (null == this.singleInfo)
			{
				this.singleInfo = (SingleInfo)Resources.Load("Single/_Scritable/sitem");
			}
			return this.singleInfo;
		}
	}

	public List<SItem> _ShopItems
	{
		get
		{
			if (this.shopItems == null)
			{
				this.shopItems = this._SingleInfo.mShopItems;
			}
			return this.shopItems;
		}
	}

	public GameRecord _GameRecord
	{
		get
		{
			if (this.gameRecord == null)
			{
				this.gameRecord = this._SingleInfo.mGameRecord;
			}
			return this.gameRecord;
		}
	}

	public PlayerInfo _PlayerInfo
	{
		get
		{
			if (this.playerInfo == null)
			{
				this.playerInfo = this._SingleInfo.mPlayerInfo;
			}
			return this.playerInfo;
		}
	}

	public GameObject GetNextWeaponPrefab()
	{
		// Stays 0 when the current weapon is not among the owned ones, so the next pick is then
		// the second weapon.
		int index = 0;
		List<WeaponInfo> myWeapons = this._PlayerInfo.mMyWeapons;
		for (int j = 0; j < myWeapons.Count; j++)
		{
			if (myWeapons[j].tmpl == this._SingleInfo.curSelectWeapon)
			{
				index = j;
				break;
			}
		}
		// Wraps around: with three weapons and the current one at index 2, the next is index 0. At
		// least one owned weapon is needed.
		index = (index + 1) % myWeapons.Count;
		this._SingleInfo.curSelectWeapon = myWeapons[index].tmpl;
		return myWeapons[index].prefab;
	}

	public GameObject GetCurWeapon()
	{
		List<WeaponInfo> myWeapons = this._PlayerInfo.mMyWeapons;
		foreach (WeaponInfo weapon in myWeapons)
		{
			if (weapon.tmpl == this._SingleInfo.curSelectWeapon)
			{
				return weapon.prefab;
			}
		}
		// Falls back to the first owned weapon when the selection matches none.
		return myWeapons[0].prefab;
	}

	private void Awake()
	{
		SingleMaster.i = this;
		this.mKillInfo = new KillInfo();
		Application.runInBackground = true;
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	public static void CheckVaild()
	{
		SingleMaster.i._SingleInfo.CheckVaild();
	}

	public static void UpdateMyAuras(int tmpl, int num)
	{
		List<Aura> myAuras = SingleMaster.i._PlayerInfo.mMyAuras;
		foreach (Aura aura in myAuras)
		{
			if (tmpl == aura.tmpl)
			{
				// A count of zero or less removes the aura, any other count replaces it, and an
				// unknown tmpl changes nothing.
				if (num <= 0)
				{
					myAuras.Remove(aura);
				}
				else
				{
					aura.num = num;
				}
				// Breaking right after Remove keeps foreach from stepping on the changed list,
				// which would throw.
				break;
			}
		}
	}

	public static MeshInfo getMaxLevelMeshInfo(int tmpl)
	{
		return SingleMaster.i._SingleInfo.getMaxLevelMeshInfo(tmpl);
	}

	public static PlayerTmpl getCurSelectMesh()
	{
		return SingleMaster.i._SingleInfo.getCurSelectMesh();
	}

	public static void UpdateMyItems(SItem si)
	{
		SingleMaster.i._SingleInfo.UpdateMyItems(si);
	}

	public static Enemy GetEnemyInfo(int id)
	{
		// Linear search of the selected level's enemies; null when no id matches.
		foreach (Enemy enemy in SingleMaster.i.selectLevel.mEnemys)
		{
			if (id == enemy.id)
			{
				return enemy;
			}
		}
		return null;
	}

	private static void UpdateGameRecord(string sceneName, int level, int coin, int score, int kills, bool bFinish)
	{
		SingleMaster.i._GameRecord.UpdateGameRecord(sceneName, level, coin, score, kills, bFinish);
	}

	public static void UpdateGameRecord(bool bFinish)
	{
		KillInfo killInfo = SingleMaster.i.mKillInfo;
		int level = SingleMaster.i.selectFPLevel.level;
		// A new level means this level is above the best recorded for the map.
		killInfo.bNewLevel = (level > SingleMaster.GetSeceneLevel(SingleMaster.i.selectFPSMap.name));
		Debug.LogError("SCENE:__" + SingleMaster.i.selectFPSMap.name);
		Debug.LogError("CURSCENELEVEL:__" + level + "____NAXKEVEKL:__" + SingleMaster.i.selectFPSMap.maxLevel);
		Debug.LogError(SingleMaster.i.playerInfo._CanOpenMaxMapLevel + "_____curMapLevel" + SingleMaster.i.selectFPSMap.mapLevel);
		if (bFinish)
		{
			// Finishing a map's last level raises the unlock limit only while it is not already
			// above this map, so a replay does not unlock a second map.
			if (level >= SingleMaster.i.selectFPSMap.maxLevel && SingleMaster.i.playerInfo._CanOpenMaxMapLevel <= SingleMaster.i.selectFPSMap.mapLevel)
			{
				SingleMaster.i.playerInfo._CanOpenMaxMapLevel++;
			}
		}
		// Winning means kills reached the level's enemy count.
		killInfo.bWin = (killInfo.kills >= SingleMaster.i.selectFPLevel.enemys);
		// Example, level 2 won for the first time: prizeExp = 200 × 2^1.1 ≈ 428.7 is added to exp,
		// and coins gain 50 × 2² = 200 plus 5000 × 2 = 10000. A replayed win still gets the 200
		// coins but no experience prize.
		killInfo.prizeExp = (killInfo.bWin ? (200f * Mathf.Pow(level, 1.1f)) : 0f);
		killInfo.exp += killInfo.bNewLevel ? killInfo.prizeExp : 0f;
		killInfo.coin += Mathf.CeilToInt((!killInfo.bWin) ? 0f : (50f * Mathf.Pow(level, 2f)));
		if (killInfo.bWin)
		{
			killInfo.coin += (killInfo.bNewLevel ? (5000 * level) : 0);
		}
		// The totals handed on include whatever coin and exp the match had already put into
		// KillInfo.
		SingleMaster.i._PlayerInfo.AddExp(killInfo.exp);
		SingleMaster.i._PlayerInfo.UpdateMyMoney(0, killInfo.coin);
		SingleMaster.UpdateGameRecord(SingleMaster.i.selectFPSMap.name, level, killInfo.coin, killInfo.score, killInfo.kills, bFinish);
	}

	public static int GetSeceneLevel(string sceneName)
	{
		return SingleMaster.i._GameRecord.GetSceneLevel(sceneName);
	}

	public static void Save()
	{
		SingleMaster.i._SingleInfo.Save();
		// Set right after SingleInfo.Save returns, so the wait loop in BeginSavePlayerData ends at
		// its first check.
		SingleMaster.i.bHaveSavedPlayerData = true;
	}

	public static void Read()
	{
		SingleMaster.i.bHaveSavedPlayerData = false;
		SingleMaster.i._SingleInfo.Read();
	}

	private IEnumerator BeginSavePlayerData()
	{
		SingleMaster.Save();
		while (!SingleMaster.i.bHaveSavedPlayerData)
		{
			yield return new WaitForEndOfFrame();
		}
		yield break;
	}

	private IEnumerator OnApplicationQuit()
	{
		yield return base.StartCoroutine(SingleMaster.i.BeginSavePlayerData());
		yield break;
	}
}
