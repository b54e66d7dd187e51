// The start: does what the Unity player does. It loads scene 0 of Scenes/BuildSettings.txt (or the scene
// named on the command line), runs frames, and reads commands from standard input, one a line, printing the
// game's Debug.Log lines as they come. `help` lists the commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Play
{
    /// <summary>
    /// Printed by help; a path names a scene object as FindOrNull resolves it, and a value with
    /// spaces can be put in quotes.
    /// </summary>
    const string Help = @"frames N | click <path> | press <path> true|false | gui <button text> | type <field text> <value>
key <KeyCode> | button <name> | axis <name> <value> | mouse <button> true|false | mousepos <x> <y>
touch <finger> <x> <y> began|moved|stationary|ended|canceled | text <path> <value> | slider <path> <value>
send <path> <method> [arg] | show | scene | prefs | quit";

    public static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        // Every Debug.Log line goes straight to standard output as it is logged.
        Engine.Logged += line => Console.WriteLine(line);
        int frameMs;
        // PLAY_FRAME_MS sets the pause after each frame in milliseconds; unset or not a number
        // gives 10, and 0 or less runs frames with no pause.
        if (!int.TryParse(Environment.GetEnvironmentVariable("PLAY_FRAME_MS"), out frameMs)) frameMs = 10;
        // A command-line argument is loaded as a scene name, otherwise scene index 0 is loaded.
        Engine.LoadScene(args.Length > 0 ? (object)args[0] : 0);
        // The scene runs one frame before the first command is read.
        Frames(1, frameMs);
        string line;
        // Ends at the end of input or once the game has asked to quit.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped, so a script of commands can carry
            // notes.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            try
            {
                // A failing command prints its message after "! " and the loop goes on; the frames
                // it would have asked for are not run.
                int n = Run(line);
                Frames(n, frameMs);
            }
            catch (Exception e) { Console.WriteLine("! " + e.Message); }
        }
        Application.Quit();
        return 0;
    }

    static void Frames(int n, int frameMs)
    {
        // Stops early when a frame requests quitting.
        for (int i = 0; i < n && !Engine.QuitRequested; i++)
        {
            Engine.Frame();
            if (frameMs > 0) Thread.Sleep(frameMs);
        }
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same whatever the system locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>Runs one command; returns how many frames to run after it.</summary>
    public static int Run(string line)
    {
        string cmd = line.Split(' ')[0];
        // The command is the first word and rest is everything after the first space, trimmed:
        // "axis Horizontal 1" gives cmd "axis", rest "Horizontal 1" and a {"Horizontal", "1"}.
        string rest = line.Length > cmd.Length ? line.Substring(cmd.Length + 1).Trim() : "";
        string[] a = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        switch (cmd)
        {
            // Returns N, so Main runs N frames and the command does nothing else.
            case "frames": return int.Parse(rest);
            case "gui": GUI.Click(Unquote(rest)); return 1;
            case "type": { string[] p = SplitLast(rest); GUI.Type(Unquote(p[0]), Unquote(p[1])); return 1; }
            case "click": UICamera.Click(Find(rest)); return 1;
            case "press": { string[] p = SplitLast(rest); UICamera.Press(Find(p[0]), p[1] == "true"); return 1; }
            // Key names ignore case: "key space" gives KeyCode.Space.
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); return 1;
            case "button": Input.PressButton(rest); return 1;
            case "axis": { string[] p = SplitLast(rest); Input.SetAxis(p[0], F(p[1])); return 1; }
            case "mouse": Input.SetMouseButton(int.Parse(a[0]), a[1] == "true"); return 1;
            // Commands that return 0 run no frame after them.
            case "mousepos": Input.mousePosition = new Vector3(F(a[0]), F(a[1]), 0f); return 0;
            case "touch":
                Input.SetTouch(int.Parse(a[0]), new Vector2(F(a[1]), F(a[2])), (TouchPhase)Enum.Parse(typeof(TouchPhase), a[3], true));
                return 1;
            case "text":
            {
                string[] p = SplitLast(rest);
                GameObject go = Find(p[0]);
                // The label may sit on the object itself or on a child.
                UILabel l = go.GetComponent<UILabel>() ?? go.GetComponentInChildren<UILabel>();
                l.text = Unquote(p[1]);
                return 1;
            }
            case "slider": { string[] p = SplitLast(rest); Find(p[0]).GetComponent<UISlider>().sliderValue = F(p[1]); return 1; }
            case "send":
            {
                // send <path> <method> [arg]: the path may hold spaces, so the method is the first word after
                // the longest prefix that names an object
                for (int i = a.Length - 1; i >= 1; i--)
                {
                    // i is the number of words kept in the path, from all but the last down to
                    // one; a[i] is then the method and the words after it the argument, e.g. "send
                    // Menu Root Start 2" tries "Menu Root Start", then "Menu Root", and if that
                    // exists calls Start with "2".
                    string path = string.Join(" ", a, 0, i);
                    GameObject go = FindOrNull(path);
                    if (go == null) continue;
                    string arg = i + 1 < a.Length ? Unquote(string.Join(" ", a, i + 1, a.Length - i - 1)) : null;
                    // A missing method is not an error.
                    go.SendMessage(a[i], arg, SendMessageOptions.DontRequireReceiver);
                    return 1;
                }
                throw new Exception("no object in: " + rest);
            }
            case "show": Show(); return 0;
            case "scene": Console.WriteLine("scene " + Application.loadedLevelName + " (" + Application.loadedLevel + ")"); return 0;
            case "prefs": foreach (string p in PlayerPrefs.Dump()) Console.WriteLine(p); return 0;
            case "quit": Application.Quit(); return 0;
            case "help": Console.WriteLine(Help); return 0;
        }
        throw new Exception("unknown command (help lists them): " + cmd);
    }

    /// <summary>
    /// A quoted last value may hold spaces: for Name "Big Tom" the split is at the quote before
    /// Big, giving Name and "Big Tom" still quoted, which callers unquote.
    /// </summary>
    static string[] SplitLast(string s)
    {
        s = s.Trim();
        if (s.EndsWith("\""))
        {
            int q = s.LastIndexOf('"', s.Length - 2);
            return new[] { s.Substring(0, q).Trim(), s.Substring(q) };
        }
        // Otherwise the value is the last word; with no space at all LastIndexOf gives -1,
        // Substring throws, and Main prints the message.
        int sp = s.LastIndexOf(' ');
        return new[] { s.Substring(0, sp).Trim(), s.Substring(sp + 1) };
    }
    /// <summary>
    /// Removes one pair of surrounding quotes, if present, after trimming.
    /// </summary>
    static string Unquote(string s) { s = s.Trim(); return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s; }

    static GameObject FindOrNull(string path)
    {
        path = Unquote(path);
        GameObject go = GameObject.Find(path);
        if (go != null) return go;
        // When GameObject.Find fails, each root is searched, so a path may start with the root's
        // own name or be relative to any root: "UI Root/Panel" under a root named "UI Root" is
        // looked up as "Panel" below it.
        foreach (GameObject root in Engine.Roots())
        {
            if (root.name == path) return root;
            Transform t = root.transform.Find(path.StartsWith(root.name + "/") ? path.Substring(root.name.Length + 1) : path);
            if (t != null) return t.gameObject;
        }
        return null;
    }
    static GameObject Find(string path)
    {
        GameObject go = FindOrNull(path);
        if (go == null) throw new Exception("no object " + path);
        return go;
    }

    /// <summary>What a player would see: the active UI widgets, the IMGUI controls of the last frame,
    /// enabled renderers with their texture, playing animations and sounds, each camera's field of view.</summary>
    public static void Show()
    {
        foreach (string l in ShowLines()) Console.WriteLine(l);
    }
    /// <summary>
    /// Walks every object under each root and adds one line per matching component, so one object
    /// can give several lines.
    /// </summary>
    public static List<string> ShowLines()
    {
        List<string> o = new List<string>();
        foreach (GameObject root in Engine.Roots())
            foreach (Transform t in root.GetComponentsInChildren<Transform>())
            {
                GameObject go = t.gameObject;
                string path = PathOf(t);
                UILabel lb = go.GetComponent<UILabel>();
                // Labels and sprites count only when enabled and not fully transparent; checkboxes
                // and sliders are listed whatever their state.
                if (lb != null && lb.enabled && lb.alpha > 0f) o.Add("label " + path + " \"" + lb.text + "\"");
                UISprite sp = go.GetComponent<UISprite>();
                if (sp != null && sp.enabled && sp.alpha > 0f) o.Add("sprite " + path + " " + sp.spriteName);
                UICheckbox cb = go.GetComponent<UICheckbox>();
                if (cb != null) o.Add("checkbox " + path + " " + cb.isChecked);
                UISlider sl = go.GetComponent<UISlider>();
                if (sl != null) o.Add("slider " + path + " " + sl.sliderValue.ToString("0.##", CultureInfo.InvariantCulture));
                Renderer r = go.GetComponent<Renderer>();
                if (r != null && r.enabled)
                {
                    // Only the main texture of the first shared material is named.
                    Texture tex = r.sharedMaterials.Length > 0 && r.sharedMaterials[0] != null ? r.sharedMaterials[0].mainTexture : null;
                    o.Add("renderer " + path + (tex != null ? " texture " + tex.name : ""));
                }
                Animation an = go.GetComponent<Animation>();
                if (an != null && an.Playing != null) o.Add("animation " + path + " " + an.Playing + " rotation " + t.eulerAngles);
                AudioSource au = go.GetComponent<AudioSource>();
                if (au != null && au.enabled && au.isPlaying) o.Add("sound " + path + " " + au.clip.name);
                Camera c = go.GetComponent<Camera>();
                if (c != null && c.enabled) o.Add("camera " + path + " fov " + c.fieldOfView.ToString("0.##", CultureInfo.InvariantCulture) + " position " + t.position + " rotation " + t.eulerAngles);
            }
        // After the scene objects, one line per IMGUI control, its kind in lower case.
        foreach (GUI.Control c in GUI.Controls) o.Add("gui " + c.kind.ToLowerInvariant() + " \"" + c.text + "\"");
        return o;
    }
    /// <summary>
    /// The path from the root down, joined with "/", a form FindOrNull accepts.
    /// </summary>
    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}
