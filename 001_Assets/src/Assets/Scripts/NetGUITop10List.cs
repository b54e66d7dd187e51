/*
 * Each Top10Item creates its own GUIStyle; name and rankName start empty.
 */
using UnityEngine;
public class Top10Item
{
   public string name="";
   public int kills=0;
   public Texture tex;
   public string ctryName;
   public Texture rank;
   public GUIStyle style=new GUIStyle();
   public string rankName="";
}
