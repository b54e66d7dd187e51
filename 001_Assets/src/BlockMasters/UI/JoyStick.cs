/*
 * On-screen thumb stick driven by touch input, producing touchMoved as the knob's offset from the
 * stick centre. setLayout fixes the centre and radius; onGUI sends mouse-down events to
 * onPressedDown, which captures one touch that begins inside the rect, and repaint events to draw,
 * which first runs onDraw to follow that finger's moves. onPressedUp, hiding the stick, or losing
 * all touches put the knob back at the centre and zero touchMoved. usedID exposes the captured
 * finger id, or -1 when none is held.
 */
using UnityEngine;

public class JoyStick : UIElement
{
	public Texture normalTex = null;
	public Texture hoverTex = null;
    public Texture backTex = null;
	
    protected Texture mFrontTex = null;
	protected bool mHasTouched = false;
	protected float mRadius = 0;
	protected int mHasTouchedFinger = -1;

	public Vector2 touchMoved = Vector2.zero;
	protected Vector2 mCenter = Vector2.zero;
	protected Vector2 mFrontCenter = Vector2.zero;
    
	public JoyStick()
	{
		rect = new Rect(0, 0, 1, 1);
	}

	public override void setLayout(float x, float y, float w, float h, GUIAlign a)
	{
        // Only width and height are scaled here; x and y pass to the base unscaled.
        w = w * DataMgr.uiSclX;
        h = h * DataMgr.uiSclY;
        base.setLayout(x, y, w, h, a);
        
		this.mCenter.x = rect.x + rect.width * 0.5f;
		this.mCenter.y = rect.y + rect.height * 0.5f;
        
		mFrontTex = normalTex;
		mFrontCenter = mCenter;
		
		// Radius is half the shorter side, e.g. a 200 by 150 rect gives 75.
		mRadius = (rect.width > rect.height ? rect.height : rect.width);
		mRadius *= 0.5f;
	}

	//-------------------------------------------------------------------------

	public int usedID()
	{
		return mHasTouchedFinger;
	}

	public void onGUI(GUIStyle style)
	{
		if(!visible)
		{
			// Hiding the stick mid-touch releases it so touchMoved does not stay stuck at its last
			// offset.
			if(mHasTouched)
			{
				this.mHasTouched = false;
				this.mHasTouchedFinger = -1;
				this.mFrontTex = normalTex;
				this.mFrontCenter = mCenter;
				this.touchMoved = Vector2.zero;
			}
			return;
		}
		
		if(Event.current.type == EventType.Repaint)
		{
			this.draw(style);
		}
		else if(Event.current.type == EventType.mouseDown)
		{
			this.onPressedDown(Event.current.button);
		}
		else if(Event.current.type == EventType.mouseUp)
		{
			onPressedUp(Event.current.button);
		}
	}

	//-------------------------------------------------------------------------

	public void onDraw()
	{	
		if(!mHasTouched) return;
		
		if(Input.touchCount <= 0)
		{
			mHasTouched = false;
			mHasTouchedFinger = -1;
			mFrontTex = normalTex;
			mFrontCenter = mCenter;
			touchMoved = Vector2.zero;
			return;
		}
		
		Vector2 p = Vector2.zero;
		bool find = false;
		foreach(Touch t in Input.touches)
		{
			if(t.fingerId == this.mHasTouchedFinger && t.phase == TouchPhase.Moved)
			{
				find = true;
				p = t.position;
			}
		}
		// If the captured finger did not move this frame, the knob keeps its last position and
		// touchMoved its last value.
		if(!find) return;
		
		mHasTouched = true;
		mFrontTex = hoverTex;

		mFrontCenter.x = p.x;
		// Touch positions count y from the bottom of the screen while GUI counts from the top, so
		// y is flipped.
		mFrontCenter.y = Screen.height - p.y;
		// A knob farther than the radius from the centre is pulled back onto the circle along the
		// same direction.
		if((mFrontCenter - mCenter).sqrMagnitude > mRadius * mRadius)
		{
			mFrontCenter = mCenter + (mFrontCenter - mCenter).normalized * mRadius;
		}
		
		touchMoved.x = mFrontCenter.x - mCenter.x;
		touchMoved.y = mFrontCenter.y - mCenter.y;

		// Dead zone: each axis is zeroed while its offset is at most a fifth of the radius, so
		// with radius 75 offsets up to 15 pixels read as 0.
		touchMoved.x = Mathf.Abs(touchMoved.x * 5) <= mRadius ? 0 : touchMoved.x;
		touchMoved.y = Mathf.Abs(touchMoved.y * 5) <= mRadius ? 0 : touchMoved.y;
	}

	//-------------------------------------------------------------------------

	public void onPressedDown(int btn)
	{
		bool find = false;
		Vector3 p = Vector3.zero;
		
		foreach(Touch t in Input.touches)
		{
            // Only a touch that begins inside the rect while no finger is held is captured, and of
            // several such touches only the first in the list.
            if (t.phase == TouchPhase.Began && !mHasTouched && !find && contains(t.position))
            {
				mHasTouchedFinger = t.fingerId;
				find = true;
				p = t.position;
			}
		}
		
		if(find)
		{
			this.mHasTouched = true;
			this.mFrontTex = this.hoverTex;
			
			mFrontCenter.x = p.x;
			mFrontCenter.y = Screen.height - p.y;
			if((mFrontCenter - mCenter).sqrMagnitude > mRadius * mRadius)
			{
				mFrontCenter = mCenter + (mFrontCenter - mCenter).normalized * mRadius;
			}
			touchMoved.x = mFrontCenter.x - mCenter.x;
			touchMoved.y = mFrontCenter.y - mCenter.y;
	
			touchMoved.x = Mathf.Abs(touchMoved.x * 5) <= mRadius ? 0 : touchMoved.x;
			touchMoved.y = Mathf.Abs(touchMoved.y * 5) <= mRadius ? 0 : touchMoved.y;
		}
	}

	//-------------------------------------------------------------------------

	public void onPressedUp(int btn)
	{
		// Release when no touches remain or the captured finger ended or was canceled; other
		// fingers lifting leave the stick held.
		bool release = (Input.touchCount == 0);
		foreach(Touch t in Input.touches)
		{
			if(t.fingerId == this.mHasTouchedFinger)
			{
				if(t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
				{
					release = true;
					break;
				}
			}
		}
		
		if(!release) return;
		
		this.mHasTouched = false;
		mHasTouchedFinger = -1;
		mFrontTex = normalTex;
		mFrontCenter = mCenter;
		touchMoved = Vector2.zero;
	}
	
	//-------------------------------------------------------------------------
	public void draw(GUIStyle style)
	{
		this.onDraw();

        if (backTex)
            GUI.DrawTexture(new Rect(this.mCenter.x - backTex.width * 0.5f * DataMgr.uiSclX, this.mCenter.y - backTex.height * 0.5f * DataMgr.uiSclY, backTex.width * DataMgr.uiSclX, backTex.height * DataMgr.uiSclY), backTex);
        // The knob is drawn 128 scaled pixels square centred on its current position, the base at
        // its texture's own size scaled around the fixed centre.
        if (mFrontTex)
            GUI.DrawTexture(new Rect(this.mFrontCenter.x - 64 * DataMgr.uiSclX, this.mFrontCenter.y - 64 * DataMgr.uiSclY, 128 * DataMgr.uiSclX, 128 * DataMgr.uiSclY), mFrontTex);
	}
}
