/*
 * Main menu that draws the title image and four stacked buttons and reports the chosen one by name
 * through onBtnClicked. setLayout must run before onGUI, and titleTex must already be set because
 * its size sets the title rect. Single practice and online play are refused with a red message
 * when Unity reports the build as not genuine.
 */
using UnityEngine;

public class MainMenu : UIElement
{
    public delegate void OnBtnClicked(string btnName, object arg = null);

    public Languager lan;
	
	public event OnBtnClicked onBtnClicked;
	protected Rect msgRect;
    
    public string msg = string.Empty;

	public Texture titleTex;
	protected Rect titleRect;
	
	protected Rect btn1Rect;
	protected Rect btn2Rect;
	protected Rect btn3Rect;
    protected Rect btn4Rect;
    //-------------------------------------------------------------------------
	public MainMenu()
	{
	}
    //-------------------------------------------------------------------------
	public override void setLayout(float x, float y, float w, float h, GUIAlign a)
	{
		base.setLayout(x, y, w, h, a);
		
		titleRect = rector(0, -20, titleTex.width * DataMgr.uiSclX, titleTex.height * DataMgr.uiSclY, GUIAlign.Top, this);
		// The first button starts 120 scaled pixels below the top, at 80% of the width and 15% of
		// the height; each following button sits 10 scaled pixels under the one before.
		btn1Rect = rector(0, 120 * DataMgr.uiSclY, rect.width * 0.8f, rect.height * 0.15f, GUIAlign.Top, this);
        
		btn2Rect = rector(0, 10 * DataMgr.uiSclY, btn1Rect.width, btn1Rect.height, btn1Rect, GUIAlign.Top, GUIAlign.Bottom);
		btn3Rect = rector(0, 10 * DataMgr.uiSclY, btn2Rect.width, btn2Rect.height, btn2Rect, GUIAlign.Top, GUIAlign.Bottom);
        btn4Rect = rector(0, 10 * DataMgr.uiSclY, btn3Rect.width, btn3Rect.height, btn3Rect, GUIAlign.Top, GUIAlign.Bottom);

		msgRect = rector(0, 2, Screen.width, 30, GUIAlign.Top);
	}
    //-------------------------------------------------------------------------
	public void onGUI(GUISkin skin)
	{
		if(!visible) return;
		
		this.mainMenu(skin);
	}
	
    private void mainMenu(GUISkin skin)
    {
		// Label alignment and color on the shared skin are restored after the red message.
		if(msg.Length > 0)
		{
			TextAnchor anc = skin.label.alignment;
			Color color = skin.label.normal.textColor;
			skin.label.alignment = TextAnchor.MiddleCenter;
			skin.label.normal.textColor = Color.red;
			GUI.Label(msgRect, msg, skin.label);
			skin.label.alignment = anc;
			skin.label.normal.textColor = color;
		}
		
		// game title
		GUI.DrawTexture(titleRect, titleTex);
		
		string btnClicked = string.Empty;
		
        if(GUI.Button(btn1Rect, lan.str("Single Practice"), skin.button))
        {
			// On a failed check the method returns at once, so no button name is sent for this
			// call.
			if(hasHacked())
			{
				msg = "Your Game Has been Hacked, Please reinstall it.";
				return;
			}
			else
			{
				btnClicked = "ModeSelect_Normal";
			}
		}
        
		if(GUI.Button(btn2Rect, lan.str("Online Game"), skin.button)) 
		{
			if(hasHacked())
			{
				msg = "Your Game Has been Hacked, Please reinstall it.";
				return;
			}
			else
			{
				btnClicked = "MainMenu_Online";
			}
		}
		if(GUI.Button(btn3Rect, lan.str("Option"), skin.button)) 
		{
			btnClicked = "MainMenu_Option";
		}
		if(GUI.Button(btn4Rect, lan.str("About"), skin.button)) 
		{
			btnClicked = "MainMenu_About";
		}

		// btn clicked proc
		if(btnClicked.Length > 0 && onBtnClicked != null)
		{
			onBtnClicked(btnClicked);
		}
    }

	bool hasHacked()
	{
		// Reports a problem only when the platform can run the genuine check; where it cannot, the
		// result is false.
		return (Application.genuineCheckAvailable && !Application.genuine);
	}
}
