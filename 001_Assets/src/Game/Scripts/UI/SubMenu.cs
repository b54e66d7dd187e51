/*
 * Draws a lobby menu with Unity's immediate-mode GUI. The mode field picks what is shown: a main
 * panel with server and player summaries, a paged room list with room details, the player's item
 * slots, or a paged shop with item details. setLayout must run before drawing, because it computes
 * every Rect the drawing helpers use, each one chained from a parent or from the rect before it.
 * The owner fills the public data fields and assigns lan; onGUI reads them on every call. Apart
 * from paging and selection, clicks change no state here and are only reported as string ids
 * through onBtnClicked.
 */
using UnityEngine;
using System;
using System.Collections;

public class SubMenu : UIElement {
	public Languager lan = null;
	
	/// <summary>
	/// Picks the panel onGUI draws: 0 main menu, 1 room list, 2 my items, 3 shop; any other value
	/// draws only the message line.
	/// </summary>
	public int mode = 0;
	
	/// <summary>
	/// Zero-based page index shared by the room list and the shop, so a page left from one list
	/// carries into the other unless the owner resets it.
	/// </summary>
	public int pageIndex = 0;
	/// <summary>
	/// Rows per page. setLayout fills row rect indices 0 to 7, which with the default of 5 gives: 0
	/// Previous, 1 to 5 the rows, 6 Next, 7 Back.
	/// </summary>
	public int pageSize = 5;
	
	public int oldIndex = -1;
	/// <summary>
	/// Absolute index into rooms, items or slots of the highlighted entry; -1 means none, and the
	/// detail panels draw nothing while it is out of range.
	/// </summary>
	public int selected = -1;
	
	/// <summary>
	/// Server totals shown as plain numbers on the main panel.
	/// </summary>
	public int rmNum = 0;
	public int plyNum = 0;
	
	public bool registed = false;
	
	/// <summary>
	/// When non-empty, shown in red and centred at the top above whichever panel is active.
	/// </summary>
	public string msg = String.Empty;
	
	// player info
	public string plyName = string.Empty;
	/// <summary>
	/// Compared with each shop price to colour items green when affordable and red otherwise; a
	/// price equal to money counts as affordable.
	/// </summary>
	public int money = 0;
	public int gold = 0;
	public int kills = 0;
	/// <summary>
	/// Optional; when set it is drawn just after the player's name at the texture's own pixel size.
	/// </summary>
	public Texture flag = null;
	
	// room list
	public ArrayList rooms = new ArrayList();
	
	// map desc
	public MapDesc[] maps;
	
	// items list
	public ArrayList items = new ArrayList();
	
	// items ex
	public ArrayList istores = new ArrayList();
	
	// slots
	public ArrayList slots = null;
	
	// own defines
	protected Rect backRect = new Rect();
	protected Rect msgRect = new Rect();
	
	// sub menu sub sections
	protected Rect subMenuRect = new Rect();
	protected Rect btn1Rect = new Rect();
	protected Rect btn2Rect = new Rect();
	protected Rect btn3Rect = new Rect();
	protected Rect btn4Rect = new Rect();
	protected Rect btn5Rect = new Rect();
	protected Rect btn6Rect = new Rect();
	
	// server info
	protected Rect serverRect = new Rect();
	protected Rect svr1Rect = new Rect();
	protected Rect svr2Rect = new Rect();
	protected Rect svr3Rect = new Rect();
	
	// player info
	protected Rect playerRect = new Rect();
	protected Rect ply1Rect = new Rect();
	protected Rect ply2Rect = new Rect();
	protected Rect ply3Rect = new Rect();
	protected Rect ply4Rect = new Rect();
	protected Rect ply5Rect = new Rect();
	protected Rect ply6Rect = new Rect();
	protected Rect topRect = new Rect();
	
	protected Rect flagRect = new Rect();
	
	// rooms list
	protected Rect roomsRect = new Rect();
	/// <summary>
	/// Sized in the constructor; holds Previous, the page rows, Next and Back for the room list.
	/// </summary>
	protected Rect[] rmsRect = null;
	protected Rect roomInfoRect = new Rect();
	protected Rect roomMapRect = new Rect();
	protected Rect rmi1Rect = new Rect();
	protected Rect rmi2Rect = new Rect();
	protected Rect rmi3Rect = new Rect();
	protected Rect rmi4Rect = new Rect();
	protected Rect rmi5Rect = new Rect();
	protected Rect rmi6Rect = new Rect();
	
	// my items
	protected Rect myItemsRect = new Rect();
	/// <summary>
	/// Only three slot rects exist, so myItems shows at most the first three slots and has no
	/// paging.
	/// </summary>
	protected Rect[] myiRect = new Rect[3];
	protected Rect myi4Rect = new Rect();
	protected Rect myIInfoRect = new Rect();
	protected Rect myii1Rect = new Rect();
	protected Rect myii2Rect = new Rect();
	protected Rect myii3Rect = new Rect();
	
	// shop
	protected Rect shopRect = new Rect();
	protected Rect[] shopRects = null;
	protected Rect plusRect = new Rect();
	protected Rect subRect = new Rect();
	
	// item info
	protected Rect itemInfoRect = new Rect();
	protected Rect itemIconRect = new Rect();
	protected Rect iti1Rect = new Rect();
	protected Rect iti2Rect = new Rect();
	protected Rect iti3Rect = new Rect();
	protected Rect iti4Rect = new Rect();
	protected Rect urMoneyRect = new Rect();
	protected Rect iti5Rect = new Rect();
	protected Rect iti6Rect = new Rect();
	
	// QQt logo
	protected Rect qqtLogoRect = new Rect();
	protected Rect followUSRect = new Rect();
	
	/// <summary>
	/// Every button in this class reports through this event by string id; none of the calls here
	/// pass arg.
	/// </summary>
	public delegate void OnBtnClicked(string btnName, System.Object arg = null);
	public event OnBtnClicked onBtnClicked = null;
	
	/// <summary>
	/// Text colour of the QuickGame button, faded a little on every subMenu call.
	/// </summary>
	protected Color quickGameCol = Color.white;
	protected GUIStyle plyNameStye = new GUIStyle();
	protected GUIStyle qqtLogoStyle = new GUIStyle();
	
	/// <summary>
	/// Allocates the paged row arrays before any layout and prepares the name and logo styles; the
	/// logo uses one loaded texture for normal, hover and active, so it looks the same when hovered
	/// or pressed.
	/// </summary>
	public SubMenu() {
		rmsRect = new Rect[pageSize + 3];
		shopRects = new Rect[pageSize + 3];
		
		plyNameStye.normal.textColor = Color.white;
		plyNameStye.alignment = TextAnchor.MiddleLeft;
		
		qqtLogoStyle.normal.background = Resources.Load("ui/logo_qqt") as Texture2D;
		qqtLogoStyle.hover.background = qqtLogoStyle.normal.background;
		qqtLogoStyle.active.background = qqtLogoStyle.normal.background;
	}
	
	/// <summary>
	/// Recomputes every sub-rect after the base class sets rect. Sizes are fractions of a parent;
	/// for example a 1000x600 element gives a 300x360 sub menu and 240x54 buttons.
	/// </summary>
	public override void setLayout(float x, float y, float w, float h, GUIAlign a) {
		base.setLayout(x, y, w, h, a);
		
		backRect = rector(0.0f, 0.0f, rect.width * 0.9f, rect.height * 0.9f, GUIAlign.Center, this);
		
		msgRect = rector(0.0f, 2.0f, Screen.width, 30.0f, GUIAlign.Top, this);
		
		// sub menu
		subMenuRect = rector(0.0f, 0.0f, rect.width * 0.3f, rect.height * 0.6f, GUIAlign.Center, this);
		btn1Rect = rector(0.0f, 20.0f, subMenuRect.width * 0.8f, subMenuRect.height * 0.15f, GUIAlign.Top, subMenuRect);
		// Buttons 2 to 6 are each placed from the one before with a Top/Bottom pair and a gap of
		// 20, 30 or 10, so moving one shifts all below it.
		btn2Rect = rector(0.0f, 20.0f, btn1Rect.width, btn1Rect.height, btn1Rect, GUIAlign.Top, GUIAlign.Bottom);
		btn3Rect = rector(0.0f, 20.0f, btn1Rect.width, btn1Rect.height, btn2Rect, GUIAlign.Top, GUIAlign.Bottom);
		btn4Rect = rector(0.0f, 30.0f, btn1Rect.width, btn1Rect.height, btn3Rect, GUIAlign.Top, GUIAlign.Bottom);
		btn5Rect = rector(0.0f, 10.0f, btn1Rect.width, btn1Rect.height, btn4Rect, GUIAlign.Top, GUIAlign.Bottom);
		btn6Rect = rector(0.0f, 20.0f, btn1Rect.width, btn1Rect.height, btn5Rect, GUIAlign.Top, GUIAlign.Bottom);
		
		// player info
		playerRect = rector(10.0f, 0.0f, subMenuRect.width, subMenuRect.height, subMenuRect, GUIAlign.Left, GUIAlign.Right);
		ply1Rect = rector(0.0f, 10.0f, playerRect.width * 0.8f, playerRect.height * 0.12f, GUIAlign.Top, playerRect);
		ply2Rect = rector(0.0f, 10.0f, ply1Rect.width, ply1Rect.height, ply1Rect, GUIAlign.Top, GUIAlign.Bottom);
		ply3Rect = rector(0.0f, 10.0f, ply1Rect.width, ply1Rect.height, ply2Rect, GUIAlign.Top, GUIAlign.Bottom);
		ply4Rect = rector(0.0f, 10.0f, ply1Rect.width, ply1Rect.height, ply3Rect, GUIAlign.Top, GUIAlign.Bottom);
		// The last two player rows scale their gaps by DataMgr.uiSclY, while the rows above use
		// fixed units.
		ply5Rect = rector(0.0f, 30.0f * DataMgr.uiSclY, ply1Rect.width, ply1Rect.height, ply4Rect, GUIAlign.Top, GUIAlign.Bottom);
		ply6Rect = rector(0.0f, 60.0f * DataMgr.uiSclY, ply1Rect.width, ply1Rect.height, ply5Rect, GUIAlign.Top, GUIAlign.Bottom);
		
		// Starting value only; playerInfo recomputes flagRect on every call from the measured name
		// width.
		flagRect = rector(1.0f, 0.0f, ply1Rect.width, ply1Rect.height, ply1Rect, GUIAlign.Left, GUIAlign.Right);
		
		// QQ logo
		qqtLogoRect = ply4Rect;
		qqtLogoRect.width = qqtLogoRect.height;
		followUSRect = rector(2.0f, 0.0f, playerRect.width, qqtLogoRect.height, qqtLogoRect, GUIAlign.Left, GUIAlign.Right);
		
		// server info
		serverRect = rector(-10.0f, 0.0f, subMenuRect.width, subMenuRect.height, subMenuRect, GUIAlign.Right, GUIAlign.Left);
		svr1Rect = rector(0.0f, 10.0f, serverRect.width * 0.8f, serverRect.height * 0.12f, GUIAlign.Top, serverRect);
		svr2Rect = rector(0.0f, 10.0f, svr1Rect.width, svr1Rect.height, svr1Rect, GUIAlign.Top, GUIAlign.Bottom);
		svr3Rect = rector(0.0f, 30.0f, svr1Rect.width, svr1Rect.height, svr2Rect, GUIAlign.Top, GUIAlign.Bottom);
		
		topRect = rector(-3.0f, 0.0f, ply1Rect.width * 0.4f, ply1Rect.height, GUIAlign.Right, this);
		// The y is overwritten so the TOP10 button lines up with the kills row rather than the top
		// of the element.
		topRect.y = ply2Rect.y;
		
		// rooms list
		roomsRect = rector(0.0f, 0.0f, rect.width * 0.3f, rect.height * 0.8f, GUIAlign.Center, this);
		roomInfoRect = rector(10.0f, 0.0f, roomsRect.width, roomsRect.height, roomsRect, GUIAlign.Left, GUIAlign.Right);
		// Map preview is a fixed 256-unit square scaled by uiSclX and uiSclY.
		roomMapRect = rector(-10.0f, 0.0f, 256.0f * DataMgr.uiSclX, 256.0f * DataMgr.uiSclY, roomsRect, GUIAlign.Right, GUIAlign.Left);
		// room list parts
		rmsRect[0] = rector(0.0f, 10.0f * DataMgr.uiSclY, roomsRect.width * 0.8f, roomsRect.height * 0.1f, GUIAlign.Top, roomsRect);
		rmsRect[1] = rector(0.0f, 20.0f * DataMgr.uiSclY, rmsRect[0].width, rmsRect[0].height, rmsRect[0], GUIAlign.Top, GUIAlign.Bottom);
		rmsRect[2] = rector(0.0f, 10.0f * DataMgr.uiSclY, rmsRect[0].width, rmsRect[0].height, rmsRect[1], GUIAlign.Top, GUIAlign.Bottom);
		rmsRect[3] = rector(0.0f, 10.0f * DataMgr.uiSclY, rmsRect[0].width, rmsRect[0].height, rmsRect[2], GUIAlign.Top, GUIAlign.Bottom);
		rmsRect[4] = rector(0.0f, 10.0f * DataMgr.uiSclY, rmsRect[0].width, rmsRect[0].height, rmsRect[3], GUIAlign.Top, GUIAlign.Bottom);
		rmsRect[5] = rector(0.0f, 10.0f * DataMgr.uiSclY, rmsRect[0].width, rmsRect[0].height, rmsRect[4], GUIAlign.Top, GUIAlign.Bottom);
		rmsRect[6] = rector(0.0f, 20.0f * DataMgr.uiSclY, rmsRect[0].width, rmsRect[0].height, rmsRect[5], GUIAlign.Top, GUIAlign.Bottom);
		rmsRect[7] = rector(0.0f, 10.0f * DataMgr.uiSclY, rmsRect[0].width, rmsRect[0].height, rmsRect[6], GUIAlign.Top, GUIAlign.Bottom);
		// room info parts
		rmi1Rect = rector(0.0f, 10.0f, roomInfoRect.width * 0.8f, roomInfoRect.height * 0.1f, GUIAlign.Top, roomInfoRect);
		rmi2Rect = rector(0.0f, 10.0f, rmi1Rect.width, rmi1Rect.height, rmi1Rect, GUIAlign.Top, GUIAlign.Bottom);
		// Rows 3 to 5 use LeftTop/LeftBottom alignment, and row 3 takes the full panel width to
		// fit the game mode text.
		rmi3Rect = rector(0.0f, 10.0f, roomInfoRect.width, rmi1Rect.height, rmi2Rect, GUIAlign.LeftTop, GUIAlign.LeftBottom);
		rmi4Rect = rector(0.0f, 10.0f, rmi1Rect.width, rmi1Rect.height, rmi3Rect, GUIAlign.LeftTop, GUIAlign.LeftBottom);
		rmi5Rect = rector(0.0f, 10.0f, rmi1Rect.width, rmi1Rect.height, rmi4Rect, GUIAlign.LeftTop, GUIAlign.LeftBottom);
		// The Join button is anchored to the panel bottom, not chained to the rows above.
		rmi6Rect = rector(0.0f, -10.0f, rmi1Rect.width, rmi1Rect.height, GUIAlign.Bottom, roomInfoRect);
		
		// my items
		myItemsRect = rector(0.0f, 0.0f, rect.width * 0.3f, rect.height * 0.8f, GUIAlign.Center, this);
		myIInfoRect = rector(10.0f, 0.0f, myItemsRect.width, myItemsRect.height, myItemsRect, GUIAlign.Left, GUIAlign.Right);
		// Anchored to myItemsRect but also drawn by the shop; both panels are built with the same
		// size and centre, so the icon falls in the same place.
		itemIconRect = rector(10.0f, 0.0f, 128.0f * DataMgr.uiSclX, 128.0f * DataMgr.uiSclY, myItemsRect, GUIAlign.Right, GUIAlign.Left);
		// my items list parts
		myiRect[0] = rector(0.0f, 10.0f * DataMgr.uiSclY, myItemsRect.width * 0.8f, myItemsRect.height * 0.1f, GUIAlign.Top, myItemsRect);
		myiRect[1] = rector(0.0f, 10.0f * DataMgr.uiSclY, myiRect[0].width, myiRect[0].height, myiRect[0], GUIAlign.Top, GUIAlign.Bottom);
		myiRect[2] = rector(0.0f, 10.0f * DataMgr.uiSclY, myiRect[0].width, myiRect[0].height, myiRect[1], GUIAlign.Top, GUIAlign.Bottom);
		myi4Rect = rector(0.0f, -10.0f * DataMgr.uiSclY, myiRect[0].width, myiRect[0].height, GUIAlign.Bottom, myItemsRect);
		// my item info parts
		myii1Rect = rector(0.0f, 10.0f * DataMgr.uiSclY, myIInfoRect.width * 0.8f, myIInfoRect.height * 0.1f, GUIAlign.Top, myIInfoRect);
		myii2Rect = rector(0.0f, 10.0f * DataMgr.uiSclY, myii1Rect.width, myii1Rect.height, myii1Rect, GUIAlign.Top, GUIAlign.Bottom);
		// The description area is three rows tall to hold word-wrapped text.
		myii3Rect = rector(0.0f, 10.0f * DataMgr.uiSclY, myii1Rect.width, myii1Rect.height * 3.0f, myii2Rect, GUIAlign.Top, GUIAlign.Bottom);
		
		// shop
		shopRect = rector(0.0f, 0.0f, rect.width * 0.3f, rect.height * 0.8f, GUIAlign.Center, this);
		itemInfoRect = rector(10.0f * DataMgr.uiSclX, 0.0f, shopRect.width, shopRect.height, shopRect, GUIAlign.Left, GUIAlign.Right);
		// shop parts
		shopRects[0] = rector(0.0f, 10.0f * DataMgr.uiSclY, shopRect.width * 0.8f, shopRect.height * 0.1f, GUIAlign.Top, shopRect);
		shopRects[1] = rector(0.0f, 20.0f * DataMgr.uiSclY, shopRects[0].width, shopRects[0].height, shopRects[0], GUIAlign.Top, GUIAlign.Bottom);
		shopRects[2] = rector(0.0f, 10.0f * DataMgr.uiSclY, shopRects[0].width, shopRects[0].height, shopRects[1], GUIAlign.Top, GUIAlign.Bottom);
		shopRects[3] = rector(0.0f, 10.0f * DataMgr.uiSclY, shopRects[0].width, shopRects[0].height, shopRects[2], GUIAlign.Top, GUIAlign.Bottom);
		shopRects[4] = rector(0.0f, 10.0f * DataMgr.uiSclY, shopRects[0].width, shopRects[0].height, shopRects[3], GUIAlign.Top, GUIAlign.Bottom);
		shopRects[5] = rector(0.0f, 10.0f * DataMgr.uiSclY, shopRects[0].width, shopRects[0].height, shopRects[4], GUIAlign.Top, GUIAlign.Bottom);
		shopRects[6] = rector(0.0f, 20.0f * DataMgr.uiSclY, shopRects[0].width, shopRects[0].height, shopRects[5], GUIAlign.Top, GUIAlign.Bottom);
		shopRects[7] = rector(0.0f, 10.0f * DataMgr.uiSclY, shopRects[0].width, shopRects[0].height, shopRects[6], GUIAlign.Top, GUIAlign.Bottom);
		// item info parts
		iti1Rect = rector(0.0f, 10.0f * DataMgr.uiSclY, itemInfoRect.width * 0.8f, itemInfoRect.height * 0.1f, GUIAlign.Top, itemInfoRect);
		iti2Rect = rector(0.0f, 10.0f * DataMgr.uiSclY, iti1Rect.width, iti1Rect.height, iti1Rect, GUIAlign.Top, GUIAlign.Bottom);
		iti3Rect = rector(0.0f, 10.0f * DataMgr.uiSclY, iti1Rect.width, iti1Rect.height, iti2Rect, GUIAlign.Top, GUIAlign.Bottom);
		iti4Rect = rector(0.0f, 10.0f * DataMgr.uiSclY, iti1Rect.width, iti1Rect.height * 3.0f, iti3Rect, GUIAlign.Top, GUIAlign.Bottom);
		// iti5 sits at the panel bottom, with iti6 and then the funds line stacked upward above
		// it; myItems also draws its Go Shopping and Abandon buttons in iti5.
		iti5Rect = rector(0.0f, -10.0f * DataMgr.uiSclY, iti1Rect.width, iti1Rect.height, GUIAlign.Bottom, itemInfoRect);
		iti6Rect = rector(0.0f, -10.0f * DataMgr.uiSclY, iti1Rect.width, iti1Rect.height, iti5Rect, GUIAlign.Bottom, GUIAlign.Top);
		urMoneyRect = rector(0.0f, -10.0f * DataMgr.uiSclY, iti1Rect.width, iti1Rect.height, iti6Rect, GUIAlign.Bottom, GUIAlign.Top);
	}
	
	/// <summary>
	/// Draws nothing while hidden; otherwise draws the message line first, then the panels for the
	/// current mode.
	/// </summary>
	public void onGUI(GUISkin skin) {
		if (!visible) return;
	
		if (msg.Length > 0) {
			// The shared skin's label style is changed for the message and restored, so later
			// labels keep their usual look.
			TextAnchor oldAlign = skin.label.alignment;
			Color oldCol = skin.label.normal.textColor;
		
			skin.label.alignment = TextAnchor.MiddleCenter;
			skin.label.normal.textColor = Color.red;
			GUI.Label(msgRect, msg, skin.label);
		
			skin.label.alignment = oldAlign;
			skin.label.normal.textColor = oldCol;
		}
		
		switch (mode) {
		case 0:
			subMenu(skin);
			serverInfo(skin);
			playerInfo(skin);
			break;
		case 1:
			roomsList(skin);
			roomInfo(skin);
			break;
		case 2:
			myItems(skin);
			break;
		case 3:
			shop(skin);
			break;
		}
	}
	
	private void platformInfo(GUISkin skin) {
		if (GUI.Button(qqtLogoRect, string.Empty, qqtLogoStyle)) {
			onBtnClicked("SubMenu_QQWeiboFollow");
		}
		
		if (GUI.Button(followUSRect, lan.str("WBFollowMe"), skin.label)) {
			onBtnClicked("SubMenu_QQWeiboFollow");
		}
	}

	/// <summary>
	/// Draws paging and Back first, reporting one action per call, then the current page of items,
	/// then the selected item's details and Buy. Paging moves the selection to the first item of
	/// the new page; with pageSize 5, Next on page 0 sets pageIndex 1 and selected 5.
	/// </summary>
	private void shop(GUISkin skin) {
		string action = string.Empty;
		// Previous shows only after page 0, and Next only while a later page exists. With 12
		// items, on page 1 (items 5 to 9) 1*5+5=10 < 12 shows Next; on page 2 (items 10 and 11) 15
		// < 12 fails and Next is hidden.
		if (pageIndex > 0 && GUI.Button(shopRects[0], lan.str("Previous"), skin.button)) {
			pageIndex--;
			pageIndex = Math.Max(0, pageIndex);
			selected = pageSize * pageIndex;
			// Paging reports only "uisound"; the page change itself is done here.
			action = "uisound";
		}
		if (pageIndex * pageSize + pageSize < items.Count && GUI.Button(shopRects[pageSize + 1], lan.str("Next"), skin.button)) {
			pageIndex++;
			selected = pageSize * pageIndex;
			action = "uisound";
		}
		
		if (GUI.Button(shopRects[pageSize + 2], lan.str("Back"), skin.button)) {
			action = "Shop_Back";
		}
		
		if (action.Length > 0 && onBtnClicked != null) {
			onBtnClicked(action);
		}
		
		// Returning after the buttons keeps Back usable when the list is empty.
		if (items.Count <= 0) return;
		
		// Row colours are written into the shared skin and put back at the end.
		Color oldCol = skin.button.normal.textColor;
		
		int index = 0;
		for (int i = 0; i < pageSize; ++i) {
			index = pageSize * pageIndex + i;
			if (index >= items.Count) break;
			
			Item item = items[index] as Item;
			
			if (item.money <= money) {
				skin.button.normal.textColor = new Color(0.0f, 1.0f, 0.0f, 0.3f);
			}
			else {
				skin.button.normal.textColor = new Color(1.0f, 0.0f, 0.0f, 0.3f);
			}
			PropData pd = DataMgr.prop(item.tmpl);
			// Item rows start at shopRects[1] because index 0 holds Previous.
			if (GUI.Button(shopRects[i + 1], pd.localName, skin.button)) {
				selected = index;
			}
		}
		
		// selected is range-checked because it may point past a list that has since shrunk.
		if (selected < 0 || selected >= items.Count) return;
		
		Item si = items[selected] as Item;
		PropData spd = DataMgr.prop(si.tmpl);
		GUI.Label(iti1Rect, spd.localName, skin.label);
		// Items with a positive num show a count; others show a duration from
		// Utility.timeToString(day) instead.
		if (si.num > 0) {
			GUI.Label(iti2Rect, "X " + si.num.ToString(), skin.label);
		}
		else {
			GUI.Label(iti2Rect, Utility.timeToString(si.day), skin.label);
		}
		GUI.Label(iti3Rect, "$ " + si.money.ToString(), skin.label);

		GUI.Label(urMoneyRect, lan.str("Your Found:") + "$ " + money, skin.label);

		TextAnchor oldAlign = skin.label.alignment;
		
		skin.label.alignment = TextAnchor.UpperLeft;
		// wordWrap is set on the shared skin and then reset to false, not to whatever it was
		// before.
		skin.label.wordWrap = true;
		GUI.Label(iti4Rect, spd.localDesc, skin.label);
		skin.label.wordWrap = false;
		skin.label.alignment = oldAlign;
		
		if (si.money <= money) {
			skin.button.normal.textColor = new Color(0.0f, 1.0f, 0.0f, 0.3f);
		}
		else {
			skin.button.normal.textColor = new Color(1.0f, 0.0f, 0.0f, 0.3f);
		}
		
		// The event carries no argument, so the purchased item is identified by selected.
		if (GUI.Button(iti5Rect, lan.str("Buy"), skin.button) && onBtnClicked != null) {
			onBtnClicked("Shop_MoneyBuy");
		}
		
		skin.button.normal.textColor = oldCol;
		
		// icon
		GUI.DrawTexture(itemIconRect, spd.icon1);
	}
	
	/// <summary>
	/// Shows up to three slots, or, when there are none, a button leading to the shop. slots starts
	/// as null, so it must be assigned before mode 2 is drawn.
	/// </summary>
	private void myItems(GUISkin skin) {
		if (GUI.Button(myi4Rect, lan.str("Back"), skin.button) && onBtnClicked != null) {
			onBtnClicked("MyItems_Back");
		}
		
		if (slots.Count <= 0) {
			if (GUI.Button(iti5Rect, lan.str("Go Shopping"), skin.button) && onBtnClicked != null) {
				onBtnClicked("SubMenu_Shop");
			}

			return;
		}
		
		// Capped at the three slot rects; with 5 slots only slots 0 to 2 get buttons.
		int len = Math.Min(myiRect.Length, slots.Count);
		for (int i = 0; i < len; ++i) {
			Slot slot = slots[i] as Slot;
			PropData pd = DataMgr.prop(slot.tmpl);
			if (GUI.Button(myiRect[i], pd.localName, skin.button)) {
				// With no paging, the row index equals the slot index.
				selected = i;
			}
		}
		
		if (selected < 0 || selected >= slots.Count) return;
		
		Slot ss = slots[selected] as Slot;
		PropData spd = DataMgr.prop(ss.tmpl);
		GUI.Label(myii1Rect, spd.localName, skin.label);
		GUI.Label(myii2Rect, "X" + ss.num.ToString(), skin.label);
		// Abandon carries no argument; the slot is identified by selected.
		if (GUI.Button(iti5Rect, lan.str("Abandon"), skin.button) && onBtnClicked != null) {
			onBtnClicked("MyItems_Abandon");
		}
		
		TextAnchor oldAlign = skin.label.alignment;
		
		skin.label.alignment = TextAnchor.UpperLeft;
		skin.label.wordWrap = true;
		GUI.Label(myii3Rect, spd.localDesc, skin.label);
		skin.label.wordWrap = false;
		skin.label.alignment = oldAlign;
		
		// icon
		GUI.DrawTexture(itemIconRect, spd.icon1);
	}
	
	/// <summary>
	/// Same paging scheme as the shop, over rooms, with each room coloured by how full it is.
	/// </summary>
	private void roomsList(GUISkin skin) {
		string action = string.Empty;
		if (pageIndex > 0 && GUI.Button(rmsRect[0], lan.str("Previous"), skin.button)) {
			pageIndex--;
			pageIndex = Math.Max(0, pageIndex);
			selected = pageSize * pageIndex;
			action = "uisound";
		}
		if (pageIndex * pageSize + pageSize < rooms.Count && GUI.Button(rmsRect[pageSize + 1], lan.str("Next"), skin.button)) {
			pageIndex++;
			selected = pageSize * pageIndex;
			action = "uisound";
		}
		
		if (GUI.Button(rmsRect[pageSize + 2], lan.str("Back"), skin.button)) {
			action = "RoomList_Back";
		}
		
		if (action.Length > 0 && onBtnClicked != null) {
			onBtnClicked(action);
		}
		
		if (rooms.Count <= 0) return;
		
		Color oldCol = skin.button.normal.textColor;
		
		int index = 0;
		for (int i = 0; i < pageSize; ++i) {
			index = pageSize * pageIndex + i;
			if (index >= rooms.Count) break;
			
			Room room = rooms[index] as Room;
			
			// Red when full, yellow from half full, green below. maxNum / 2 is integer division,
			// so with maxNum 5 a room turns yellow at 2 players.
			if (room.plyNum >= room.maxNum) {
				skin.button.normal.textColor = new Color(1.0f, 0.0f, 0.0f, 0.3f);
			}
			else if (room.plyNum >= (room.maxNum / 2)) {
				skin.button.normal.textColor = new Color(1.0f, 1.0f, 0.0f, 0.3f);
			}
			else {
				skin.button.normal.textColor = new Color(0.0f, 1.0f, 0.0f, 0.3f);
			}
			
			if (GUI.Button(rmsRect[i + 1], lan.str("Room.") + room.id.ToString(), skin.button)) {
				selected = index;
			}
		}
		
		// Restores the skin colour changed by the row loop.
		skin.button.normal.textColor = oldCol;
	}
	
	/// <summary>
	/// Drawn only while selected is a valid room index; Join carries no argument, so selected
	/// identifies the room.
	/// </summary>
	private void roomInfo(GUISkin skin) {
		if (selected < 0 || selected >= rooms.Count) return;
		
		if (GUI.Button(rmi6Rect, lan.str("Join"), skin.button) && selected >= 0) {
			if (onBtnClicked != null) {
				onBtnClicked("RoomList_Join");
			}
		}
		
		Room room = rooms[selected] as Room;
		GUI.Label(rmi1Rect, lan.str("Room NO.") + room.id.ToString(), skin.label);
		GUI.Label(rmi2Rect, lan.str("Player : ") + room.plyNum.ToString() + "/" + room.maxNum.ToString(), skin.label);
		// Mode 2 is labelled Free For All and every other value Team Death Match.
		GUI.Label(rmi3Rect, lan.str("Mode : ") + (room.mode == 2 ? lan.str("Free For All") : lan.str("Team Death Match")), skin.label);
		// room.map indexes maps directly, so maps must hold an entry for every map index a room
		// can carry.
		GUI.Label(rmi4Rect, lan.str("Map : ") + lan.str(maps[room.map].name), skin.label);
		GUI.DrawTexture(roomMapRect, maps[room.map].icon);
	}
	
	/// <summary>
	/// Shows the server totals and the button that opens the room list.
	/// </summary>
	private void serverInfo(GUISkin skin) {
		GUI.Label(svr1Rect, rmNum.ToString() + lan.str(" rooms"), skin.label);
		GUI.Label(svr2Rect, plyNum.ToString() + lan.str(" players"), skin.label);
		
		if (GUI.Button(svr3Rect, lan.str("RoomList"), skin.button)) {
			onBtnClicked("SubMenu_RoomList");
		}
	}
	
	private void playerInfo(GUISkin skin) {
		if (GUI.Button(ply5Rect, lan.str("NewCharacter"), skin.button)) {
			onBtnClicked("SubMenu_ChangeUser");
		}
		
		// The Languager picks the font for this exact string; it is set before drawing so CalcSize
		// below measures with the same font.
		plyNameStye.font = lan.strFont(plyName);
		GUI.Label(ply1Rect, plyName, plyNameStye);
		GUI.Label(ply2Rect, lan.str("Killed") + " : " + kills.ToString(), skin.label);
		GUI.Label(ply3Rect, "$ " + money.ToString(), skin.label);

		if (GUI.Button(topRect, lan.str("TOP10"), skin.button)) {
			onBtnClicked("SubMenu_TOP10");
		}
		
		// Unity's bool conversion on Texture is false for null or destroyed textures, so a missing
		// flag is skipped.
		if (flag) {
			// The row width is subtracted so that, measured from ply1Rect's right edge, the flag
			// lands 3 units past the end of the name. A 120-wide name in a 240-wide row gives
			// -117.
			float offsetX = plyNameStye.CalcSize(new GUIContent(plyName)).x - ply1Rect.width + 3;
			flagRect = rector(offsetX, 0.0f, flag.width, flag.height, ply1Rect, GUIAlign.Left, GUIAlign.Right);
			GUI.DrawTexture(flagRect, flag);
		}
	}
	
	/// <summary>
	/// QuickGame's alpha drops by 0.005 per call and jumps back to opaque white once it reaches
	/// 0.4, a repeating pulse. From 1.0 it takes 120 calls, so the speed depends on how often onGUI
	/// runs.
	/// </summary>
	private void subMenu(GUISkin skin) {
		if (quickGameCol.a <= 0.4f) {
			quickGameCol = quickGameCol.r > 0.0f ? Color.white : Color.white;
		}
		else {
			quickGameCol.a -= 0.005f;
		}
		
		Color oldCol = skin.button.normal.textColor;
		skin.button.normal.textColor = quickGameCol;
		
		string action = string.Empty;
		if (GUI.Button(btn1Rect, lan.str("QuickGame"), skin.button)) {
			action = "SubMenu_QuickGame";
		}
		
		// Restored right after QuickGame so only that button fades.
		skin.button.normal.textColor = oldCol;

		if (GUI.Button(btn2Rect, lan.str("Items"), skin.button)) {
			action = "SubMenu_MyItems";
		}
		
		if (GUI.Button(btn3Rect, lan.str("Shop"), skin.button)) {
			action = "SubMenu_Shop";
		}
		
		if (GUI.Button(btn4Rect, lan.str("Back"), skin.button)) {
			action = "SubMenu_Back";
		}
		
		// Only the last button pressed in this call is reported, and only when a handler is
		// attached.
		if (action.Length > 0 && onBtnClicked != null) {
			onBtnClicked(action);
		}
	}
}
