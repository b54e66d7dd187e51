// Stand-in for the Unity player loop: own code. It keeps the scene's objects, runs the life cycle
// (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, coroutines, Invoke, Destroy at frame end)
// with a fixed time step, and is what the start (Play) and the tests drive, one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Seconds a frame lasts (before Time.timeScale).</summary>
        public const float FrameTime = 0.02f;
        /// <summary>Raised for every Debug.Log line.</summary>
        public static event Action<string> Logged;
        public static bool QuitRequested;

        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> tracked = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Routine> endOfFrame = new List<Routine>();
        static string dataRoot;

        /// <summary>The project's Assets folder (001_Assets/src/Assets), where Scenes, Resources and StreamingAssets live.</summary>
        public static string DataRoot
        {
            get
            {
                if (dataRoot != null) return dataRoot;
                string env = Environment.GetEnvironmentVariable("GAME_DATA");
                if (!string.IsNullOrEmpty(env)) return dataRoot = env;
                foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        string p = Path.Combine(d.FullName, "001_Assets", "src", "Assets");
                        if (Directory.Exists(p)) return dataRoot = p;
                    }
                return dataRoot = Directory.GetCurrentDirectory();
            }
            set { dataRoot = value; }
        }

        internal static void Log(string line)
        {
            Action<string> l = Logged;
            if (l != null) l(line);
        }

        /// <summary>Forgets every object and all engine state: a fresh player (tests start with it).</summary>
        public static void Reset()
        {
            foreach (GameObject go in sceneObjects.ToArray()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            sceneObjects.Clear(); tracked.Clear(); toDestroy.Clear(); endOfFrame.Clear();
            pendingLoad = null; QuitRequested = false;
            Time.Reset(); Input.Reset(); GUI.Reset(); Resources.Clear();
            Application.loadedLevel = -1; Application.loadedLevelName = "";
        }

        internal static void Register(GameObject go) { sceneObjects.Add(go); }
        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in sceneObjects.ToArray()) if (!go.destroyed) yield return go;
        }
        public static IEnumerable<T> All<T>() where T : Component
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray()) if (c is T && !c.destroyed) yield return (T)c;
            }
        }
        /// <summary>Every live root object of the scene (Play's `show` walks them).</summary>
        public static IEnumerable<GameObject> Roots()
        {
            foreach (GameObject go in SceneObjects()) if (go.transform.parent == null) yield return go;
        }
        internal static void Track(MonoBehaviour mb) { if (!tracked.Contains(mb)) tracked.Add(mb); }

        static bool gameLoaded;
        public static Type FindType(string name)
        {
            if (!gameLoaded)
            {
                gameLoaded = true;
                foreach (string a in new[] { "Assembly-CSharp", "NGUI" })
                    try { Assembly.Load(a); } catch (Exception) { }
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name, false);
                if (t != null) return t;
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types) if (t != null && (t.Name == name || t.FullName == name)) return t;
            }
            return null;
        }

        // ---- messages -------------------------------------------------------------------------
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static MethodInfo Method(Type type, string name, bool withArg)
        {
            string key = type.FullName + ":" + name + ":" + withArg;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == (withArg ? 1 : 0)) { found = m; break; }
            methods[key] = found;
            return found;
        }
        /// <summary>Calls a message method by name (with or without its argument), as SendMessage does.</summary>
        public static bool Call(Component c, string method, object arg)
        {
            return Invoke(c, method, arg) != NoReceiver;
        }
        static readonly object NoReceiver = new object();
        internal static object Invoke(Component c, string method, object arg)
        {
            if (c == null || c.destroyed) return NoReceiver;
            MethodInfo m = null;
            if (arg != null)
            {
                m = Method(c.GetType(), method, true);
                if (m != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg) && !(arg is IConvertible)) m = null;
            }
            if (m == null) m = Method(c.GetType(), method, false);
            if (m == null && arg == null)
            {
                m = Method(c.GetType(), method, true);
                if (m != null && m.GetParameters()[0].ParameterType.IsValueType) m = null;
            }
            if (m == null) return NoReceiver;
            object[] args = new object[0];
            if (m.GetParameters().Length == 1)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                object a = arg;
                if (a != null && !pt.IsInstanceOfType(a))
                    a = pt.IsEnum ? Enum.ToObject(pt, a) : Convert.ChangeType(a, pt);
                args = new object[] { a };
            }
            try
            {
                object result = m.Invoke(c, args);
                if (result is IEnumerator && m.Name != "GetEnumerator" && c is MonoBehaviour && IsMessage(method))
                    Start((MonoBehaviour)c, (IEnumerator)result, null);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
        static bool IsMessage(string n) { return n == "Start" || n == "OnLevelWasLoaded" || n.StartsWith("On"); }

        /// <summary>As Unity's serializer leaves a script's serialized fields: never a null string, array, list or
        /// [Serializable] class (references to assets and objects stay null).</summary>
        internal static void SerializedDefaults(object o, int depth)
        {
            if (depth > 6) return;
            for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only public fields are filled in; private fields marked SerializeField,
                    // which Unity also serializes, stay null here.
                    if (f.IsInitOnly || f.IsNotSerialized || !f.IsPublic) continue;
                    if (f.GetValue(o) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(o, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
                    else if (ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                        && !ft.IsGenericType && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object n = Activator.CreateInstance(ft);
                        SerializedDefaults(n, depth + 1);
                        f.SetValue(o, n);
                    }
                }
        }

        // ---- life cycle -----------------------------------------------------------------------
        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.gameObject;
            if (go.isAsset || loading) return;
            if (go.activeInHierarchy) Awaken(c);
        }
        static void Awaken(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.awoken || c.destroyed) return;
            b.awoken = true;
            if (b is MonoBehaviour) Track((MonoBehaviour)b);
            Call(b, "Awake", null);
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable", null);
        }
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset || loading) return;
            foreach (Transform t in go.transform.AllInHierarchy())
            {
                GameObject g = t.gameObject;
                if (t != go.transform && !g.selfActive) continue;
                if (nowActive && !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b == null) continue;
                    if (nowActive)
                    {
                        if (!b.awoken) Awaken(b);
                        else if (b.enabled) Call(b, "OnEnable", null);
                    }
                    else if (b.awoken)
                    {
                        if (b.enabled) Call(b, "OnDisable", null);
                        MonoBehaviour mb = b as MonoBehaviour;
                        if (mb != null) mb.StopAllCoroutines();
                    }
                }
            }
        }
        /// <summary>Awakes a freshly built set of objects (a loaded scene or an instantiated prefab).</summary>
        internal static void AwakeAll(IEnumerable<GameObject> objects)
        {
            foreach (GameObject go in objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray()) Awaken(c);
        }

        static IEnumerable<Behaviour> Live()
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.awoken && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) yield return b;
                }
            }
        }

        /// <summary>The main thread's SynchronizationContext, as Unity's: work posted from other threads
        /// runs at the start of the next frame.</summary>
        sealed class MainThread : System.Threading.SynchronizationContext
        {
            readonly System.Collections.Concurrent.ConcurrentQueue<KeyValuePair<System.Threading.SendOrPostCallback, object>> posted =
                new System.Collections.Concurrent.ConcurrentQueue<KeyValuePair<System.Threading.SendOrPostCallback, object>>();
            public override void Post(System.Threading.SendOrPostCallback d, object state)
            {
                posted.Enqueue(new KeyValuePair<System.Threading.SendOrPostCallback, object>(d, state));
            }
            public void Run()
            {
                KeyValuePair<System.Threading.SendOrPostCallback, object> p;
                while (posted.TryDequeue(out p)) p.Key(p.Value);
            }
        }
        static readonly MainThread mainThread = new MainThread();
        static void OnMainThread()
        {
            if (System.Threading.SynchronizationContext.Current != mainThread)
                System.Threading.SynchronizationContext.SetSynchronizationContext(mainThread);
        }

        /// <summary>Runs one frame of the player.</summary>
        public static void Frame()
        {
            OnMainThread();
            mainThread.Run();
            Time.Advance();
            foreach (Behaviour b in Live())
                if (!b.started) { b.started = true; Call(b, "Start", null); }
            // The physics step runs before FixedUpdate, and FixedUpdate runs exactly once per
            // frame, whereas Unity calls FixedUpdate zero or more times a frame as fixed steps
            // fall due and steps physics after it.
            PhysicsWorld.Step();
            Broadcast("FixedUpdate");
            Broadcast("Update");
            RunInvokes();
            RunRoutines(false);
            Broadcast("LateUpdate");
            GUI.BeginFrame();
            Broadcast("OnGUI");
            GUI.EndFrame();
            RunRoutines(true);
            Input.EndFrame();
            RunDestroys();
            if (pendingLoad == null) return;
            if (pendingOp != null && !pendingOp.allowSceneActivation) pendingOp.held = true;   // the old scene runs on
            else DoLoad();
        }
        /// <summary>Runs n frames.</summary>
        public static void Frames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }

        static void Broadcast(string message)
        {
            foreach (Behaviour b in Live())
                if (b.started) Call(b, message, null);
        }
        /// <summary>Sends a message to every live behaviour of the scene (OnApplicationPause ...).</summary>
        public static void SendToAll(string message, object arg)
        {
            foreach (Behaviour b in Live()) if (b is MonoBehaviour) Call(b, message, arg);
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in tracked.ToArray())
            {
                if (mb.destroyed) { tracked.Remove(mb); continue; }
                foreach (Invocation i in mb.invokes.ToArray())
                {
                    if (i.at > Time.time + 1e-4f) continue;
                    if (i.every > 0f) i.at += i.every; else mb.invokes.Remove(i);
                    if (mb.gameObject.activeInHierarchy || i.every <= 0f) Call(mb, i.name, null);
                }
            }
        }

        // ---- coroutines -----------------------------------------------------------------------
        public sealed class Routine
        {
            internal MonoBehaviour owner;
            internal string name;
            internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            internal object waitingOn;
            internal float wakeAt;
            internal bool done;
            internal IEnumerator Root;
            internal readonly Coroutine handle = new Coroutine();
            public void Stop() { done = true; owner.routines.Remove(this); }
        }
        public sealed class Invocation
        {
            internal string name;
            internal float at, every;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator e, string name)
        {
            Routine r = new Routine { owner = owner, name = name, Root = e };
            r.handle.routine = r;
            r.stack.Push(e);
            owner.routines.Add(r);
            Track(owner);
            Step(r);
            return r.handle;
        }
        static bool Waiting(Routine r)
        {
            object w = r.waitingOn;
            if (w == null) return false;
            if (w is WaitForSeconds) return Time.time + 1e-4f < r.wakeAt;
            if (w is Coroutine) return !((Coroutine)w).routine.done;
            PropertyInfo p = w.GetType().GetProperty("isDone");
            if (p != null) return !(bool)p.GetValue(w, null);
            // Any other yielded value, WaitForFixedUpdate included, counts as finished, so that
            // routine resumes after the next Update rather than after FixedUpdate as in Unity.
            return false;
        }
        static void Step(Routine r)
        {
            r.waitingOn = null;
            while (!r.done)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; r.stack.Clear(); }
                if (!more)
                {
                    if (r.stack.Count > 0) r.stack.Pop();
                    if (r.stack.Count == 0) { r.done = true; r.owner.routines.Remove(r); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { r.stack.Push((IEnumerator)y); continue; }
                r.waitingOn = y;
                if (y is WaitForSeconds) r.wakeAt = Time.time + ((WaitForSeconds)y).seconds;
                if (y is WaitForEndOfFrame) endOfFrame.Add(r);
                return;
            }
        }
        static void RunRoutines(bool atEndOfFrame)
        {
            if (atEndOfFrame)
            {
                Routine[] now = endOfFrame.ToArray();
                endOfFrame.Clear();
                foreach (Routine r in now) if (!r.done && !r.owner.destroyed) Step(r);
                return;
            }
            foreach (MonoBehaviour mb in tracked.ToArray())
            {
                if (mb.destroyed) continue;
                foreach (Routine r in mb.routines.ToArray())
                    if (!r.done && !(r.waitingOn is WaitForEndOfFrame) && !Waiting(r)) Step(r);
            }
        }

        // ---- destroy --------------------------------------------------------------------------
        internal static void ScheduleDestroy(Object o, float at) { toDestroy.Add(new KeyValuePair<Object, float>(o, at)); }
        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> d in toDestroy.ToArray())
            {
                if (d.Value > Time.time + 1e-4f) continue;
                toDestroy.Remove(d);
                if (!d.Key.destroyed) DestroyNow(d.Key);
            }
        }
        internal static void DestroyNow(Object o)
        {
            GameObject go = o as GameObject;
            if (go != null)
            {
                // as Unity: every behaviour of the hierarchy is disabled, then told it is destroyed, then gone
                List<Component> all = new List<Component>();
                foreach (Transform t in go.transform.AllInHierarchy()) if (!t.gameObject.destroyed) all.AddRange(t.gameObject.components);
                foreach (Component c in all) Disable(c);
                foreach (Component c in all) DisposeComponent(c);
                foreach (Transform t in go.transform.AllInHierarchy()) { t.gameObject.destroyed = true; sceneObjects.Remove(t.gameObject); }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                return;
            }
            Component cp = o as Component;
            if (cp == null) { o.destroyed = true; return; }
            if (cp is Transform) { DestroyNow(cp.gameObject); return; }
            Disable(cp);
            DisposeComponent(cp);
            cp.gameObject.components.Remove(cp);
        }
        static void Disable(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.awoken && !c.destroyed && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable", null);
        }
        static void DisposeComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.awoken && !c.destroyed) Call(b, "OnDestroy", null);
            c.destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) { mb.StopAllCoroutines(); mb.invokes.Clear(); tracked.Remove(mb); }
        }

        // ---- instantiate ----------------------------------------------------------------------
        /// <summary>Deep-copies a GameObject hierarchy (or a component's object) with its components and fields;
        /// references into the copied hierarchy point at the copies.</summary>
        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (srcGo == null) return CloneAsset(original);
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = CopyTree(srcGo, null, map);
            foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
                if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map);
            foreach (KeyValuePair<object, object> p in map)
                if (p.Key is Transform)
                {
                    Transform s = (Transform)p.Key, d = (Transform)p.Value;
                    d.localPosition = s.localPosition; d.localRotation = s.localRotation; d.localScale = s.localScale;
                }
            copy.name = srcGo.name + "(Clone)";
            // A clone of a scene object goes under the original's parent, whereas Unity's
            // Instantiate without a parent argument places the clone at the scene root.
            if (srcGo.transform.parent != null && !srcGo.isAsset) copy.transform.SetParent(srcGo.transform.parent, false);
            if (pos.HasValue) copy.transform.position = pos.Value;
            if (rot.HasValue) copy.transform.rotation = rot.Value;
            List<GameObject> made = new List<GameObject>();
            foreach (Transform t in copy.transform.AllInHierarchy()) made.Add(t.gameObject);
            AwakeAll(made);
            return (Object)map[original];
        }
        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name);
            go.selfActive = src.selfActive; go.tag = src.tag; go.layer = src.layer;
            map[src] = go; map[src.transform] = go.transform;
            if (parent != null) { go.transform.parent = parent; }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(go);
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields without NonSerialized are copied too, unlike Unity's
                    // Instantiate, which carries over only serialized fields; since unserializable
                    // reference values are passed through as they are, a clone here can share such
                    // objects with its original.
                    if (f.IsNotSerialized || (f.IsInitOnly && f.DeclaringType.Assembly == typeof(Engine).Assembly)) continue;
                    if (t == typeof(Behaviour) && (f.Name == "awoken" || f.Name == "started")) continue;
                    if (t == typeof(MonoBehaviour) && f.FieldType != typeof(bool)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
        }
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            object mapped;
            if (map.TryGetValue(v, out mapped)) return mapped;
            if (v is Object || v is Delegate || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Array)
            {
                Array a = (Array)v, n = Array.CreateInstance(v.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList && v.GetType().IsGenericType)
            {
                IList l = (IList)Activator.CreateInstance(v.GetType());
                foreach (object o in (IList)v) l.Add(CopyValue(o, map));
                return l;
            }
            if (v.GetType().IsValueType) return v;
            if (v.GetType().IsSerializable && v.GetType().GetConstructor(Type.EmptyTypes) != null)
            {
                object n = Activator.CreateInstance(v.GetType());
                map[v] = n;
                foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(n, CopyValue(f.GetValue(v), map));
                return n;
            }
            return v;
        }
        static Object CloneAsset(Object o)
        {
            Object n = (Object)Activator.CreateInstance(o.GetType(), true);
            CopyFields(o, n, new Dictionary<object, object>());
            for (Type t = o.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (t == typeof(Object) && f.Name == "objName") f.SetValue(n, f.GetValue(o));
            n.name = o.name + "(Clone)";
            return n;
        }
    }
}
