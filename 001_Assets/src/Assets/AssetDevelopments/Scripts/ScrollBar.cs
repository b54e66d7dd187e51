/*
 * Draws a bar whose filled width eases toward a target fraction by 0.025 per draw, with a label
 * showing text plus maxValue times the current fraction, e.g. maxValue 100 at 0.5 shows 50.
 */
using UnityEngine;

public class ScrollBar:UIElement
{
	public Texture2D frontTex;
	public Texture2D backTex;
	public float curValue;
	public float maxValue;
	public string text;
	protected float rate;
	protected float tarRate;
	public ScrollBar()
	{
		frontTex=null;
		backTex=null;
		curValue=1;
		maxValue=100;
		text=string.Empty;
		rect=new Rect(0,0,1,1);
		rate=1;//from 0-1, 1==100%
		tarRate=1;
	}
	public void draw(GUIStyle style)
	{
		if(rate>tarRate+0.025f)
		{
			rate-=0.025f;
		}
		else if(rate<tarRate-0.025f)
		{
			rate+=0.025f;
		}
		else
		{
			rate=tarRate;
		}
		if(backTex)
		{
			GUI.DrawTexture(rect,backTex);
		}
		if(frontTex)
		{
			GUI.DrawTexture(new Rect(rect.x,rect.y,rect.width*rate,rect.height),frontTex);
		}
		TextAnchor tmpal=style.alignment;
		Color tmpCol=style.normal.textColor;
		style.alignment=TextAnchor.MiddleCenter;
		style.normal.textColor=Color.white;
		// curValue is overwritten from rate on each draw, so setting it directly has no lasting
		// effect.
		curValue=maxValue*rate;
		GUI.Label(rect,text+curValue.ToString("f0"),style);
		style.alignment=tmpal;
		style.normal.textColor=tmpCol;
	}
	public void setRate(float r)
	{
		r=r>1?1:r;
		r=r<0?0:r;
		tarRate=r;
	}
	/// <summary>
	/// Clamps both to 0..1 and jumps the bar to cur at once; later draws ease it toward tar.
	/// </summary>
	public void setRate(float cur,float tar)
	{
		tar=tar>1?1:tar;
		tar=tar<0?0:tar;
		tarRate=tar;
		cur=cur>1?1:cur;
		cur=cur<0?0:cur;
		rate=cur;
	}
}
