// Stand-in for Unity's Application, Resources, Time, Debug, PlayerPrefs and Screen: own code, the members the game calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage { Chinese = 6, English = 10, Unknown = 42 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static partial class Application
    {
        public static int loadedLevel = -1;
        public static string loadedLevelName = "";
        public static bool runInBackground;
        public static int targetFrameRate = -1;
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
        /// <summary>
        /// Fixed to Android in this stub, while Unity reports the platform the player actually runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool genuineCheckAvailable { get { return true; } }
        /// <summary>
        /// Always false here, while Unity gives true unless the built player was altered after the
        /// build.
        /// </summary>
        public static bool genuine { get { return false; } }
        /// <summary>The language the phone is set to: SYSTEM_LANGUAGE in the environment (English by default).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                // Read from an environment variable, not from the device settings as in Unity; a
                // name that is missing or not one of the three values above falls back to English.
                string l = Environment.GetEnvironmentVariable("SYSTEM_LANGUAGE");
                SystemLanguage s;
                return l != null && Enum.TryParse(l, out s) ? s : SystemLanguage.English;
            }
        }
        public static string dataPath { get { return Engine.DataRoot; } }
        public static string streamingAssetsPath { get { return Path.Combine(Engine.DataRoot, "StreamingAssets"); } }
        /// <summary>
        /// The working folder, not a per-application data folder as in Unity, so saved files land
        /// wherever the process was started.
        /// </summary>
        public static string persistentDataPath { get { return Directory.GetCurrentDirectory(); } }
        public static int levelCount { get { return Engine.BuildScenes.Count; } }

        public static void LoadLevel(int index) { Engine.RequestLoad(index, null, false); }
        public static void LoadLevel(string name) { Engine.RequestLoad(name, null, false); }
        public static AsyncOperation LoadLevelAsync(int index) { AsyncOperation op = new AsyncOperation(); Engine.RequestLoad(index, op, false); return op; }
        public static AsyncOperation LoadLevelAsync(string name) { AsyncOperation op = new AsyncOperation(); Engine.RequestLoad(name, op, false); return op; }
        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            Engine.SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
            // Unlike Unity, the process keeps running: the flag only makes Engine.Frames stop
            // running further frames.
            Engine.QuitRequested = true;
            Debug.Log("Application.Quit");
        }
        /// <summary>
        /// Only logs the address; no browser is opened as in Unity.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static partial class Time
    {
        static float t, dt, levelStart, real;
        static int frames;
        public static float timeScale = 1f;
        public static float deltaTime { get { return dt; } }
        public static float time { get { return t; } }
        /// <summary>
        /// Scaled by timeScale, and the setter drops its value, unlike Unity, where fixedDeltaTime
        /// is a stored setting that timeScale does not change.
        /// </summary>
        public static float fixedDeltaTime { get { return Engine.FrameTime * timeScale; } set { } }
        public static int frameCount { get { return frames; } }
        public static float realtimeSinceStartup { get { return real; } }
        public static float timeSinceLevelLoad { get { return t - levelStart; } }
        internal static void Advance()
        {
            frames++;
            dt = Engine.FrameTime * timeScale;
            t += dt;
            // Every frame counts exactly FrameTime (0.02 s), and realtimeSinceStartup advances by
            // the same simulated amount rather than reading the wall clock as Unity does.
            real += Engine.FrameTime;
        }
        internal static void LevelLoaded() { levelStart = t; }
        internal static void Reset() { t = dt = levelStart = real = 0f; frames = 0; timeScale = 1f; }
    }

    public static partial class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
        public static void Log(object message, Object context) { Log(message); }
        /// <summary>
        /// Warnings and errors become the same kind of log line as Log, with no severity kept,
        /// unlike Unity's console.
        /// </summary>
        public static void LogWarning(object message) { Log(message); }
        public static void LogWarning(object message, Object context) { Log(message); }
        public static void LogError(object message) { Log(message); }
        public static void LogError(object message, Object context) { Log(message); }
        public static void LogException(Exception e) { Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float d) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c, float t) { }
    }

    /// <summary>Saved settings in one plain file (PLAYERPREFS in the environment, else "playerprefs.prefs"
    /// in the working folder): one "key\ttype\tvalue" a line, so progress survives a restart as on a phone.</summary>
    public static partial class PlayerPrefs
    {
        static Dictionary<string, object> values;
        public static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.prefs"); }
        }
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length < 3) continue;
                        string v = Unescape(p[2]);
                        values[Unescape(p[0])] = p[1] == "i" ? (object)int.Parse(v, CultureInfo.InvariantCulture)
                            : p[1] == "f" ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
                    }
                return values;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
        static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }
        /// <summary>Forgets what is in memory, so the next read comes from the file (a restart of the game).</summary>
        public static void Reload() { values = null; }

        static T Get<T>(string key, T def) { object v; return Values.TryGetValue(key, out v) && v is T ? (T)v : def; }
        /// <summary>
        /// Each set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        static void Set(string key, object v) { Values[key] = v; Save(); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int def) { return Get(key, def); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float def) { return Get(key, def); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string def) { return Get(key, def); }
        public static void SetInt(string key, int v) { Set(key, v); }
        public static void SetFloat(string key, float v) { Set(key, v); }
        public static void SetString(string key, string v) { Set(key, v ?? ""); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : kv.Value.ToString();
                lines.Add(Escape(kv.Key) + "\t" + type + "\t" + Escape(v));
            }
            File.WriteAllLines(FilePath, lines);
        }
        /// <summary>Every saved key and value, one "key = value" a line (Play's `prefs`).</summary>
        public static IEnumerable<string> Dump()
        {
            List<string> keys = new List<string>(Values.Keys);
            keys.Sort(StringComparer.Ordinal);
            foreach (string k in keys) yield return k + " = " + Values[k];
        }
    }

    public static partial class Screen
    {
        /// <summary>
        /// A fixed size that callers can overwrite, unlike Unity's read-only width and height of
        /// the real screen.
        /// </summary>
        public static int width = 960;
        public static int height = 640;
        public static int sleepTimeout;
    }

    public static partial class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Root { get { return Path.Combine(Engine.DataRoot, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        /// <summary>Resources/&lt;path&gt;.txt is a prefab (or a TextAsset when one is asked for); any other file
        /// with that name is a blank placeholder asset; nothing there gives null, as in Unity.</summary>
        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type.Name;
            Object o;
            if (cache.TryGetValue(key, out o) && o) return o;
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            string stem = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir, stem + ".*"))
                if (Path.GetFileNameWithoutExtension(f) == stem)
                {
                    o = FromFile(f, type);
                    if (o != null) break;
                }
            if (o != null) cache[key] = o;
            return o;
        }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type type)
        {
            List<Object> l = new List<Object>();
            string dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
            {
                string[] files = Directory.GetFiles(dir);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string f in files)
                {
                    Object o = Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), type);
                    if (o != null && !l.Contains(o)) l.Add(o);
                }
            }
            return l.ToArray();
        }
        internal static void Clear() { cache.Clear(); }
        /// <summary>
        /// Frees nothing, unlike Unity, and returns an operation already marked done.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }

        static Object FromFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(TextAsset) || (ext != ".txt" && ext != ".asset" && new FileInfo(file).Length > 0 && type == typeof(Object) && (ext == ".xml" || ext == ".bytes")))
            {
                TextAsset t = new TextAsset();
                t.name = name;
                t.data = File.ReadAllBytes(file);
                return t;
            }
            if (ext == ".txt")
            {
                GameObject go = Engine.LoadPrefabText(File.ReadAllText(file), name);
                if (go == null) return null;
                if (type == typeof(Object) || type == typeof(GameObject)) return go;
                return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
            }
            if (ext == ".asset") return Engine.LoadAsset(File.ReadAllLines(file), name);
            Type t2 = type;
            if (type == typeof(Object) || type.IsAbstract) t2 = PlaceholderType(ext);
            if (!type.IsAssignableFrom(t2)) return null;
            return Engine.Placeholder(name + ":" + PlaceholderLength(file), t2);
        }
        static string PlaceholderLength(string file)
        {
            string s = new FileInfo(file).Length > 0 ? File.ReadAllText(file).Trim() : "";
            float f;
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? s : "1";
        }
        static Type PlaceholderType(string ext)
        {
            switch (ext)
            {
                case ".wav": case ".ogg": case ".mp3": return typeof(AudioClip);
                case ".ttf": case ".fontsettings": return typeof(Font);
                case ".mat": return typeof(Material);
                case ".anim": return typeof(AnimationClip);
                case ".guiskin": return typeof(GUISkin);
                default: return typeof(Texture2D);
            }
        }
    }

    public static partial class Engine
    {
        /// <summary>A ScriptableObject asset: first line "TypeName", then "member = value" lines.</summary>
        internal static Object LoadAsset(string[] lines, string name)
        {
            Object o = null;
            foreach (string raw in lines)
            {
                string l = StripComment(raw).Trim();
                if (l.Length == 0) continue;
                if (o == null) { o = (Object)Activator.CreateInstance(FindType(l), true); o.name = name; continue; }
                int eq = FindAssign(l);
                SetPath(o, l.Substring(0, eq).Trim(), l.Substring(eq + 1).Trim(), null);
            }
            // as Unity's serializer: a public field of a [Serializable] class (or a list) is never null in a loaded asset
            if (o != null) foreach (System.Reflection.FieldInfo f in o.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
                if (f.GetValue(o) == null && f.FieldType.IsClass && f.FieldType.IsSerializable && f.FieldType != typeof(string) && !typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(o, Activator.CreateInstance(f.FieldType, true));
            return o;
        }
    }
}
