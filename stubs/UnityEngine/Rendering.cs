// Stand-in for Unity's cameras, renderers, materials, textures, animations and sounds: own code.
// Nothing is drawn or heard: cameras project points, renderers keep their material and texture,
// Animation and AudioSource keep which clip plays and for how long.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Texture : Object
    {
        public int width = 64, height = 64;
    }
    public partial class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public partial class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        /// <summary>
        /// Always true in this stub, unlike Unity, where a RenderTexture reports false until it has
        /// been created by Create() or by first use.
        /// </summary>
        public bool IsCreated() { return true; }
    }

    public partial class Shader : Object
    {
        /// <summary>
        /// Returns a new shader carrying the given name for any string in this stub, unlike Unity,
        /// which returns null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
    }

    public partial class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Shader shader;
        public Material() { }
        public Material(Material source)
        {
            name = source.name; shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors); floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures); offsets = new Dictionary<string, Vector2>(source.offsets);
        }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Color GetColor(string n) { Color c; return colors.TryGetValue(n, out c) ? c : Color.white; }
        public void SetColor(string n, Color c) { colors[n] = c; }
        public float GetFloat(string n) { float f; return floats.TryGetValue(n, out f) ? f : 0f; }
        public void SetFloat(string n, float f) { floats[n] = f; }
        public Texture GetTexture(string n) { Texture t; return textures.TryGetValue(n, out t) ? t : null; }
        public void SetTexture(string n, Texture t) { textures[n] = t; }
        public Vector2 GetTextureOffset(string n) { Vector2 v; return offsets.TryGetValue(n, out v) ? v : Vector2.zero; }
        public void SetTextureOffset(string n, Vector2 v) { offsets[n] = v; }
    }

    public partial class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        [System.NonSerialized] bool instanced;
        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
        }
        /// <summary>The renderer's own copies of its materials, made on first use as in Unity.</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    if (sharedMaterials.Length == 0) sharedMaterials = new[] { new Material() };
                    Material[] own = new Material[sharedMaterials.Length];
                    for (int i = 0; i < own.Length; i++) own[i] = sharedMaterials[i] != null ? new Material(sharedMaterials[i]) : new Material();
                    sharedMaterials = own; instanced = true;
                }
                return sharedMaterials;
            }
            set { sharedMaterials = value; instanced = true; }
        }
        public Material material { get { return materials[0]; } set { sharedMaterial = value; instanced = true; } }
        /// <summary>
        /// True here whenever the renderer is enabled and its object is active, unlike Unity, where
        /// it is true only while some camera actually sees the renderer.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        /// <summary>A unit box around the object, scaled as it is.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        public bool castShadows, receiveShadows;
    }
    public partial class MeshRenderer : Renderer { }
    public partial class SkinnedMeshRenderer : Renderer { }

    public partial class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        public Color backgroundColor = Color.black;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.All<Camera>()) if (c.enabled && c.tag == "MainCamera") return c;
                return null;
            }
        }
        public static Camera[] allCameras { get { return new List<Camera>(Engine.All<Camera>()).FindAll(c => c.enabled).ToArray(); } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public float pixelWidth { get { return Screen.width; } }
        public float pixelHeight { get { return Screen.height; } }

        /// <summary>Screen pixels (bottom-left origin) and the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float hh = HalfHeight(l.z), hw = hh * aspect;
            return new Vector3(0.5f + 0.5f * l.x / hw, 0.5f + 0.5f * l.y / hh, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hh = HalfHeight(v.z), hw = hh * aspect;
            Vector3 l = new Vector3((v.x - 0.5f) * 2f * hw, (v.y - 0.5f) * 2f * hh, v.z);
            return transform.position + transform.rotation * l;
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
        public Ray ScreenPointToRay(Vector3 s)
        {
            if (orthographic)
                return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
            Vector3 far = ScreenToWorldPoint(new Vector3(s.x, s.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
        float HalfHeight(float z)
        {
            if (orthographic) return orthographicSize;
            return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * (Mathf.Abs(z) < 1e-6f ? 1e-6f : z);
        }
    }

    public partial class AnimationClip : Object
    {
        internal float clipLength = 1f;
        public float length { get { return clipLength; } }
        public WrapMode wrapMode;
    }

    public partial class AnimationState
    {
        internal AnimationClip clipRef;
        internal bool playing;
        public string name { get { return clipRef.name; } }
        public AnimationClip clip { get { return clipRef; } }
        public float length { get { return clipRef.length; } }
        public WrapMode wrapMode;
        public int layer;
        public float weight = 1f, speed = 1f, time;
        public bool enabled;
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
    }

    /// <summary>Plays clips by name; the clips are set from the scene (its `clips` list).</summary>
    public partial class Animation : Behaviour, IEnumerable
    {
        public AnimationClip[] clips = new AnimationClip[0];
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        [System.NonSerialized] Dictionary<string, AnimationState> states;

        Dictionary<string, AnimationState> States
        {
            get
            {
                if (states == null)
                {
                    states = new Dictionary<string, AnimationState>();
                    foreach (AnimationClip c in clips) if (c != null) AddClip(c, c.name);
                    if (clip != null && !states.ContainsKey(clip.name)) AddClip(clip, clip.name);
                }
                return states;
            }
        }
        public AnimationState this[string name] { get { AnimationState s; return States.TryGetValue(name, out s) ? s : null; } }
        public IEnumerator GetEnumerator() { return new List<AnimationState>(States.Values).GetEnumerator(); }
        public void AddClip(AnimationClip c, string newName)
        {
            if (states == null) states = States;
            states[newName] = new AnimationState { clipRef = c, wrapMode = c.wrapMode };
        }
        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }
        public int GetClipCount() { return States.Count; }

        /// <summary>The clip that plays now (the newest started), or null.</summary>
        public string Playing
        {
            get
            {
                AnimationState best = null;
                foreach (AnimationState s in States.Values) if (s.playing && (best == null || s.layer >= best.layer)) best = s;
                return best != null ? best.name : null;
            }
        }
        public bool isPlaying { get { return Playing != null; } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.playing; }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string name)
        {
            AnimationState s = this[name];
            if (s == null) { Debug.Log("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
            foreach (AnimationState o in States.Values) if (o != s && o.layer == s.layer) o.playing = false;
            s.playing = true; s.time = 0f; s.enabled = true;
            return true;
        }
        /// <summary>
        /// The mode is ignored, so only clips on the same layer stop, unlike Unity, where StopAll
        /// stops every playing clip on all layers.
        /// </summary>
        public bool Play(string name, PlayMode mode) { return Play(name); }
        public void CrossFade(string name) { CrossFade(name, 0.3f); }
        /// <summary>
        /// The fade length is ignored: an unplayed clip starts at once at full weight, unlike
        /// Unity, which fades it in and others out over that time.
        /// </summary>
        public void CrossFade(string name, float fadeLength)
        {
            AnimationState s = this[name];
            if (s != null && s.playing) return;
            Play(name);
        }
        public void CrossFade(string name, float fadeLength, PlayMode mode) { CrossFade(name, fadeLength); }
        public void Blend(string name) { Blend(name, 1f); }
        public void Blend(string name, float targetWeight) { AnimationState s = this[name]; if (s != null) { s.weight = targetWeight; if (!s.playing) { s.playing = true; s.time = 0f; } } }
        public void Blend(string name, float targetWeight, float fadeLength) { Blend(name, targetWeight); }
        /// <summary>
        /// Plays the clip at once, unlike Unity, which queues a copy of the state to start after
        /// the current clips finish and returns that copy.
        /// </summary>
        public AnimationState PlayQueued(string name) { Play(name); return this[name]; }
        public void Stop() { foreach (AnimationState s in States.Values) s.playing = false; }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.playing = false; }
        /// <summary>
        /// Does nothing here, unlike Unity, which applies the current animation state's pose to the
        /// object immediately.
        /// </summary>
        public void Sample() { }
        public void SyncLayer(int layer) { }

        void Start() { if (playAutomatically && clip != null) Play(clip.name); }
        void Update()
        {
            foreach (AnimationState s in States.Values)
            {
                if (!s.playing) continue;
                s.time += Time.deltaTime * s.speed;
                WrapMode m = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                if (s.time >= s.length && (m == WrapMode.Once || m == WrapMode.Default)) { s.playing = false; s.time = 0f; }
            }
        }
    }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public partial class AudioClip : Object
    {
        internal float clipLength = 1f;
        public float length { get { return clipLength; } }
    }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time;
        public bool loop, mute, playOnAwake = true;
        bool playing;
        public bool isPlaying { get { return playing; } }
        public void Play() { if (clip != null) { playing = true; time = 0f; } }
        /// <summary>
        /// The delay is ignored and the clip starts at once, unlike Unity, which waits the given
        /// number of samples before playing.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void Stop() { playing = false; time = 0f; }
        public void Pause() { playing = false; }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        /// <summary>
        /// Plays nothing and ignores volumeScale, only recording the clip's name, unlike Unity,
        /// which plays the clip once at that volume scale alongside whatever this source is already
        /// playing.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) lastOneShot = c.name; }
        /// <summary>The last clip played once over the others (Play's `show`).</summary>
        public string lastOneShot;

        void Awake() { if (playOnAwake) Play(); }
        void Update()
        {
            if (!playing || clip == null) return;
            time += Time.deltaTime * pitch;
            if (time >= clip.length) { if (loop) time -= clip.length; else { playing = false; time = 0f; } }
        }
    }

    public partial class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}
