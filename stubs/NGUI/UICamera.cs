// Stands in for NGUI 2.x: UICamera. Holds only the members the game calls, plus the entry points
// through which the start (Play) and the tests deliver a touch to a widget: Click, Press, Hover.
// There is no screen to ray-cast into: the caller names the object the touch is on.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// The camera of the UI that handled the last event (the first UI camera before any event).
	public static Camera currentCamera;

	void Awake()
	{
		if (currentCamera == null) currentCamera = camera;
	}

	// A tap on `go`: NGUI sends OnClick to the object whose collider is under the touch.
	// Returns false when the object can't be touched (gone, inactive, or its collider disabled).
	public static bool Click(GameObject go)
	{
		return Send(go, "OnClick", null);
	}

	// A finger going down (true) or up (false) on `go`.
	public static bool Press(GameObject go, bool pressed)
	{
		return Send(go, "OnPress", pressed);
	}

	// The mouse moving onto (true) or off (false) `go`.
	public static bool Hover(GameObject go, bool over)
	{
		return Send(go, "OnHover", over);
	}

	static bool Send(GameObject go, string message, object arg)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider c = go.collider;
		if (c != null && !c.enabled) return false;

		foreach (UICamera uiCam in Engine.All<UICamera>())
		{
			if (uiCam.enabled && uiCam.camera != null)
			{
				currentCamera = uiCam.camera;
				break;
			}
		}
		go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
