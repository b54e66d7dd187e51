/*
 * Start publishes the instance in static i, and UpdateBullet writes current and max ammo into an
 * NGUI label.
 */
using UnityEngine;

public class BulletMgr : MonoBehaviour {

	public UILabel bulletLabel;
	public static BulletMgr i;
	// Use this for initialization
	void Start () {
		i = this;
	}
	
	public void UpdateBullet(int cur, int max){
		bulletLabel.text = "[00ff00]" + cur + "[-]/" + max;
	}
}
