/*
 * Runs the same line-of-sight search as a shared service, but here only the MAP layer blocks a
 * link. StartFindPath stops any search already running on the single AIPath instance, clears the
 * caller's lists and fills them from a coroutine over this object's children. When endTr is
 * reached, YHPath shortens the visited list and the caller gets a CompleteFindPath message. If the
 * open list runs dry first, the loop just ends and no message is sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class AIPath : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; StartFindPath needs it before it is called.
	/// </summary>
	public static AIPath i;

	private void Awake()
	{
		AIPath.i = this;
	}

	public static void StartFindPath(MonoBehaviour mo, Transform startTr, Transform endTr, ref List<Transform> OpenList, ref List<Transform> CloseList)
	{
		// Only one search runs at a time, so a new request cancels the previous caller's search
		// without notifying it.
		AIPath.i.StopAllCoroutines();
		OpenList.Clear();
		CloseList.Clear();
		AIPath.i.StartCoroutine(AIPath.i.FindPath(mo, startTr, endTr, OpenList, CloseList));
	}

	private IEnumerator FindPath(MonoBehaviour mo, Transform startTr, Transform endTr, List<Transform> OpenList, List<Transform> CloseList)
	{
		OpenList.Add(startTr);
		int mapLayer = LayerMask.NameToLayer("MAP");
		List<Transform> surroundList = new List<Transform>();
		while (OpenList != null && OpenList.Count > 0)
		{
			Transform tempSTr = OpenList[0];
			OpenList.Remove(tempSTr);
			CloseList.Add(tempSTr);
			if (CloseList.Contains(endTr))
			{
				this.YHPath(CloseList);
				// SendMessage calls CompleteFindPath on mo; the lists passed in already hold the
				// result.
				mo.SendMessage("CompleteFindPath");
				break;
			}
			int nCount = base.transform.childCount;
			surroundList.Clear();
			for (int i = 0; i < nCount; i++)
			{
				Transform tTR = base.transform.GetChild(i);
				// There is no self check, so the current node may land in surroundList, but it is
				// skipped below because it was just added to CloseList.
				if (!Physics.Linecast(tempSTr.position, tTR.position, 1 << mapLayer))
				{
					surroundList.Add(tTR);
				}
			}
			foreach (Transform tTR in surroundList)
			{
				if (!CloseList.Contains(tTR))
				{
					if (OpenList.Contains(tTR))
					{
						this.FindInOpenList(tempSTr, endTr, tTR);
					}
					else
					{
						this.NotFindInOpenList(tempSTr, endTr, tTR, OpenList);
					}
				}
			}
			OpenList.Sort(new AIPath.OpenListSorter());
			// The goal counts as reached once a visible node queues it.
			if (OpenList.Contains(endTr))
			{
				CloseList.Add(endTr);
				this.YHPath(CloseList);
				mo.SendMessage("CompleteFindPath");
				break;
			}
			yield return new WaitForEndOfFrame();
		}
		yield break;
	}

	private void YHPath(List<Transform> CloseList)
	{
		// The earliest entry with a clear MAP line to entry i keeps only itself and i; for
		// example, [S,P,Q,E] with S seeing E becomes [S,E].
		for (int i = CloseList.Count - 1; i > 0; i--)
		{
			if (i > CloseList.Count - 1)
			{
				break;
			}
			Transform item = CloseList[i];
			int count = CloseList.Count;
			for (int j = 0; j < count; j++)
			{
				Transform start = CloseList[j];
				if (!Physics.Linecast(start.position, item.position, 1 << LayerMask.NameToLayer("MAP")))
				{
					CloseList.RemoveRange(j + 1, i - j - 1);
					break;
				}
			}
		}
	}

	private void ListOpenList(List<Transform> OpenList)
	{
		Debug.LogError("ListOpenList_______" + OpenList.Count);
		foreach (Transform point in OpenList)
		{
			RespawnInfo info = point.GetComponent<RespawnInfo>();
			Debug.LogError(info.name + "____" + info.F);
		}
	}

	private void ListCloseList(List<Transform> CloseList)
	{
		Debug.LogError("ListCloseList" + CloseList.Count);
		foreach (Transform point in CloseList)
		{
			RespawnInfo info = point.GetComponent<RespawnInfo>();
			Debug.LogError(info.name + "____" + info.F);
		}
	}

	private void FindInOpenList(Transform start, Transform endTr, Transform tr)
	{
		int newG = start.GetComponent<RespawnInfo>().G + this.CalG(start, tr);
		RespawnInfo info = tr.GetComponent<RespawnInfo>();
		if (newG < info.G)
		{
			info.parent = start;
			info.G = newG;
			info.CalF();
		}
	}

	private void NotFindInOpenList(Transform start, Transform endTr, Transform tr, List<Transform> OpenList)
	{
		RespawnInfo info = tr.GetComponent<RespawnInfo>();
		RespawnInfo parentInfo = null;
		info.parent = start;
		if (info.parent != null)
		{
			parentInfo = info.parent.GetComponent<RespawnInfo>();
		}
		info.H = this.CalH(tr, endTr);
		// Parent is start here, so G is start's G plus the rounded distance.
		info.G = (parentInfo == null ? 0 : parentInfo.G) + this.CalG(start, tr);
		info.CalF();
		OpenList.Add(tr);
	}

	private int CalH(Transform start, Transform endTr)
	{
		return Convert.ToInt32(Vector3.Distance(start.position, endTr.position));
	}

	private int CalG(Transform start, Transform tr)
	{
		return Convert.ToInt32(Vector3.Distance(start.position, tr.position));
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
