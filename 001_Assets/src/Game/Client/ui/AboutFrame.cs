/*
 * Draws an about screen: a central texture with a back button, a version label and three side
 * buttons. When showEMailBox is set, a small mail form is drawn instead. setLayout must run before
 * onGUI, because every rectangle is computed there from the element's own rect and the DataMgr UI
 * scale, and later rectangles are positioned from earlier ones. Button presses are reported to the
 * owner as strings through onBtnClicked rather than handled here. The one exception is the
 * clear-cookies button, which also edits PlayerPrefs itself.
 */
using System.ComponentModel;
using UnityEngine;

public class AboutFrame : UIElement
{
	public delegate void OnBtnClicked(string btnName, object arg = null);

	public Languager lan;

	public string ver;

	public Texture aboutTex;

	protected Rect texRect;

	protected Rect btnBackRect;

	public event OnBtnClicked onBtnClicked;

	protected Rect verRect;

	protected Rect bugRect;

	protected Rect mailRect;

	protected Rect resetRect;

	protected bool showEMailBox;

	protected Rect charNameRect;

	protected Rect emailRect;

	protected Rect messageRect;

	protected Rect sendRect;

	protected Rect closeRect;

	protected string charName = "Character Name";

	protected string emailAdd = "Your Email Address";

	protected string message = "Message";

	public override void setLayout(float x, float y, float w, float h, GUIAlign a)
	{
		base.setLayout(x, y, w, h, a);
		this.texRect = base.rector(0f, 0f, 512f * DataMgr.uiSclX, 512f * DataMgr.uiSclY, GUIAlign.Center, this);
		this.btnBackRect = base.rector(0f, -100f * DataMgr.uiSclY, 300f * DataMgr.uiSclX, 60f * DataMgr.uiSclY, GUIAlign.Bottom, this);
		this.verRect = base.rector(0f, -140f * DataMgr.uiSclY, 300f * DataMgr.uiSclX, 60f * DataMgr.uiSclY, GUIAlign.Bottom, this);
		this.bugRect = base.rector(-100f * DataMgr.uiSclX, 0f, 200f * DataMgr.uiSclX, 60f * DataMgr.uiSclY, this.texRect, GUIAlign.Left, GUIAlign.Right);
		// The mail and reset buttons copy the bug button's scaled 200-by-60 size and are
		// positioned from it with a 20 scaled-unit offset.
		this.mailRect = base.rector(0f, -20f * DataMgr.uiSclY, this.bugRect.width, this.bugRect.height, this.bugRect, GUIAlign.Bottom, GUIAlign.Top);
		this.resetRect = base.rector(0f, 20f * DataMgr.uiSclY, this.bugRect.width, this.bugRect.height, this.bugRect, GUIAlign.Top, GUIAlign.Bottom);
		// texRect is already scaled, so the field width is scaled a second time: with uiSclX 1.5,
		// 512 becomes 768 and the width passed here is 768 × 0.5 × 1.5 = 576.
		this.charNameRect = base.rector(30f * DataMgr.uiSclX, 30f * DataMgr.uiSclY, this.texRect.width * 0.5f * DataMgr.uiSclX, this.texRect.height * 0.05f * DataMgr.uiSclY, GUIAlign.LeftTop, this.texRect);
		this.emailRect = base.rector(0f, 10f * DataMgr.uiSclY, this.charNameRect.width, this.charNameRect.height, this.charNameRect, GUIAlign.LeftTop, GUIAlign.LeftBottom);
		// The message box spans 80% by 60% of the texture and is positioned 10 scaled units from
		// the email field, which is placed the same way from the name field.
		this.messageRect = base.rector(0f, 10f * DataMgr.uiSclY, this.texRect.width * 0.8f, this.texRect.height * 0.6f, this.emailRect, GUIAlign.LeftTop, GUIAlign.LeftBottom);
		this.sendRect = base.rector(0f, -10f * DataMgr.uiSclY, this.texRect.width * 0.3f, this.texRect.height * 0.1f, GUIAlign.Bottom, this.texRect);
		this.closeRect = base.rector(-10f, 10f * DataMgr.uiSclY, 72f * DataMgr.uiSclX, 72f * DataMgr.uiSclY, GUIAlign.RightTop, this.texRect);
	}

	public void onGUI(GUISkin skin)
	{
		if (!this.visible)
		{
			return;
		}
		// The mail form replaces the whole about view for this pass, so nothing else is drawn or
		// clickable while it is open.
		if (this.showEMailBox)
		{
			this.showMailEditor(skin);
			return;
		}
		if (this.aboutTex != null)
		{
			GUI.DrawTexture(this.texRect, this.aboutTex);
		}
		if (GUI.Button(this.btnBackRect, this.lan.str("Back"), skin.button) && this.onBtnClicked != null)
		{
			this.onBtnClicked.Invoke("AboutFrame_Back", null);
		}
		GUI.Label(this.verRect, this.ver, skin.label);
		if (GUI.Button(this.bugRect, this.lan.str("Bug&Suggestions"), skin.button))
		{
			this.onBtnClicked.Invoke("sound_only", null);
		}
		if (GUI.Button(this.mailRect, this.lan.str("@ME"), skin.button))
		{
			this.onBtnClicked.Invoke("sound_only", null);
		}
		// Deletes the cache key outright but only blanks the stored username and password, so
		// those keys still exist afterwards with empty values. The owner is then sent
		// "sound_only".
		if (GUI.Button(this.resetRect, this.lan.str("Clear Cookies"), skin.button))
		{
			if (PlayerPrefs.HasKey("QQCache"))
			{
				PlayerPrefs.DeleteKey("QQCache");
			}
			if (PlayerPrefs.HasKey("username"))
			{
				PlayerPrefs.SetString("username", string.Empty);
			}
			if (PlayerPrefs.HasKey("userpass"))
			{
				PlayerPrefs.SetString("userpass", string.Empty);
			}
			this.onBtnClicked.Invoke("sound_only", null);
		}
	}

	public void showMailEditor(GUISkin skin)
	{
		GUI.Box(this.texRect, "EMail", skin.box);
		this.charName = GUI.TextField(this.charNameRect, this.charName, skin.textField);
		this.emailAdd = GUI.TextField(this.emailRect, this.emailAdd, skin.textField);
		// Word wrap and upper-left alignment apply only to the multi-line message field.
		// Afterwards they are set to false and MiddleLeft, not to whatever the skin held before.
		skin.textField.wordWrap = true;
		skin.textField.alignment = TextAnchor.UpperLeft;
		this.message = GUI.TextField(this.messageRect, this.message, skin.textField);
		skin.textField.wordWrap = false;
		skin.textField.alignment = TextAnchor.MiddleLeft;
		if (GUI.Button(this.closeRect, "X", skin.button))
		{
			this.showEMailBox = false;
		}
		if (GUI.Button(this.sendRect, "Send", skin.button))
		{
			if (this.checkValidEmail())
			{
				this.sendEmail();
			}
		}
	}

	/// <summary>
	/// All three fields must be non-empty and the address must contain both '@' and '.', in any
	/// order. The default "Your Email Address" fails for lacking '@', while "a.b@c" passes.
	/// </summary>
	private bool checkValidEmail()
	{
		return this.charName.Length > 0 && this.message.Length > 0 && this.emailAdd.Length > 0 && this.emailAdd.Contains("@") && this.emailAdd.Contains(".");
	}

	/// <summary>
	/// Restores the three placeholder texts and closes the form, so the next opening starts from
	/// the defaults.
	/// </summary>
	private void sendEmail()
	{
		this.charName = "Character Name";
		this.emailAdd = "Your Email Address";
		this.message = "Message";
		this.showEMailBox = false;
	}

	/// <summary>
	/// The signature fits an AsyncCompletedEventHandler; on completion it resets the form exactly
	/// as sendEmail does.
	/// </summary>
	public void emailCallBack(object sender, AsyncCompletedEventArgs e)
	{
		this.charName = "Character Name";
		this.emailAdd = "Your Email Address";
		this.message = "Message";
		this.showEMailBox = false;
	}
}
