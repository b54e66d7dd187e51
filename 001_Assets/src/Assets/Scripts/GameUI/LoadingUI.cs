using UnityEngine;

/// <summary>
/// An empty component; its fields only hold inspector-assigned textures.
/// </summary>
[AddComponentMenu("TankUI/LoadingUI")]
public class LoadingUI : MonoBehaviour
{
	public bool visible = false;
	public Texture[] ldTex;
	public Texture backgroud;
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}

	void OnGUI()
	{
	}
}
