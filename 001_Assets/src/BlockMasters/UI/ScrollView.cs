/*
 * Shows one page of fixed-size items from a list and turns a drag into whole-item steps. update,
 * called each frame, runs the press state machine: a press inside the list rect tracks one finger
 * or the mouse, and moving while held scrolls. On release it clicks the item under the last
 * position or, after a quick drag, starts a short automatic scroll. onGUI draws the page starting
 * at mShowIndex.
 */
using UnityEngine;
using System.Collections.Generic;

// a vertical list of ScrollItems inside a rect, scrolled by dragging a touch or the mouse
public class ScrollView
{
	public Vector2 itemSize = new Vector2(128, 128);
	public int autoMoveSize = 4;		// items still scrolled after a quick drag

	public event System.Action<ScrollItem> onItemClicked;

	protected List<ScrollItem> mItems;
	protected Rect mListRect;
	protected int mShowIndex = 0;		// first item shown

	protected bool mPressed = false;
	protected int mPressedFinger = -1;	// -1 for the mouse
	protected bool mDragged = false;
	protected Vector2 mStartPos;		// screen positions, origin at the bottom left
	protected Vector2 mLastPos;
	protected float mStepY = 0;			// y of the last scroll step
	protected float mPressTimer = 0;

	protected bool mAutoMoveStarted = false;
	protected int mAutoMoveDirection = 1;
	protected int mAutoMoveCounter = 0;
	protected float mAutoMoveTimer = 0;
	protected float mAutoMoveOpenTime = 0.6f;
	//-------------------------------------------------------------------------
	public ScrollView()
	{
		mItems = new List<ScrollItem>();
		mListRect = new Rect(0, 0, 0, 0);
	}
	//-------------------------------------------------------------------------
	public void setListRect(Rect r)
	{
		mListRect = r;
		// Keeps the first shown item valid when the rect changes. For example, 10 items of height
		// 128 in a 400-high rect show 3 at a time, so the index stays within 0..7.
		mShowIndex = Mathf.Clamp(mShowIndex, 0, maxIndex());
	}
	//-------------------------------------------------------------------------
	public void clear()
	{
		mItems.Clear();
	}
	//-------------------------------------------------------------------------
	public void addScrollItem(ScrollItem item)
	{
		mItems.Add(item);
	}
	//-------------------------------------------------------------------------
	public ScrollItem scrollItem(int id)
	{
		foreach(ScrollItem item in mItems)
		{
			if(item.id == id) return item;
		}
		return null;
	}
	//-------------------------------------------------------------------------
	public void update()
	{
		foreach(ScrollItem item in mItems)
		{
			item.update();
		}
		// The list may have shrunk since the last frame, so the index is clamped again.
		mShowIndex = Mathf.Clamp(mShowIndex, 0, maxIndex());
		
		Vector2 p;
		bool down = pointer(out p);
		if(!mPressed)
		{
			if(down && contains(p))
			{
				mPressed = true;
				mDragged = false;
				mStartPos = p;
				mLastPos = p;
				mStepY = p.y;
				mPressTimer = 0;
				mAutoMoveStarted = false;
			}
			else
			{
				autoMove();
			}
			return;
		}
		
		if(down)
		{
			mPressTimer += Time.deltaTime;
			mLastPos = p;
			// Moves of up to a quarter item (32 px for 128-high items) still count as a tap.
			if(Mathf.Abs(p.y - mStartPos.y) > itemSize.y * 0.25f) mDragged = true;
			
			// the list follows the finger, an item at a time: up shows the next items
			while(p.y - mStepY > itemSize.y * 0.5f)
			{
				move(1);
				mStepY += itemSize.y;
			}
			while(p.y - mStepY < -itemSize.y * 0.5f)
			{
				move(-1);
				mStepY -= itemSize.y;
			}
			return;
		}
		
		// released
		mPressed = false;
		mPressedFinger = -1;
		// A drag held 0.6 s or longer just stops; a quicker one keeps going in the drag's overall
		// direction.
		if(!mDragged)
		{
			click(mLastPos);
		}
		else if(mPressTimer < mAutoMoveOpenTime)
		{
			mAutoMoveStarted = true;
			mAutoMoveDirection = (mLastPos.y > mStartPos.y ? 1 : -1);
			mAutoMoveCounter = 0;
			mAutoMoveTimer = 0;
		}
	}
	//-------------------------------------------------------------------------
	public void onGUI(GUISkin skin)
	{
		int end = Mathf.Min(mItems.Count, mShowIndex + pageSize());
		for(int i = mShowIndex; i < end; i++)
		{
			mItems[i].draw(itemRect(i), skin);
		}
	}
	//-------------------------------------------------------------------------
	protected int pageSize()
	{
		// A zero or negative item height can't be divided by, so the whole list counts as one
		// page.
		if(itemSize.y <= 0) return mItems.Count;
		return Mathf.Max(1, (int)(mListRect.height / itemSize.y));
	}

	protected int maxIndex()
	{
		return Mathf.Max(0, mItems.Count - pageSize());
	}

	protected void move(int step)
	{
		mShowIndex = Mathf.Clamp(mShowIndex + step, 0, maxIndex());
	}

	protected Rect itemRect(int index)
	{
		return new Rect(mListRect.x + (mListRect.width - itemSize.x) * 0.5f, mListRect.y + (index - mShowIndex) * itemSize.y, itemSize.x, itemSize.y);
	}

	protected bool contains(Vector2 p)
	{
		// Touch and mouse positions count y up from the bottom, and the rect counts it down from
		// the top, so y is flipped.
		return mListRect.Contains(new Vector2(p.x, Screen.height - p.y));
	}
	//-------------------------------------------------------------------------
	// the position of the touch (or mouse) that presses the list; true while it is down
	protected bool pointer(out Vector2 p)
	{
		p = mLastPos;
		if(Input.touchCount > 0)
		{
			foreach(Touch t in Input.touches)
			{
				if(mPressed)
				{
					// While pressed, only the finger that started the press counts. If it is gone,
					// the loop ends and false reports a release at the last position.
					if(t.fingerId != mPressedFinger) continue;
					p = t.position;
					return (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled);
				}
				if(t.phase == TouchPhase.Began && contains(t.position))
				{
					mPressedFinger = t.fingerId;
					p = t.position;
					return true;
				}
			}
			return false;
		}
		// A press started by a finger ends once no touches remain, even if the mouse button is
		// down.
		if(mPressed && mPressedFinger != -1) return false;	// the finger has gone
		
		p = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		if(mPressed) return Input.GetMouseButton(0);
		mPressedFinger = -1;
		// A new mouse press only starts on the frame the button goes down.
		return Input.GetMouseButtonDown(0);
	}
	//-------------------------------------------------------------------------
	protected void click(Vector2 p)
	{
		Vector3 pos = new Vector3(p.x, Screen.height - p.y, 0);	// IMGUI position
		int end = Mathf.Min(mItems.Count, mShowIndex + pageSize());
		for(int i = mShowIndex; i < end; i++)
		{
			Rect r = itemRect(i);
			// Only the first shown item under the point gets the click, and the event fires only
			// when that item's mouseClickedIn agrees.
			if(!r.Contains(pos)) continue;
			
			if(mItems[i].mouseClickedIn(r, pos) && onItemClicked != null)
			{
				onItemClicked(mItems[i]);
			}
			return;
		}
	}
	//-------------------------------------------------------------------------
	protected void autoMove()
	{
		if(!mAutoMoveStarted) return;
		if(mAutoMoveCounter >= autoMoveSize)
		{
			mAutoMoveStarted = false;
			return;
		}
		// Steps once every 0.06 s until autoMoveSize steps are done. It runs only while nothing
		// presses the list, and a new press stops it.
		if(mAutoMoveTimer >= 0.06f)
		{
			mAutoMoveTimer = 0;
			mAutoMoveCounter++;
			move(mAutoMoveDirection);
		}
		else
		{
			mAutoMoveTimer += Time.deltaTime;
		}
	}
}
