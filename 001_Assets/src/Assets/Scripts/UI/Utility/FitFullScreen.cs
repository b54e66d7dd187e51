using UnityEngine;

/// <summary>
/// Allows to arrange the UI by percentage, even if the resolution changes.
/// </summary>

[ExecuteInEditMode]

public class FitFullScreen : MonoBehaviour {
	public UIRoot root;
	
	void Start()
	{
		ResetLocalScale();
	}
	
	/// <summary>
	/// Scales x and y to the virtual screen size. On 1280x720 with manualHeight 640, that is about
	/// 1137.8 x 640. z is untouched.
	/// </summary>
	private void ResetLocalScale()
	{
		float height = root.manualHeight;
		float rate = height / Screen.height;
		float width = Screen.width * rate;
		
		Vector3 localScale = transform.localScale;
		
		localScale.x = width;
		localScale.y = height;
		
		transform.localScale = localScale;
	}
}
