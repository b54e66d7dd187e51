using UnityEngine;

// base of the OnGUI frames: a rect on the screen that can be shown or hidden
public class UIElement
{
	public bool visible = true;
	public Rect rect = new Rect(0, 0, 0, 0);
	public UIElement prevFrame = null;	// the frame to show again when this one closes

	//-------------------------------------------------------------------------
	public UIElement()
	{
	}

	//-------------------------------------------------------------------------
	// on the screen at the alignment a
	public virtual void setLayout(float x, float y, float w, float h, GUIAlign a)
	{
		rect = Rector.rect(x, y, w, h, a);
	}

	//-------------------------------------------------------------------------
	// the side al of this element on the side alp of the parent (the screen when null)
	public virtual void setLayout(float x, float y, float w, float h, UIElement parent, GUIAlign al, GUIAlign alp)
	{
		rect = Rector.rect(x, y, w, h, parentRect(parent), al, alp);
	}

	//-------------------------------------------------------------------------
	// inside the parent (the screen when null) at the alignment a
	public void setLayout(float x, float y, float w, float h, GUIAlign a, UIElement parent)
	{
		rect = Rector.rect(x, y, w, h, parentRect(parent), a);
	}

	//-------------------------------------------------------------------------
	public void setLayout(GUIAlign a, Rect r, UIElement parent)
	{
		rect = Rector.rect(r.x, r.y, r.width, r.height, parentRect(parent), a);
	}

	//-------------------------------------------------------------------------
	protected Rect rector(float x, float y, float w, float h, GUIAlign a)
	{
		return Rector.rect(x, y, w, h, a);
	}

	protected Rect rector(float x, float y, float w, float h, GUIAlign a, UIElement parent)
	{
		return Rector.rect(x, y, w, h, parentRect(parent), a);
	}

	protected Rect rector(float x, float y, float w, float h, GUIAlign a, Rect parent)
	{
		return Rector.rect(x, y, w, h, parent, a);
	}

	protected Rect rector(float x, float y, float w, float h, Rect rel, GUIAlign al, GUIAlign alp)
	{
		return Rector.rect(x, y, w, h, rel, al, alp);
	}

	//-------------------------------------------------------------------------
	// p is a screen position (touch or mouse, origin at the bottom left)
	public bool contains(Vector2 p)
	{
		return contains(p, rect);
	}

	public bool contains(Vector3 p)
	{
		return contains(new Vector2(p.x, p.y), rect);
	}

	public bool contains(Vector2 p, Rect r)
	{
		return r.Contains(new Vector2(p.x, Screen.height - p.y));
	}

	//-------------------------------------------------------------------------
	protected static Rect parentRect(UIElement parent)
	{
		if(parent == null) return new Rect(0, 0, Screen.width, Screen.height);
		return parent.rect;
	}
}
