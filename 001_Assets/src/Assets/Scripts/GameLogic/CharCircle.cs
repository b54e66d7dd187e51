/*
 * Pulses the renderer's _BlendColor alpha each frame: it drops by elapsed seconds and wraps to 1
 * at zero, so each cycle takes about one second. Objects on layer 16 are skipped.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/CharCircle")]
public class CharCircle : MonoBehaviour
{
    public Color col;
    public float distance = 90.0f;
    public Vector3 range = Vector3.up * 0.5f;
    protected Vector3 mDis = Vector3.zero;

    protected float factor = 1.0f;

    private void Start()
    {
       
    }

    private void LateUpdate()
    {
		if (renderer.enabled && gameObject.layer != 16)
		{
			Color c = renderer.material.GetColor("_BlendColor");
			c.a -= Time.deltaTime;
			if (c.a <= 0)
				c.a = 1;
			renderer.material.SetColor("_BlendColor", c);
		}
    }

    void setMMapColour(Color c)
    {
        // Only Color.clear shows the renderer, tinted red; any other colour hides it. LodChecker
        // is disabled either way.
        if (c == Color.clear)
        {
            renderer.material.SetColor("_BlendColor", Color.red);
            renderer.enabled = true;
            GetComponent<LodChecker>().enabled = false;
        }
        else
        {
            renderer.enabled = false;
            GetComponent<LodChecker>().enabled = false;
        }
    }   
}
