/*
 * Each time the object is enabled, waits life seconds and then destroys it, or only deactivates it
 * when bAutoDestroy is off.
 */
using UnityEngine;
using System.Collections;

public class EffectLife : MonoBehaviour {
	public float spawnTime = 0f;
	public float life = 1f;
	public bool bAutoDestroy = true;
	void OnEnable (){
		StartCoroutine(DeActive(life));
	}
	IEnumerator DeActive (float time){
		yield return new WaitForSeconds(time);
		if(bAutoDestroy)
			Destroy(gameObject);
		else
			gameObject.SetActive(false);
	}
}
