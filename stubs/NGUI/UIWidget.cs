// Stands in for NGUI 2.x: UIWidget and the widgets the game uses (UILabel, UISprite, UITexture).
// Holds only the members the game calls. Nothing is drawn: a widget is its data (text, sprite name,
// texture, color), which the start's `show` reads.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	Transform mTrans;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public Transform cachedTransform
	{
		get
		{
			if (mTrans == null) mTrans = transform;
			return mTrans;
		}
	}

	// Without atlas or font metrics, pixel-perfect means whole units: the scale and the
	// position are rounded to whole pixels.
	public virtual void MakePixelPerfect()
	{
		Vector3 scale = cachedTransform.localScale;
		scale.x = Mathf.Max(1f, Mathf.Round(scale.x));
		scale.y = Mathf.Max(1f, Mathf.Round(scale.y));
		cachedTransform.localScale = scale;

		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		cachedTransform.localPosition = pos;
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";

	// Part of the sprite that shows, 0..1 (the game's cool-down and blood bars).
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
