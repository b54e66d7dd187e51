/*
 * Serializable level definitions: a LevelInfo holds a list of EnemyInfoForFPS entries, and each
 * entry owns an EnemyAttribute block of combat stats.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelInfo
{
	public int level = 1;	// 对应游戏的title
	/// <summary>
	/// enemyCount is a separate field: AddEnemyInfo does not change it, so it can differ from
	/// mEnemyInfo.Count.
	/// </summary>
	public int enemyCount = 1; // 敌人的数量
	public List<EnemyInfoForFPS> mEnemyInfo;
	
	public LevelInfo()
	{
		mEnemyInfo = new List<EnemyInfoForFPS>();
	}
	
	public void AddEnemyInfo(EnemyInfoForFPS eyInfo)
	{
		mEnemyInfo.Add(eyInfo);
	}
}

[System.Serializable]
public class EnemyInfoForFPS
{
	public int rank;
	public EnemyAttribute ea;
	public int enemyLevel = 1;
	public int aiLevel = 1; // ai的等级控制atk, def --- enemy ai 的战术
	public int meshId = 1000;
	public int skinId = 2000;
	
	public EnemyInfoForFPS()
	{
		// Creating the attribute block here means a new entry starts with the stat defaults below
		// instead of a null ea.
		ea = new EnemyAttribute();
	}
}

[System.Serializable]
public class EnemyAttribute
{
	public float maxHealth = 100;// 最大的生命值
	public float armor = 5; // 防御
	public float damage = 45;// 攻击力
	public float speed = 4;
}
