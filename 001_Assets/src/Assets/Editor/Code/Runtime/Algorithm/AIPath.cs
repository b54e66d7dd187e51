using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class AIPath : MonoBehaviour
{
	public static AIPath i;

	private void Awake()
	{
		AIPath.i = this;
	}

	public static void StartFindPath(MonoBehaviour mo, Transform startTr, Transform endTr, ref List<Transform> OpenList, ref List<Transform> CloseList)
	{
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
				mo.SendMessage("CompleteFindPath");
				break;
			}
			int nCount = base.transform.childCount;
			surroundList.Clear();
			for (int i = 0; i < nCount; i++)
			{
				Transform tTR = base.transform.GetChild(i);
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
		foreach (Transform current in OpenList)
		{
			RespawnInfo component = current.GetComponent<RespawnInfo>();
			Debug.LogError(component.name + "____" + component.F);
		}
	}

	private void ListCloseList(List<Transform> CloseList)
	{
		Debug.LogError("ListCloseList" + CloseList.Count);
		foreach (Transform current in CloseList)
		{
			RespawnInfo component = current.GetComponent<RespawnInfo>();
			Debug.LogError(component.name + "____" + component.F);
		}
	}

	private void FindInOpenList(Transform start, Transform endTr, Transform tr)
	{
		int num = start.GetComponent<RespawnInfo>().G + this.CalG(start, tr);
		RespawnInfo component = tr.GetComponent<RespawnInfo>();
		if (num < component.G)
		{
			component.parent = start;
			component.G = num;
			component.CalF();
		}
	}

	private void NotFindInOpenList(Transform start, Transform endTr, Transform tr, List<Transform> OpenList)
	{
		RespawnInfo component = tr.GetComponent<RespawnInfo>();
		RespawnInfo respawnInfo = null;
		component.parent = start;
		if (component.parent != null)
		{
			respawnInfo = component.parent.GetComponent<RespawnInfo>();
		}
		component.H = this.CalH(tr, endTr);
		component.G = ((!(respawnInfo != null)) ? 0 : respawnInfo.G) + this.CalG(start, tr);
		component.CalF();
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
			RespawnInfo component = tr1.GetComponent<RespawnInfo>();
			RespawnInfo component2 = tr2.GetComponent<RespawnInfo>();
			if (component.F < component2.F)
			{
				return -1;
			}
			if (component.F > component2.F)
			{
				return 1;
			}
			return 0;
		}
	}
}
