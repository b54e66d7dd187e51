/*
 * Pressing A cross-fades mAnimation to clip over 0.2 seconds; nothing happens until both are
 * assigned.
 */
using UnityEngine;


public class TestDinosaurAnimation : MonoBehaviour {
	public Animation mAnimation;
	public AnimationClip clip;
	void Update () {

		if(null == mAnimation || null == clip)
			return;
		if(Input.GetKeyDown(KeyCode.A)){
			mAnimation.CrossFade(clip.name,0.2f);
		}
	}
}
