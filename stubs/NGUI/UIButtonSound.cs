// Stands in for NGUI 2.x: UIButtonSound. The game only looks for it on a button; it plays its
// clip when the button is clicked.
using UnityEngine;

public class UIButtonSound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;

	void OnClick()
	{
		if (enabled) NGUITools.PlaySound(audioClip, volume);
	}
}
