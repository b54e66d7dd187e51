/*
 * Turns on the assigned behaviour at start and then disables itself, logging instead when none is
 * assigned.
 */
using UnityEngine;

public class UIInit : MonoBehaviour {
	public MonoBehaviour mono;
	// Use this for initialization
	void Start () {
		if (null != mono) {
			mono.enabled = true;
			this.enabled = false;
		}else{
			Debug.Log("UIInit.mono Can not be null!");
		}
	}
}
