/*
 * Holds message-drawing types: a target with a name, id and font, and MsgSector, one piece of a
 * line that is either an icon or a text run, drawn with a fading alpha.
 */
using UnityEngine;

public class ChatTarget
{
    public string name = string.Empty;
    public int id;
    public Font font;
}

public class MsgSector
{
    public Texture tex;
    public string str = string.Empty;
    public float length;
    public Color col = Color.white;
    public GUIStyle style = new GUIStyle();

    public MsgSector()
    {
        style.normal.textColor = col;
        style.alignment = TextAnchor.UpperLeft;
    }

    public void draw(Rect rect, float alpha)
    {
        col.a = alpha;
        style.normal.textColor = col;
        if (tex != null)
        {
            // The icon is drawn at its own pixel size and centered in a 22-pixel line, so a
            // 16-pixel icon moves down 3; rect is a struct, so the caller's copy stays unchanged.
            rect.y += 0.5f * (22 - tex.height);
            rect.height = tex.height;
            rect.width = tex.width;
            // GUI.color is a global tint, so it is saved and restored around the draw.
            Color c = GUI.color;
            GUI.color = col;
            GUI.DrawTexture(rect, tex);
            GUI.color = c;
        }
        else if (str.Length > 0 && length > 0)
        {
            style.normal.textColor = col;
            style.Draw(rect, str, false, false, false, false);
        }
    }
}
