/*
 * Holds per-enemy reward and type data, which EnemyRespawn fills in at spawn.
 */
using UnityEngine;
using garvoTia.PreDefine;

public class EnemyInfo : MonoBehaviour {
	public int id;
	public ENEMY_TYPE eType;
	public int score;
	public int coin;
	public float health;
}
