/*
 * Draws a box with the server's two top-10 lists in IMGUI. setLayout works out every rect once
 * from the frame's own rect. onGUI, called on each GUI pass, draws gs.topKills and gs.topRanks
 * side by side and raises onBtnClicked with "Top10Frame_OK" when OK is pressed. setLayout must run
 * before onGUI, or every rect is empty.
 */
using UnityEngine;
using System.Collections;

// the server's top 10 lists (by kills and by rank), closed with OK
public class Top10Frame : UIElement
{
	public GameServer gs;

	public delegate void OnBtnClicked(string btnName, object arg = null);
	public event OnBtnClicked onBtnClicked;

	protected Rect mBoxRect;
	protected Rect mKillsRect;
	protected Rect mRanksRect;
	protected Rect mOKRect;
	//-------------------------------------------------------------------------
	public Top10Frame()
	{
	}
	//-------------------------------------------------------------------------
	public override void setLayout(float x, float y, float w, float h, GUIAlign a)
	{
		base.setLayout(x, y, w, h, a);
		
		// The box is 90% of the frame, centred. Each list is 47% of its width and 70% of its
		// height, inset ten scaled pixels from the left or right edge, and OK sits ten scaled
		// pixels above the bottom.
		mBoxRect = rector(0, 0, rect.width * 0.9f, rect.height * 0.9f, GUIAlign.Center, this);
		mKillsRect = rector(10 * DataMgr.uiSclX, 0, mBoxRect.width * 0.47f, mBoxRect.height * 0.7f, GUIAlign.Left, mBoxRect);
		mRanksRect = rector(-10 * DataMgr.uiSclX, 0, mKillsRect.width, mKillsRect.height, GUIAlign.Right, mBoxRect);
		mOKRect = rector(0, -10 * DataMgr.uiSclY, 200 * DataMgr.uiSclX, 60 * DataMgr.uiSclY, GUIAlign.Bottom, mBoxRect);
	}
	//-------------------------------------------------------------------------
	public void onGUI(GUISkin skin)
	{
		if(!visible) return;
		
		GUI.Box(mBoxRect, gs.lan.str("TOP10"), skin.box);
		
		this.drawList(mKillsRect, gs.lan.str("Killed"), gs.topKills, skin);
		this.drawList(mRanksRect, gs.lan.str("Rank"), gs.topRanks, skin);
		
		if(GUI.Button(mOKRect, gs.lan.str("OK"), skin.button) && onBtnClicked != null)
		{
			onBtnClicked("Top10Frame_OK");
		}
	}
	//-------------------------------------------------------------------------
	// title row, then one row a player: place, rank icon, flag, name, kills
	private void drawList(Rect r, string title, ArrayList list, GUISkin skin)
	{
		// Eleven rows: the title plus at most ten entries, so longer lists are cut at ten.
		float rowH = r.height / 11;
		Rect row = new Rect(r.x, r.y, r.width, rowH);
		
		// The skin's label style is shared, so its alignment is saved here and restored at the
		// end.
		TextAnchor anc = skin.label.alignment;
		skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(row, title, skin.label);
		
		skin.label.alignment = TextAnchor.MiddleLeft;
		for(int i = 0; i < list.Count && i < 10; i++)
		{
			Top10Item item = list[i] as Top10Item;
			row.y += rowH;
			
			Rect c = new Rect(row.x, row.y, row.width * 0.1f, rowH);
			GUI.Label(c, (i + 1).ToString(), skin.label);
			
			c.x += c.width;
			c.width = rowH;
			if(item.rank) GUI.DrawTexture(c, item.rank);
			
			c.x += c.width;
			c.width = row.width * 0.1f;
			// The flag is centred in its cell and never drawn larger than either the cell or its
			// scaled texture size.
			if(item.tex) GUI.DrawTexture(Rector.rect(Mathf.Min(c.width, item.tex.width * DataMgr.uiSclX), Mathf.Min(rowH, item.tex.height * DataMgr.uiSclY), c, GUIAlign.Center), item.tex);
			
			c.x += c.width;
			// The name takes what is left before the kills column: with a 400-wide row and 30-high
			// rows, place 40, rank 30 and flag 40 leave 400 - 110 - 60 = 230.
			c.width = row.xMax - c.x - row.width * 0.15f;
			GUI.Label(c, item.name, item.style);
			
			c.x += c.width;
			c.width = row.width * 0.15f;
			GUI.Label(c, item.kills.ToString(), skin.label);
		}
		skin.label.alignment = anc;
	}
}
