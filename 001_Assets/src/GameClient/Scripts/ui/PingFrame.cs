/*
 * Shows connection quality by drawing one of four textures chosen from server.ping on each GUI
 * pass.
 */
using UnityEngine;

public class PingFrame : UIElement
{
    public Texture normalTex;
    public Texture greenTex;
    public Texture yellowTex;
    public Texture redTex;
    public GameServer server;

    public void onGUI(GUISkin skin)
    {
        if (!visible)
            return;
        // No server, offline, or 2000 or more uses normalTex; otherwise red from 400, yellow from
        // 100, green below 100, so a ping of 250 draws yellowTex.
        if (server == null || !server.online || server.ping >= 2000)
        {
            GUI.DrawTexture(rect, normalTex);
        }
        else if (server.ping >= 400 && server.ping < 2000)
        {
            GUI.DrawTexture(rect, redTex);
        }
        else if (server.ping >= 100 && server.ping < 400)
        {
            GUI.DrawTexture(rect, yellowTex);
        }
        else if (server.ping < 100)
        {
            GUI.DrawTexture(rect, greenTex);
        }
    }
}
