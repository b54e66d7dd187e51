// Stands in for NGUI 2.x: UIEventListener. Holds only the members the game calls.
// NGUI's events reach a GameObject as messages (OnClick, OnPress, OnHover); this component turns
// them into the delegates the game hooks. UICamera.Click/Press/Hover send those messages.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public BoolDelegate onHover;

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null) onPress(gameObject, isPressed);
	}

	void OnHover(bool isOver)
	{
		if (onHover != null) onHover(gameObject, isOver);
	}

	// The listener of the object, added when it has none yet.
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
