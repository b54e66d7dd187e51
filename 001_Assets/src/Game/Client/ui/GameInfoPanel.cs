/*
 * Draws the match heads-up display, chosen by mode. Modes 0 to 4 draw, in order: a team score with
 * kill limit, a team score with clock, a free-for-all clock, a connection-lost exit button, and
 * round-over rank and exit buttons. Any other mode value, including the initial 100, draws nothing
 * but the system message. System messages and the start title fade by lowering alpha on each onGUI
 * pass, so how long they last depends on how often onGUI runs, not on elapsed time. Button presses
 * go to the owner as strings through onBtnClicked.
 */
using System;
using UnityEngine;

public class GameInfoPanel : UIElement
{
	public delegate void OnBtnClicked(string btnName);

	public Languager lan;

	public GUIText title;

	public Texture[] logos;

	protected Rect plyRect;

	protected Rect rect1;

	protected Rect rect2;

	protected Rect rect3;

	protected Rect rect4;

	protected Rect startRect;

	protected Rect btnRect;

	protected Rect btn2Rect;

	protected Color startColor = Color.white;

	protected Rect sysMsgRect;

	protected string sysMsg = string.Empty;

	protected Color sysColor = Color.red;

	public event OnBtnClicked onBtnClicked;

	public int mode = 100;

	public int kills1;

	public int kills2;

	public int maxkill;

	public float timeLeft;

	public override void setLayout(float x, float y, float w, float h, GUIAlign a)
	{
		base.setLayout(x, y, w, h, a);
		this.plyRect = base.rector(0f, 5f, 240f * DataMgr.uiSclX, 72f * DataMgr.uiSclY, GUIAlign.Top, this);
		// The centre score cell takes 40% of the scaled 240-by-72 header, and the two side cells
		// take 30% each. The side cells are positioned from the centre cell with a 1-unit offset,
		// so the three widths add up to the header width.
		this.rect3 = base.rector(0f, 0f, this.plyRect.width * 0.4f, this.plyRect.height, GUIAlign.Center, this.plyRect);
		this.rect1 = base.rector(-1f, 0f, this.plyRect.width * 0.3f, this.plyRect.height, this.rect3, GUIAlign.Right, GUIAlign.Left);
		this.rect2 = base.rector(1f, 0f, this.plyRect.width * 0.3f, this.plyRect.height, this.rect3, GUIAlign.Left, GUIAlign.Right);
		this.rect4 = base.rector(0f, 0f, this.plyRect.width, this.plyRect.height, GUIAlign.Top, this.plyRect);
		this.startRect = base.rector(0f, this.rect.height * -0.3f, 240f, 72f, GUIAlign.Center, this);
		this.btnRect = base.rector(0f, this.startRect.height * 0.5f, this.startRect.width * 0.8f, this.startRect.height, this.startRect, GUIAlign.Top, GUIAlign.Bottom);
		this.btn2Rect = base.rector(0f, this.startRect.height * 0.5f, this.btnRect.width, this.btnRect.height, this.btnRect, GUIAlign.Top, GUIAlign.Bottom);
		this.sysMsgRect = base.rector(0f, -40f, Screen.width, 30f, GUIAlign.Center);
		// Any pending system message is cleared whenever layout is redone.
		this.sysMsg = string.Empty;
	}

	public void onGUI(GUISkin skin)
	{
		// System messages are drawn before the visibility check, so they still appear while the
		// panel is hidden.
		this.drawSysMsg(skin);
		if (!this.visible)
		{
			return;
		}
		switch (this.mode)
		{
		case 0:
		{
			TextAnchor alignment = skin.label.alignment;
			Color textColor = skin.label.normal.textColor;
			skin.label.alignment = TextAnchor.UpperCenter;
			skin.label.normal.textColor = new Color(0f, 0f, 0f, 0.4f);
			GUI.Label(this.rect4, this.lan.str("Team Death Match"), skin.label);
			skin.label.alignment = TextAnchor.MiddleCenter;
			skin.label.normal.textColor = new Color(1f, 1f, 1f, 0.6f);
			// Mode 0 shows the kill limit in the centre cell, green team kills on one side and red
			// team kills on the other.
			GUI.Label(this.rect3, this.maxkill.ToString(), skin.customStyles[0]);
			skin.label.alignment = TextAnchor.MiddleRight;
			skin.label.normal.textColor = Color.green;
			GUI.Label(this.rect1, this.kills1.ToString(), skin.label);
			skin.label.alignment = TextAnchor.MiddleLeft;
			skin.label.normal.textColor = Color.red;
			GUI.Label(this.rect2, this.kills2.ToString(), skin.label);
			skin.label.alignment = alignment;
			skin.label.normal.textColor = textColor;
			this.drawGameStart(skin);
			break;
		}
		case 1:
		{
			TextAnchor alignment = skin.label.alignment;
			Color textColor = skin.label.normal.textColor;
			skin.label.alignment = TextAnchor.UpperCenter;
			skin.label.normal.textColor = new Color(0f, 0f, 0f, 0.4f);
			GUI.Label(this.rect4, this.lan.str("Team Death Match"), skin.label);
			// Seconds are turned into a DateTime only for formatting: 125 seconds reads "02:05".
			// "mm" holds minutes only, so 3,725 seconds also reads "02:05".
			DateTime dateTime = new DateTime(TimeSpan.FromSeconds(this.timeLeft).Ticks);
			skin.customStyles[0].normal.textColor = Color.blue;
			GUI.Label(this.rect3, dateTime.ToString("mm:ss"), skin.customStyles[0]);
			skin.label.alignment = TextAnchor.MiddleRight;
			skin.label.normal.textColor = Color.green;
			GUI.Label(this.rect1, this.kills1.ToString(), skin.label);
			skin.label.alignment = TextAnchor.MiddleLeft;
			skin.label.normal.textColor = Color.red;
			GUI.Label(this.rect2, this.kills2.ToString(), skin.label);
			skin.label.alignment = alignment;
			skin.label.normal.textColor = textColor;
			this.drawGameStart(skin);
			break;
		}
		case 2:
		{
			TextAnchor alignment = skin.label.alignment;
			Color textColor = skin.label.normal.textColor;
			skin.label.alignment = TextAnchor.UpperCenter;
			skin.label.normal.textColor = new Color(0f, 0f, 0f, 0.4f);
			GUI.Label(this.rect4, this.lan.str("Free For All"), skin.label);
			skin.label.alignment = alignment;
			skin.label.normal.textColor = textColor;
			DateTime dateTime = new DateTime(TimeSpan.FromSeconds(this.timeLeft).Ticks);
			skin.customStyles[0].normal.textColor = Color.blue;
			GUI.Label(this.rect3, dateTime.ToString("mm:ss"), skin.customStyles[0]);
			this.drawGameStart(skin);
			break;
		}
		// Mode 3 offers only an exit button, reported as "ConnectionLost".
		case 3:
			if (GUI.Button(this.btnRect, this.lan.str("Exit"), skin.button) && this.onBtnClicked != null)
			{
				this.onBtnClicked("ConnectionLost");
			}
			break;
		case 4:
			if (GUI.Button(this.btnRect, this.lan.str("Rank"), skin.button) && this.onBtnClicked != null)
			{
				this.onBtnClicked("RoundOver_ShowRank");
			}
			if (GUI.Button(this.btn2Rect, this.lan.str("Exit"), skin.button) && this.onBtnClicked != null)
			{
				this.onBtnClicked("RoundOver");
			}
			break;
		}
	}

	/// <summary>
	/// Fades the start title by 0.005 alpha per call, about 200 calls from full white. It then
	/// clears the title's text and keeps alpha at zero.
	/// </summary>
	private void drawGameStart(GUISkin skin)
	{
		if (this.startColor.a > 0f)
		{
			this.startColor.a = this.startColor.a - 0.005f;
			this.title.material.color = this.startColor;
		}
		else
		{
			this.title.text = string.Empty;
			this.startColor.a = 0f;
		}
	}

	private void drawSysMsg(GUISkin skin)
	{
		if (this.sysMsg.Length <= 0)
		{
			return;
		}
		// Each call drops the message alpha by 0.003, so a message added at full alpha is drawn
		// for about 334 calls before it is cleared. The shared style's colour and alignment are
		// restored after drawing.
		if (this.sysColor.a > 0f)
		{
			this.sysColor.a = this.sysColor.a - 0.003f;
			Color textColor = skin.customStyles[1].normal.textColor;
			TextAnchor alignment = skin.customStyles[1].alignment;
			skin.customStyles[1].alignment = TextAnchor.MiddleCenter;
			skin.customStyles[1].normal.textColor = this.sysColor;
			GUI.Label(this.sysMsgRect, this.sysMsg, skin.customStyles[1]);
			skin.customStyles[1].normal.textColor = textColor;
			skin.customStyles[1].alignment = alignment;
		}
		else
		{
			this.sysMsg = string.Empty;
			this.sysColor.a = 0f;
		}
	}

	/// <summary>
	/// Replaces any current message and restarts the fade at full red. The overload takes the
	/// colour as given, so a colour with alpha zero or less is cleared on the next draw without
	/// ever showing.
	/// </summary>
	public void addSysMsg(string str)
	{
		this.sysMsg = str;
		this.sysColor = Color.red;
	}

	public void addSysMsg(string str, Color col)
	{
		this.sysMsg = str;
		this.sysColor = col;
	}
}
