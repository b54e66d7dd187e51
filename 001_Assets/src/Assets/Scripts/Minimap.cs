using UnityEngine;

/// <summary>
/// On the camera tagged "MinimapCamera": a top-down camera that keeps the own player in the middle
/// of the small map. The other players' marks are scaled to the part of the map it shows.
/// </summary>
public class Minimap : MonoBehaviour
{
	public Transform target;
	public float markRate = 0.1f;	// mark size for one unit of orthographicSize

	public Vector3 _MarkLocalScale
	{
		get
		{
			return Vector3.one * camera.orthographicSize * markRate;
		}
	}

	public void ResetTarget(Transform t)
	{
		target = t;
	}

	void LateUpdate()
	{
		if (null == target)
		{
			return;
		}
		Vector3 p = target.position;
		transform.position = new Vector3(p.x, transform.position.y, p.z);
	}
}
