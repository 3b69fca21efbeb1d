// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour (Unity engine), written for the game's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public partial class Object
    {
        internal bool destroyed;
        internal string objName = "";
        public string name
        {
            get => this is Component c ? c.gameObject?.objName : objName;
            set { if (this is Component c) c.gameObject.objName = value; else objName = value; }
        }

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => (T)Host.Clone(original, null, null, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Host.Clone(original, null, null, parent, false);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Host.Clone(original, position, rotation, null, true);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Host.Clone(original, position, rotation, parent, true);
        public static void Destroy(Object obj, float t = 0f) => Host.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target) => Host.KeepOnLoad(target);
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var r = new List<T>();
            foreach (var g in Host.objects.ToArray())
                if (g.activeInHierarchy) { if (g is T gt) r.Add(gt); foreach (var c in g.comps) if (c is T t) r.Add(t); }
            return r.ToArray();
        }
    }

    public partial class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, asset;
        internal Host.SceneData sceneData; // meaningful on roots
        internal Transform tr;
        string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            objName = name;
            sceneData = Host.SceneForNew;
            tr = new Transform();
            tr.go = this;
            comps.Add(tr);
            Host.objects.Add(this);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get => _tag; set => _tag = value; }
        public bool CompareTag(string t) => _tag == t;
        public bool activeSelf => active;
        internal bool IsAsset => Root.asset;
        internal GameObject Root { get { var t = tr; while (t.parentT != null) t = t.parentT; return t.go; } }
        public bool activeInHierarchy
        {
            get { for (var t = tr; t != null; t = t.parentT) if (!t.go.active) return false; return !IsAsset && !destroyed; }
        }
        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Host.ActivityChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rq in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rq.m_Type0) == null) AddComponent(rq.m_Type0);
            if (typeof(Transform).IsAssignableFrom(type)) return Host.ReplaceTransform(this, type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            Host.Activate(c);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t && !c.destroyed) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            void Walk(Transform t)
            {
                if (!includeInactive && !t.go.activeInHierarchy) return;
                foreach (var c in t.go.comps) if (c is T x && !c.destroyed) r.Add(x);
                foreach (var ch in t.children) Walk(ch);
            }
            Walk(tr);
            return r.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t.parentT)
                if (t.go.activeInHierarchy) { var c = t.go.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy) return;
            bool any = false;
            foreach (var c in comps.ToArray())
            {
                var m = Host.FindMessage(c.GetType(), methodName);
                if (m == null || c.destroyed) continue;
                any = true;
                Host.Call(c, m, value);
            }
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Matches the whole name only, whereas Unity treats a name containing '/' as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.objName == name && g.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => Host.objects.FirstOrDefault(g => g._tag == tag && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.Where(g => g._tag == tag && g.activeInHierarchy).ToArray();
    }

    public partial class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, isOn;
        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.CompareTag(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
        internal virtual bool On => true;
    }

    public partial class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; if (value) Host.Activate(this); else Host.Deactivate(this); }
        }
        public bool isActiveAndEnabled => _enabled && go.activeInHierarchy;
        internal override bool On => _enabled;
    }

    public partial class MonoBehaviour : Behaviour
    {
        public MonoBehaviour() { }
        public static void print(object message) => Debug.Log(message);
        public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Host.invokes.RemoveAll(i => i.mb == this);
        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.mb == this && i.name == methodName);
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!"); return null; }
            return Host.StartRoutine(this, routine);
        }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in Host.routines) if (c.routine == routine) c.done = true; }
        public void StopAllCoroutines() { foreach (var c in Host.routines) if (c.owner == this) c.done = true; }
    }

    public partial class YieldInstruction { }
    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, endOfFrame;
        internal int frame;          // resumes no earlier than the frame after this one
        internal double resumeAt;    // scaled time for WaitForSeconds
        internal Coroutine waitingOn;
        internal AsyncOperation waitingOp;
    }
    public sealed partial class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }
}
