/*
 * Fixed-size list of recent game messages, newest first, each carrying text, a type and a colour.
 * The array is sized from maxLine when constructed and filled with empty entries, and each
 * addMessage overload pushes a new entry in at the front.
 */
using UnityEngine;

public class MessageFrame : UIElement
{
	public class Message
	{
		public MessageTypeForGame type;
		public int teamid;
		public string text = string.Empty;
		public bool empty = true;
		public Color color = Color.white;

		//---------------------------------------------------------------------
		public Message()
		{
		}
		
		//---------------------------------------------------------------------
		public void clear()
		{
			type = MessageTypeForGame.Normal;
			text = string.Empty;
			empty = true;
			color = Color.white;
		}
	}
    
	protected Message[] mMsgs = null;	// display the newest messages
	public int maxLine = 5;
    //-------------------------------------------------------------------------
	public MessageFrame()
	{
		// maxLine is read only here, so changing it later does not resize the list.
		mMsgs = new Message[maxLine];
		for(int i = 0; i < mMsgs.Length; i++)
		{
			mMsgs[i] = new Message();
		}
	}
    //-------------------------------------------------------------------------
	public void update()
	{
	}

	//-------------------------------------------------------------------------
	public void onGUI(GUISkin skin)
	{
		if(!visible) return;
	}
	
	//-------------------------------------------------------------------------
	public Color messageColor(MessageTypeForGame t)
	{
        // Normal and any type not listed map to white, System to yellow, Chat to green.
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

	//-------------------------------------------------------------------------
	
	public void addMessage(string str, MessageTypeForGame t)
	{
		Message tmpmsg, msg = new Message();
		msg.type = t;
		msg.text = str;
		msg.empty = false;
		msg.color = messageColor(t);
		
		// Inserting shifts every entry down one slot and drops the last: with five lines
		// [A,B,C,D,E], adding N gives [N,A,B,C,D].
		for(int i = 0; i < mMsgs.Length; i++)
		{
			tmpmsg = mMsgs[i];
			mMsgs[i] = msg;
			msg = tmpmsg;
		}
	}
    //-------------------------------------------------------------------------
	public void addMessage(string str)
	{
		addMessage(str, MessageTypeForGame.Normal);
	}

	//-------------------------------------------------------------------------
	
	public void addMessage(string str, Color col)
	{
		// Same shift as the typed overload, but the caller's colour is used and type keeps its
		// field default.
		Message tmpmsg, msg = new Message();
		msg.text = str;
		msg.empty = false;
		msg.color = col;
		
		for(int i = 0; i < mMsgs.Length; i++)
		{
			tmpmsg = mMsgs[i];
			mMsgs[i] = msg;
			msg = tmpmsg;
		}
	}
}
