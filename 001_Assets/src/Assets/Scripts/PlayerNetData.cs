/*
 * Holds a player's state together with a nested PlayerTmpl of stats. Each class has a reset that
 * restores most fields to their initial values. PlayerNetData.reset leaves id, name, registed and
 * maxExp untouched, and also resets the nested template.
 */
using UnityEngine;

[System.Serializable]
public class PlayerTmpl
{
    public int tmpl = 0;
    public float health = 0;
    public float maxHealth = 0;
    public float armor = 0;
    public float damage = 0;
    public float speed = 4;
    public int meshID = 1000;
    public int skinID = 2000;		
    public int level = 1;
	
    /// <summary>
    /// The values set here must match the field initializers above, or a reset object will differ
    /// from a newly built one.
    /// </summary>
    public void reset()
    {
        tmpl = 0;
        health = 0;
        maxHealth = 0;
        armor = 0;
        damage = 0;
        speed = 4;
        meshID = 1000;
        skinID = 2000;
        level = 1;
    }
}
public class PlayerNetData
{
    public int id = 0;
    public string name = "";
    public int level = 1;
    public int team = 0;
    public int roomid = 0;
    public int roomMode = 0;
    public int map = 0;
    public int playerNum = 0;
    public int roomNum = 0;
    public bool registed = false;
    public int money = 0;
    public int gold = 0;
    public int kills = 0;
    public int exp = 0;
    /// <summary>
    /// maxExp starts at 1 rather than 0, and reset does not change it.
    /// </summary>
    public int maxExp = 1;
    public PlayerTmpl tmpl = new PlayerTmpl();
    public string country = "zz";
    public void reset()
    {
        team = 0;
        roomid = 0;
        roomMode = 0;
        map = 0;
        playerNum = 0;
        roomNum = 0;
        money = 0;
        gold = 0;
        kills = 0;
        level = 1;
        exp = 0;
        country = "zz";
        tmpl.reset();
    }
}
