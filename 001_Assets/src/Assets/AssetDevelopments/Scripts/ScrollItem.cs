/*
 * Base for scroll-list entries whose draw and update do nothing until overridden; clicks test the
 * rect, and the sorter reports every pair as equal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScrollItem
{
	public int id;
	public Vector2 size;
	public string filter=string.Empty;
	public ScrollItem(){}
	public virtual void draw(Rect rect,GUISkin skin)
	{

	}

	public virtual void update()
	{

	}
	public virtual bool mouseClickedIn(Rect rect,Vector3 p)
	{
		return rect.Contains(p);
	}
}
public class ScrollItemSorter:IComparer<ScrollItem>
{
	public int Compare(ScrollItem a,ScrollItem b)
	{
		return 0;
	}
}
