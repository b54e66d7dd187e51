// Stands in for NGUI 2.x: NGUITools. Holds only the members the game calls (and PlaySound, which
// UIButtonSound plays its click through).
using UnityEngine;

public static class NGUITools
{
	// Volume of the UI's own sounds (button clicks), 0..1.
	public static float soundVolume = 1f;

	// The object holding the UIRoot above `go` (or `go` itself), null when there is none.
	public static GameObject GetRoot(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t.GetComponent<UIRoot>() != null) return t.gameObject;
		}
		return null;
	}

	// Plays `clip` once at `volume` scaled by soundVolume, from the main camera (where the
	// listener is), or else the UI camera.
	public static void PlaySound(AudioClip clip, float volume)
	{
		volume *= soundVolume;
		if (clip == null || volume <= 0.01f) return;

		Camera cam = Camera.main;
		if (cam == null) cam = UICamera.currentCamera;
		if (cam == null) return;

		AudioSource source = cam.GetComponent<AudioSource>();
		if (source == null) source = cam.gameObject.AddComponent<AudioSource>();
		source.PlayOneShot(clip, volume);
	}
}
