/*
 * Runs the account screens as one immediate-mode element: login, registration, a choice of
 * recovery method, and recovery by name or by e-mail, picked by mode 0 to 4. Each text field is
 * bound to a public string and re-filtered on every GUI pass, with whitespace and some characters
 * stripped and over-long input refused. Moving between screens happens here by changing mode and
 * raising "sound_only", while submit actions are reported as string names through onBtnClicked
 * with no argument, so listeners read userName, password, regName, regMail and the other public
 * fields. Validation failures write a localized text into msg, which onGUI draws in red above the
 * frame.
 */
using UnityEngine;

public class ProfileFrame : UIElement
{
	public Languager lan;
	public int mode = 0;

	public delegate void OnBtnClicked(string btnName, object arg = null);
	public event OnBtnClicked onBtnClicked;

	public string msg = string.Empty;

	protected Rect msgRect;
	protected Rect nameRect;
	protected Rect inputNameRect;
	protected Rect passRect;
	protected Rect inputPassRect;
	protected Rect submitRect;
	protected Rect btnBackRect;
	protected Rect registerRect;
	protected Rect forgetRect;
	protected Rect fbLoginRect;
	protected Rect qqtLoginRect;

	public string userName = string.Empty;
	public string password = string.Empty;

	public string regName = string.Empty;
	public string regPass = string.Empty;
	public string regPass2 = string.Empty;
	public string regMail = string.Empty;
	protected Rect mRegBox;
	protected Rect mRegRect1;
	protected Rect mRegRect2;
	protected Rect mRegRect3;
	protected Rect mRegRect4;
	protected Rect mRegOKRect;
	protected Rect mRegNORect;

	protected GUIStyle fbBtnStyle = new GUIStyle();
	protected GUIStyle qqtBtnStyle = new GUIStyle();

	protected string mAutoName = string.Empty;
	protected string mPassword = string.Empty;
	/// <summary>
	/// Character class matching anything that is not an ASCII letter, digit, underscore, space or
	/// one of the listed punctuation marks; replacing matches with an empty string keeps only those
	/// characters, so for example accented letters are dropped.
	/// </summary>
	protected string mRegularStr = @"[^A-Za-z0-9_ `~!@#\$%\^&\*\(\)-\+=\{\[\}\]\\\|;:'"",<.>/\?]";

	private Texture2D errorCross;
	/// <summary>
	/// Per-field error flags; each is cleared when its field is edited and decides where the red
	/// cross is drawn in drawRegister.
	/// </summary>
	private bool nameWrong = false;
	private bool passWrong = false;
	private bool mailWrong = false;

	public ProfileFrame()
	{
		// The as cast leaves a style background or errorCross null if the resource is missing or
		// is not a Texture2D.
		fbBtnStyle.normal.background = Resources.Load("ui/fb_login") as Texture2D;
		qqtBtnStyle.normal.background = Resources.Load("ui/qqt_login") as Texture2D;
		errorCross = Resources.Load("ui/cross") as Texture2D;
	}
	
    public override void setLayout(float x, float y, float w, float h, GUIAlign a)
	{
		base.setLayout(x, y, w, h, a);

		// msgRect spans the full screen width at the top rather than this element.
		msgRect = rector(0, 10, Screen.width, 30, GUIAlign.Top);
		nameRect = rector(10, 60f * DataMgr.uiSclY, rect.width * 0.45f, rect.height * 0.1f, GUIAlign.LeftTop, this);
		inputNameRect = rector(0, 0, rect.width * 0.5f, rect.height * 0.1f, nameRect, GUIAlign.Left, GUIAlign.Right);
		registerRect = Rector.rect(10f * DataMgr.uiSclX, 0, rect.width * 0.4f, inputNameRect.height, inputNameRect, GUIAlign.Left, GUIAlign.Right);
		passRect = rector(0, 30, rect.width * 0.45f, rect.height * 0.1f, nameRect, GUIAlign.Top, GUIAlign.Bottom);
		inputPassRect = rector(0, 0, rect.width * 0.5f, rect.height * 0.1f, passRect, GUIAlign.Left, GUIAlign.Right);
		forgetRect = Rector.rect(10, 0, rect.width * 0.4f, inputPassRect.height, inputPassRect, GUIAlign.Left, GUIAlign.Right);
		submitRect = rector(0, -30f * DataMgr.uiSclY, rect.width * 0.5f, rect.height * 0.15f, GUIAlign.Bottom, rect);
		btnBackRect = rector(0, -30f * DataMgr.uiSclY, submitRect.width, submitRect.height, submitRect, GUIAlign.Bottom, GUIAlign.Top);
		fbLoginRect = rector(0, 0, 256, 64, rect, GUIAlign.Left, GUIAlign.Right);
		qqtLoginRect = rector(0, 20, fbLoginRect.width, fbLoginRect.height, fbLoginRect, GUIAlign.Top, GUIAlign.Bottom);

		// The dialog rects are sized from the screen, not from this element: a centered box of 60%
		// by 60%, then four rows at 80% of its width and 12% of its height, stacked 10 scaled
		// units apart below a 64-unit top margin.
		mRegBox = Rector.rect(0, 0, Screen.width * 0.6f, Screen.height * 0.6f, GUIAlign.Center);
		mRegRect1 = Rector.rect(0, 64 * DataMgr.uiSclY, mRegBox.width * 0.8f, mRegBox.height * 0.12f, mRegBox, GUIAlign.Top);
		mRegRect2 = Rector.rect(0, 10 * DataMgr.uiSclY, mRegRect1.width, mRegRect1.height, mRegRect1, GUIAlign.Top, GUIAlign.Bottom);
		mRegRect3 = Rector.rect(0, 10 * DataMgr.uiSclY, mRegRect1.width, mRegRect1.height, mRegRect2, GUIAlign.Top, GUIAlign.Bottom);
		mRegRect4 = Rector.rect(0, 10 * DataMgr.uiSclY, mRegRect1.width, mRegRect1.height, mRegRect3, GUIAlign.Top, GUIAlign.Bottom);
		// OK and Back copy registerRect's size, so registerRect must be computed earlier in this
		// method.
		mRegOKRect = Rector.rect(-10f * DataMgr.uiSclX, -10f * DataMgr.uiSclY, registerRect.width, registerRect.height, mRegBox, GUIAlign.RightBottom);
		mRegNORect = Rector.rect(10f * DataMgr.uiSclX, -10f * DataMgr.uiSclY, registerRect.width, registerRect.height, mRegBox, GUIAlign.LeftBottom);
	}

	public void onGUI(GUISkin skin)
	{
		if (!visible)
			return;
		if (msg.Length > 0)
		{
			// The skin is shared, so the label's alignment and colour are saved, changed for the
			// red centered message, and restored right after.
			TextAnchor ta = skin.label.alignment;
			Color c = skin.label.normal.textColor;
			skin.label.alignment = TextAnchor.MiddleCenter;
			skin.label.normal.textColor = Color.red;
			GUI.Label(msgRect, msg, skin.label);
			skin.label.alignment = ta;
			skin.label.normal.textColor = c;
		}
		// Values outside 0 to 4 draw only the message.
		switch (mode)
		{
			case 0:
				drawLogin(skin);
				break;
			case 1:
				drawRegister(skin);
				break;
			case 2:
				drawFindPassSelection(skin);
				break;
			case 3:
				drawFindPassWithName(skin);
				break;
			case 4:
				drawFindPassWithMail(skin);
				break;
		}
	}

	void drawLogin(GUISkin skin)
	{
		GUI.Label(nameRect, lan.str("Nickname:"), skin.label);
		GUI.Label(passRect, lan.str("Password:"), skin.label);
			
		// account
		mAutoName = GUI.TextField(inputNameRect, userName, skin.textField);
		// Whitespace is stripped, then the edit is accepted only if at most 10 characters remain;
		// otherwise userName keeps its previous value, so an 11th typed character simply does not
		// appear.
		mAutoName = System.Text.RegularExpressions.Regex.Replace(mAutoName, @"\s", string.Empty);
		if(mAutoName.Length <= 10){
			userName = mAutoName;
		}
		// password
		mPassword = GUI.PasswordField(inputPassRect, password, "*"[0], skin.textField);
		// The password is filtered by mRegularStr, which keeps spaces, and capped at 16 characters
		// the same way.
		mPassword = System.Text.RegularExpressions.Regex.Replace(mPassword, mRegularStr, string.Empty);
		if(mPassword.Length <= 16){
			password = mPassword;
		}

		if (GUI.Button(registerRect, lan.str("Register"), skin.button))
		{
			msg = string.Empty;
			mode = 1;
			// Registration starts pre-filled with what was typed for login.
			regName = userName;
			regPass = password;
			onBtnClicked("sound_only");
		}

		if (GUI.Button(submitRect, lan.str("OK"), skin.button))
		{
            // No argument is passed; the handler has to read userName and password from the
            // fields.
            if (onBtnClicked != null) onBtnClicked("Login_OK");
		}

		if (GUI.Button(btnBackRect, lan.str("Cancel"), skin.button))
		{
            if (onBtnClicked != null) onBtnClicked("Login_NO");
		}
	}

	/// <summary>
	/// Removes each of 14 listed separator, quote and bracket characters wherever they appear; it
	/// is applied only to a changed registration name.
	/// </summary>
	string trimString(string str)
	{
		str = str.Replace("|", string.Empty);
		str = str.Replace(";", string.Empty);
		str = str.Replace(":", string.Empty);
		str = str.Replace("/", string.Empty);
		str = str.Replace("\\", string.Empty);
		str = str.Replace("\"", string.Empty);
		str = str.Replace("'", string.Empty);
		str = str.Replace("}", string.Empty);
		str = str.Replace("{", string.Empty);
		str = str.Replace("[", string.Empty);
		str = str.Replace("]", string.Empty);
		str = str.Replace("<", string.Empty);
		str = str.Replace(">", string.Empty);
		str = str.Replace(",", string.Empty);
		return str;
	}

	void drawRegister(GUISkin skin)
	{
		GUI.Box(mRegBox, lan.str("Register"), skin.box);
		
		string input = string.Empty;
		Rect r = Rector.rect(0, 0, mRegRect1.width * 0.25f, mRegRect1.height, mRegRect1, GUIAlign.Left);

		// account
		GUI.Label(r, lan.str("Nickname:"), skin.label);
		r = Rector.rect(0, 0, mRegRect1.width * 0.75f, mRegRect1.height, r, GUIAlign.Left, GUIAlign.Right);
		input = GUI.TextField(r, regName, skin.textField);
		// trimString and the flag reset run only when the user changed the text this pass, while
		// the whitespace strip and 10-character cap below run on every pass.
		if (input != regName)
		{
			input = trimString(input);
			nameWrong = false;
		}
        input = System.Text.RegularExpressions.Regex.Replace(input, @"\s", string.Empty);
		if(input.Length <= 10){
			regName = input;
		}
		
		//password
		r = Rector.rect(0, 0, mRegRect2.width * 0.25f, mRegRect2.height, mRegRect2, GUIAlign.Left);
		GUI.Label(r, lan.str("Password:"), skin.label);
		r = Rector.rect(0, 0, mRegRect2.width * 0.75f, mRegRect2.height, r, GUIAlign.Left, GUIAlign.Right);
		input = GUI.PasswordField(r, regPass, "*"[0], skin.textField);
		// Editing either password field clears passWrong, since the two fields share one flag and
		// one pair of crosses.
		if (input != regPass)
			passWrong = false;
        input = System.Text.RegularExpressions.Regex.Replace(input, @"\s", string.Empty);
		input = System.Text.RegularExpressions.Regex.Replace(input, mRegularStr, string.Empty);
		if(input.Length <= 16){
			regPass = input;
		}

		// confirm pass
		r = Rector.rect(0, 0, mRegRect3.width * 0.25f, mRegRect3.height, mRegRect3, GUIAlign.Left);
		GUI.Label(r, lan.str("Confirm")+":", skin.label);
		r = Rector.rect(0, 0, mRegRect3.width * 0.75f, mRegRect3.height, r, GUIAlign.Left, GUIAlign.Right);
		input = GUI.PasswordField(r, regPass2, "*"[0], skin.textField);
		if (input != regPass2)
			passWrong = false;
        input = System.Text.RegularExpressions.Regex.Replace(input, @"\s", string.Empty);
		input = System.Text.RegularExpressions.Regex.Replace(input, mRegularStr, string.Empty);
		if(input.Length <= 16){
			regPass2 = input;
		}

		// mail
		r = Rector.rect(0, 0, mRegRect4.width * 0.25f, mRegRect4.height, mRegRect4, GUIAlign.Left);
		GUI.Label(r, lan.str("Email:"), skin.label);
		r = Rector.rect(0, 0, mRegRect4.width * 0.75f, mRegRect4.height, r, GUIAlign.Left, GUIAlign.Right);
		input = GUI.TextField(r, regMail, skin.textField);
		if (input != regMail)
			mailWrong = false;
		// The e-mail only loses whitespace here, with no length cap and no mRegularStr filter,
		// unlike the recovery screen.
		regMail = System.Text.RegularExpressions.Regex.Replace(input, @"\s", string.Empty);
		if (GUI.Button(mRegOKRect, lan.str("OK"), skin.button))
		{
			// Checks run in the order name, password, mail and stop at the first failure, so msg
			// holds only that message; later flags keep their earlier values, but the else-if
			// chain below shows the cross for only one of them.
			nameWrong = !checkName();
			if (!nameWrong)
			{
				passWrong = !checkPass();
				if (!passWrong)
				{
					mailWrong = !checkMail();
				}
			}
				
			if (!nameWrong && !passWrong && !mailWrong)
			{
				nameWrong = false;
				passWrong = false;
				mailWrong = false;
				// Register_OK carries no argument; listeners read regName, regPass and regMail.
				if (onBtnClicked != null) onBtnClicked("Register_OK");
			}
		}

		// The cross is a square as tall as the row, placed to its right, and the password case
		// marks both password rows.
		if (nameWrong)
		{
			r = Rector.rect(0, 0, mRegRect1.height, mRegRect1.height, mRegRect1, GUIAlign.Left, GUIAlign.Right);
			GUI.DrawTexture(r, errorCross);
		}
		else if (passWrong)
		{
			r = Rector.rect(0, 0, mRegRect2.height, mRegRect2.height, mRegRect2, GUIAlign.Left, GUIAlign.Right);
			GUI.DrawTexture(r, errorCross);

			r = Rector.rect(0, 0, mRegRect3.height, mRegRect3.height, mRegRect3, GUIAlign.Left, GUIAlign.Right);
			GUI.DrawTexture(r, errorCross);
		}
		else if (mailWrong)
		{
			r = Rector.rect(0, 0, mRegRect4.height, mRegRect4.height, mRegRect4, GUIAlign.Left, GUIAlign.Right);
			GUI.DrawTexture(r, errorCross);
		}
		if (GUI.Button(mRegNORect, lan.str("Back"), skin.button))
		{
			msg = string.Empty;
			mode = 0;
			onBtnClicked("sound_only");
		}
	}

	void drawFindPassSelection(GUISkin skin)
	{
		GUI.Box(mRegBox, lan.str("FindPwdSelection"), skin.box);
		
		if (GUI.Button(mRegRect1, lan.str("FindPasswordWithName"), skin.button))
		{
			// Recovery by name starts from the login name, while recovery by mail keeps whatever
			// regMail already holds.
			regName = userName;
			msg = string.Empty;
			mode = 3;
			onBtnClicked("sound_only");
		}

		if (GUI.Button(mRegRect3, lan.str("FindPasswordWithMail"), skin.button))
		{
			msg = string.Empty;
			mode = 4;
			onBtnClicked("sound_only");
		}
		
		if (GUI.Button(mRegNORect, lan.str("Back"), skin.button))
		{
			msg = string.Empty;
			mode = 0;
			onBtnClicked("sound_only");
		}
	}

	void drawFindPassWithName(GUISkin skin)
	{
		GUI.Box(mRegBox, lan.str("EnterYourName"), skin.box);

		Rect r;
		string input = string.Empty;
		r = Rector.rect(0, 0, mRegRect1.width * 0.2f, mRegRect1.height, mRegRect1, GUIAlign.Left);
		GUI.Label(r, lan.str("Nickname:"), skin.label);
		
		r = Rector.rect(0, 0, mRegRect1.width * 0.8f, mRegRect1.height, r, GUIAlign.Left, GUIAlign.Right);
		input = GUI.TextField(r, regName, skin.textField);
        // Same whitespace strip and 10-character cap as the login name, but without trimString.
        input = System.Text.RegularExpressions.Regex.Replace(input, @"\s", string.Empty);
		if(input.Length <= 10){
			regName = input;
		}
		
		if (GUI.Button(mRegOKRect, lan.str("OK"), skin.button))
		{
			// checkName rejects names under 3 characters or containing a reserved word and sets
			// msg; the early return also skips drawing Back for this pass.
			if (!checkName())
				return;
			if (onBtnClicked != null) onBtnClicked("FindPass_Name");
		}
		if (GUI.Button(mRegNORect, lan.str("Back"), skin.button))
		{
			msg = string.Empty;
			mode = 2;
			onBtnClicked("sound_only");
		}
	}
	
	void drawFindPassWithMail(GUISkin skin)
	{
		GUI.Box(mRegBox, lan.str("EnterYourEMail"), skin.box);
		
		Rect r;
		string input = string.Empty;
		r = Rector.rect(0, 0, mRegRect1.width * 0.2f, mRegRect1.height, mRegRect1, GUIAlign.Left);
		GUI.Label(r, lan.str("Email:"), skin.label);
		
		r = Rector.rect(0, 0, mRegRect1.width * 0.8f, mRegRect1.height, r, GUIAlign.Left, GUIAlign.Right);
		input = GUI.TextField(r, regMail, skin.textField);
        input = System.Text.RegularExpressions.Regex.Replace(input, @"\s", string.Empty);
	    // The recovery e-mail gets both whitespace and mRegularStr filtering, with no length cap.
	    input = System.Text.RegularExpressions.Regex.Replace(input, mRegularStr, string.Empty);
		regMail = input;
		
		if (GUI.Button(mRegOKRect, lan.str("OK"), skin.button))
		{
			if (!checkMail())
				return;
			if (onBtnClicked != null) onBtnClicked("FindPass_Mail");
		}
		if (GUI.Button(mRegNORect, lan.str("Back"), skin.button))
		{
			msg = string.Empty;
			mode = 2;
			onBtnClicked("sound_only");
		}
	}

	/// <summary>
	/// Sets msg and returns false, so each check can report and fail in a single return statement.
	/// </summary>
	bool _setErrorMessage(string str)
	{
		msg = str;
		return false;
	}

	protected bool checkName()
	{
		// At least 3 characters are required; the reserved-word test is a case-insensitive
		// substring match, so "NetTester" lowercases to "nettester", contains "nettest" and fails.
		if (regName.Length < 3)
			return _setErrorMessage(lan.str("Please Enter More Than 2 Chars."));
		string[] invalids = {"nettest", "tankman"};
		string newName = regName.ToLower();
		foreach (string iv in invalids)
		{
			if (newName.Contains(iv))
				return _setErrorMessage("["+regName+"] "+lan.str("WRONG_PASSWORD"));
		}
		return true;
	}

	protected bool checkPass ()
	{
		if (regPass.Length <= 0)
			return _setErrorMessage(lan.str("Passwordempty"));
		// Lengths 1 to 7 fail, so at least 8 characters are needed ("abc12345" passes); the
		// confirm copy must then match exactly, by case-sensitive ordinal comparison.
		if (regPass.Length <= 7)
			return _setErrorMessage(lan.str("Password8chars"));
		if (!regPass.Equals(regPass2))
			return _setErrorMessage(lan.str("Passwordsarenotsame"));
		return true;
	}
	
	protected bool checkMail()
	{
		if (regMail.Length <= 0)
			return _setErrorMessage(lan.str("Emailempty"));
		// Only checks that "@" and "." both appear somewhere, in any order, so "a.b@c" passes.
		if (!regMail.Contains("@") || !regMail.Contains("."))
			return _setErrorMessage(lan.str("InvalidEmail"));
		return true;
	}
}
