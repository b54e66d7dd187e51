// Stand-in for Unity's Component, Behaviour and MonoBehaviour: own code, the members the game calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Component : Object
    {
        GameObject go;
        internal void Attach(GameObject owner) { go = owner; }

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        /// <summary>
        /// A plain string comparison, so an undefined tag just gives false, where Unity logs an
        /// error for it.
        /// </summary>
        public bool CompareTag(string t) { return go.tag == t; }

        public Component GetComponent(Type t) { return go.GetComponent(t); }
        public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
        public Component GetComponent(string className) { return go.GetComponent(className); }
        public Component[] GetComponents(Type t) { return go.GetComponents(t); }
        public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
        public Component GetComponentInChildren(Type t) { return go.GetComponentInChildren(t); }
        public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type t) { return go.GetComponentsInChildren(t); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return go.GetComponentsInChildren(t, includeInactive); }
        public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() where T : Component { return go.GetComponentInParent<T>(); }

        public void SendMessage(string method) { go.SendMessage(method); }
        public void SendMessage(string method, object value) { go.SendMessage(method, value); }
        public void SendMessage(string method, SendMessageOptions o) { go.SendMessage(method, o); }
        public void SendMessage(string method, object value, SendMessageOptions o) { go.SendMessage(method, value, o); }
        public void BroadcastMessage(string method) { go.BroadcastMessage(method); }
        public void BroadcastMessage(string method, object value) { go.BroadcastMessage(method, value); }
        public void BroadcastMessage(string method, SendMessageOptions o) { go.BroadcastMessage(method, o); }
        public void BroadcastMessage(string method, object value, SendMessageOptions o) { go.BroadcastMessage(method, value, o); }
        public void SendMessageUpwards(string method) { go.SendMessageUpwards(method); }
        public void SendMessageUpwards(string method, object value) { go.SendMessageUpwards(method, value); }
        public void SendMessageUpwards(string method, object value, SendMessageOptions o) { go.SendMessageUpwards(method, value, o); }

        // Unity 4 shortcuts
        public Renderer renderer { get { return go.renderer; } }
        public Animation animation { get { return go.animation; } }
        public AudioSource audio { get { return go.audio; } }
        public Camera camera { get { return go.camera; } }
        public Collider collider { get { return go.collider; } }
        public Rigidbody rigidbody { get { return go.rigidbody; } }
        public ParticleEmitter particleEmitter { get { return go.particleEmitter; } }
        public Light light { get { return go.light; } }
    }

    public partial class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject != null && gameObject.activeInHierarchy)
                    Engine.Call(this, value ? "OnEnable" : "OnDisable", null);
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal readonly List<Engine.Routine> routines = new List<Engine.Routine>();
        internal readonly List<Engine.Invocation> invokes = new List<Engine.Invocation>();

        public bool useGUILayout = true;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator e = Engine.Invoke(this, methodName, value) as IEnumerator;
            if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Engine.Start(this, e, methodName);
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public void StopCoroutine(string methodName)
        {
            foreach (Engine.Routine r in routines.ToArray()) if (r.name == methodName) r.Stop();
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Engine.Routine r in routines.ToArray()) if (r.Root == routine) r.Stop();
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.routine.Stop(); }
        public void StopAllCoroutines() { foreach (Engine.Routine r in routines.ToArray()) r.Stop(); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new Engine.Invocation { name = methodName, at = Time.time + time, every = repeatRate });
            Engine.Track(this);
        }
        public void CancelInvoke() { invokes.Clear(); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.name == methodName); }
        public bool IsInvoking(string methodName) { return invokes.Exists(i => i.name == methodName); }
        public bool IsInvoking() { return invokes.Count > 0; }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal Engine.Routine routine;
    }
    public partial class AsyncOperation : YieldInstruction
    {
        internal bool done, held;   // held: loaded up to its activation, which allowSceneActivation withholds
        public bool isDone { get { return done; } }
        /// <summary>
        /// Jumps from 0 to 0.9 while held back by allowSceneActivation and then to 1, where Unity
        /// reports gradual loading progress in between.
        /// </summary>
        public float progress { get { return done ? 1f : held ? 0.9f : 0f; } }
        public bool allowSceneActivation = true;
        public int priority;
    }
}
