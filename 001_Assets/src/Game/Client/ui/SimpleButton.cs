/*
 * An IMGUI button: on each OnGUI event it draws the texture of its state, then lays an invisible
 * GUI.Button over the same rect to detect the click and call onClickedCallback.
 */
using UnityEngine;

// a button drawn with one texture per state, pressed by a touch or the mouse
public class SimpleButton : UIElement
{
	public delegate void OnClickedScreenEvent();

	public event OnClickedScreenEvent onClickedCallback;

	public Texture normalTex;

	public Texture hoverTex;

	public Texture pressedTex;

	public Texture disabledTex;

	public bool disabled;

	protected bool pressed;

	public void onGUI(GUIStyle style)
	{
		if (!this.visible)
		{
			return;
		}
		if (this.disabled)
		{
			this.pressed = false;
			if (this.disabledTex != null)
			{
				GUI.DrawTexture(this.rect, this.disabledTex);
			}
			return;
		}
		Event e = Event.current;
		// pressed follows the mouse or touch: set by a press inside the rect, cleared by any
		// release anywhere.
		if (e.type == EventType.MouseDown && this.rect.Contains(e.mousePosition))
		{
			this.pressed = true;
		}
		else if (e.type == EventType.MouseUp)
		{
			this.pressed = false;
		}
		Texture tex = this.normalTex;
		if (this.pressed)
		{
			tex = this.pressedTex;
		}
		else if (this.rect.Contains(e.mousePosition))
		{
			tex = this.hoverTex;
		}
		if (tex != null)
		{
			GUI.DrawTexture(this.rect, tex);
		}
		// Drawn after the texture with the given style; it returns true on a release over the
		// rect.
		if (GUI.Button(this.rect, string.Empty, style))
		{
			this.pressed = false;
			if (this.onClickedCallback != null)
			{
				this.onClickedCallback();
			}
		}
	}
}
