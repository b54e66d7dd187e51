/*
 * Moves an enemy along a chain of PathNode waypoints. SelectPath picks one of pathInfo's paths at
 * random from those whose target is the static AimTr, and SelectMoveTarget starts it at the node
 * nearest on the horizontal plane. Each frame, Update steers toward the current node and moves on
 * through nextNode once it is within 1 unit. It hands the resulting vector to Motor, which moves
 * the CharacterController. When moveMode is 4, the path has ended or the enemy is not grounded, it
 * stops moving and turns toward fireTarget instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using garvoTia.PreDefine;

public class EnemyMoveAI : MonoBehaviour {
	public EnemyPathInfo pathInfo;
	public Transform fireTarget;
	public Transform moveTarget;
	public float rate = 1;
	public float minRunDIs = 15;
	public float minWalkDis = 10;
	public static Transform AimTr;
	private PathNodeList selectedPath;
	private PathNode curPathNode;
	private bool dead = false;
	private Motor motor;
	public float moveSpd = 1;
	public int moveMode;
	private bool bMoveStop = false;
	public bool isGround = true;
	private float gravity = 30;
	private CharacterController characterController;
	private Vector3 direction;
	/// <summary>
	/// At least one path in pathInfo must target AimTr, because the random index is used to read
	/// from the filtered list.
	/// </summary>
	public void SelectPath () {
		ArrayList selectedList = new ArrayList();
		List<PathForLevel> paths = pathInfo.paths;

		foreach(PathForLevel path in paths){
			if(path.pathNodeList.target != AimTr) continue;
			selectedList.Add(path.pathNodeList);
		}
		int index = UnityEngine.Random.Range(0,selectedList.Count);
		Debug.LogError("_____SelectPath_______" + index + "___" + selectedList.Count);
		selectedPath = selectedList[index] as PathNodeList;
		SelectMoveTarget(selectedPath.pathNodeList);
	}
	/// <summary>
	/// Height differences are ignored, so a node directly above or below counts as distance 0.
	/// </summary>
	void SelectMoveTarget (List<PathNode> path) {
		float nearestDistance = float.PositiveInfinity;
		Transform tarTr = null;
		foreach(PathNode node in path) {
			Transform nodeTr = node.transform;
			Vector3 dir = nodeTr.position - transform.position;
			dir.y = 0;
			float distance = dir.magnitude;
			if(distance < nearestDistance){
				tarTr = nodeTr;
				nearestDistance = distance;
			}
		}
		moveTarget = tarTr;
		curPathNode = moveTarget.GetComponent<PathNode>();
	}
	// Use this for initialization
	void Start () {
		motor = GetComponent<Motor>();
	}
	public int _MoveMode {
		get{return moveMode;}
		set{moveMode = value;}
	}
	private CharacterController _CharacterController {
		get{
			if(null == characterController)
				characterController = GetComponent<CharacterController>();
			return characterController;
		}
	}
	// Update is called once per frame
	void Update () {
		if(dead || null == moveTarget) return;
		if(moveMode != 4 && !bMoveStop && isGround){
			direction = moveTarget.position - transform.position;
			direction.y = 0;
			float distance = direction.magnitude;
			// A node closer than 1 unit counts as reached; if it has no nextNode, bMoveStop ends
			// path movement and Update only aims from then on.
			if(distance < 1.0f){
				curPathNode = curPathNode.nextNode;
				if(null != curPathNode){
					moveTarget = curPathNode.transform;
					direction = moveTarget.position - transform.position;
					direction.y = 0;
					distance = direction.magnitude;
				}
				else{
					bMoveStop = true;
					return;
				}
			}
			// The direction is normalised, and then its length is set to min(1, distance) squared
			// times rate. A node 3 units away gives full rate, while one 0.5 units away gives 0.25
			// times rate, which slows the enemy on approach.
			direction /= distance;
			distance = Mathf.Min(1.0f, distance);
			distance *= distance;
			direction *= distance * rate;
			direction.y -= gravity * Time.deltaTime;
			motor.moveDirection = direction;
			// The direction is recomputed here because the vector above was scaled and had gravity
			// added.
			direction = moveTarget.position - transform.position;
			direction.y = 0;
			transform.rotation = Quaternion.Lerp(transform.rotation,Quaternion.LookRotation(direction),Time.deltaTime * 10);
		}
		else{
			direction.y -= gravity * Time.deltaTime;
			motor.moveDirection = Vector3.zero;
			direction = fireTarget.position - transform.position;
			direction.y = 0;
			transform.rotation = Quaternion.Lerp(transform.rotation,Quaternion.LookRotation(direction),Time.deltaTime * 10);
		}
	}

	/// <summary>
	/// Disabling this component also stops Motor; onPlayerRespawn turns both back on.
	/// </summary>
	void OnDisable () {
		motor.enabled = false;
		enabled = false;
	}
	public void onPlayerRespawn () {
		motor.enabled = true;
		enabled = true;
		dead = false;
	}

	public void OnPlayerDead () {
		enabled = false;
		dead = true;
	}
}
