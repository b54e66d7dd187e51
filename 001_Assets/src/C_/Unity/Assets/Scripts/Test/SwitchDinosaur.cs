/*
 * Pressing S replaces the child named Body with a new instance of the next prefab in
 * dinosaurPrefabs, placed at the parent's origin.
 */
using UnityEngine;

public class SwitchDinosaur : MonoBehaviour {
	public GameObject[] dinosaurPrefabs;
	public int curSelect = 0;
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.S)){
			ChangeDinosaur();
		}
	}

	void ChangeDinosaur () {
		Transform dinosaurTr = transform.Find("Body");
		if(dinosaurTr)
			Destroy(dinosaurTr.gameObject);
		dinosaurTr = (Instantiate(dinosaurPrefabs[curSelect]) as GameObject).transform;
		dinosaurTr.parent = transform;
		dinosaurTr.localPosition = Vector3.zero;
		dinosaurTr.localRotation = Quaternion.identity;
		dinosaurTr.name = "Body";
		// The index wraps around: with three prefabs the order is 0, 1, 2, 0 and so on.
		curSelect = (curSelect+1) % dinosaurPrefabs.Length;
	}
}
