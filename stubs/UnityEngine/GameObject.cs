// Stand-in for Unity's GameObject: own code, the members the game calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        /// <summary>
        /// Each object gets its Transform as its first component and, unless it is a prefab
        /// template, is registered with Engine. Activation changes, added components and sent
        /// messages go to Engine, and lookups walk the components list and the Transform hierarchy,
        /// skipping destroyed components.
        /// </summary>
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool keep;      // DontDestroyOnLoad
        internal bool isAsset;   // a prefab template: outside the scene, no life cycle
        Transform tr;

        /// <summary>
        /// Any string is accepted here, while Unity throws when a tag not defined in the project is
        /// set.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] comps) : this(name, false)
        {
            foreach (Type t in comps) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            tr = new Transform();
            tr.Attach(this);
            components.Add(tr);
            if (!asset) Engine.Register(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy
        {
            get { return selfActive && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool before = activeInHierarchy;
            selfActive = value;
            if (before != activeInHierarchy) Engine.ActiveChanged(this, activeInHierarchy);
        }
        public void SetActiveRecursively(bool value)
        {
            foreach (Transform t in tr.AllInHierarchy()) t.gameObject.SetActive(value);
        }

        public Component AddComponent(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t, true);
            if (c is MonoBehaviour) Engine.SerializedDefaults(c, 0);
            c.Attach(this);
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }

        public Component GetComponent(Type t)
        {
            foreach (Component c in components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(string className)
        {
            foreach (Component c in components) if (c.GetType().Name == className && !c.destroyed) return c;
            return null;
        }
        public Component[] GetComponents(Type t) { return Collect(t, false, true).ToArray(); }
        public T[] GetComponents<T>() where T : Component { return Collect(typeof(T), false, true).ConvertAll(c => (T)c).ToArray(); }
        public Component GetComponentInChildren(Type t)
        {
            List<Component> l = Collect(t, true, false);
            return l.Count > 0 ? l[0] : null;
        }
        public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
        public Component[] GetComponentsInChildren(Type t) { return GetComponentsInChildren(t, false); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return Collect(t, true, includeInactive).ToArray(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return Collect(typeof(T), true, includeInactive).ConvertAll(c => (T)c).ToArray();
        }
        /// <summary>
        /// Inactive objects are searched too, unlike Unity, which by default returns only
        /// components on active objects.
        /// </summary>
        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = tr; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }

        List<Component> Collect(Type t, bool children, bool includeInactive)
        {
            List<Component> l = new List<Component>();
            IEnumerable<Transform> set = children ? tr.AllInHierarchy() : new Transform[] { tr };
            foreach (Transform x in set)
            {
                if (children && !includeInactive && !x.gameObject.activeInHierarchy) continue;
                foreach (Component c in x.gameObject.components)
                    if (t.IsInstanceOfType(c) && !c.destroyed) l.Add(c);
            }
            return l;
        }

        public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
        public void SendMessage(string method, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && Engine.Call(c, method, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver! (" + name + ")");
        }
        public void BroadcastMessage(string method) { BroadcastMessage(method, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string method, object value) { BroadcastMessage(method, value, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string method, SendMessageOptions options) { BroadcastMessage(method, null, options); }
        /// <summary>
        /// The options argument is ignored, so no error is logged when nothing receives, where
        /// Unity logs one under RequireReceiver.
        /// </summary>
        public void BroadcastMessage(string method, object value, SendMessageOptions options)
        {
            foreach (Transform t in tr.AllInHierarchy())
                if (t.gameObject.activeInHierarchy) t.gameObject.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
        }
        public void SendMessageUpwards(string method) { SendMessageUpwards(method, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string method, object value) { SendMessageUpwards(method, value, SendMessageOptions.RequireReceiver); }
        /// <summary>
        /// As with BroadcastMessage, options is ignored and no missing receiver is reported.
        /// </summary>
        public void SendMessageUpwards(string method, object value, SendMessageOptions options)
        {
            for (Transform t = tr; t != null; t = t.parent)
                t.gameObject.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            string path = name.TrimStart('/');
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (path.Contains("/") ? go.transform.Path() == path || go.transform.Path().EndsWith("/" + path) : go.name == name)
                    return go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject go in Engine.SceneObjects()) if (go.tag == tag && go.activeInHierarchy) l.Add(go);
            return l.ToArray();
        }

        // Unity 4 shortcuts
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
        public Light light { get { return GetComponent<Light>(); } }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
