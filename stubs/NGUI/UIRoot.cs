// Stands in for NGUI 2.x: UIRoot. Holds only the members the game calls.
// The UI is laid out for a screen manualHeight units high: the root scales its children so that
// this height fills the view of an orthographic UI camera of size 1.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	public int activeHeight
	{
		get { return manualHeight; }
	}

	void Awake()
	{
		ApplyScale();
	}

	void Update()
	{
		ApplyScale();
	}

	void ApplyScale()
	{
		if (activeHeight <= 0) return;
		float size = 2f / activeHeight;
		transform.localScale = new Vector3(size, size, size);
	}
}
