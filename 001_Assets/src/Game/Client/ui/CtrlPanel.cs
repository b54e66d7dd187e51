/*
 * Draws the controls shown while the player waits to respawn: the watched player's name, a
 * countdown, and previous and next buttons. Outside single-player games it also draws a paid
 * instant-respawn button with its cost and the player's money. update counts time down each frame,
 * and presses go to the owner as strings via onBtnClicked.
 */
using UnityEngine;

public class CtrlPanel : UIElement
{
	public delegate void OnBtnClicked(string btnName);

	public Languager lan;

	public float time;

	public int dCount;

	public event OnBtnClicked onBtnClicked;

	public PlayerNetData plyData;

	public bool showRelive;

	protected Rect btn1Rect;

	protected Rect btn2Rect;

	protected Rect nameRect;

	protected Rect timeRect;

	protected Rect reliveBtnRect;

	protected Rect reliveStrRect;

	protected Rect moneyRect;

	protected Texture reliveTex;

	public string plyName = string.Empty;

	protected GUIStyle nameStyle = new GUIStyle();

	protected GUIStyle emptyBtnStyle = new GUIStyle();

	public CtrlPanel()
	{
		this.nameStyle.normal.textColor = Color.white;
		this.nameStyle.alignment = TextAnchor.MiddleCenter;
		this.emptyBtnStyle.normal.background = null;
		this.emptyBtnStyle.active.background = null;
		this.emptyBtnStyle.hover.background = null;
		this.emptyBtnStyle.onNormal.background = null;
		this.emptyBtnStyle.onHover.background = null;
		this.emptyBtnStyle.onActive.background = null;
		// The relive texture is loaded once here and drawn on each pass. The button over it uses a
		// style with every background nulled, so only the texture shows while the area stays
		// clickable.
		this.reliveTex = (Resources.Load("ui/reliveBtn") as Texture2D);
	}

	public override void setLayout(float x, float y, float w, float h, GUIAlign a)
	{
		base.setLayout(x, y, w, h, a);
		this.btn1Rect = base.rector(0f, 0f, 72f, 72f, GUIAlign.Left, this);
		this.btn2Rect = base.rector(0f, 0f, 72f, 72f, GUIAlign.Right, this);
		this.nameRect = base.rector(0f, -10f, 400f, 30f, GUIAlign.Center, this);
		this.timeRect = base.rector(0f, 5f, 400f, 30f, this.nameRect, GUIAlign.Top, GUIAlign.Bottom);
		// Unlike the other rectangles, the relive button and its text are laid out with the static
		// Rector against the screen, not against this panel. The text is placed from the button
		// and is 30% of the screen wide.
		this.reliveBtnRect = Rector.rect(-10f, 128f, 64f, 64f, GUIAlign.Right);
		this.reliveStrRect = Rector.rect(-10f, 0f, Screen.width * 0.3f, this.reliveBtnRect.height, this.reliveBtnRect, GUIAlign.Right, GUIAlign.Left);
		this.moneyRect = base.rector(-10f, -100f * DataMgr.uiSclY, 200f, 72f, GUIAlign.RightBottom);
	}

	public void onGUI(GUISkin skin)
	{
		if (!this.visible)
		{
			return;
		}
		if (!GameMaster.Instance.singleGame)
		{
			GUI.DrawTexture(this.reliveBtnRect, this.reliveTex);
			TextAnchor alignment = skin.label.alignment;
			Color textColor = skin.label.normal.textColor;
			skin.label.alignment = TextAnchor.MiddleRight;
			// The instant-relive price is dCount squared times two. With dCount 3 it costs 18, and
			// the price is drawn red when money is below 18 and green otherwise. The "%m%" token
			// in the localized text is replaced by that price.
			skin.label.normal.textColor = ((this.plyData.money < this.dCount * this.dCount * 2) ? Color.red : Color.green);
			GUI.Label(this.reliveStrRect, this.lan.str("reliveatonce").Replace("%m%", (this.dCount * this.dCount * 2).ToString()), skin.label);
			skin.label.normal.textColor = textColor;
			GUI.Label(this.moneyRect, this.plyData.money.ToString() + " $", skin.label);
			skin.label.alignment = alignment;
			if (GUI.Button(this.reliveBtnRect, string.Empty, this.emptyBtnStyle))
			{
				this.onBtnClicked("money_relive");
			}
		}
		this.mode0(skin);
	}

	public void update()
	{
		if (!this.visible)
		{
			return;
		}
		// Counts down while time is at least zero. One frame may go slightly negative (0.01 minus
		// a 0.016 delta gives −0.006) before the next call clamps it to 0.
		if (this.time >= 0f)
		{
			this.time -= Time.deltaTime;
		}
		else
		{
			this.time = 0f;
		}
	}

	public void setPlayerName(string str)
	{
		this.plyName = str;
		// The name style's font is chosen by lan.strFont from the string itself, so it is
		// re-chosen whenever the name changes.
		this.nameStyle.font = this.lan.strFont(str);
	}

	private void mode0(GUISkin skin)
	{
		TextAnchor alignment = skin.label.alignment;
		skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(this.nameRect, this.plyName, this.nameStyle);
		GUI.Label(this.timeRect, this.lan.str("Relive in ") + this.time.ToString("f0") + "s", skin.label);
		skin.label.alignment = alignment;
		if (GUI.Button(this.btn1Rect, string.Empty, skin.customStyles[3]) && this.onBtnClicked != null)
		{
			this.onBtnClicked("CtrlPanel_Prev");
		}
		if (GUI.Button(this.btn2Rect, string.Empty, skin.customStyles[4]) && this.onBtnClicked != null)
		{
			this.onBtnClicked("CtrlPanel_Next");
		}
	}
}
