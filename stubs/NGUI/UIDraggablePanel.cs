// Stands in for NGUI 2.x: UIDraggablePanel and its UIScrollBar. Holds only the members the game calls.
// Scrolling moves the panel's transform and moves its UIPanel's clip range back by as much, so the
// visible area slides over the content; ResetPosition scrolls back to where the panel started.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public UIScrollBar verticalScrollBar;

	Vector3 mStartPosition;

	void Awake()
	{
		mStartPosition = transform.localPosition;
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 clip = panel.clipRange;
			clip.x -= relative.x;
			clip.y -= relative.y;
			panel.clipRange = clip;
		}
	}

	public void ResetPosition()
	{
		MoveRelative(mStartPosition - transform.localPosition);
	}
}

public class UIScrollBar : MonoBehaviour
{
	float mValue;

	// Position of the bar's thumb, 0 (start) .. 1 (end).
	public float scrollValue
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
