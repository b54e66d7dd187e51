using UnityEngine;

[ExecuteInEditMode]

/// <summary>
/// Allows to arrange the UI by percentage, even if the resolution changes.
/// </summary>

public class AlignTex : MonoBehaviour
{
	public UIRoot root;
	public Vector3 relativeRate = Vector3.zero;
	
	
	
	// Use this for initialization
	void Start ()
	{
		ResetLocalPosition();
	}
	
	
	/// <summary>
	/// Places the object at a fraction of the virtual screen. With manualHeight 640 on 1136x640,
	/// width is 1136, and relativeRate.x 0.25 gives x = 284. Runs once, in Start.
	/// </summary>
	private void ResetLocalPosition()
	{
		Vector3 localPosition = transform.localPosition;
		
		float height = root.manualHeight;
		float width = height / Screen.height * Screen.width;
		
		localPosition.y = height * relativeRate.y;
		localPosition.x = width * relativeRate.x;
		
		transform.localPosition = localPosition;
	}
}
