/*
 * Each frame, scales the object to the UI root's full width in root units and sets its height from
 * the texture's aspect ratio.
 */
using UnityEngine;

/// <summary>
/// Allows to arrange the UI by percentage, even if the resolution changes.
/// </summary>

[ExecuteInEditMode]
public class FitScreen : MonoBehaviour
{
	public UIRoot root;
	
	Vector3 lastScale = Vector3.zero;
	
	void Update()
	{
		if(lastScale.Equals(transform.localScale))
		{
			return ;
		}
		
		if( null == root )
		{
			root = NGUITools.GetRoot(gameObject).GetComponent<UIRoot>();
		}
		
		
		float height = root.manualHeight;
		float rate = height * 1.0f / Screen.height;
		
		Texture t = GetComponent<UITexture>().mainTexture;
		
		Vector3 localScale = transform.localScale;
		
		// A manualHeight of 640 on a 1280 by 720 screen gives a width of 1137.8.
		localScale.x = Screen.width * rate;
		localScale.y = ( (t.height * 1.0f / t.width) ) * localScale.x;
		localScale.z = 0;
		
		transform.localScale = localScale;
	}
}
