/*
 * Shows three item slots and the player's money, with a count and a cooldown timer on each slot.
 * The owner fills slots with enable, empties them with a disable overload, and starts cooldowns
 * either by slot or by item template. update must be called every frame to count cooldowns down,
 * and onGUI to draw. Pressing an enabled slot that is not cooling reports that slot's tmpl through
 * onActionBtn. isClicked lets the caller test whether a screen point falls on any slot.
 */
using UnityEngine;

public class ActionBar : UIElement
{
	/// <summary>
	/// Per-slot state: tmpl identifies the item, num is the count shown in the corner, and cding
	/// with cdTimer holds the cooldown in seconds.
	/// </summary>
	public class ActionBtn
	{
		public int num;

		public SimpleButton btn;

		public bool cding;

		public Rect numRect;

		public Rect cdRect;

		public float cdTimer;

		public int tmpl;
	}

	public delegate void OnActionBtn(int index);

	public OnActionBtn onActionBtn;

	protected Rect moneyRect;

	public PlayerNetData plyData;

	public Texture2D labelTex;

	protected ActionBtn[] actBtns = new ActionBtn[3];

	protected Vector2 btnSize = new Vector2(72f, 72f);

	/// <summary>
	/// All slots start disabled, and each button is wired to its own handler for its fixed index 0,
	/// 1 or 2.
	/// </summary>
	public ActionBar()
	{
		for (int i = 0; i < this.actBtns.Length; i++)
		{
			this.actBtns[i] = new ActionBtn();
			this.actBtns[i].btn = new SimpleButton();
			this.actBtns[i].btn.disabled = true;
		}
		this.actBtns[0].btn.onClickedCallback += new SimpleButton.OnClickedScreenEvent(this.btn0Clicked);
		this.actBtns[1].btn.onClickedCallback += new SimpleButton.OnClickedScreenEvent(this.btn1Clicked);
		this.actBtns[2].btn.onClickedCallback += new SimpleButton.OnClickedScreenEvent(this.btn2Clicked);
	}

	public override void setLayout(float x, float y, float w, float h, GUIAlign a)
	{
		x *= DataMgr.uiSclX;
		y *= DataMgr.uiSclY;
		h *= DataMgr.uiSclY;
		// btnSize is scaled in place, so every call multiplies it again: with uiSclX 1.5 the
		// 72-unit width becomes 108 after one call and 162 after a second. Width w passes through
		// unscaled, while x, y and h are scaled.
		this.btnSize.x = this.btnSize.x * DataMgr.uiSclX;
		this.btnSize.y = this.btnSize.y * DataMgr.uiSclY;
		base.setLayout(x, y, w, h, a);
		this.moneyRect = base.rector(-10f, -100f * DataMgr.uiSclY, 200f, 72f, GUIAlign.RightBottom);
		this.actBtns[0].btn.setLayout(0f, 0f, this.btnSize.x, this.btnSize.y, GUIAlign.Left, this);
		this.actBtns[1].btn.setLayout(0f, 0f, this.btnSize.x, this.btnSize.y, GUIAlign.Center, this);
		this.actBtns[2].btn.setLayout(0f, 0f, this.btnSize.x, this.btnSize.y, GUIAlign.Right, this);
		this.actBtns[0].cdRect = base.rector(0f, 0f, this.btnSize.x, this.btnSize.y, GUIAlign.Left, this);
		this.actBtns[1].cdRect = base.rector(0f, 0f, this.btnSize.x, this.btnSize.y, GUIAlign.Center, this);
		this.actBtns[2].cdRect = base.rector(0f, 0f, this.btnSize.x, this.btnSize.y, GUIAlign.Right, this);
		for (int i = 0; i < 3; i++)
		{
			this.actBtns[i].numRect = base.rector(0f, 0f, 32f * DataMgr.uiSclX, 32f * DataMgr.uiSclY, GUIAlign.RightBottom, this.actBtns[i].btn);
		}
	}

	public void update()
	{
		for (int i = 0; i < this.actBtns.Length; i++)
		{
			ActionBtn actionBtn = this.actBtns[i];
			// Cooldowns only advance on enabled slots; a disabled slot keeps its remaining time.
			// The timer may end slightly below zero, because cding is cleared one frame after the
			// timer crosses zero.
			if (!actionBtn.btn.disabled)
			{
				if (actionBtn.cding)
				{
					if (actionBtn.cdTimer <= 0f)
					{
						actionBtn.cding = false;
					}
					else
					{
						actionBtn.cdTimer -= Time.deltaTime;
					}
				}
			}
		}
	}

	public void disable(Texture tex)
	{
		foreach (ActionBtn actionBtn in this.actBtns)
		{
			actionBtn.btn.disabled = true;
			actionBtn.btn.disabledTex = tex;
			actionBtn.num = 0;
		}
	}

	public void disable()
	{
		foreach (ActionBtn actionBtn in this.actBtns)
		{
			actionBtn.btn.disabled = true;
			actionBtn.num = 0;
		}
	}

	public void disable(int index)
	{
		this.actBtns[index].btn.disabled = true;
		this.actBtns[index].num = 0;
	}

	public void enable(int index, Texture nor, Texture pre, int tmpl, int num)
	{
		this.actBtns[index].btn.disabled = false;
		this.actBtns[index].btn.normalTex = nor;
		this.actBtns[index].btn.hoverTex = nor;
		this.actBtns[index].btn.pressedTex = pre;
		this.actBtns[index].tmpl = tmpl;
		this.actBtns[index].num = num;
	}

	public void startCD(int index, float time)
	{
		this.actBtns[index].cdTimer = time;
		this.actBtns[index].cding = true;
	}

	/// <summary>
	/// Every slot holding that template starts the cooldown, so duplicate items share it. disable
	/// leaves tmpl untouched, so a disabled slot with a matching tmpl is marked as well.
	/// </summary>
	public void startCDByItem(int tmpl, float time)
	{
		for (int i = 0; i < this.actBtns.Length; i++)
		{
			if (this.actBtns[i].tmpl == tmpl)
			{
				this.actBtns[i].cdTimer = time;
				this.actBtns[i].cding = true;
			}
		}
	}

	/// <summary>
	/// Returns true when any slot's button contains the point; a hidden bar never reports a hit.
	/// </summary>
	public bool isClicked(Vector3 p)
	{
		if (!this.visible)
		{
			return false;
		}
		bool clicked = false;
		foreach (ActionBtn actionBtn in this.actBtns)
		{
			clicked |= actionBtn.btn.contains(p);
		}
		return clicked;
	}

	public void onGUI(GUISkin skin)
	{
		if (!this.visible)
		{
			return;
		}
		TextAnchor alignment = skin.label.alignment;
		skin.label.alignment = TextAnchor.MiddleRight;
		GUI.Label(this.moneyRect, this.plyData.money.ToString() + " $", skin.label);
		skin.label.alignment = alignment;
		foreach (ActionBtn actionBtn in this.actBtns)
		{
			// The disabled texture is drawn as a backdrop under each button. It is drawn again
			// over slots that are cooling, with the remaining seconds rounded to whole numbers,
			// e.g. 2.6 shows as "3".
			GUI.DrawTexture(actionBtn.cdRect, actionBtn.btn.disabledTex);
			actionBtn.btn.onGUI(skin.customStyles[0]);
			if (!actionBtn.btn.disabled)
			{
				skin.customStyles[5].normal.background = this.labelTex;
				GUI.Label(actionBtn.numRect, actionBtn.num.ToString(), skin.customStyles[5]);
				if (actionBtn.cding)
				{
					GUI.DrawTexture(actionBtn.cdRect, actionBtn.btn.disabledTex);
					GUI.Label(actionBtn.cdRect, actionBtn.cdTimer.ToString("f0"), skin.label);
				}
			}
		}
	}

	/// <summary>
	/// A press during cooldown is ignored; otherwise the slot's tmpl, not its index, is passed to
	/// onActionBtn.
	/// </summary>
	private void btn0Clicked()
	{
		if (this.actBtns[0].cding)
		{
			return;
		}
		if (this.onActionBtn != null)
		{
			this.onActionBtn(this.actBtns[0].tmpl);
		}
	}

	private void btn1Clicked()
	{
		if (this.actBtns[1].cding)
		{
			return;
		}
		if (this.onActionBtn != null)
		{
			this.onActionBtn(this.actBtns[1].tmpl);
		}
	}

	private void btn2Clicked()
	{
		if (this.actBtns[2].cding)
		{
			return;
		}
		if (this.onActionBtn != null)
		{
			this.onActionBtn(this.actBtns[2].tmpl);
		}
	}
}
