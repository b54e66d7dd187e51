/*
 * Each frame, rescales the object uniformly to a random factor between 8 and 10 and sets its Z
 * angle to a random value from 30 to 180 degrees.
 */
using UnityEngine;

public class MuzzleFlash : MonoBehaviour {
	private float maxScaleX = 10;
	private float minScaleX = 8;

	
	// Update is called once per frame
	void Update () {
		transform.localScale = Vector3.one * Random.Range(minScaleX , maxScaleX);
		transform.localEulerAngles = new Vector3(0 , 0 , Random.Range(30f,180f));
	}
}
