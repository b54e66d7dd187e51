/*
 * Plain data model for map definitions, in two separate hierarchies. In the first, MapDes holds
 * Levels and each Level holds Enemy entries with default stats. In the second, FPSMapDes holds
 * FPSLevels, each FPSLevel owns one WaveList of FPSWave entries, and each FPSWave lists FPSEnemy
 * entries. Every container creates its list in its constructor, so Add and Clear work right after
 * construction without a null check. The classes only store values, and callers fill them and read
 * them back.
 */
using System;
using System.Collections.Generic;

namespace garvoTia.PreDefine
{
	/// <summary>
	/// Defaults apply when a field is left unset: 100 health out of 100, 45 damage, 5 armor and
	/// speed 4, with id staying -1 until assigned.
	/// </summary>
	public class Enemy
	{
		public int score;
		public int id = -1;
		public int coin;
		public int num;
		public int mesh = 1000;
		public string name = string.Empty;
		public int aiLevel;
		public int rank;
		
		public float health = 100;
		public float maxHealth = 100;
		public float damage = 45;
		public float armor = 5;
		public float speed = 4;
		public float htime = 2;
		
		public string pos = string.Empty;
	}
	
	public class Level
	{
		public int level;
		public int enemys;
		public List<Enemy> mEnemys;
		public int enemyKinds = 1;
		public string task = string.Empty;
		
		//通关奖励
		public int coinAdd = 50;
		
		public Level()
		{
			if (null == mEnemys)
			{
				mEnemys = new List<Enemy>();
			}
			coinAdd = 50;
		}
		
		public void Add(Enemy e)
		{
			mEnemys.Add(e);
		}
		
		public void Clear()
		{
			mEnemys.Clear();
		}
	}
	
	public class MapDes
	{
		public List<Level> mLevel;
		
		public string name = string.Empty;
		public string map = string.Empty;
		public string icon = string.Empty;
		
		public int mapLevel = 1;
		
		public MapDes()
		{
			if (null == mLevel)
			{
				mLevel = new List<Level>();
			}
		}
		
		public void Add(Level level)
		{
			mLevel.Add(level);
		}
		
		public void Clear()
		{
			mLevel.Clear();
		}
	}
	
	public class FPSMapDes
	{
		public List<FPSLevel> mFPSLevel;
		
		public string name = string.Empty;
		public string map = string.Empty;
		public string icon = string.Empty;
		
		public int mapLevel = 1;
		public int maxLevel = 6;
		
		public FPSMapDes()
		{
			if (null == mFPSLevel)
			{
				mFPSLevel = new List<FPSLevel>();
			}
		}
		
		public void Add(FPSLevel level)
		{
			mFPSLevel.Add(level);
		}
		
		public void Clear()
		{
			mFPSLevel.Clear();
		}
	}
	
	public class FPSLevel
	{
		public int level;
		
		public int numOfWaves;
		public float spanTime;
		
		public WaveList waveList;
		
		public int enemys = 0;
		
		public string playerPos;
		
		public FPSLevel()
		{
			level = 1;
			spanTime = 0;
			numOfWaves = 0;
			
			waveList = new WaveList();
		}
		
		/// <summary>
		/// Counts the waves actually stored in waveList, not numOfWaves; the two are separate
		/// fields and nothing here keeps them equal.
		/// </summary>
		public int waveCount
		{
			get
			{
				return waveList.count;
			}
		}
		
		/// <summary>
		/// Indexes the list directly, so valid indexes run from 0 to waveCount - 1 and any other
		/// index throws ArgumentOutOfRangeException.
		/// </summary>
		public FPSWave GetWaveByIndex(int index)
		{
			return waveList.waveList[index];
		}
	}
	
	public class WaveList
	{
		public int no;
		public float spawnTime;
		public List<FPSWave> waveList;
		
		public WaveList()
		{
			no = 1;
			spawnTime = 0;
			waveList = new List<FPSWave>();
		}
		
		public int count
		{
			get
			{
				// The list is a public field that callers may set to null, and in that case count
				// reports 0 instead of throwing.
				if (waveList == null)
				{
					return 0;
				}
				return waveList.Count;
			}			
		}
		
		public void AddWave(FPSWave wave)
		{
			waveList.Add(wave);
		}
	}
	
	[Serializable]
	public class FPSWave
	{
		public int NO;
		public float spawnTime;
		public string spanPos;
		
		public List<FPSEnemy> enemyList;
		
		public FPSWave()
		{
			NO = 0;
			spawnTime = 0;
			enemyList = new List<FPSEnemy>();
		}
		
		public void AddEnemy(FPSEnemy fe)
		{
			enemyList.Add(fe);
		}
	}
	
	[Serializable]
	public class FPSEnemy
	{
		public int id;
		public ENEMY_TYPE eType;
		public string name;
		public float health;
		public float maxHealth;
		public float damage;
		public int iAiLevel;
		public int score;
		public int coin;
		public int numOfEnemy;
		
		/// <summary>
		/// numOfEnemy starts at 1, so an entry stands for one enemy unless set otherwise, and eType
		/// starts at ENEMY_1.
		/// </summary>
		public FPSEnemy()
		{
			id = 0;
			eType = ENEMY_TYPE.ENEMY_1;
			name = string.Empty;
			health = 0;
			maxHealth = 0;
			damage = 0;
			iAiLevel = 0;
			score = 0;
			coin = 0;
			numOfEnemy = 1;
		}
	}
}
