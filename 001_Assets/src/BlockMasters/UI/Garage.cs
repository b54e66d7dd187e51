/*
 * Garage screen that lists the player's owned slots from gs.slots in a scroll view, shows up to
 * three equipped aura items, tank stats and rank/score, and turns clicks into events. setLayout
 * must run first: it loads every texture and computes all rects that onGUI and the draw helpers
 * read. refreshItems rebuilds the list and the aura list mSlots from the server's slots, writes
 * equipped mesh and skin ids into the player template and previews them on tankShow. Equip
 * requests go out through onItemEquiped and button presses through onBtnClicked, while deleting
 * calls gs.abandonItems directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class Garage : UIElement
{
	public int curTrank = 0;
	public int curColor = 0;
	public Camera showCamera;
	
	public GameServer gs;
	
	public TankShow tankShow;
	
    public string msg = string.Empty;

	protected Rect mSlotRect;
	protected Vector2 mSlotSize;
	protected Texture2D mEmptySlotTex;
    protected Texture2D mEquipedTex;
    protected Texture2D mFrameTex;
	protected Texture2D mDeleteTex;
    protected Texture2D mArrowUpTex;
    protected Texture2D mArrowDownTex;

    protected ScrollView mMyItemsView;

	/// <summary>
	/// Equipped aura slots, rebuilt by refreshItems; drawItems shows the first three and
	/// itemClicked refuses a new aura once this holds three or more.
	/// </summary>
	protected List<Slot> mSlots;

    protected Rect mMsgRect;
	protected Rect mBackRect;
    protected Rect mShopRect;
    protected Rect mArrowUpRect;
    protected Rect mArrowDownRect;

	// data
	protected Rect mHealthRect;
    protected Rect mDamageRect;
    protected Rect mAmorRect;
    protected Texture2D mHealthTex;
    protected Texture2D mDamageTex;
    protected Texture2D mAmorTex;
	
	protected Texture2D mScoreBarTex;	// bar texture
	protected Rect mScoreBarUV1;		// first uv
	protected Rect mScoreBarUV2;		// second uv
	protected Rect mScoreBarRect;		// texture rect
	protected Rect mScoreRect;			// text rect
    protected Rect mRankIconRect;
    protected Rect mRankNameRect;

    protected Texture2D mLabelTex;
    protected Rect mPromBtnRect;

    protected GUIStyle mEmptyBtnStyle;

    /// <summary>
    /// Raised with "Garage_Back", "SubMenu_Shop" or "Rank_Promotion"; the second argument is null
    /// in every call here.
    /// </summary>
    public event System.Action<string, object> onBtnClicked;	// string show the button name to click
    /// <summary>
    /// A value of -1 in either position means nothing to equip or nothing to remove.
    /// </summary>
    public event System.Action<int, int> onItemEquiped;  // the two int are item's tmpl id, the fist is to wear, the second is to unwear.

    public Garage()
    {
        mMyItemsView = new ScrollView();
		
		mSlots = new List<Slot>();
    }
    //-------------------------------------------------------------------------
    public override void setLayout(float x, float y, float w, float h, GUIAlign a)
	{
		base.setLayout(x, y, w, h, a);
		
        // Slot size scales a 72-pixel base, so with uiSclX and uiSclY of 1.5 each slot is 108 by
        // 108; the aura column and the three stat icons reuse this size.
        mSlotSize = new Vector2(72 * DataMgr.uiSclX, 72 * DataMgr.uiSclY);
        mSlotRect = rector(0, 0, mSlotSize.x, mSlotSize.y, GUIAlign.Center, this);
		
		mEmptySlotTex = Resources.Load ("ui/EmptySlot") as Texture2D;
        mEquipedTex = Resources.Load("ui/right") as Texture2D;  // 蓝色 装备效果
        mFrameTex = Resources.Load("ui/frameWhite") as Texture2D;
		mDeleteTex = Resources.Load("ui/cross") as Texture2D;
        mArrowUpTex = Resources.Load("ui/arrowUp") as Texture2D;
        mArrowDownTex = Resources.Load("ui/arrowDown") as Texture2D;

		// The owned-items list sits 10 pixels in from the right edge, sized to 40% of screen width
		// and 80% of screen height; its rect anchors both arrows and sets each row's width.
		Rect myItemsRect = Rector.rect(-10, 0, Screen.width * 0.4f, Screen.height * 0.8f, rect, GUIAlign.Right);
        mMyItemsView.itemSize = new Vector2(myItemsRect.width, 128 * DataMgr.uiSclY);
        mMyItemsView.autoMoveSize = 2;
		mMyItemsView.setListRect(myItemsRect);
        mMyItemsView.onItemClicked += itemClicked;
        
		mMsgRect = rector(0, 2, Screen.width, 30, GUIAlign.Top, this);
        
        mBackRect = rector(120 * DataMgr.uiSclX, -60 * DataMgr.uiSclY, 128 * DataMgr.uiSclX, 64 * DataMgr.uiSclY, GUIAlign.LeftBottom, this);

        mShopRect = Rector.rect(20 * DataMgr.uiSclX, 0, mBackRect.width, mBackRect.height, mBackRect, GUIAlign.Left, GUIAlign.Right);
        // The up arrow is half the list width and placed just above the list, the down arrow just
        // below it; onGUI only draws them as textures.
        mArrowUpRect = Rector.rect(0, 0, myItemsRect.width * 0.5f, Screen.height * 0.1f, myItemsRect, GUIAlign.Bottom, GUIAlign.Top);
        mArrowDownRect = Rector.rect(0, 0, mArrowUpRect.width, mArrowUpRect.height, myItemsRect, GUIAlign.Top, GUIAlign.Bottom);
		
        // Health, damage and armor icons form a column at the left edge, each one 10 pixels below
        // the one before.
        mHealthRect = Rector.rect(10, 0, mSlotSize.x, mSlotSize.y, rect, GUIAlign.Left);
        mDamageRect = Rector.rect(0, 10, mHealthRect.width, mHealthRect.height, mHealthRect, GUIAlign.Top, GUIAlign.Bottom);
        mAmorRect = Rector.rect(0, 10, mHealthRect.width, mHealthRect.height, mDamageRect, GUIAlign.Top, GUIAlign.Bottom);
        mHealthTex = Resources.Load("ui/hp") as Texture2D;
        mDamageTex = Resources.Load("ui/dm") as Texture2D;
        mAmorTex = Resources.Load("ui/am") as Texture2D;
		
		mScoreBarTex = Resources.Load("ui/ui") as Texture2D;
		mScoreBarUV1 = new Rect(0.0f, 0.46875f, 1.0f, 0.125f);
		mScoreBarUV2 = new Rect(0.0f, 0.59375f, 1.0f, 0.125f);
		
		// The rank icon anchors the rank name to its right, the score bar rect below it and the
		// promotion button to its left; mScoreRect reuses the score bar rect for the score text.
		mRankIconRect = Rector.rect(DataMgr.x(120), DataMgr.y(-200), DataMgr.x(64), DataMgr.y(64), rect, GUIAlign.Left);
		mRankNameRect = Rector.rect(0, 0, DataMgr.x(256), DataMgr.y(64), mRankIconRect, GUIAlign.Left, GUIAlign.Right);
		mScoreBarRect = Rector.rect(0, 0, DataMgr.x(256), DataMgr.y(32), mRankIconRect, GUIAlign.LeftTop, GUIAlign.LeftBottom);
		mScoreRect = mScoreBarRect;

        mLabelTex = Resources.Load("ui/label") as Texture2D;
        mPromBtnRect = Rector.rect(0, 0, DataMgr.x(96), DataMgr.y(96), mRankIconRect, GUIAlign.RightTop, GUIAlign.LeftTop);

        // A style with no backgrounds lets the promotion button sit invisibly over the label
        // texture and text drawn in drawScoreData.
        mEmptyBtnStyle = new GUIStyle();
        mEmptyBtnStyle.normal.background = null;
        mEmptyBtnStyle.active.background = null;
        mEmptyBtnStyle.focused.background = null;
	}
	
	// update the items to MyItmes ScrollView
	public void refreshItems()
	{
		// Both the aura list and the scroll view are emptied first, so repeated calls do not
		// duplicate rows.
		mSlots.Clear();
		mMyItemsView.clear();
		
		// Records whether any used mesh or skin was seen, so a default can be requested after the
		// loop.
		bool hasMesh = false, hasSkin = false;
		for(int i = 0; i < gs.slots.Count; i++)
		{
			// Each slot's template id selects its PropData, which supplies the icon, type filter
			// and localized name for the row.
			Slot sl = gs.slots[i] as Slot;
			PropData data = DataMgr.prop(sl.tmpl);
			
			SlotItem item = new SlotItem();
			item.tex = data.icon2;
			item.id = sl.tmpl;
            item.filter = data.type;
			item.name = data.localName;
			item.slot = sl;
			// A non-null selectedTex marks the row as equipped; itemClicked reads it to decide
			// whether an aura click equips or removes.
			item.selectedTex = (sl.used ? mEquipedTex : null);
            // Templates 1000 and 2000 get no delete texture, so their rows show no delete icon and
            // SlotItem ignores presses on that corner.
            item.delTex = (sl.tmpl == 1000 || sl.tmpl == 2000 ? null : mDeleteTex);
            item.frameTex = mFrameTex;
            item.onItemBtnClicked += itemDeleteClicked;
			
			mMyItemsView.addScrollItem(item);
			
			if(sl.used)		// set to active
			{
				if(data.type.Equals("mesh"))
				{
					hasMesh = true;
					// Used mesh and skin ids are written into the player template, and the preview
					// tank is updated only while the garage is visible.
					gs.myPlyData.tmpl.meshID = sl.tmpl;
					
					if(visible) tankShow.resetTankMesh(sl.tmpl);
				}
				else if(data.type.Equals("skin"))
				{
					hasSkin = true;
					
					gs.myPlyData.tmpl.skinID = sl.tmpl;
					
					if(visible) tankShow.resetTankSkin(sl.tmpl);
				}
                else if (data.type.Equals("aura"))
                {
                    mSlots.Add(sl);
                }
			}
		}
		
		// With no used mesh, the row with id 1000 is passed to itemClicked as an equip request,
		// and likewise 2000 for a missing skin; nothing is sent if onItemEquiped has no handler.
		if(!hasMesh)
		{
			itemClicked(mMyItemsView.scrollItem(1000));
		}
		if(!hasSkin)
		{
			itemClicked(mMyItemsView.scrollItem(2000));
		}
	}

	public void update()
	{
		if(!visible) return;
        mMyItemsView.update();
	}

	public void onGUI(GUISkin skin)
	{
		if(!visible) return;
		
		// The skin is shared, so label alignment and color are saved, changed for the red message,
		// then put back.
		if(msg.Length > 0)
		{
			TextAnchor anc = skin.label.alignment;
			Color color = skin.label.normal.textColor;
			skin.label.alignment = TextAnchor.MiddleCenter;
			skin.label.normal.textColor = Color.red;
			GUI.Label(mMsgRect, msg, skin.label);
			skin.label.alignment = anc;
			skin.label.normal.textColor = color;
		}
		
        // Textures and labels are drawn first, then the scroll view, then the buttons, so the
        // buttons are laid over the rest.
        GUI.DrawTexture(mArrowUpRect, mArrowUpTex);
        GUI.DrawTexture(mArrowDownRect, mArrowDownTex);
		
		this.drawItems(skin);
        
		this.drawStauts(skin);
        
		this.drawScoreData(skin);
		
        mMyItemsView.onGUI(skin);
        
		// Only one name is sent per call; if both buttons report a press, Shop's name wins because
		// it is assigned last.
		string btnClicked = string.Empty;
        
		if(GUI.Button(mBackRect, gs.lan.str("Back"), skin.button))
		{
			btnClicked = "Garage_Back";
		}

        // 独立出 打开/关闭 商城按钮
        if (GUI.Button(mShopRect, gs.lan.str("Shop"), skin.button))
        {
            btnClicked = "SubMenu_Shop";
        }
		
		if(btnClicked.Length > 0 && onBtnClicked != null)
		{
			onBtnClicked(btnClicked, null);
		}
	}

	private void itemDeleteClicked(SlotItem item)
	{
        Debug.Log("[itemDeleteClicked] item is " + item.id);
		// Asks the server to drop this template id; the rows here stay as they are until
		// refreshItems rebuilds them.
		gs.abandonItems(item.id);
	}
    	
	/// <summary>
	/// Turns a row click into an equip request through onItemEquiped; mesh and skin allow one used
	/// item per type, and e.g. clicking an unused skin while skin template 2005 is used sends
	/// (clicked id, 2005), or (clicked id, -1) when no skin is used.
	/// </summary>
	private void itemClicked(ScrollItem item)
	{
		if(onItemEquiped == null) return;
		
		PropData data = DataMgr.prop(item.id);
        if (data.type.Equals("mesh") || data.type.Equals("skin"))
        {
            int equip = item.id;
            int unequip = -1;
            for (int i = 0; i < gs.slots.Count; i++)
            {
                Slot sl = gs.slots[i] as Slot;
                // Scanning stops as soon as the clicked template is found already in use, and then
                // no event fires.
                if (sl.tmpl == data.tmpl && sl.used == true) return;

                PropData slotData = DataMgr.prop(sl.tmpl);
                // Slots of the clicked template itself are never picked for removal.
                if (data.tmpl == slotData.tmpl) continue;

                if (data.type == slotData.type && sl.used == true)
                {
                    unequip = slotData.tmpl;
                    break;
                }
            }

            onItemEquiped(equip, unequip);
        }
        else if (data.type.Equals("aura"))
        {
            // Auras toggle: an equipped row sends (-1, id), an unequipped one sends (id, -1)
            // unless three or more auras are already equipped.
            SlotItem myitem = item as SlotItem;
            if (myitem.selectedTex)
            {
                onItemEquiped(-1, myitem.id);
            }
            else
            {
                if (mSlots.Count >= 3)
                {
                    return;
                }
                onItemEquiped(item.id, -1);
            }
        }
	}

    private void drawItems(GUISkin skin)
    {
        // Draws three stacked aura slots starting at the garage centre, each 10 scaled pixels
        // below the last; the empty frame is drawn every time and an item icon is laid over it for
        // each entry in mSlots.
        Rect iconRect = mSlotRect;
        for (int i = 0; i < 3; i++) 
        {
            GUI.DrawTexture(iconRect, mEmptySlotTex);

            if (i < mSlots.Count)
            {
                Slot sl = mSlots[i];
                PropData data = DataMgr.prop(sl.tmpl);
                GUI.DrawTexture(iconRect, data.icon2);
            }

            iconRect.y += mSlotSize.y + 10 * DataMgr.uiSclY;
        }
    }

	private void drawStauts(GUISkin skin)	// draw status of health, damage and amor
	{
        GUI.DrawTexture(mHealthRect, mHealthTex);
        GUI.DrawTexture(mDamageRect, mDamageTex);
        GUI.DrawTexture(mAmorRect, mAmorTex);
		
		TextAnchor anchor = skin.label.alignment;
		skin.label.alignment = TextAnchor.MiddleCenter;
		
		// Stats are printed with "f0", so they round to whole numbers; 99.6 shows as 100.
		GUI.Label(mHealthRect, gs.myPlyData.tmpl.maxHealth.ToString("f0"), skin.label);
		GUI.Label(mDamageRect, gs.myPlyData.tmpl.damage.ToString("f0"), skin.label);
		GUI.Label(mAmorRect, gs.myPlyData.tmpl.armor.ToString("f0"), skin.label);

		skin.label.alignment = anchor;
    }

    private void drawScoreData(GUISkin skin)
    {
		string s = string.Empty;
		s = gs.lan.str("Score:") + gs.myPlyData.exp + "/" + gs.myPlyData.maxExp;
		GUI.Label(mScoreRect, s, skin.label);

		// Rank icon and name both come from keys built from the level, e.g. level 3 gives "level3"
		// and "level3name".
		GUI.DrawTexture(mRankIconRect, gs.lan.rankIcon("level" + gs.myPlyData.level));
		GUI.Label(mRankNameRect, gs.lan.str("level" + gs.myPlyData.level + "name"), skin.label);
	
        GUI.DrawTexture(mPromBtnRect, mLabelTex);
		
        TextAnchor anchor = skin.label.alignment;
		Color color = skin.label.normal.textColor;
		skin.label.alignment = TextAnchor.MiddleCenter;
		// The promotion label is gray until exp reaches maxExp, then green; exp 80 of 100 shows
		// gray.
		skin.label.normal.textColor = (gs.myPlyData.exp < gs.myPlyData.maxExp ? Color.gray : Color.green);
        GUI.Label(mPromBtnRect, gs.lan.str("Promotion"), skin.label);
		skin.label.alignment = anchor;
		skin.label.normal.textColor = color;
        
		// Below the threshold no button is created, so the label cannot be pressed; once exp is at
		// least maxExp an invisible button over it sends "Rank_Promotion".
		if(gs.myPlyData.exp < gs.myPlyData.maxExp) return;
        if(GUI.Button(mPromBtnRect, string.Empty, mEmptyBtnStyle))
		{
			onBtnClicked("Rank_Promotion", null);
		}
    }
	
	/// <summary>
	/// One row in the owned-items list, tied to its Slot for the count and remaining life it shows.
	/// </summary>
	public class SlotItem : ScrollItem
	{
		public Texture2D tex;
		public Texture2D selectedTex;	// use to identify a item is used or not.
        public Texture2D frameTex;  // 品质框
		public Texture2D delTex;
        public string name = string.Empty;
		
		public Slot slot = null;
		
		//-------------------------------------------------------------------------
		public event System.Action<SlotItem> onItemBtnClicked;

		//-------------------------------------------------------------------------
		public override bool mouseClickedIn(Rect rect, Vector3 p)
		{
			// The delete hot spot is the same 64 by 64 scaled square at the bottom-right corner
			// where draw puts delTex; a press there fires onItemBtnClicked only when a delete
			// texture exists and then returns false so the press is not also counted as a row hit,
			// while anywhere else in the row returns true.
			if(!rect.Contains(p)) return false;
			
            if (Rector.rect(DataMgr.x(-10), DataMgr.y(-10), DataMgr.x(64), DataMgr.y(64), rect, GUIAlign.RightBottom).Contains(p))
            {
                if (onItemBtnClicked != null && delTex)
                {
                    onItemBtnClicked(this);
                    return false;
                }
            }


            return true;
		}

		//-------------------------------------------------------------------------
		public override void draw(Rect rect, GUISkin skin)
		{
            GUI.Box(rect, string.Empty, skin.box);

            // The icon keeps its native size up to 128 scaled pixels per side and sits at the
            // row's left; name, count and life are stacked in three rows to its right, each
            // DataMgr.x(36) tall.
            Rect r = Rector.rect(System.Math.Min(tex.width, DataMgr.x(128)), System.Math.Min(tex.height, DataMgr.y(128)), rect, GUIAlign.Left);
            GUI.DrawTexture(r, tex);

            // The equipped marker overlaps the icon's top-left corner.
            if (selectedTex)
                GUI.DrawTexture(new Rect(rect.x, rect.y, DataMgr.x(64), DataMgr.y(64)), selectedTex);
			
            Rect r2 = Rector.rect(0, 0, rect.width - r.width, DataMgr.x(36), r, GUIAlign.LeftTop, GUIAlign.RightTop);
            GUI.Label(r2, name, skin.label);

            Rect r3 = Rector.rect(0, 0, r2.width, r2.height, r2, GUIAlign.LeftTop, GUIAlign.LeftBottom);
            GUI.Label(r3, Utility.numberToString(slot.num), skin.label);
			
            Rect r4 = Rector.rect(0, 0, r2.width, r2.height, r3, GUIAlign.LeftTop, GUIAlign.LeftBottom);
			GUI.Label(r4, Utility.timeToString(slot.life), skin.label);

            if (delTex)
                GUI.DrawTexture(Rector.rect(DataMgr.x(-10), DataMgr.y(-10), DataMgr.x(64), DataMgr.y(64), rect, GUIAlign.RightBottom), delTex);
		}
	}
}
