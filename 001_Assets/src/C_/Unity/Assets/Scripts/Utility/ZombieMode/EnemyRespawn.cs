/*
 * Spawns one wave of enemies over time. SetWave stores the wave and, after waiting spawnTime,
 * starts createEnemy. For each FPSEnemy entry, createEnemy instantiates numOfEnemy copies of
 * EnemyCharactor at respawn points and swaps in a body from Spawer. It drops each copy onto
 * MAP-layer ground, copies the entry's stats into FPSGameData and EnemyInfo, and registers it with
 * FPSGamemaster. It waits spawnTime between spawns. _RespawnInfo must be set before the first wait
 * ends.
 */
using UnityEngine;
using garvoTia.PreDefine;
using System.Collections;
using System.Collections.Generic;

public class EnemyRespawn : MonoBehaviour {
	public int num;
	public GameObject EnemyCharactor;
	public FPSWave wave;
	private int numOfAlive = 0;
	public int enemyLayer;
	private Transform respawnRoot;
	private EnemyRespawnInfo respawnInfo;
	public AudioSource zombileGroupSound;
	private bool bFinishCrateZombie = false;
	public EnemyRespawnInfo _RespawnInfo {
		set{respawnInfo = value;}
	}
	public Transform _RespawnRoot {
		set{respawnRoot = value;}
	}
	public void SetWave (FPSWave tarWave) {
		wave = tarWave;
		StartCoroutine(startCreateEnemy());
	}
	void Awake () {
		enemyLayer = LayerController.instance.enemyLayer;
		bFinishCrateZombie = false;
	}
	IEnumerator startCreateEnemy () {
		yield return new WaitForSeconds(wave.spawnTime);
		StartCoroutine(createEnemy());
	}
	IEnumerator createEnemy () {
		float enemySpawnTime = wave.spawnTime;
		List<FPSEnemy> eList = wave.enemyList;
		Transform[] enemysPos = respawnInfo.enemysPosList;
		int length = enemysPos.Length;
		int eTypeCount = 0;
		Transform aimTarget = FPSGamemaster.Instance._MainPlayer;
		ZombieAnimation.aimTarget = aimTarget;
		Ray ray = new Ray(Vector3.zero,Vector3.down);
		foreach(FPSEnemy enemy in wave.enemyList){
			eTypeCount++;
			int numOfEnemy = enemy.numOfEnemy;
			for(int i = 0;i < numOfEnemy;i++){
				// Respawn points are cycled per entry: with 3 points, enemies 0 to 4 use points 0,
				// 1, 2, 0, 1, and each new entry starts again at point 0.
				Transform respawnPos = enemysPos[i%length];
				Vector3 pos = respawnPos.position;
				ray.origin = pos;
				ray.direction = Vector3.down;

				Transform eTr = (Instantiate(EnemyCharactor,respawnPos.position,respawnPos.rotation) as GameObject).transform;
				changeleModel(eTr,enemy.eType);
				RaycastHit hit;
				// The ray is cast up to 400 units down from the spawn point, against the MAP layer
				// only. On a hit the enemy is placed 2 units above the ground; otherwise it stays
				// at the spawn point.
				if(Physics.Raycast(ray,out hit,400,1 << LayerMask.NameToLayer("MAP"))){
					eTr.position = hit.point + Vector3.up * 2f;
				}
				eTr.rotation = respawnPos.rotation;
				// This call comes after changeleModel, because it reaches for the new Body's
				// DinosaurAnimation. It resets health from the prefab's maxHealth, and the lines
				// below then overwrite it with the wave's values.
				eTr.GetComponent<FPSGameData>().onPlayerRespawn();
				// The id joins a random number from 11111 to 99998, num, the 1-based entry index
				// and the 1-based index within the entry with "&", for example "12345&2&1&3".
				string playerId = UnityEngine.Random.Range(11111,99999).ToString() + "&" + num.ToString() + "&" + eTypeCount + "&" + (i+1);
				eTr.name = "Enmey_" + playerId;
				eTr.gameObject.layer = enemyLayer;
				FPSGameData fpsGameData = eTr.GetComponent<FPSGameData>();
				fpsGameData.playerid = playerId;
				fpsGameData.tmpl.maxHealth = enemy.maxHealth;
				fpsGameData.tmpl.health = enemy.maxHealth;
				fpsGameData.tmpl.health = enemy.maxHealth;
				fpsGameData.tmpl.damage = enemy.damage;
				EnemyInfo einfo = eTr.GetComponent<EnemyInfo>();
				einfo.coin = enemy.coin;
				einfo.score = enemy.score;
				einfo.eType = enemy.eType;
				einfo.health = enemy.health;
				FPSGamemaster.Instance.onPlayerRespawn(playerId,eTr);
				yield return new WaitForSeconds(enemySpawnTime);
			}
		}
		bFinishCrateZombie = true;
	}
	/// <summary>
	/// Removes any existing Body child, then parents the spawned model at zero local offset with
	/// unit scale and initialises its animation.
	/// </summary>
	private void changeleModel (Transform eTr,ENEMY_TYPE enemyType) {
		if(eTr.Find("Body"))
			Destroy(eTr.Find("Body").gameObject);
		
		Transform dinosaurTr = Spawer.Spawn(enemyType,eTr.position,eTr.rotation);
		dinosaurTr.name = "Body";
		dinosaurTr.parent = eTr;
		dinosaurTr.localPosition = Vector3.zero;
		dinosaurTr.localRotation = Quaternion.identity;
		dinosaurTr.localScale = Vector3.one;
		dinosaurTr.GetComponent<DinosaurAnimation>().Init();
	}
	/// <summary>
	/// Clamped at zero, so extra death notices cannot push the count negative.
	/// </summary>
	public void OnPlayerDead () {
		numOfAlive--;
		if(numOfAlive < 0) numOfAlive = 0;
	}
	public void OnPlyaerRespawn () {
		numOfAlive++;
	}
	private void EnableAudio (bool bTrue) {
		if(bTrue && !bFinishCrateZombie){
		}
	}
}
