/*
 * Shows one minimap marker. Start applies tex, setMMapColour tints the marker, and
 * onShowTankBodyMmp toggles it while keeping clear-coloured markers hidden.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/MMapElement")]
public class MMapElement : MonoBehaviour
{
    public Texture tex;
    public Color col;

    void Start()
    {
        renderer.material.SetTexture("_MainTex", tex);
    }

    void setMMapColour(Color c)
    {
        col = c;
        // col keeps the original alpha, so the clear check below still works after alpha is forced
        // to 0.4. Blue scaling compounds on each call: 1.5, then 2.25.
        c.a = 0.4f;
        renderer.material.SetColor("_BlendColor", c);
        renderer.enabled = true;
        //设置交火区显示
        if(col==Color.blue)
        renderer.transform.localScale *= 1.5f;
        //设置不显示
        if(col==Color.clear)
        {
            renderer.enabled = false;
        }
        
    }

    void onShowTankBodyMmp(bool show)
    {
        if (col == Color.clear)
        {
            renderer.enabled = false;
        }
        else
        {
            renderer.enabled = show;
        }

    }
}
