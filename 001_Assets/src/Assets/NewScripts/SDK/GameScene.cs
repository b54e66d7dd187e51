/*
 * Keeps the per-level results of one named scene and the highest level finished, and stores them
 * in PlayerPrefs under keys that start with sceneName. GameScene(sName, numlevels) creates records
 * for levels 1..numlevels. Read then fills them from PlayerPrefs, UpdateLevelRecord merges a
 * played result, and Save writes everything back. Read only visits records that already exist in
 * the dictionary, so the scene name and level count must be set before calling it. Two scenes with
 * the same sceneName share and overwrite the same keys.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelRecord
{
	public int level;
	public bool bFinish = false;
	public int kills = 0;	// 在当前关卡杀敌的数量
	public int Coin = 0;
	public int Score = 0;
	
	public LevelRecord()
	{
		// kills keeps its initializer value of 0; level 0 is replaced by the level key when
		// GameScene fills the dictionary.
		level = 0;
		Coin = 0;
		Score = 0;
		bFinish = false;
	}
}

[System.Serializable]
public class GameScene
{
	public string sceneName = string.Empty;
	/// <summary>
	/// Highest level number whose first finish was recorded through UpdateLevelRecord, or the value
	/// loaded by Read; 0 means none.
	/// </summary>
	private int finishLevel = 0;
	public int numOfLevels = 0;
	private Dictionary<int, LevelRecord> mLevelRecord;
	
	public GameScene()
	{
		finishLevel = 0;
		sceneName = string.Empty;
		mLevelRecord = new Dictionary<int, LevelRecord>();
	}
	
	public GameScene(string sName, int numlevels )
	{
		sceneName = sName;
		numOfLevels = numlevels;
		mLevelRecord = new Dictionary<int, LevelRecord>();
		sceneName = sName;
		// Levels are numbered from 1, so numlevels 3 gives keys 1, 2 and 3.
		for(int i=0; i<numOfLevels; i++)
		{
			int level = i+1;
			LevelRecord lr = new LevelRecord();
			lr.level = level;
			mLevelRecord.Add(level, lr);
		}
	}
	
	public int _FINISHLEVEL
	{
		get{ return finishLevel;}
		// Setting through this property bypasses the checks that UpdateLevelRecord applies.
		set{ finishLevel = value;}
	}
	
	
	/// <summary>
	/// 更新数据 - 每个关卡只保存最佳的成绩信息
	/// </summary>
	public void UpdateLevelRecord(int level, int coin, int score, int kills, bool bFinish)
	{	
		LevelRecord lr = null;
		if(mLevelRecord.TryGetValue(level, out lr))
		{
			// Only a strictly higher score replaces the record, and coin and kills are replaced
			// along with it: with a stored Score of 120, a new 120 changes nothing.
			if(score > lr.Score)
			{
				lr.Coin = coin;
				lr.Score = score;
				lr.kills = kills;
			}
		}
		else
		{
			 // A level that has no record yet is added, so it is saved; Read only restores it if
			 // the constructor also created that level.
			 lr = new LevelRecord();
			lr.level = level;
			lr.Coin = coin;
			lr.Score = score;
			lr.kills = kills;
			
			mLevelRecord.Add(level, lr);
		}
		
		if(bFinish)
		{
			Debug.Log("bFinish: "+bFinish);
			Debug.Log("lr.bFinish: "+(!lr.bFinish && finishLevel < lr.level)+"_______" + finishLevel+ "______" + lr.level);
			Debug.LogError("lr.bFinish:__" + lr.bFinish + "___FLevel:_" + finishLevel + "____" + lr.level);
			// The finish is recorded only the first time, and only for a level above finishLevel:
			// with finishLevel 3, finishing level 2 leaves that record's bFinish false, while
			// finishing level 4 sets it and raises finishLevel to 4.
			if(!lr.bFinish && finishLevel < lr.level)
			{
				lr.bFinish = bFinish;
				finishLevel = lr.level;
			}
		}
		
	}
	
	
	/// <summary>
	/// List the level record.
	/// </summary>
	public void ListLevelRecord()
	{
		foreach(KeyValuePair<int, LevelRecord> kv in mLevelRecord)
		{
			// Output depends on SingleInfo.bCanDebug; when it is false, the loop writes nothing.
			if(SingleInfo.bCanDebug)
			{
				Debug.LogError(sceneName + "\t\tlevel: "+ kv.Value.level + "\t\tScore: " + kv.Value.Score + "\t\tCoin: " + kv.Value.Coin +"\t\tkills: "+kv.Value.kills);
			}
		}
	}
	
	/// <summary>
	/// Save this instance.
	/// </summary>
	public void Save()
	{
		// The key is sceneName plus "_FINISH_LEVEL"; Read looks up the same key.
		PlayerPrefs.SetInt(sceneName+"_FINISH_LEVEL", finishLevel);
		Debug.Log(sceneName + "_____________________________"+ finishLevel);
		if(SingleInfo.bCanDebug)
		{
			Debug.LogError(sceneName+"_FINISH_LEVEL_"+finishLevel);
		}
		
		if(SingleInfo.bCanDebug)
		{
			Debug.LogError(sceneName + " LEVEL SAVE:\t" + finishLevel);
		}
		
		foreach(KeyValuePair<int,LevelRecord> kv in mLevelRecord)
		{
			// Per-level keys follow the pattern sceneName_LEVEL_n_FIELD; for example, level 2 of
			// scene "A" stores its score under "A_LEVEL_2_SCORE".
			PlayerPrefs.SetInt(sceneName + "_LEVEL_"+ kv.Value.level +"_SCORE", kv.Value.Score);
			PlayerPrefs.SetInt(sceneName + "_LEVEL_"+ kv.Value.level +"_COIN", kv.Value.Coin);
			PlayerPrefs.SetInt(sceneName + "_LEVEL_"+ kv.Value.level +"_KILLS", kv.Value.kills);
			PlayerPrefs.SetInt(sceneName + "_LEVEL_"+ kv.Value.level +"_FINISH", kv.Value.bFinish ? 1 : 0);
			
			if(SingleInfo.bCanDebug)
			{
				Debug.LogError("LEVEL: "+ kv.Value.level + "\t\tSCORE: " + kv.Value.Score + "\t\tCOIN: " + kv.Value.Coin +"\t\tKILLS: "+kv.Value.kills+"\tBFINISH: "+kv.Value.bFinish);
			}
		}
		
	}
	
	/// <summary>
	/// Reads the instance.
	/// </summary>
	public void Read()
	{
		finishLevel = PlayerPrefs.GetInt(sceneName + "_FINISH_LEVEL", 0);
		if(SingleInfo.bCanDebug)
		{
			Debug.Log(sceneName + " LEVEL Read:\t" + finishLevel);
		}
		foreach(KeyValuePair<int,LevelRecord> kv in mLevelRecord)
		{
			// If a key is missing, Score, Coin and kills keep their current values.
			kv.Value.Score = PlayerPrefs.GetInt(sceneName + "_LEVEL_"+ kv.Value.level +"_SCORE", kv.Value.Score);
			kv.Value.Coin = PlayerPrefs.GetInt(sceneName + "_LEVEL_"+ kv.Value.level +"_COIN", kv.Value.Coin);
			kv.Value.kills = PlayerPrefs.GetInt(sceneName + "_LEVEL_"+ kv.Value.level +"_KILLS", kv.Value.kills);
			// The finish flag defaults to 0, so a missing key clears bFinish instead of keeping
			// it.
			kv.Value.bFinish = PlayerPrefs.GetInt(sceneName + "_LEVEL_"+ kv.Value.level +"_FINISH", 0) == 1 ? true : false;
			if(SingleInfo.bCanDebug)
			{
				Debug.LogError("LEVEL: "+ kv.Value.level + "SCORE: " + kv.Value.Score + "\t\tCOIN: " + kv.Value.Coin +"\t\tKILLS: "+kv.Value.kills+"\tBFINISH: "+kv.Value.bFinish);
			}
		}
	}
	
}
