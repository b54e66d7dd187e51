/*
 * Turns the object each frame to face along the main camera's view, optionally only around the
 * vertical axis, and when scaleable is false scales it with camera distance to keep its screen
 * size.
 */
using UnityEngine;
[AddComponentMenu("TankLogic/Billboardable")]
public class Billboardable : MonoBehaviour
{
	public bool reversed;

	public bool horizontal = true;

	public bool scaleable = true;

	public float depth = 12f;

	private void Start()
	{
	}

	private void Update()
	{
		if (base.renderer && !base.renderer.enabled)
		{
			return;
		}
		Vector3 forward = Camera.main.transform.forward;
		if (this.horizontal)
		{
			forward.y = 0f;
		}
		if (!this.reversed)
		{
			forward *= -1f;
		}
		base.transform.forward = forward;
		if (!this.scaleable)
		{
			Vector3 screenPos = Camera.main.WorldToScreenPoint(base.transform.position);
			// Scale is distance over depth, at least 1: at 24 units with depth 12, the scale is 2.
			float scale = Mathf.Max(1f, screenPos.z / this.depth);
			base.transform.localScale = new Vector3(scale, scale, 0f);
		}
	}
}
