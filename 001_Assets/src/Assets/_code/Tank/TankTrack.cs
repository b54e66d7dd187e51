/*
 * Scrolls a texture on one material of this renderer at uvAnimationRate units per second, and
 * wraps each axis back to 0 once its magnitude reaches 1. The rate starts at zero and changes only
 * through the wheel methods below, and near-zero rates skip the frame.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/TankTrack")]
public class TankTrack : MonoBehaviour
{
    public int  materialIndex;
    public string textureName = "_MainTex";

    private Vector2 uvOffset = Vector2.zero;
    private Vector2 uvAnimationRate = new Vector2(0f, 0f);

	void LateUpdate() 
    {
		Debug.LogError(name);
		if (!renderer.enabled || uvAnimationRate.sqrMagnitude <= 0.001f)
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

    void stopWheel()
    {
		uvAnimationRate.x = 0f;
    }

    void startWheel(float moveSpd)
    {
		// Halves and negates the speed, so moveSpd 4 gives a rate of -2 per second.
		uvAnimationRate.x = moveSpd * 0.5f * -1f;
    }

    void setWheelSpeed(float spd)
    {
		uvAnimationRate.x = spd;
    }

    void resetWheelTex()
    {
        renderer.materials[materialIndex].SetTextureOffset(textureName, Vector2.zero);
    }
}
