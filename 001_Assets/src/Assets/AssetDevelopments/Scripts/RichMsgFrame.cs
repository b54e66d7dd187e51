/*
 * Shows a fixed stack of fading rich-text chat lines plus an optional chat input row, and reports
 * the input row's button presses as named events. The addMessage and addFormatedStr overloads
 * build one Message from text sectors (strings drawn in a font lan picks) or texture sectors
 * (flags). Each Message is pushed into slot 0, moving older lines down and dropping the oldest.
 * onGUI handles the input row on every event but draws and fades the lines only on repaint,
 * clearing a line once its alpha reaches zero. setLayout must run before onGUI so the input and
 * button rects are set.
 */
using UnityEngine;
using System.Collections;

public class RichMsgFrame : UIElement
{
	public delegate void OnBtnClicked(string btnName);
	public event OnBtnClicked onBtnClicked;
	
	/// <summary>
	/// Supplies fonts, flag textures and localized labels; when null, addStrSector drops every
	/// string sector, and drawChatBox reads its labels from it while the chat box is shown.
	/// </summary>
	public Languager lan;
	
	/// <summary>
	/// Read only by the constructor to size mMsgs; changing it afterwards does not resize the
	/// stack.
	/// </summary>
	public int maxLine=5;
	/// <summary>
	/// Slot 0 is the newest line and is drawn at the top; higher slots hold older lines drawn
	/// lower.
	/// </summary>
	protected Message[] mMsgs;

    protected Rect inputRect;
    protected Rect chatSendRect;
    protected Rect chatNameRect;
	public bool chatShow=false;
	public ChatTarget chatTarget=new ChatTarget();

	public string chatMsg=string.Empty;
	
	/// <summary>
	/// One on-screen line: an ordered list of sectors drawn left to right; its color is used only
	/// for its alpha, which fades the whole line at once.
	/// </summary>
	public class Message
	{
		public bool empty=true;
		public MessageTypeForGame type;
		public Color color=Color.white;
		public ArrayList mss=new ArrayList();
		public Message(){}
		/// <summary>
		/// Returns the line to the empty state so onGUI skips it.
		/// </summary>
		public void clear()
		{
			type=MessageTypeForGame.Normal;
			empty=true;
			mss.Clear();
		}
		/// <summary>
		/// A text sector is added only when lan finds a font for the string; its width, measured
		/// with that font, is what draw advances by, so unmatched strings vanish without leaving a
		/// gap.
		/// </summary>
		public void addStrSector(string str,Color col,Languager lan)
		{
			if(lan==null)return;
			Font font=lan.strFont(str);
			if(font!=null)
			{
				MsgSector ms=new MsgSector();
				ms.str=str;
				ms.col=col;
				ms.style.font=font;
				ms.length=ms.style.CalcSize(new GUIContent(str)).x;
				mss.Add(ms);
			}
		}
		public void addTexSector(Texture tex)
		{
			if(tex==null)return;
			MsgSector ms=new MsgSector();
			ms.str=string.Empty;
			ms.tex=tex;
			// Texture sectors advance by the texture's pixel width, unscaled.
			ms.length=tex.width;
			mss.Add(ms);
		}
		/// <summary>
		/// Sectors sit side by side: lengths 40 and 25 put the second at rect.x+40 and anything
		/// after it at rect.x+65.
		/// </summary>
		public void draw(Rect rect)
		{
			for(int i=0;i<mss.Count;i++)
			{
				MsgSector ms=mss[i] as MsgSector;
				ms.draw(rect,color.a);
				rect.x+=ms.length;
			}
		}
	}
	public RichMsgFrame()
	{
		// maxLine already holds its field-initializer value here, so the stack gets 5 slots by
		// default; every slot is pre-filled so onGUI never meets a null.
		mMsgs=new Message[maxLine];
		for(int i=0;i<mMsgs.Length;i++)
		{
			mMsgs[i]=new Message();
		}
	}
	public void update()
	{
	}
	public override void setLayout(float x, float y, float w, float h, UIElement parent,GUIAlign al,GUIAlign alp)
	{
		base.setLayout(x,y,w,h,parent,al,alp);
        inputRect = rector(0, 0, Screen.width * 0.6f, 32, GUIAlign.Center);
        // Both button rects are anchored to inputRect, so it must be computed first.
        chatSendRect = rector(5, 0, Screen.width * 0.18f, 36, inputRect, GUIAlign.Left, GUIAlign.Right);

        chatNameRect = rector(-5, 0, Screen.width * 0.18f, 36, inputRect, GUIAlign.Right, GUIAlign.Left);
	}
	public void onGUI(GUISkin skin)
	{
		if(!visible)
		{
			return;
		}
		// The chat box is drawn before the repaint check because its text field and buttons must
		// also see input and layout events to work.
		drawChatBox(skin);
		if(Event.current.type!=EventType.repaint)return;
		for(int i=0;i<mMsgs.Length;i++)
		{
			if(mMsgs[i].empty)continue;
			// Lines stack downward 32 scaled units apart, e.g. slot 2 is drawn at
			// rect.y+64*uiSclY.
			mMsgs[i].draw(new Rect(rect.x,rect.y+32*i*DataMgr.uiSclY,rect.width,rect.height));
			// Fading is counted in repaints, not time: a line starting at alpha 1 is cleared after
			// about 1000 repaints.
			mMsgs[i].color.a-=0.001f;
			if(mMsgs[i].color.a<=0)
			{
				mMsgs[i].clear();
			}
		}
	}

	private void drawChatBox(GUISkin skin)
	{
		// The button font and text color are changed below and restored at the end, so later
		// controls drawn with this skin are not affected.
		Font tempFont=skin.button.font;
		Color tempFocusCol=skin.button.normal.textColor;
		
		if(chatShow)
		{
            skin.button.normal.textColor = Color.white;
		    string str=GUI.TextField(inputRect, chatMsg, skin.textField);
			if(str!=chatMsg)
			{
				// An edit is kept only if the new text measures at most 1.2 times the field width;
				// a longer result is discarded and the previous chatMsg stays.
				if(skin.textField.CalcSize(new GUIContent(str)).x<=inputRect.width*1.2f)
				{
					chatMsg=str;
				}
			}

            if (GUI.Button(chatSendRect, lan.str("Send"), skin.button))
		    {
		        // The event fires before chatMsg is cleared, so a handler can still read the typed
		        // text.
		        if (onBtnClicked != null)
		            onBtnClicked("ChatBox_Send");
				chatMsg=string.Empty;
				chatShow=false;
		    }
			string chatobj=lan.str("All");
			// id 0 shows the localized "All" label; any other id shows the target's name in the
			// target's own font.
			if(chatTarget.id!=0)
			{
				chatobj=chatTarget.name;
				skin.button.font=chatTarget.font;
			}
		    if (GUI.Button(chatNameRect, chatobj, skin.button))
		    {
                if (onBtnClicked != null)
                    onBtnClicked("ChatBox_Next");
		    }
			skin.button.font=tempFont;
			skin.button.normal.textColor=tempFocusCol;
		}
	}
	/// <summary>
	/// Unlisted message types fall back to white, same as Normal.
	/// </summary>
	public Color messageColor(MessageTypeForGame t)
	{
		switch(t)
		{
		case MessageTypeForGame.Normal:
			return Color.white;
		case MessageTypeForGame.System:
			return Color.yellow;
		case MessageTypeForGame.Chat:
			return Color.green;
		}
		return Color.white;
	}
	public void addMessage(string str,MessageTypeForGame t)
	{
		addMessage(str,messageColor(t));
	}
    public void addMessage(string str)
    {
        addMessage(str, MessageTypeForGame.Normal);
    }
    public void addMessage(string str, Color col)
    {
        Message temp;
        Message te = new Message();
        te.empty = false;
        te.addStrSector(str, col, lan);
        // Rotation trace with slots [A,B,C,D,E] and new line N: slot 0 gets N while te takes A,
        // slot 1 gets A, and so on, until E is left in te and dropped.
        for (int i = 0; i < mMsgs.Length; i++)
        {
            temp = mMsgs[i];
            mMsgs[i] = te;
            te = temp;
        }
    }
    public void addMessage(string str1, string str2, Color col)
    {
        Message temp;
        Message te = new Message();
        te.empty = false;
        te.addStrSector(str1, col, lan);
        te.addStrSector(str2, col, lan);

        for (int i = 0; i < mMsgs.Length; i++)
        {
            temp = mMsgs[i];
            mMsgs[i] = te;
            te = temp;
        }
    }
    public void addMessage(string str1, string str2, string str3, Color col)
    {
        Message temp;
        Message te = new Message();
        te.empty = false;
        te.addStrSector(str1, col, lan);
        te.addStrSector(str2, col, lan);
        te.addStrSector(str3, col, lan);

        for (int i = 0; i < mMsgs.Length; i++)
        {
            temp = mMsgs[i];
            mMsgs[i] = te;
            te = temp;
        }
    }
    public void addMessage(string str1, string str2, string str3, string str4, Color col)
    {
        Message temp;
        Message te = new Message();
        te.empty = false;
        te.addStrSector(str1, col, lan);
        te.addStrSector(str2, col, lan);
        te.addStrSector(str3, col, lan);
        te.addStrSector(str4, col, lan);

        for (int i = 0; i < mMsgs.Length; i++)
        {
            temp = mMsgs[i];
            mMsgs[i] = te;
            te = temp;
        }
    }
    public void addMessage(string str1,string str2,string str3,string str4,string str5,Color col)
    {
        Message temp;
        Message te = new Message();
        te.empty = false;
        te.addStrSector(str1, col, lan);
        te.addStrSector(str2, col, lan);
        te.addStrSector(str3, col, lan);
        te.addStrSector(str4, col, lan);
        te.addStrSector(str5, col, lan);

        for (int i = 0; i < mMsgs.Length; i++)
        {
            temp = mMsgs[i];
            mMsgs[i] = te;
            te = temp;
        }
    }
    public void addMessage(string[] strs,Color col)
    {
        // An empty array adds nothing; a null array throws on Length.
        if (strs.Length <= 0)
            return;
        Message temp;
        Message te = new Message();
        te.empty = false;
        for (int i = 0; i < strs.Length; i++)
        {
            te.addStrSector(strs[i], col, lan);
        }
        for (int i = 0; i < mMsgs.Length; i++)
        {
            temp = mMsgs[i];
            mMsgs[i] = te;
            te = temp;
        }
    }
	/// <summary>
	/// Parses '|'-separated segments of the form type:text[:color]. Type 0 adds text in the given
	/// color unless a third field sets one through Utility.strToColor, type 1 adds the flag texture
	/// lan returns for the text, and type 2 is skipped.
	/// </summary>
	public void addFormatedStr(string str,Color color)
	{
		// 0:this is test data|1:ctex.english|0:yeah|2:1000~2~100
		if(str.Length<=0)
			return;
		string[] strs=str.Split("|"[0]);
		if(strs.Length<=0)
			return;

		Message temp;
		Message te = new Message();
		te.empty = false;
		for (int i = 0; i < strs.Length; i++)
		{
			string[] temps=strs[i].Split(":"[0]);
			// Segments with no ':' are skipped; a non-numeric type makes int.Parse throw, aborting
			// the whole call.
			if(temps.Length<=1)
				continue;
			int type=int.Parse(temps[0]);
			// Types outside 0..2 are dropped, e.g. "5:abc" adds nothing.
			if(type<0||type>2)
				continue;
			if(type==0)
			{
				if(temps[1].Length<=0)
					continue;
				Color c=color;
				if(temps.Length>=3)
				{
					c=Utility.strToColor(temps[2]);
				}
				te.addStrSector(temps[1],c,lan);
			}
			else if(type==1)
			{
				te.addTexSector(lan.ctryFlag(temps[1]));
			}
			else if(type==2)
			{
				continue;
			}
		}
		
		// The message is pushed even if every segment was skipped, taking a slot as a line with no
		// sectors.
		for (int i = 0; i < mMsgs.Length; i++)
		{
			temp = mMsgs[i];
			mMsgs[i] = te;
			te = temp;
		}
	}

    /// <summary>
    /// Same parsing as the overload above, except that type-0 text defaults to white when no color
    /// field is given.
    /// </summary>
    public void addFormatedStr(string str)
    {
        // 0:this is test data|1:ctex.english|0:yeah|2:1000~2~100
        if (str.Length <= 0)
            return;
        string[] strs = str.Split("|"[0]);
        if (strs.Length <= 0)
            return;

        Message temp;
        Message te = new Message();
        te.empty = false;
        for (int i = 0; i < strs.Length; i++)
        {
            string[] temps = strs[i].Split(":"[0]);
            if (temps.Length <= 1)
                continue;
            int type = int.Parse(temps[0]);
            if (type<0 || type>2)
                continue;
            if (type == 0)
            {
                if (temps[1].Length <= 0)
                    continue;
                Color c=Color.white;
                if (temps.Length >= 3)
                {
                    c = Utility.strToColor(temps[2]);
                }
                te.addStrSector(temps[1], c, lan);
            }
            else if (type == 1)
            {
                te.addTexSector(lan.ctryFlag(temps[1]));
            }
            else if (type == 2)
            {
                continue;
            }
        }

        for (int i = 0; i < mMsgs.Length; i++)
        {
            temp = mMsgs[i];
            mMsgs[i] = te;
            te = temp;
        }
    }
}
