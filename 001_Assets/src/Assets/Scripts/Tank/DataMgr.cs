/*
 * Loads the game's XML tables and serves them through static lookups. preConfig measures the
 * screen, then loadAllData picks a string column and loads skins/fonts, strings, props, tanks,
 * asset versions and FPS levels. Each table subclasses XmlDataReader, whose load parses a file and
 * then calls the subclass's readDataImpl to turn child nodes into records by attribute position.
 * preload then joins the prop and tank tables with localized text and loaded resources into the
 * caches that prop and tank read.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

using garvoTia.PreDefine;

/// <summary>
/// A Prop record extended with localized name and description text. preload fills localName and
/// localDesc but leaves icon1 and icon2 unset.
/// </summary>
[System.Serializable]
public class PropData : Prop
{
    public Texture2D icon1;
    public Texture2D icon2;
    public string localName;
    public string localDesc;
}

/// <summary>
/// Holds the loaded resources for one mesh and skin pair, built by preload. Either field is null
/// when the resource is missing or is of another type.
/// </summary>
public class TankSkin
{
    public Texture2D skin;
    public GameObject mesh;
}

public class DataMgr
{	
	protected static GUISkin mSkins;
	/// <summary>
	/// Degrees per horizontal screen pixel, set by preConfig.
	/// </summary>
	public static float rateOfAngle;

	public static float ScreenW;
	public static float ScreenH;
	
	/// <summary>
	/// These are shared table instances. loadAllData fills all of them except lsd, which only
	/// LoadLevelsData loads.
	/// </summary>
	public static Languager lan = new Languager();
	public static SkinFonts sfs = new SkinFonts();
	public static PropsData ppd = new PropsData();
	public static TankData tkd = new TankData();
	public static VersionList vl = new VersionList();
	public static LevelsData lsd = new LevelsData();
    public static FPSLevelsData fpsLD = new FPSLevelsData();
	
	/// <summary>
	/// Caches rebuilt by preload: prop data by template id, and tank resources by the pair (mesh
	/// template, skin template).
	/// </summary>
	protected static Dictionary<int, PropData> mPropDatas = new Dictionary<int, PropData>();
	protected static Dictionary<KeyValuePair<int, int>, TankSkin> mTankDatas = new Dictionary<KeyValuePair<int, int>, TankSkin>();
	
	public static float uiSclX = 1.0f;
	public static float uiSclY = 1.0f;
	public static bool  useSmallFont = false;
	
	public static float angleWH = 1.0f;
	/// <summary>
	/// Must run before loadAllData, which reads useSmallFont. uiSclX and uiSclY shrink only below a
	/// 960 by 640 design size and stay 1 otherwise. A 480 by 320 screen gives 0.5 on both axes,
	/// while 1920 by 1080 keeps 1. angleWH is the diagonal angle atan(W/H) in degrees, about 56.3
	/// for 960 by 640.
	/// </summary>
	public static void preConfig()
	{
        ScreenW = Screen.width;
        ScreenH = Screen.height;
        angleWH = Mathf.Rad2Deg * Mathf.Atan(ScreenW / ScreenH);
		
		Debug.LogError("ScreenW: " + ScreenW + "______ScreenH: " + ScreenH + "_____angleWH: " + angleWH);
		if(ScreenW < 960)
		{
			uiSclX = ScreenW / 960;	
		}
		if(ScreenH < 640)
		{
			uiSclY = ScreenH / 640;
		}
		
		// Small fonts are flagged when either dimension falls below 800 by 480.
		if(ScreenW < 800 || ScreenH < 480)
		{
			useSmallFont = true;
		}
				
        // Spreads 360 degrees across the screen width, which gives 0.375 degrees per pixel at 960
        // wide.
        rateOfAngle = 360.0f / Screen.width;
	}
	
/// <summary>
/// Scales a design-space x value by uiSclX, so x(100) is 50 on a 480-wide screen. y does the same
/// with uiSclY.
/// </summary>
public static float x(float v)
	{
		return v * uiSclX;
	}
	
	public static float y(float v)
	{
		return v * uiSclY;
	}
	
	/// <summary>
	/// Order matters here. sfs must load before lan, because Languager.load builds its skins from
	/// sfs. ppd, tkd and lan must all be loaded before preload joins them. The method always
	/// returns true.
	/// </summary>
	public static bool loadAllData()
	{
        // A Chinese system language selects string column 2, and any other language selects column
        // 0.
        if (Application.systemLanguage == SystemLanguage.Chinese)
        {
            lan.lanIndex = 2;
        }
        else
        {
            lan.lanIndex = 0;
        }		
		if(useSmallFont)
		{
			sfs.load("SkinFonts.xml");	
		}
		else
		{
			sfs.load("SkinFonts.xml");	
		}
		
		lan.load("Language.xml");
		
		ppd.load("Props.xml");
		
		tkd.load("TankData.xml");
		
		vl.load("VersionList.xml");
		
		fpsLD.load("DinosaurLevels.xml");
		
		preload();
		
		return true;
	}

	/// <summary>
	/// Levels.xml is loaded only through this call, so lsd stays empty until it runs.
	/// </summary>
	public static void LoadLevelsData()
	{
		lsd.load("Levels.xml");
	}
	

	
	/// <summary>
	/// Logs every loaded map, each of its levels and each level's enemies.
	/// </summary>
	public static void ListLevelsData()
	{
		Debug.LogError("BBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBB");
		foreach(MapDes mapDes in lsd.maps.Values)
		{
			Debug.LogError(mapDes.map + "--------------------------------");
			foreach(Level lvl in mapDes.mLevel)
			{
				Debug.Log(lvl.enemys + "\t\t\t" + lvl.level);
				foreach(Enemy enemy in lvl.mEnemys)
				{
					Debug.Log(enemy.name + "\t\t\t" + enemy.damage);
				}
			}	
		}
		Debug.LogError("BBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBB");
	}
	
	/// <summary>
	/// Clears both caches first, so repeated calls rebuild them without hitting duplicate keys.
	/// Prop name and desc are keys resolved through lan.str. Tank mesh and skin names are loaded
	/// from Resources under tank/.
	/// </summary>
	private static void preload()
	{
		mPropDatas.Clear();
		
foreach(KeyValuePair<int, Prop> kvp in ppd.props)
		{
			PropData pd = new PropData();
            pd.icon = kvp.Value.icon;
			pd.localName = lan.str(kvp.Value.name);
			pd.localDesc = lan.str(kvp.Value.desc);
			pd.type = kvp.Value.type;
			pd.tmpl = kvp.Value.tmpl;
			
			mPropDatas.Add(kvp.Key, pd);
		}
		
		mTankDatas.Clear();
		
foreach(KeyValuePair<KeyValuePair<int, int>, Tank> kvp in tkd.tanks)
		{
			TankSkin ts = new TankSkin();
			ts.skin = Resources.Load("tank/" + kvp.Value.skin) as Texture2D;
			ts.mesh = Resources.Load("tank/" + kvp.Value.mesh) as GameObject;
			
			mTankDatas.Add(kvp.Key, ts);
		}
	}
	
	/// <summary>
	/// Checks every map named mapName and every level numbered level. The loops do not stop at a
	/// hit, so the last match wins, and the result is null when nothing matches.
	/// </summary>
	public static Level getLevelInfo(string mapName, int level)
	{
		Level l = null;
		
foreach(MapDes m in lsd.maps.Values)
		{
			if(m.map != mapName)	continue;
			
foreach(Level lLvl in m.mLevel)
			{
				if(lLvl.level != level)	continue;
				
				l = lLvl;			
			}
		}
		
		return l;
	}
	
	/// <summary>
	/// Returns live views of the map dictionaries, so they reflect later loads or clears.
	/// </summary>
	public static Dictionary<string,MapDes>.ValueCollection getMaps()
	{
		return lsd.maps.Values;
	}

    public static Dictionary<string, FPSMapDes>.ValueCollection getFPSMaps()
    {
        return fpsLD.maps.Values;
    }

	/// <summary>
	/// An unknown template id falls back to the entry with key 0, so the prop table needs a
	/// template 0 for that fallback to succeed.
	/// </summary>
	public static PropData prop(int tmpl)
	{
		PropData ret;
		if(!mPropDatas.TryGetValue(tmpl, out ret))
		{
			return mPropDatas[0];
		}
		
		return ret;
	}
	
	/// <summary>
	/// Scans linearly for the entry whose key pair equals (meshTmpl, skinTmpl), and returns null
	/// when no such pair was loaded.
	/// </summary>
	public static TankSkin tank(int meshTmpl, int skinTmpl)
	{
foreach(KeyValuePair<KeyValuePair<int, int>, TankSkin> kvp in mTankDatas)
		{
			if(kvp.Key.Key == meshTmpl && kvp.Key.Value == skinTmpl)
			{
				return kvp.Value;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the first version entry whose name equals assetName exactly, or null if there is
	/// none.
	/// </summary>
	public static AssetVersion gav(string assetName)
	{
foreach(AssetVersion av in vl.assetsVersion)
		{
			if(assetName.Equals(av.assetName))
			{
				return av;
			}
		}
		
		return null;
	}
}

/// <summary>
/// Reads FPS level data. Root children are maps, whose children are levels, then waves, then
/// enemies, each read by attribute position.
/// </summary>
public class FPSLevelsData:XmlDataReader
{
    public Dictionary<string, FPSMapDes> maps = new Dictionary<string, FPSMapDes>();
    public FPSLevelsData()
    {
    }
    protected override void readDataImpl()
    {
        base.readDataImpl();

        foreach (XmlNode map in this.mXmlParser.root.childs)
        {
            FPSMapDes md = new FPSMapDes();

            // Map attributes come in this order: name, map, icon, map level, max level. The
            // numeric ones must parse as integers, or int.Parse throws.
            md.name = map.attrValues[0] as string;
            md.map = map.attrValues[1] as string;
            md.icon = map.attrValues[2] as string;
            md.mapLevel = int.Parse(map.attrValues[3] as string);
            md.maxLevel = int.Parse(map.attrValues[4] as string);

            foreach (XmlNode lvl in map.childs)
            {
                FPSLevel level = new FPSLevel();

                level.level = int.Parse(lvl.attrValues[0] as string);
                level.numOfWaves = int.Parse(lvl.attrValues[1] as string);
                // Floats use the invariant culture, so a dot decimal separator parses the same
                // under every device locale.
                level.spanTime = float.Parse(lvl.attrValues[2] as string, CultureInfo.InvariantCulture);
                level.enemys = int.Parse(lvl.attrValues[3] as string);
                // The parsed enemy count is replaced by zero and rebuilt below as the sum of
                // numOfEnemy over all the level's enemies. For example, waves with 3 and 4 enemies
                // give 7.
                level.enemys = 0;
                level.playerPos = lvl.attrValues[4] as string;

                WaveList wl = level.waveList;

                foreach (XmlNode wave in lvl.childs)
                {
                    FPSWave fpsWave = new FPSWave();
                    fpsWave.NO = int.Parse(wave.attrValues[0] as string);
                    fpsWave.spawnTime = float.Parse(wave.attrValues[1] as string, CultureInfo.InvariantCulture);
                    fpsWave.spanPos = wave.attrValues[2] as string;
                    
                    foreach (XmlNode enemy in wave.childs)
                    {
                        FPSEnemy e = new FPSEnemy();
                        string typeName = enemy.attrValues[0] as string;
                        // Names NORMAL_1 to NORMAL_9 map to ENEMY_1 to ENEMY_9, and any other name
                        // falls back to ENEMY_1.
                        ENEMY_TYPE eType = ENEMY_TYPE.ENEMY_1;
                        if (typeName == "NORMAL_1")
                        {
                            eType = ENEMY_TYPE.ENEMY_1;
                        }
                        else if (typeName == "NORMAL_2")
                        {
                            eType = ENEMY_TYPE.ENEMY_2;
                        }
                        else if (typeName == "NORMAL_3")
                        {
                            eType = ENEMY_TYPE.ENEMY_3;
                        }
                        else if (typeName == "NORMAL_4")
                        {
                            eType = ENEMY_TYPE.ENEMY_4;
                        }
                        else if (typeName == "NORMAL_5")
                        {
                            eType = ENEMY_TYPE.ENEMY_5;
                        }
                        else if (typeName == "NORMAL_6")
                        {
                            eType = ENEMY_TYPE.ENEMY_6;
                        }
                        else if (typeName == "NORMAL_7")
                        {
                            eType = ENEMY_TYPE.ENEMY_7;
                        }
                        else if (typeName == "NORMAL_8")
                        {
                            eType = ENEMY_TYPE.ENEMY_8;
                        }
                        else if (typeName == "NORMAL_9")
                        {
                            eType = ENEMY_TYPE.ENEMY_9;
                        }
                        e.eType = eType;
                        e.numOfEnemy = int.Parse(enemy.attrValues[1] as string);
                        e.health = float.Parse(enemy.attrValues[2] as string, CultureInfo.InvariantCulture);
                        e.maxHealth = float.Parse(enemy.attrValues[3] as string, CultureInfo.InvariantCulture);
                        e.damage = float.Parse(enemy.attrValues[4] as string, CultureInfo.InvariantCulture);
                        e.iAiLevel = int.Parse(enemy.attrValues[5] as string);
                        e.score = int.Parse(enemy.attrValues[6] as string);
                        e.coin = int.Parse(enemy.attrValues[7] as string);
                        level.enemys += e.numOfEnemy;
                        fpsWave.AddEnemy(e);
                    }
                    wl.AddWave(fpsWave);
                }
                md.Add(level);
            }

            // Map names must be unique, because Dictionary.Add throws on a repeated key.
            this.maps.Add(md.name, md);
        }
    }

    public void clear()
    {

    }
}


/// <summary>
/// Holds localized strings plus GUI skins, fonts, country flags and rank icons. Each string key
/// holds one value per language in file order. lanIndex picks the column for str and the skin for
/// skin().
/// </summary>
public class Languager : XmlDataReader
{
    public int lanIndex = 0;
	
	protected GUISkin[] skins;
	protected ArrayList fonts;
	protected Dictionary<string, ArrayList> strs = new Dictionary<string, ArrayList>();
	/// <summary>
	/// Ordered dictionaries allow lookup both by name and by load position, and ctryFlag and
	/// rankIcon use position for their fallbacks.
	/// </summary>
	protected System.Collections.Specialized.OrderedDictionary ctryFlags = new System.Collections.Specialized.OrderedDictionary();
	protected System.Collections.Specialized.OrderedDictionary rankIcons = new System.Collections.Specialized.OrderedDictionary();
	
	protected Dictionary<int, string> lanNames = new Dictionary<int, string>();
	
	public Languager()
	{

	}

	/// <summary>
	/// Builds skins, fonts, flags and rank icons before parsing the string file, so DataMgr.sfs
	/// must already be loaded.
	/// </summary>
	public override bool load(string name)
	{
		_loadSkinsAndFonts();
		_loadFlags();
		_loadRansIcons();
		return base.load(name);
	}
	
	private void _loadRansIcons()
	{
		rankIcons.Clear();
		
		// Every asset under the ranks resource folder is keyed by its texture name, and a repeated
		// name makes Add throw.
		UnityEngine.Object[] rankIconList = Resources.LoadAll("ranks");
		for(int i = 0; i < rankIconList.Length; ++i)
		{
			Texture t = rankIconList[i] as Texture;
			rankIcons.Add(t.name, t);
		}
	}
	
	private void _loadFlags()
	{
		ctryFlags.Clear();
		
		UnityEngine.Object[] flagList = Resources.LoadAll("flags1");
		for(int i = 0; i < flagList.Length; ++i)
		{
			Texture t = flagList[i] as Texture;
			ctryFlags.Add(t.name, t);
		}
	}
	
	private void _loadSkinsAndFonts()
	{
		// Each skin is stored at the index given by its table key, so template ids must run from 0
		// to Count minus 1. Each font is assigned to its skin and to the text field, box, label
		// and button styles. fonts keeps one entry per distinct font.
		skins = new GUISkin[DataMgr.sfs.skinFonts.Count];
		fonts = new ArrayList();
		
foreach(KeyValuePair<int, SkinFont> kvp in DataMgr.sfs.skinFonts)
		{
			Font fnt = Resources.Load("fonts/" + kvp.Value.font) as Font;
			GUISkin gs = Resources.Load("skins/" + kvp.Value.skin) as GUISkin;
			gs.font = fnt;
			gs.textField.font = fnt;
			gs.box.font = fnt;
			gs.label.font = fnt;
			gs.button.font = fnt;
			
			skins[kvp.Key] = gs;
			if(!fonts.Contains(fnt))
			{
				fonts.Add(fnt);
			}
		}
	}
	
	protected override void readDataImpl()
	{
		base.readDataImpl();
		
// Each root child is one string key, and its child nodes are the translations in column order.
foreach(XmlNode child in mXmlParser.root.childs)
		{
			ArrayList tmp = new ArrayList();
foreach(XmlNode xn in child.childs)
			{
				tmp.Add(xn.value);
			}
			
			// Keys must be unique across the file.
			strs.Add(child.attrValues[0] as string, tmp);
		}
	}
	
	public GUISkin skin()
	{
		return skins[lanIndex];
	}
	
	//NOTICE
	public string str(string key)
	{
		// A known key returns column lanIndex. An unknown key comes back unchanged, so a missing
		// translation shows the key itself.
		ArrayList lanstr;
		if(strs.TryGetValue(key, out lanstr))
		{
			return lanstr[lanIndex] as string;
		}
		
		return key;
	}
	
	/// <summary>
	/// Returns the first font, in load order, that has every character of str. For example, if the
	/// first font lacks one glyph and the second has them all, the second is returned. The result
	/// is null for an empty string or when no font covers every character.
	/// </summary>
	public Font strFont(string str)
	{
		if(str.Length <= 0)
		{
			return null;
		}
		
		Font ret = null;
		
foreach(Font font in fonts)
		{
			int charsFound = 0;
			for(int i = 0; i < str.Length; ++i)
			{
				if(!font.HasCharacter(str[i]))	break;
				
				++charsFound;
			}
			if(charsFound == str.Length)
			{
				ret = font;
				break;
			}
		}
		
		return ret;
	}
	//!NOTICE
	
	public Texture ctryFlag(string ctry)
	{
		// Lookup lowercases only the input, so flag textures must be named in lower case to match.
		ctry = ctry.ToLower();

		Texture ret = null;
		if(!ctryFlags.Contains(ctry))
		{
			// An unknown country gets a random flag chosen by position, so repeated calls can
			// return different flags.
			ret = ctryFlags[UnityEngine.Random.Range(0, ctryFlags.Count)] as Texture;
		}
		else
		{
			ret = ctryFlags[ctry] as Texture;
		}
		
		return ret;
	}

	public Texture rankIcon(string rank)
	{
		rank = rank.ToLower();

		Texture ret = null;
		if(!rankIcons.Contains(rank))
		{
			// An unknown rank falls back to the first loaded icon by position.
			ret = rankIcons[0] as Texture;
		}
		else
		{
			ret = rankIcons[rank] as Texture;
		}

		return ret;
	}
}

/// <summary>
/// Reads tank-mode levels: maps, their levels and each level's enemies, all by attribute position.
/// </summary>
public class LevelsData : XmlDataReader
{
	public Dictionary<string, MapDes> maps = new Dictionary<string, MapDes>();

	public LevelsData()
	{

	}
	
	protected override void readDataImpl()
	{
		base.readDataImpl();
		
foreach(XmlNode map in this.mXmlParser.root.childs)
		{
			MapDes md = new MapDes();
			
			md.name = map.attrValues[0] as string;
			md.map = map.attrValues[1] as string;
			md.icon = map.attrValues[2] as string;
			md.mapLevel = int.Parse(map.attrValues[3] as string);
			
foreach(XmlNode lvl in map.childs)
			{
				Level level = new Level();
				
				level.level = int.Parse(lvl.attrValues[0] as string);
				level.enemys = int.Parse(lvl.attrValues[1] as string);
				level.enemyKinds = int.Parse(lvl.attrValues[2] as string);
				level.task = lvl.attrValues[3] as string;
foreach(XmlNode enemy in lvl.childs)
				{
					Enemy e = new Enemy();
						
					// Enemy attributes come in this order: id, score, coin, count, name, mesh,
					// health, max health, damage, armor, speed, htime, rank, AI level and position
					// string.
					e.id = int.Parse(enemy.attrValues[0] as string);
					e.score = int.Parse(enemy.attrValues[1] as string);
					e.coin = int.Parse(enemy.attrValues[2] as string);
					e.num = int.Parse(enemy.attrValues[3] as string);
					e.name = enemy.attrValues[4] as string;
					e.mesh = int.Parse(enemy.attrValues[5] as string);
					e.health = float.Parse(enemy.attrValues[6] as string, CultureInfo.InvariantCulture);
					e.maxHealth = float.Parse(enemy.attrValues[7] as string, CultureInfo.InvariantCulture);
					e.damage = float.Parse(enemy.attrValues[8] as string, CultureInfo.InvariantCulture);
					e.armor = float.Parse(enemy.attrValues[9] as string, CultureInfo.InvariantCulture);
					e.speed = float.Parse(enemy.attrValues[10] as string, CultureInfo.InvariantCulture);
					e.htime = float.Parse(enemy.attrValues[11] as string, CultureInfo.InvariantCulture);
					e.rank = int.Parse(enemy.attrValues[12] as string);
					e.aiLevel = int.Parse(enemy.attrValues[13] as string);
					e.pos = enemy.attrValues[14] as string;
					
					level.Add(e);
				}
				
				md.Add(level);
			}
			
			maps.Add(md.name, md);
		}
	}
	
	/// <summary>
	/// Clears each level and each map before dropping them from the dictionary.
	/// </summary>
	public void clear()
	{
		foreach(MapDes m in maps.Values)
		{
			foreach(Level l in m.mLevel)
			{
				l.Clear();
			}
			
			m.Clear();
		}

		maps.Clear();
	}
}

public class PropsData : XmlDataReader
{
	public Dictionary<int, Prop> props = new Dictionary<int, Prop>();
	
	public PropsData()
	{

	}

	protected override void readDataImpl()
	{		
		base.readDataImpl();
		
foreach(XmlNode child in this.mXmlParser.root.childs)
		{
			Prop prop = new Prop();
			
			prop.tmpl = int.Parse(child.attrValues[0] as string);
			// Name and description are not read from the file. They are built as keys into the
			// language table, so template 12 gives propname12 and propdesc12.
			prop.name = "propname" + prop.tmpl.ToString();
			prop.desc = "propdesc" + prop.tmpl.ToString();
			prop.icon = child.attrValues[1] as string;
            prop.btn = child.attrValues[2] as string;
			prop.type = child.attrValues[3] as string;
			
			props.Add(prop.tmpl, prop);
		}
	}
}

public class SkinFonts : XmlDataReader
{
	/// <summary>
	/// Skin and font resource names by template id. Languager uses these ids as array indexes.
	/// </summary>
	public Dictionary<int, SkinFont> skinFonts = new Dictionary<int, SkinFont>();
	
	public SkinFonts()
	{

	}
	
	protected override void readDataImpl()
	{
		base.readDataImpl();
		
foreach(XmlNode child in this.mXmlParser.root.childs)
		{
			SkinFont sf = new SkinFont();
			
			sf.tmpl = int.Parse(child.attrValues[0] as string);
			sf.skin = child.attrValues[1] as string;
			sf.font = child.attrValues[2] as string;
			
			skinFonts.Add(sf.tmpl, sf);
		}
	}
}

public class TankData : XmlDataReader
{
	public Dictionary<KeyValuePair<int, int>, Tank> tanks = new Dictionary<KeyValuePair<int, int>, Tank>();
	
	public TankData()
	{
		
	}
	
	protected override void readDataImpl()
	{
		base.readDataImpl();
		
// Each root child is one mesh, with its template id and name, and its children are skins. Every
// (mesh, skin) pair becomes one tank entry sharing the mesh name, so pairs must be unique.
foreach(XmlNode child in this.mXmlParser.root.childs)
		{
			int meshTmpl = int.Parse(child.attrValues[0] as string);
			string meshName = child.attrValues[1] as string;
			
foreach(XmlNode inChild in child.childs)
			{
				int skinTmpl = int.Parse(inChild.attrValues[0] as string);
				string skinName = inChild.attrValues[1] as string;
				
				Tank tank = new Tank();
				tank.mesh = meshName;
				tank.skin = skinName;
				
				tanks.Add(new KeyValuePair<int, int>(meshTmpl, skinTmpl), tank);
			}
		}
	}
}

public class VersionList : XmlDataReader
{
	public List<AssetVersion> assetsVersion = new List<AssetVersion>();
	public string url = string.Empty;
	
	public VersionList()
	{
	}
	
	protected override void readDataImpl()
	{
		// Builds asset paths from the game server address. This override does not call the base,
		// so mVersion keeps its default. Each asset path is this URL, a slash, and then the third
		// attribute.
		url = "http://" + GameServer.i.ip.ToString();

        Debug.LogError(url + "\tTEST\t\tVersionList");

		Debug.LogError(url);
		
foreach(XmlNode child in this.mXmlParser.root.childs)
		{
			AssetVersion av = new AssetVersion();
			
			av.version = int.Parse(child.attrValues[0] as string);
			av.assetName = child.attrValues[1] as string;
            av.assetPath = url + "/" + child.attrValues[2];
			
			assetsVersion.Add(av);
		}
	}
}

/// <summary>
/// Base class for the XML tables. load reads a file, parses it into mXmlParser and then calls
/// readDataImpl, which subclasses override to walk the parsed nodes.
/// </summary>
public class XmlDataReader
{
	protected XmlParser mXmlParser = new XmlParser();
	
	protected string mFileName = string.Empty;
	protected string mFilePath = string.Empty;
	protected string mVersion = "1.0.0";
	
	public XmlDataReader()
	{	
	}
	
	protected virtual void readDataImpl()
	{
		// Reads the root's first attribute as the file version. Overrides call this before reading
		// children.
		mVersion = mXmlParser.root.attrValues[0] as string;
	}
	
	/// <summary>
	/// Builds a jar: URL into the assets folder of Application.dataPath. It then spins until the
	/// WWW request is done, so the call does not return until the whole text is read and parsed.
	/// The method always returns true.
	/// </summary>
	public virtual bool load(string name)
	{
		
        mFilePath = "jar:file://" + Application.dataPath + "!/assets/";

		mFileName = name;
		
		mFileName = Path.Combine(mFilePath, mFileName);
		
		WWW www = new WWW(mFileName);

		while(!www.isDone);
		
		mXmlParser.readString(www.text);
		www.Dispose();
		
		readDataImpl();

		return true;
	}
}
