using UnityEngine;

/// <summary>
/// Allows to arrange the UI by percentage, even if the resolution changes.
/// </summary>
[ExecuteInEditMode]
public class ScaleByParent : MonoBehaviour
{	
	public UIRoot root;
	public Transform  parent;
	public float relativeRate = 1.0f;
	public bool bRelativeByY = true;
	public Vector2 size  = Vector2.one;
	// Use this for initialization
	void Start ()
	{
		ResetLocalScale();
	}
	
	/// <summary>
	/// One axis follows the parent times relativeRate, and the other keeps size's aspect. Parent y
	/// 200, rate 0.5, size 2x1 gives y 100 and x 200. Runs once, so later parent changes are not
	/// followed.
	/// </summary>
	void ResetLocalScale()
	{
		Vector3 pScale  =  parent.localScale;
		
		Vector3 localScale = transform.localScale;
		if( bRelativeByY )
		{
			localScale.y = pScale.y * relativeRate;
			localScale.x = (size.x / size.y) * localScale.y;
			transform.localScale = localScale;
		}
		else
		{
			localScale.x = pScale.x * relativeRate;
			localScale.y = (size.y / size.x) * localScale.x;
			transform.localScale = localScale;
		}
	}
}
