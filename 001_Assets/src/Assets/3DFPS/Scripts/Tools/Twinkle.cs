/*
 * Makes an NGUI sprite blink while it is enabled, unless its sprite name equals one fixed name, in
 * which case it stays plain white.
 */
using UnityEngine;

public class Twinkle : MonoBehaviour {
	public UISprite point;
	public Color col;
	// Use this for initialization
	void Start () {
		if (null == point) {
			point = GetComponent<UISprite>();
		}
		
		col = Color.white;
	}
	
	void LateUpdate(){
		if (!point.enabled) {
			return;
		}
		if (point.spriteName == "pont_nor") {
			point.color = Color.white;
			
		} else {
			if (Time.frameCount % 10 == 0) {
				// Every tenth frame alpha steps 1, 0.7, 0.4, 0.1, then drops below zero and wraps
				// back to 1.
				col.a -= 0.3f;
				
				if (col.a < 0) {
					col.a = 1;
				}
			}
			point.color = col;
		}
	}
}
