/*
 * Keeps a scoreboard of players sorted by kills then deaths, draws one page of it with rank, team
 * logo, name, country flag and kills/deaths, and lets a touch drag scroll the page. addScoreItem
 * creates or accumulates an entry and re-sorts the list. onGUI feeds mouse events into the scroll
 * handlers, which track one finger and move mShowIndex one row per touch move of at least half a
 * pixel. A quick release arms an auto-scroll that update plays out in timed steps. Rows are drawn
 * only on repaint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ScoreItem
{
	public int id;
	public string name;
	public Texture flag;
	public Vector2 flagStartOffset;
	public int kills;
	public int death;
	public int teamid;
	public GUIStyle style=new GUIStyle();
}
public class ScoreItemSorter:IComparer<ScoreItem>
{
	/// <summary>
	/// Kills descending, then deaths ascending: (10 kills, 3 deaths) comes before (8, 1), and (5,
	/// 2) before (5, 4).
	/// </summary>
	public int Compare(ScoreItem a,ScoreItem b)
	{
		int result=b.kills.CompareTo(a.kills);
		if(result==0)
		{
			return a.death.CompareTo(b.death);
		}
		return result;
	}
}
public class ScoreFrame : UIElement
{
	public delegate void OnBtnClicked(string btnName);
	public event OnBtnClicked onBtnClicked;
	
	public Languager lan;
	
	protected List<ScoreItem> mSortedItems;
	public string text=string.Empty;

	/// <summary>
	/// Index of the first visible row; the scroll handlers keep it within 0..Count-pageSize and
	/// drawScoreItems raises negatives to 0.
	/// </summary>
	protected int mShowIndex=0;
	public int pageSize=9;
	public int autoMoveSize=4;
	protected int mAutoMoveCounter=0;
	
	protected bool mMoveStarted=false;
	protected bool mAutoMoveStarted=false;
	/// <summary>
	/// fingerId of the tracked touch, or -1 when none; a new drag starts only while it is -1.
	/// </summary>
	protected int mLastPressedFinger=-1;
	protected float mMoveStartedY=0;
	/// <summary>
	/// Holds a realtimeSinceStartup timestamp from touch start until release, then is reset to 0
	/// and reused by update to accumulate frame time.
	/// </summary>
	protected float mAutoMoveTimer=0;
	protected float mAutoMoveStartedY=0;
	protected int mAutoMoveDirection=1;
	/// <summary>
	/// A release arms auto-scroll only if it comes less than this many seconds after the touch
	/// began.
	/// </summary>
	protected float mAutoMoveOpenTime=0.6f;
	

    protected Rect mListRect;
    protected Rect mCloseRect;
	protected Texture2D[] mTeamlogos=new Texture2D[2];
	public ScoreFrame() : base()
	{
		mSortedItems=new List<ScoreItem>();
		mShowIndex=0;
		mMoveStarted=false;
		mLastPressedFinger=-1;
		mListRect=rect;
		// Slots 0 and 1 are the logos for teamid 1 and 2.
		mTeamlogos[0]=Resources.Load("ui/teamlogo1") as Texture2D;
		mTeamlogos[1]=Resources.Load("ui/teamlogo2") as Texture2D;
	}
	/// <summary>
	/// An unknown id creates an entry; a known id adds kills and death to its totals and ignores
	/// the other arguments. The list is re-sorted on every call.
	/// </summary>
	public void addScoreItem(int id,string name,int kills,int death,int teamid,string ctry)
	{
		ScoreItem wantToChange=null;
		foreach(ScoreItem i in mSortedItems)
		{
			if(i.id==id)
			{
				wantToChange=i;
				break;
			}
		}
		if(wantToChange==null)
		{
			wantToChange=new ScoreItem();
			wantToChange.id=id;
			wantToChange.name=name;
			// lan must be set and return a flag for ctry, because the flag's height is read below.
			wantToChange.flag=lan.ctryFlag(ctry);
			wantToChange.teamid=teamid;
			wantToChange.kills=kills;
			wantToChange.death=death;
			wantToChange.style.font=lan.strFont(name);
			wantToChange.style.normal.textColor=new Color(1f,1f,1f,0.4f);
			wantToChange.style.alignment=TextAnchor.MiddleLeft;
			// x is the name's text width, so the flag is drawn right after the name; y centers the
			// flag, e.g. text 20 high and flag 12 high gives 4.
			wantToChange.flagStartOffset=wantToChange.style.CalcSize(new GUIContent(name));
			wantToChange.flagStartOffset.y=(wantToChange.flagStartOffset.y-wantToChange.flag.height)*0.5f;
			mSortedItems.Add(wantToChange);
		}
		else
		{
			wantToChange.kills+=kills;
			wantToChange.death+=death;
		}
		
		mSortedItems.Sort(new ScoreItemSorter());
	}
	public void removeScoreItem(int id)
	{
		foreach(ScoreItem i in mSortedItems)
		{
			if(i.id==id)
			{
				// Breaking right after Remove is required: continuing the foreach over the
				// modified list would throw.
				mSortedItems.Remove(i);
				break;
			}
		}
	}
	public override void setLayout(float x, float y, float w, float h, GUIAlign a)
	{
		setLayout(a,new Rect(x,y,w,h),null);
        mListRect = rector(0, 0, rect.width*0.8f, rect.height, GUIAlign.Top, this);

        mCloseRect = rector(-5, 5, 128 * DataMgr.uiSclX, 32 * DataMgr.uiSclY, GUIAlign.RightTop, this);
        
	}
	public void onGUI(GUISkin skin)
	{
		if(!visible)
		{
			return;
		}
		// Mouse events only trigger the handlers; positions come from Input.touches, and from
		// Input.mousePosition once no touch remains.
		if(Event.current.type==EventType.MouseDown)
		{
			onScrollStart(Event.current.button);
		}
		else if(Event.current.type==EventType.MouseUp)
		{
			onScrollEnd(Event.current.button);
		}
		else if(Event.current.type==EventType.MouseDrag)
		{
			onScrolling(0);
		}


        GUI.Box(rect, text, skin.box);

        if (GUI.Button(mCloseRect, "X", skin.button))
        {
            if (onBtnClicked != null)
                onBtnClicked("ScoreFrame_Closed");
        }
		
		// Rows are drawn only on repaint, after the box and close button have seen every event
		// type.
		if(Event.current.type!=EventType.repaint)
		{
			return;
		}
		drawScoreItems(skin);
	}
	public void update()
	{
		if(!visible)
		{
			return;
		}
		// Auto-scroll runs only while no drag is active and after a quick release armed it.
		if(mMoveStarted)
		{
			return;
		}
		if(!mAutoMoveStarted)
		{
			return;
		}
		// Stops after autoMoveSize steps, by default 4 steps of 0.06 s, one row each.
		if(mAutoMoveCounter>=autoMoveSize)
		{
			mAutoMoveTimer=0;
			mAutoMoveCounter=0;
			mAutoMoveStarted=false;
			return;
		}
		// Steps only while the index is strictly between 0 and Count-pageSize, so auto-scroll
		// never moves past either end.
		if(mShowIndex>0&&mShowIndex<mSortedItems.Count-pageSize)
		{
			if(mAutoMoveTimer>=0.06f)
			{
				mAutoMoveTimer=0;
				mAutoMoveCounter++;
				mShowIndex+=mAutoMoveDirection;
			}
			else
			{
				mAutoMoveTimer+=Time.deltaTime;
			}
		}
	}
	private void drawScoreItems(GUISkin skin)
	{
		Color col=Color.white;
		col.a=0.6f;
		skin.label.normal.textColor=col;
        // Rows are a tenth of the list height and start one row below the list's top.
        Rect r = mListRect;
        r.height = mListRect.height * 0.1f;
        r.y += mListRect.height * 0.1f;
        
        Rect flagRect = r;
		mShowIndex=mShowIndex<=0?0:mShowIndex;
		// i stays 0, so the loop covers pageSize rows from mShowIndex and returns early at the
		// list end: index 3, pageSize 9 and 10 items draw ranks 4 to 10.
		for(int i=0,j=mShowIndex;j<mShowIndex+pageSize+i;j++)
		{
			if(j>=mSortedItems.Count)
			{
				return;
			}
			ScoreItem si=mSortedItems[j];
            r.width = 40*DataMgr.uiSclX;
            GUI.Label(r, (j + 1).ToString(), skin.label);
            r.x += r.width;
            r.width = 40 * DataMgr.uiSclX;
		    Rect teamLogoRect = r;
		    // teamid must be 1 or 2, since it picks mTeamlogos[teamid-1].
		    teamLogoRect.width=DataMgr.uiSclX*mTeamlogos[si.teamid-1].width;
		    teamLogoRect.height=DataMgr.uiSclY*mTeamlogos[si.teamid-1].height;
            teamLogoRect.y += (r.height-teamLogoRect.height) * 0.5f;
		    GUI.DrawTexture(teamLogoRect,mTeamlogos[si.teamid-1]);

		    r.x += r.width;
            r.width = 210*DataMgr.uiSclX;
		    si.style.Draw(r,si.name,false,false,false,false);
			
			flagRect=r;
			flagRect.x+=si.flagStartOffset.x+3;
			si.style.Draw(flagRect,si.flag,false,false,false,false);
			
            r.x += r.width;
            r.width = 160 * DataMgr.uiSclX;
            GUI.Label(r, si.kills + "/" + si.death, skin.label);
            r.x = mListRect.x;
            r.y += r.height;
		}
	}
	private void onScrollStart(int btn)
	{
		// Only the first touch that begins inside the list is tracked, and only while no other
		// finger is tracked.
		foreach(Touch i in Input.touches)
		{
			if(mLastPressedFinger!=-1)
				break;
			if(i.phase!=TouchPhase.Began)
				continue;
			if(contains(i.position,mListRect))
			{
				mMoveStarted=true;
				mLastPressedFinger=i.fingerId;
				mMoveStartedY=i.position.y;
				mAutoMoveStartedY=mMoveStartedY;
				mAutoMoveStarted=false;
				mAutoMoveTimer=Time.realtimeSinceStartup;
				mAutoMoveCounter=0;
				break;
			}
		}
	}
	private void onScrolling(int btn)
	{
		if(!mMoveStarted)
		{
			return;
		}
		// With no touches left, as under mouse input, the drag ends and the quick-release test
		// uses the mouse position.
		if(Input.touchCount<=0)
		{
			mMoveStarted=false;
			mLastPressedFinger=-1;
			mMoveStartedY=0;
			if(Input.mousePosition.y!=mAutoMoveStartedY&&Time.realtimeSinceStartup-mAutoMoveTimer<mAutoMoveOpenTime)
			{
				mAutoMoveStarted=true;
				mAutoMoveDirection=Input.mousePosition.y>mAutoMoveStartedY?1:-1;
			}
			mAutoMoveTimer=0;
			return;
		}
		foreach(Touch i in Input.touches)
		{
			if(i.fingerId!=mLastPressedFinger)
			{
				continue;
			}
			if(i.phase!=TouchPhase.Moved)
			{
				break;
			}
			if(contains(i.position,mListRect))
			{
				// Each move event of at least half a pixel shifts one row whatever its distance,
				// and the reference y moves to the current position; upward motion (higher y)
				// increases the index.
				if(i.position.y-mMoveStartedY>=0.5f)
				{
					mShowIndex++;
					mMoveStartedY=i.position.y;
					mAutoMoveDirection=1;
				}
				else if(i.position.y-mMoveStartedY<=-0.5f)
				{
					mShowIndex--;
					mMoveStartedY=i.position.y;
					mAutoMoveDirection=-1;
				}
				// With fewer items than pageSize this sets a negative index, which drawScoreItems
				// raises back to 0.
				if(mShowIndex>=mSortedItems.Count-pageSize)
				{
					mShowIndex=mSortedItems.Count-pageSize;
				}
				else if(mShowIndex<=0)
				{
					mShowIndex=0;
				}
			}
			else
			{
				mMoveStarted=false;
				mLastPressedFinger=-1;
				mMoveStartedY=0;
				// Leaving the list ends the drag. Example: touch began at y=300 and left at y=340
				// within 0.6 s, so auto-scroll arms with direction +1.
				if( i.position.y!=mAutoMoveStartedY&&Time.realtimeSinceStartup-mAutoMoveTimer<mAutoMoveOpenTime)
				{
					mAutoMoveStarted=true;
					mAutoMoveDirection=i.position.y>mAutoMoveStartedY?1:-1;
				}
				mAutoMoveTimer=0;
			}
			break;
		}
	}
	private void onScrollEnd(int btn)
	{
		foreach(Touch i in Input.touches)
		{
			if(i.fingerId==mLastPressedFinger)
			{
				// A release outside the list is ignored here; onScrolling already ends drags that
				// leave the list.
				if(!contains(i.position,mListRect))
				{
					break;
				}
				mMoveStarted=false;
				mLastPressedFinger=-1;
				mMoveStartedY=0;
				if(i.position.y!=mAutoMoveStartedY&&Time.realtimeSinceStartup-mAutoMoveTimer<mAutoMoveOpenTime)
				{
					mAutoMoveStarted=true;
					mAutoMoveDirection=i.position.y>mAutoMoveStartedY?1:-1;
				}
				mAutoMoveTimer=0;
				break;
			}
		}
	}
}
