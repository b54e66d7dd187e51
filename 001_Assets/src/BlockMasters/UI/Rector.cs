using UnityEngine;

// places a rect of w x h at an alignment, offset by x, y (IMGUI coordinates, top-left origin)
public class Rector
{
	//-------------------------------------------------------------------------
	// the point of side a on rect r
	protected static float sideX(Rect r, GUIAlign a)
	{
		switch(a)
		{
			case GUIAlign.Left:
			case GUIAlign.LeftTop:
			case GUIAlign.LeftBottom:
				return r.x;
			case GUIAlign.Right:
			case GUIAlign.RightTop:
			case GUIAlign.RightBottom:
				return r.x + r.width;
		}
		return r.x + r.width * 0.5f;
	}

	protected static float sideY(Rect r, GUIAlign a)
	{
		switch(a)
		{
			case GUIAlign.Top:
			case GUIAlign.LeftTop:
			case GUIAlign.RightTop:
				return r.y;
			case GUIAlign.Bottom:
			case GUIAlign.LeftBottom:
			case GUIAlign.RightBottom:
				return r.y + r.height;
		}
		return r.y + r.height * 0.5f;
	}

	//-------------------------------------------------------------------------
	// beside r: the side a of the new rect lies on the side b of r,
	// e.g. (Top, Bottom) is below r, (Left, Right) is on the right of r.
	public static Rect rect(float x, float y, float w, float h, Rect r, GUIAlign a, GUIAlign b)
	{
		Rect own = new Rect(0, 0, w, h);
		return new Rect(sideX(r, b) - sideX(own, a) + x, sideY(r, b) - sideY(own, a) + y, w, h);
	}

	//-------------------------------------------------------------------------
	// inside r at the alignment a
	public static Rect rect(float x, float y, float w, float h, Rect r, GUIAlign a)
	{
		return rect(x, y, w, h, r, a, a);
	}

	//-------------------------------------------------------------------------
	public static Rect rect(float w, float h, Rect r, GUIAlign a)
	{
		return rect(0, 0, w, h, r, a, a);
	}

	//-------------------------------------------------------------------------
	// on the screen at the alignment a
	public static Rect rect(float x, float y, float w, float h, GUIAlign a)
	{
		return rect(x, y, w, h, new Rect(0, 0, Screen.width, Screen.height), a, a);
	}
}
