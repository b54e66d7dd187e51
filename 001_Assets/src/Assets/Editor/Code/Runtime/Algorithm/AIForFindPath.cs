/*
 * Searches for a route from startTr to endTr across the child transforms of this object. Two
 * points count as linked when a line between them crosses nothing on the MAP, WALL or
 * IgnoreObstacle layers. Pressing the FindPath button restarts the FindPath coroutine, which
 * expands one node per frame and scores nodes through their RespawnInfo G, H and F values, with
 * OpenListSorter keeping OpenList ordered by F. When endTr is reached, YHPath shortens CloseList
 * by dropping points that a later point can see past. OnDrawGizmos then draws the remaining
 * CloseList, in order, as a red line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class AIForFindPath : MonoBehaviour
{
	public Transform startTr;

	public Transform endTr;

	public List<Transform> OpenList;

	/// <summary>
	/// Points already expanded, in the order they were taken; after YHPath this is the list drawn
	/// as the path.
	/// </summary>
	public List<Transform> CloseList;

	private void Awake()
	{
		this.OpenList = new List<Transform>();
		this.CloseList = new List<Transform>();
	}

	private void OnGUI()
	{
		if (GUILayout.Button("FindPath"))
		{
			// Stopping first means a second click abandons a running search instead of running two
			// searches over the same lists.
			base.StopAllCoroutines();
			base.StartCoroutine(this.FindPath());
		}
	}

	private IEnumerator FindPath()
	{
		this.OpenList.Clear();
		this.CloseList.Clear();
		this.OpenList.Add(this.startTr);
		// Linecast reports a hit on any of these three layers, so a hit means the two points are
		// blocked from each other.
		int cullLayer = 1 << LayerMask.NameToLayer("MAP") | 1 << LayerMask.NameToLayer("WALL") | 1 << LayerMask.NameToLayer("IgnoreObstacle");
		List<Transform> surroundList = new List<Transform>();
		while (this.OpenList != null && this.OpenList.Count > 0)
		{
			// On the first pass this is startTr; afterwards it is the lowest-F entry because of
			// the sort at the end of each pass.
			Transform tempSTr = this.OpenList[0];
			this.OpenList.Remove(tempSTr);
			this.CloseList.Add(tempSTr);
			if (this.CloseList.Contains(this.endTr))
			{
				this.YHPath(true);
				yield break;
			}
			int nCount = base.transform.childCount;
			surroundList.Clear();
			for (int i = 0; i < nCount; i++)
			{
				Transform tTR = base.transform.GetChild(i);
				if (!(tTR == tempSTr))
				{
					RaycastHit hit;
					if (Physics.Linecast(tempSTr.position, tTR.position, out hit, cullLayer))
					{
						// A point the current node cannot see is taken out of OpenList even if an
						// earlier node added it.
						if (this.OpenList.Contains(tTR))
						{
							this.OpenList.Remove(tTR);
						}
					}
					else
					{
						surroundList.Add(tTR);
						if (tempSTr.name.Contains("P_6") || tTR.name.Contains("P_6"))
						{
							Debug.LogError("CAN ADD_______" + tempSTr.name + "\t-->>\t" + tTR.name);
						}
					}
				}
			}
			foreach (Transform tTR in surroundList)
			{
				if (!this.CloseList.Contains(tTR))
				{
					if (this.OpenList.Contains(tTR))
					{
						this.FindInOpenList(tempSTr, this.endTr, tTR);
					}
					else
					{
						this.NotFindInOpenList(tempSTr, this.endTr, tTR);
					}
				}
			}
			// Ascending F; List.Sort is not stable, so points with equal F may swap places.
			this.OpenList.Sort(new AIForFindPath.OpenListSorter());
			// The goal is accepted as soon as any expanded node can see it, without expanding the
			// goal itself.
			if (this.OpenList.Contains(this.endTr))
			{
				this.CloseList.Add(this.endTr);
				this.YHPath(true);
				yield break;
			}
			if (this.OpenList.Count <= 0)
			{
				this.YHPath(false);
			}
			yield return new WaitForEndOfFrame();
		}
		yield break;
	}

	private void YHPath(bool bFind)
	{
		// Walks back from the last entry; for each entry i, the first earlier entry j with a clear
		// line to it makes everything between them redundant. Example: [A,B,C,D] with A seeing D
		// gives RemoveRange(1,2), leaving [A,D].
		for (int i = this.CloseList.Count - 1; i > 0; i--)
		{
			// After a removal the list is shorter than i suggests, so the pass stops rather than
			// index past the end.
			if (i > this.CloseList.Count - 1)
			{
				break;
			}
			Transform item = this.CloseList[i];
			int count = this.CloseList.Count;
			for (int j = 0; j < count; j++)
			{
				Transform start = this.CloseList[j];
				if (!Physics.Linecast(start.position, item.position, 1 << LayerMask.NameToLayer("MAP") | 1 << LayerMask.NameToLayer("WALL") | 1 << LayerMask.NameToLayer("IgnoreObstacle")))
				{
					Debug.Log(this.CloseList[j].name + "______" + j + "______" + i + "______COUNT:__" + (i - j - 1));
					for (int k = j + 1; k < i; k++)
					{
						Debug.LogError("REMOVE___________" + this.CloseList[k].name);
					}
					this.CloseList.RemoveRange(j + 1, i - j - 1);
					break;
				}
			}
		}
	}

	private void ListOpenList()
	{
		Debug.LogError("ListOpenList_______" + this.OpenList.Count);
		foreach (Transform point in this.OpenList)
		{
			RespawnInfo info = point.GetComponent<RespawnInfo>();
			Debug.LogError(info.name + "____" + info.F);
		}
	}

	private void ListCloseList()
	{
		Debug.LogError("ListCloseList" + this.CloseList.Count);
		foreach (Transform point in this.CloseList)
		{
			RespawnInfo info = point.GetComponent<RespawnInfo>();
			Debug.LogError(info.name + "____" + info.F);
		}
	}

	private void FindInOpenList(Transform start, Transform endTr, Transform tr)
	{
		// Cost of reaching tr through start; only a cheaper total replaces tr's parent and G.
		int newG = start.GetComponent<RespawnInfo>().G + this.CalG(start, tr);
		RespawnInfo info = tr.GetComponent<RespawnInfo>();
		if (newG < info.G)
		{
			info.parent = start;
			info.G = newG;
			info.CalF();
		}
	}

	private void NotFindInOpenList(Transform start, Transform endTr, Transform tr)
	{
		RespawnInfo info = tr.GetComponent<RespawnInfo>();
		RespawnInfo parentInfo = null;
		info.parent = start;
		if (info.parent != null)
		{
			parentInfo = info.parent.GetComponent<RespawnInfo>();
		}
		info.H = this.CalH(tr, endTr);
		// start was just set as parent, so G is start's G plus the rounded step length.
		info.G = (parentInfo == null ? 0 : parentInfo.G) + this.CalG(start, tr);
		info.CalF();
		this.OpenList.Add(tr);
	}

	private int CalH(Transform start, Transform endTr)
	{
		// Straight-line distance rounded to an int; Convert.ToInt32 rounds halves to even, so 2.5
		// becomes 2.
		return Convert.ToInt32(Vector3.Distance(start.position, endTr.position));
	}

	private int CalG(Transform start, Transform tr)
	{
		return Convert.ToInt32(Vector3.Distance(start.position, tr.position));
	}

	private void OnDrawGizmos()
	{
		int count = this.CloseList.Count;
		Gizmos.color = Color.red;
		for (int i = 1; i < count; i++)
		{
			Gizmos.DrawLine(this.CloseList[i - 1].position, this.CloseList[i].position);
		}
	}

	public class OpenListSorter : IComparer<Transform>
	{
		public int Compare(Transform tr1, Transform tr2)
		{
			RespawnInfo info1 = tr1.GetComponent<RespawnInfo>();
			RespawnInfo info2 = tr2.GetComponent<RespawnInfo>();
			if (info1.F < info2.F)
			{
				return -1;
			}
			if (info1.F > info2.F)
			{
				return 1;
			}
			return 0;
		}
	}
}
