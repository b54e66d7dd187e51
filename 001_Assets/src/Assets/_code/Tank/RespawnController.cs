/*
 * Context-menu helpers for a two-level hierarchy: each child of this object is a group, and each
 * grandchild is a point to drop onto the ground or rename.
 */
using UnityEngine;

public class RespawnController : MonoBehaviour
{
	public float height = 2.0f;
	
	[ContextMenu("ResetRespawnHeight")]
	void ResetRespawnHeight()
	{
		int sceneChildCount = transform.childCount;
		RaycastHit hit;
		Ray ray = new Ray(transform.position, Vector3.down);
		for (int i = 0; i < sceneChildCount; ++i)
		{
			Transform sceneChild = transform.GetChild(i);
			int childCount = sceneChild.childCount;
			for (int j = 0; j < childCount; ++j)
			{
				Transform child = sceneChild.GetChild(j);
				ray.origin = child.position + Vector3.up*200;
				ray.direction = Vector3.down;
				// The ray starts 200 units above the point and reaches 300 units, so MAP-layer
				// ground is found from 200 above down to 100 below; on a miss the point stays
				// where it was.
				if (Physics.Raycast(ray, out hit, 300.0f, 1<<LayerMask.NameToLayer("MAP")))
				{
					Vector3 pos = child.position;
					pos.y = hit.point.y + height;
					child.position = pos;
				}
			}
		}
	}
	
	[ContextMenu("ListRSP")]
	void ReListRsp()
	{
		int sceneChildCount = transform.childCount;
		for (int i = 0; i < sceneChildCount; ++i)
		{
			Transform sceneChild = transform.GetChild(i);
			int childCount = sceneChild.childCount;
			for (int j = 0; j < childCount; ++j)
			{
				Transform child = sceneChild.GetChild(j);
				if (child.name.Contains("RESPAWN"))
				{
					continue;
				}
				
				// j also counts skipped RESPAWN children, so names can have gaps: if child 0 is
				// skipped, the others become RP_1, RP_2 and so on.
				child.name = "RP_" + j;
			}
		}
	}
	
	[ContextMenu("ListRspForLevel")]
	void ReListRspForLevel()
	{
		int sceneChildCount = transform.childCount;
		for (int i = 0; i < sceneChildCount; ++i)
		{
			Transform sceneChild = transform.GetChild(i);
			int childCount = sceneChild.childCount;
			for (int j = 0; j < childCount; ++j)
			{
				Transform child = sceneChild.GetChild(j);
				if (child.name.Contains("RESPAWN"))
				{
					continue;
				}
				
				// Same scheme but one-based, so index 0 becomes p1.
				child.name = "p" + (j + 1);
			}
		}
	}
}
