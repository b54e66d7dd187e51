/*
 * Counts down a set length while showing a bar from a shared texture and the remaining seconds.
 * setLength starts it, update ticks it by Time.deltaTime, then hides the bar and fires onTimeEnd
 * at zero.
 */
using UnityEngine;
using System;

public class TimerBar : UIElement {
	public Texture2D frontTex;
	public Texture2D backTex;
	public Texture2D uiTex;
	
	protected Rect backTexUV;
	protected Rect frontTexUV;
	
	protected float mTimer;
	protected float mLength;
	
	public event Action<TimerBar> onTimeEnd;
	
	protected GUIStyle mTextStyle;
	
	public TimerBar() {
		frontTex = null;
		backTex = null;
		
		mTimer = 0.0f;
		mLength = 0.0f;
		
		mTextStyle = new GUIStyle();
		mTextStyle.alignment = TextAnchor.MiddleCenter;
		
		// 36 / 256
		float offset = 0.140625f;
		backTexUV = new Rect(0.0f, 1.0f - offset, 1.0f, offset);
		frontTexUV = new Rect(0.0f, 1.0f - offset * 2, 1.0f, offset);
	}
	
	public void update() {
		if (mTimer <= 0.0f || mLength <= 0.0f || !visible) return;
		
		mTimer -= Time.deltaTime;
		if (mTimer <= 0.0f) {
			mTimer = 0.0f;
			visible = false;
			if (onTimeEnd != null) onTimeEnd(this);
		}
	}
	
	public void draw() {
		if (!visible) return;
		
		if (uiTex) {
			GUI.DrawTextureWithTexCoords(rect, uiTex, backTexUV);
			float offset = 1.0f - mTimer / mLength;
			GUI.DrawTextureWithTexCoords(new Rect(rect.x, rect.y, rect.width * offset, rect.height), uiTex, new Rect(frontTexUV.x, frontTexUV.y, frontTexUV.width * offset, frontTexUV.height));
		}
		GUI.Label(rect, mTimer.ToString("f0"), mTextStyle);
	}
	
	public void setLength(float l) {
		mLength = l;
		mTimer = l;
	}
}
