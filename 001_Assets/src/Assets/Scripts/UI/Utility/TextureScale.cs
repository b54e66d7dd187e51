using UnityEngine;

/// <summary>
/// Allows to arrange the UI by percentage, even if the resolution changes.
/// </summary>

[ExecuteInEditMode]

public class TextureScale : MonoBehaviour
{	
	public UIRoot root;
	
	public Vector3 size = Vector3.one;
	public float relativeRate = 0.5f;
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( null == root )
		{
			Debug.Log("root is null");
			return;
		}
		
		
		float height = root.manualHeight;

		Vector3 localScale = transform.localScale;
		
		localScale.y = height * relativeRate;
		localScale.x = (localScale.y * size.x) / size.y;
		
		transform.localScale = localScale;
	}
}
