// Stand-in for Unity's Input: own code. The start (Play) or a test sets keys, buttons, axes, the mouse and
// touches; a key or button "down" lasts one frame, an axis value is read in the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysHeld = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly HashSet<string> buttonsDown = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        static Touch[] touchList = new Touch[0];
        public static Vector3 mousePosition;
        public static bool multiTouchEnabled = true;

        public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
        public static bool GetKey(KeyCode k) { return keysHeld.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return keysUp.Contains(k); }
        public static bool GetButtonDown(string name) { return buttonsDown.Contains(name); }
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
        public static float GetAxisRaw(string name) { return GetAxis(name); }
        public static bool GetMouseButton(int b) { return mouseHeld[b]; }
        public static bool GetMouseButtonDown(int b) { return mouseDown[b]; }
        public static bool GetMouseButtonUp(int b) { return mouseUp[b]; }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int i) { return touchList[i]; }

        // ---- set by the start or a test --------------------------------------------------------
        /// <summary>A key press: down in the next frame, released after it.</summary>
        public static void PressKey(KeyCode k) { keysDown.Add(k); keysHeld.Add(k); }
        public static void PressButton(string name) { buttonsDown.Add(name); }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetMouseButton(int b, bool held)
        {
            if (held && !mouseHeld[b]) mouseDown[b] = true;
            if (!held && mouseHeld[b]) mouseUp[b] = true;
            mouseHeld[b] = held;
        }
        /// <summary>The fingers on the screen from the next frame on (an empty array lifts them).</summary>
        public static void SetTouches(params Touch[] t) { touchList = t ?? new Touch[0]; }
        /// <summary>One finger at a screen position (bottom-left origin) from the next frame on.</summary>
        public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
        {
            List<Touch> l = new List<Touch>(touchList);
            int i = l.FindIndex(t => t.fingerId == fingerId);
            Touch n = new Touch();
            n.fingerId = fingerId; n.phase = phase; n.position = position;
            if (i >= 0) { n.deltaPosition = position - l[i].position; l[i] = n; } else l.Add(n);
            if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) liftAfterFrame.Add(fingerId);
            touchList = l.ToArray();
        }
        static readonly List<int> liftAfterFrame = new List<int>();

        internal static void EndFrame()
        {
            keysUp.Clear();
            foreach (KeyCode k in keysDown) keysUp.Add(k);
            keysHeld.ExceptWith(keysDown);
            keysDown.Clear();
            buttonsDown.Clear();
            axes.Clear();
            for (int i = 0; i < 3; i++) { mouseDown[i] = false; mouseUp[i] = false; }
            List<Touch> kept = new List<Touch>();
            foreach (Touch t in touchList)
            {
                if (liftAfterFrame.Contains(t.fingerId)) continue;
                Touch n = t;
                if (n.phase == TouchPhase.Began || n.phase == TouchPhase.Moved) n.phase = TouchPhase.Stationary;
                n.deltaPosition = Vector2.zero;
                kept.Add(n);
            }
            liftAfterFrame.Clear();
            touchList = kept.ToArray();
        }
        internal static void Reset()
        {
            keysDown.Clear(); keysHeld.Clear(); keysUp.Clear(); buttonsDown.Clear(); axes.Clear();
            for (int i = 0; i < 3; i++) { mouseHeld[i] = mouseDown[i] = mouseUp[i] = false; }
            touchList = new Touch[0]; mousePosition = Vector3.zero;
        }
    }
}
