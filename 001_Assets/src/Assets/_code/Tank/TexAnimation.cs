/*
 * Scrolls a texture on one material at uvAnimationRate per second and wraps each axis to 0 at
 * magnitude 1, but only while a main camera exists within distance of this object.
 */
using UnityEngine;

public class TexAnimation : MonoBehaviour
{
	public int materialIndex;
	public Vector2 uvAnimationRate;
    public float distance = 50f;
    public string textureName = "_MainTex";

    private Vector2 uvOffset = Vector2.zero;

	void LateUpdate() 
    {
        // Comparing squared lengths avoids a square root: distance 50 is checked against 2500.
        if (null == Camera.main || (transform.position - Camera.main.transform.position).sqrMagnitude > Mathf.Pow(distance, 2f))
        {
            return; 
        }

		if (!renderer.enabled)
		{
			return;
		}

		uvOffset += uvAnimationRate * Time.deltaTime;

		if (Mathf.Abs(uvOffset.x) >= 1)
		{
			uvOffset.x = 0;
		}

		if (Mathf.Abs(uvOffset.y) >= 1)
		{
			uvOffset.y = 0;
		}

		renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
	}
}
