// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, GUIContent, Event): own code.
// Nothing is drawn: each OnGUI pass records the controls (kind, rect, text); a button returns true in the
// pass after the start or a test clicked it by its text; a text field returns what was typed into it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Controls recorded by GUI and GUILayout go into a list that EndFrame swaps in as the last
    /// pass. Clicks and typed values queued by Click and Type last only until that same EndFrame
    /// clears them, so a test must queue them before the pass that should see them.
    /// </summary>
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, mouseDown = 0, mouseUp = 1, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8, repaint = 7 }

    public sealed partial class Event
    {
        public EventType type = EventType.Repaint;
        public int button;
        public Vector2 mousePosition;
        public static Event current = new Event();
    }

    public partial class GUIContent
    {
        public string text = "";
        public Texture image;
        public GUIContent() { }
        public GUIContent(string text) { this.text = text ?? ""; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text ?? ""; this.image = image; }
    }

    public partial class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public partial class GUIStyle
    {
        public string name = "";
        public Font font;
        public int fontSize;
        public TextAnchor alignment;
        public bool wordWrap;
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(),
            focused = new GUIStyleState(), onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState();
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            name = other.name; font = other.font; fontSize = other.fontSize; alignment = other.alignment; wordWrap = other.wordWrap;
            normal = other.normal; hover = other.hover; active = other.active; focused = other.focused;
            onNormal = other.onNormal; onHover = other.onHover; onActive = other.onActive;
        }
        public static GUIStyle none { get { return new GUIStyle(); } }
        /// <summary>A plain size: 8 x 16 pixels a character.</summary>
        public Vector2 CalcSize(GUIContent content) { return new Vector2(8f * (content.text ?? "").Length, 16f); }
        /// <summary>
        /// Gives 16 whatever the content and width, where Unity measures the text and wraps it when
        /// wordWrap is set.
        /// </summary>
        public float CalcHeight(GUIContent content, float width) { return 16f; }
        public void Draw(Rect position, string text, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { GUI.Record("Label", position, text); }
        public void Draw(Rect position, Texture image, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { GUI.Record("Texture", position, image != null ? image.name : ""); }
        public void Draw(Rect position, GUIContent content, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { GUI.Record("Label", position, content.text); }
    }

    public partial class GUISkin : ScriptableObject
    {
        public Font font;
        public GUIStyle box = new GUIStyle(), label = new GUIStyle(), button = new GUIStyle(), textField = new GUIStyle(),
            toggle = new GUIStyle(), horizontalSlider = new GUIStyle(), horizontalSliderThumb = new GUIStyle();
        public GUIStyle[] customStyles = NewStyles(16);
        static GUIStyle[] NewStyles(int n)
        {
            GUIStyle[] s = new GUIStyle[n];
            for (int i = 0; i < n; i++) s[i] = new GUIStyle();
            return s;
        }
    }

    public sealed class GUILayoutOption { }

    public static partial class GUI
    {
        /// <summary>One control drawn in the last OnGUI pass.</summary>
        public sealed class Control
        {
            public string kind, text;
            public Rect rect;
            public override string ToString() { return kind + " \"" + text + "\" " + rect; }
        }
        static List<Control> drawing = new List<Control>();
        static List<Control> lastFrame = new List<Control>();
        static readonly List<string> clicks = new List<string>();
        static readonly Dictionary<string, string> typed = new Dictionary<string, string>();

        public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
        public static bool enabled = true;
        public static int depth;
        public static GUISkin skin = new GUISkin();

        /// <summary>The controls of the last finished OnGUI pass.</summary>
        public static IList<Control> Controls { get { return lastFrame.AsReadOnly(); } }
        /// <summary>Clicks the button with this text in the next OnGUI pass.</summary>
        public static void Click(string text) { clicks.Add(text); }
        /// <summary>Types text into the text field that shows this text now (or is the first empty one).</summary>
        public static void Type(string fieldText, string value) { typed[fieldText ?? ""] = value; }

        internal static void BeginFrame() { drawing = new List<Control>(); Event.current.type = EventType.Repaint; }
        internal static void EndFrame()
        {
            lastFrame = drawing;
            clicks.Clear();
            typed.Clear();
        }
        internal static void Reset() { drawing.Clear(); lastFrame.Clear(); clicks.Clear(); typed.Clear(); }
        internal static void Record(string kind, Rect r, string text) { drawing.Add(new Control { kind = kind, rect = r, text = text ?? "" }); }

        static bool Pressed(string kind, Rect r, string text)
        {
            Record(kind, r, text);
            if (!clicks.Contains(text ?? "")) return false;
            clicks.Remove(text ?? "");
            return true;
        }
        static string Field(Rect r, string text)
        {
            Record("TextField", r, text);
            string v;
            if (typed.TryGetValue(text ?? "", out v)) { typed.Remove(text ?? ""); return v; }
            return text;
        }
        static string Text(GUIContent c) { return c == null ? "" : (c.text != "" ? c.text : c.image != null ? c.image.name : ""); }

        public static bool Button(Rect r, string text) { return Pressed("Button", r, text); }
        public static bool Button(Rect r, string text, GUIStyle style) { return Pressed("Button", r, text); }
        public static bool Button(Rect r, Texture image) { return Pressed("Button", r, image != null ? image.name : ""); }
        public static bool Button(Rect r, Texture image, GUIStyle style) { return Pressed("Button", r, image != null ? image.name : ""); }
        public static bool Button(Rect r, GUIContent c) { return Pressed("Button", r, Text(c)); }
        public static bool Button(Rect r, GUIContent c, GUIStyle style) { return Pressed("Button", r, Text(c)); }
        public static void Label(Rect r, string text) { Record("Label", r, text); }
        public static void Label(Rect r, string text, GUIStyle style) { Record("Label", r, text); }
        public static void Label(Rect r, GUIContent c) { Record("Label", r, Text(c)); }
        public static void Label(Rect r, GUIContent c, GUIStyle style) { Record("Label", r, Text(c)); }
        public static void Label(Rect r, Texture image) { Record("Texture", r, image != null ? image.name : ""); }
        public static void Box(Rect r, string text) { Record("Box", r, text); }
        public static void Box(Rect r, string text, GUIStyle style) { Record("Box", r, text); }
        public static void Box(Rect r, Texture image) { Record("Box", r, image != null ? image.name : ""); }
        public static string TextField(Rect r, string text) { return Field(r, text); }
        public static string TextField(Rect r, string text, GUIStyle style) { return Field(r, text); }
        /// <summary>
        /// maxLength is ignored here, where Unity cuts the text to that length.
        /// </summary>
        public static string TextField(Rect r, string text, int maxLength, GUIStyle style) { return Field(r, text); }
        /// <summary>
        /// The mask is ignored, so the recorded text is the plain password, where Unity shows mask
        /// characters.
        /// </summary>
        public static string PasswordField(Rect r, string text, char mask) { return Field(r, text); }
        public static string PasswordField(Rect r, string text, char mask, GUIStyle style) { return Field(r, text); }
        public static string PasswordField(Rect r, string text, char mask, int maxLength, GUIStyle style) { return Field(r, text); }
        public static bool Toggle(Rect r, bool value, string text) { return Pressed("Toggle", r, text) ? !value : value; }
        public static bool Toggle(Rect r, bool value, string text, GUIStyle style) { return Toggle(r, value, text); }
        public static bool Toggle(Rect r, bool value, GUIContent c, GUIStyle style) { return Toggle(r, value, Text(c)); }
        /// <summary>
        /// Always returns value unchanged and ignores left and right, so no test can move a slider;
        /// Unity returns the dragged value clamped to the range.
        /// </summary>
        public static float HorizontalSlider(Rect r, float value, float left, float right) { Record("Slider", r, value.ToString("0.##")); return value; }
        public static float HorizontalSlider(Rect r, float value, float left, float right, GUIStyle slider, GUIStyle thumb) { return HorizontalSlider(r, value, left, right); }
        public static void DrawTexture(Rect r, Texture image) { Record("Texture", r, image != null ? image.name : ""); }
        public static void DrawTexture(Rect r, Texture image, ScaleMode mode) { DrawTexture(r, image); }
        public static void DrawTexture(Rect r, Texture image, ScaleMode mode, bool alphaBlend) { DrawTexture(r, image); }
        public static void DrawTextureWithTexCoords(Rect r, Texture image, Rect texCoords) { DrawTexture(r, image); }
        /// <summary>
        /// Empty here, while Unity offsets and clips the controls inside by the group rect, so
        /// rects recorded between these calls stay in outer coordinates.
        /// </summary>
        public static void BeginGroup(Rect r) { }
        public static void EndGroup() { }
    }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public static partial class GUILayout
    {
        /// <summary>
        /// Every GUILayout control gets this same fixed rect and its options are ignored, unlike
        /// Unity, which lays controls out one after another.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(new Rect(0, 0, 100, 20), text); }
        public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(new Rect(0, 0, 100, 20), text); }
        public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
    }
}
