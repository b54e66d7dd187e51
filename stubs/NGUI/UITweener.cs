// Stands in for NGUI 2.x: UITweener and the tweens the game uses (TweenAlpha, TweenScale,
// TweenPosition). Holds only the members the game calls.
// An enabled tween waits `delay` seconds, then moves its value from `from` to `to` over `duration`
// seconds of game time (Time.deltaTime), applying it every frame; at the end it disables itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
	}

	public enum Method
	{
		Linear,
		BounceOut,
	}

	public Style style = Style.Once;
	public Method method = Method.Linear;
	public float duration = 1f;
	public float delay = 0f;

	float mElapsed = 0f;

	protected void Update()
	{
		mElapsed += Time.deltaTime;
		if (mElapsed < delay) return;

		float factor = (duration > 0f) ? Mathf.Clamp01((mElapsed - delay) / duration) : 1f;
		Sample(Ease(factor));

		if (factor >= 1f && style == Style.Once) enabled = false;
	}

	float Ease(float t)
	{
		if (method == Method.BounceOut)
		{
			// Falls to 1 and bounces three times, each bounce lower.
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
		return t;
	}

	// Applies the value at `factor` (0 = from, 1 = to).
	protected abstract void Sample(float factor);

	// The tween of type T on `go` (added if missing), restarted: once, linear, from its start.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.style = Style.Once;
		comp.method = Method.Linear;
		comp.mElapsed = 0f;
		comp.enabled = true;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIWidget mWidget;
	float mAlpha = 1f;

	// The alpha of the widget on this object.
	public float alpha
	{
		get
		{
			if (mWidget == null) mWidget = GetComponent<UIWidget>();
			return (mWidget != null) ? mWidget.alpha : mAlpha;
		}
		set
		{
			if (mWidget == null) mWidget = GetComponent<UIWidget>();
			if (mWidget != null) mWidget.alpha = value;
			else mAlpha = value;
		}
	}

	protected override void Sample(float factor)
	{
		alpha = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor)
	{
		transform.localScale = from + (to - from) * factor;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.zero;

	protected override void Sample(float factor)
	{
		transform.localPosition = from + (to - from) * factor;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return comp;
	}
}
