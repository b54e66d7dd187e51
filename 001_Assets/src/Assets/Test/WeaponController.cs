/*
 * Replaces the child named "Body" with a fresh instance of a gun prefab, once at start and again
 * on each R press. The prefabs in gunTrans are used in turn. Each swap must come more than
 * switchTimer seconds after the last one.
 */
using UnityEngine;

public class WeaponController : MonoBehaviour {

	public Transform[] gunTrans;
	Transform bodyTr;
	public int curSelect;
	/// <summary>
	/// Negative infinity lets the first swap in Start pass the cooldown check.
	/// </summary>
	public float lastSwitchTime = float.NegativeInfinity;
	public float switchTimer = 1;
	// Use this for initialization
	void Awake () {
		bodyTr = transform.Find("Body");
	}
	
	void Start () {
		curSelect = 0;
		SwitchSweapon(gunTrans[curSelect]);
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.R)){
			SwitchSweapon(gunTrans[curSelect]);
		}
	}
	
	//倒换武器
	public void SwitchSweapon(Transform gunPrefab){
		if(Time.time - lastSwitchTime > switchTimer){
			Transform gun = Instantiate(gunPrefab) as Transform;
			loadGun(gun);
			lastSwitchTime = Time.time;
		}

	}

	void loadGun(Transform gun){
		if(null != bodyTr){
			Destroy(bodyTr.gameObject);
		}
		bodyTr = gun;
		bodyTr.name = "Body";
		bodyTr.parent = transform;
		bodyTr.localPosition = Vector3.zero;
		bodyTr.localEulerAngles = Vector3.zero;
		// Advances the index after each load so the next swap takes the following prefab; with 3
		// prefabs it cycles 0, 1, 2, 0.
		curSelect = ++curSelect%gunTrans.Length;
	}
}
