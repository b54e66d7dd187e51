/*
 * Keeps per-scene progress in a dictionary keyed by scene name, whose GameScene values hold and
 * store their own level data. The constructor and Read both reset the dictionary to two fixed
 * scenes, so Read drops in-memory changes before each scene loads its stored state. Updates for an
 * unknown scene name create an entry on demand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏记录
/// 
/// 主要有两个部分：
/// 1、记录每个场景的记录
/// 2、随机关卡逻辑
/// </summary>
[System.Serializable]
public class GameRecord 
{
	/// <summary>
	/// 存储游戏场景
	/// </summary>
	public Dictionary<string , GameScene> mGameScenes ;

	public GameRecord()
	{
		mGameScenes = new Dictionary<string, GameScene> ();
		//初始化
		ReloadGameScenes();
	}

	//更不游戏的记录
	public void UpdateGameRecord(string sceneName , int level , int coin , int score , int kills , bool bFinish)
	{
		GameScene gs = null;
		// A known scene is updated in place; an unknown one is created, named, updated and added,
		// so a first update never fails on a missing key.
		if (mGameScenes.TryGetValue (sceneName, out gs)) {
			//更新里面的内容
			gs.UpdateLevelRecord (level, coin, score, kills, bFinish);
		} else {
			//添加进去
			gs = new GameScene ();
			gs.sceneName = sceneName;
			gs.UpdateLevelRecord(level, coin, score, kills, bFinish);
			mGameScenes.Add (sceneName, gs);
		}
	}
	
	/// <summary>
	/// 添加游戏场景
	/// </summary>
	public void AddGameScene(string sceneName , GameScene gs)
	{
		GameScene existing = null;
		// On a duplicate name the call only logs, and the first entry for that key is kept.
		if (mGameScenes.TryGetValue (sceneName , out existing)) {
			Debug.Log(sceneName +"\t\t\tEXISTS!");
		}
		else 
		{
			mGameScenes.Add(sceneName ,gs);
		}
	}
	
	/// <summary>
	/// 获得场景的记录的关卡进度
	/// </summary>
	public int GetSceneLevel(string sceneName)
	{
		GameScene gs = null ;
		if (mGameScenes .TryGetValue (sceneName , out gs)) {
			return gs ._FINISHLEVEL ;
		}
		// A scene with no record counts as zero levels finished.
		return 0;// 一关都没有通过 
	}
	
	
	/// <summary>
	/// 将记录进行列表显示
	/// </summary>
	public void ListGameRecord()
	{
		foreach (var v in mGameScenes)
		{
            if (SingleInfo.bCanDebug)
            {
                v.Value.ListLevelRecord();
            }
		}
	}

	//初始化游戏场景
	void ReloadGameScenes()
	{
		// Clearing first lets Read call this again without Add hitting a duplicate key.
		mGameScenes.Clear();
		
		GameScene gs1 = new GameScene("SCENE1_FPSKL" , 6);
		mGameScenes.Add("SCENE1_FPSKL" , gs1) ;
		
		GameScene gs2 = new GameScene("SCENE2_FPSKL" , 6);
		mGameScenes.Add("SCENE2_FPSKL" , gs2) ;
	}

	#region 数据的存储与读取
	/// <summary>
	/// 
	/// 存储数据
	/// 
	/// </summary>
	public void Save()
	{
		foreach (var v in mGameScenes) {
            if (SingleInfo.bCanDebug)
            {
                Debug.Log("SAVE------------------------------" + v.Value.sceneName);
            }
			v.Value.Save();
		}
        if (SingleInfo.bCanDebug)
        {
            Debug.LogError("GameRecord\t\tSave\t\t--------------------------------" + mGameScenes.Count);
        }
	}

	/// <summary>
	/// 读取
	/// </summary>
	public void Read()
	{		
		// Scenes added at runtime through UpdateGameRecord are discarded here, and only the two
		// fixed scenes read stored data.
		ReloadGameScenes();

        if (SingleInfo.bCanDebug)
        {
            Debug.Log("GameRecord\t\tREAD\t\t--------------------------------" + mGameScenes.Count);
        }
		foreach (var v in mGameScenes) {
            if (SingleInfo.bCanDebug)
            {
                Debug.Log("READ------------------------------" + v.Value.sceneName);
            }
			v.Value.Read();
		}
        if (SingleInfo.bCanDebug)
        {
            Debug.LogError("GameRecord\t\tEND");
        }
	}

	#endregion
}
