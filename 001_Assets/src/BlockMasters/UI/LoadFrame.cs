/*
 * Loading screen that cycles through loadTexs as an animation and shows a centred caption beneath
 * it. update advances the frame while visible and onGUI draws only on repaint events, so both are
 * called each frame. randomText and setText pick a localized caption through gs.lan.
 */
using UnityEngine;

public class LoadFrame : UIElement
{
	public Texture[] loadTexs;
	public Texture background;
	
	public GameServer gs;
	
	protected Rect gifRect;	// gif
	protected Rect strRect;	// string
	
	public string text = "LOADING";
	
	protected int index = 0;
	protected float timer = 0.0f;
	//-------------------------------------------------------------------------
	public LoadFrame()
	{
	}
    //-------------------------------------------------------------------------
    public override void setLayout(float x, float y, float w, float h, GUIAlign a)
	{
		base.setLayout(x, y, w, h, a);
		
		gifRect = rector(0, 0, 128, 16, GUIAlign.Center, this);
		strRect = rector(0, 0, Screen.width, 36, gifRect, GUIAlign.Bottom, GUIAlign.Top);
	}
	//-------------------------------------------------------------------------
	public void update()
	{
		if(!visible) return;
		// Frames advance roughly every 0.033 seconds of accumulated time and wrap to 0 after the
		// last texture.
		if(timer >= 0.033f)	// 0.033f sec will update once
		{
			index ++;
			if(index >= loadTexs.Length) index = 0;
			timer = 0.0f;
		}
		else
		{
			timer += Time.deltaTime;
		}
	}

	//-------------------------------------------------------------------------

	public void onGUI(GUISkin skin)
	{
		if(!visible) return;
		
		if(Event.current.type == EventType.Repaint)
		{
			// An emptied caption falls back to "LOADING".
			if(text.Length <= 0) text = "LOADING";
			TextAnchor old= skin.label.alignment;
			skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.Label(strRect, text, skin.label);
			skin.label.alignment = old;
			GUI.DrawTexture(gifRect, loadTexs[index]);
		}
	}

	//-------------------------------------------------------------------------
	public void randomText()
	{
		// Random.Range with int bounds excludes the upper one, so the key runs from LoadingText0
		// to LoadingText9; a result still containing "LoadingText" is cleared so the default
		// caption shows.
		text = "LoadingText" + Random.Range(0, 10);
		text = gs.lan.str(text);
		if(text.Contains("LoadingText")) text = string.Empty;
	}

	//-------------------------------------------------------------------------
	
	public void setText(int index)
	{
		text = "LoadingText" + index;
		text = gs.lan.str(text);
		if(text.Contains("LoadingText")) text = string.Empty;
	}
}
