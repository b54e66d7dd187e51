using UnityEngine;

/// <summary>
/// Allows to arrange the UI by percentage, even if the resolution changes.
/// </summary>

[ExecuteInEditMode]
public class ResetScale : MonoBehaviour
{	
	public UIRoot rt;
	public float rate = 1.0f;
	// Use this for initialization
	void Start ()
	{
		UpdateScale();
	}
	
	void UpdateScale()
	{
		float height = rt.manualHeight;
		rate = height / Screen.height;
		// Height is a fixed 0.3828125 of width. A virtual width of 960 gives 367.5.
		Vector3 scale = new Vector3(Screen.width * rate, 0.3828125f * Screen.width * rate, 1);
		transform.localScale = scale;
	}
}
