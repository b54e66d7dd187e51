/*
 * Holds a parent transform and integer scores; CalF stores G + H in F.
 */
using UnityEngine;

public class RespawnInfo : MonoBehaviour
{
	public Transform parent;
	public int G;
	public int H;
	public int F;

	public void CalF()
	{
		F = G + H;
	}
}
