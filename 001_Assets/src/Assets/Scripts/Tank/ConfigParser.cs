/*
 * Keeps the player's settings (user name and password, sound and music volume and their on/off
 * switches, team-name and ad flags, and a LOD factor) in public fields and syncs them with
 * PlayerPrefs. read first seeds any missing key with its default and then loads every field. write
 * stores every field and flushes with PlayerPrefs.Save. Neither runs by itself, because Awake is
 * empty, so callers must invoke them.
 */
using UnityEngine;
[AddComponentMenu("TankXml/ConfigParser")]
public class ConfigParser : MonoBehaviour
{
    public string userName = string.Empty;
    public string userPass = string.Empty;
    public float soundVolume = 1.0f;
    public float musicVolume = 1.0f;
    public bool teamName = true;
    public float lodfactor = 1.0f;
    public bool adShow = true;
    public bool bOpenMusic = true;
    public bool bOpenSound = true;
    void Awake()
    {
    }

    public void read()
    {
        // Seeding defaults first means every Get below finds a key. For example, on a first launch
        // every flag reads as true and both volumes as 1.
        if(!PlayerPrefs.HasKey("username"))
        {
            PlayerPrefs.SetString("username",string.Empty);
        }

        if(!PlayerPrefs.HasKey("userpass"))
        {
            PlayerPrefs.SetString("userpass",string.Empty);
        }

        if(!PlayerPrefs.HasKey("showteamname"))
        {
            PlayerPrefs.SetString("showteamname","True");
        }

        if(!PlayerPrefs.HasKey("adShow"))
        {
            PlayerPrefs.SetString("adShow","True");
        }

        if(!PlayerPrefs.HasKey("sound"))
        {
            PlayerPrefs.SetFloat("sound",1.0f);
        }

        if(!PlayerPrefs.HasKey("music"))
        {
            PlayerPrefs.SetFloat("music",1.0f);
        }

        if(!PlayerPrefs.HasKey("lodfactor"))
        {
            PlayerPrefs.SetFloat("lodfactor",1.0f);
        }

        if(!PlayerPrefs.HasKey("openmusic"))
        {
            PlayerPrefs.SetInt("openmusic",1);
        }

        if(!PlayerPrefs.HasKey("opensound"))
        {
            PlayerPrefs.SetInt("opensound",1);
        }

        userName = PlayerPrefs.GetString("username");
        userPass = PlayerPrefs.GetString("userpass");
        // These flags are stored as the text True or False and parsed back with bool.Parse, which
        // throws on any other text.
        teamName = bool.Parse(PlayerPrefs.GetString("showteamname"));
        adShow = bool.Parse(PlayerPrefs.GetString("adShow"));
        soundVolume = PlayerPrefs.GetFloat("sound");
        musicVolume = PlayerPrefs.GetFloat("music");
        lodfactor = PlayerPrefs.GetFloat("lodfactor");
        // The switches are stored as ints, and only 1 counts as on, so any other stored value
        // reads as off.
        bOpenMusic = ( 1 == PlayerPrefs.GetInt("openmusic",1) );
        bOpenSound = ( 1 == PlayerPrefs.GetInt("opensound",1) );
    }

    public void write()
    {
        PlayerPrefs.SetString("username",userName);
        PlayerPrefs.SetString("userpass",userPass);
        // bool.ToString writes True or False, which is the form read parses back.
        PlayerPrefs.SetString("showteamname",teamName.ToString());
        PlayerPrefs.SetFloat("sound",soundVolume);
        PlayerPrefs.SetFloat("music",musicVolume);
        PlayerPrefs.SetFloat("lodfactor",lodfactor);
        PlayerPrefs.SetString("adShow",adShow.ToString());
        PlayerPrefs.SetInt("openmusic",bOpenMusic ? 1 : 0);
        PlayerPrefs.SetInt("opensound",bOpenSound ? 1 : 0);
        PlayerPrefs.Save();
    }
}
