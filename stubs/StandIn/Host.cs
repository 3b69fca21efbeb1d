// The stand-in's own host API (no Unity counterpart): steps frames, registers scenes, feeds input, collects logs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Host
    {
        public static readonly List<string> Logs = new List<string>();
        public static bool QuitRequested;
        public static Action<float> PhysicsStep;
        public static Action ResetHooks;

        internal class SceneData { public int handle, buildIndex = -1; public string name; }
        internal class InvokeRec { public MonoBehaviour mb; public string name; public MethodInfo m; public double at; public float rate; }
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData activeScene, building, ddol;
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> sceneOrder = new List<string>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly List<(string name, LoadSceneMode mode)> pendingLoads = new List<(string, LoadSceneMode)>();
        internal static readonly List<InvokeRec> invokes = new List<InvokeRec>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static int suspend, nextHandle;
        static bool inFrame;
        static double fixedAccum;

        static Host() => Reset();
        // Removes by reference (Object.Equals treats all destroyed objects as equal, as Unity's does).
        internal static void RemoveRef<T>(List<T> l, T x) where T : class { int i = l.FindIndex(e => ReferenceEquals(e, x)); if (i >= 0) l.RemoveAt(i); }
        internal static SceneData SceneForNew => building ?? activeScene;

        // ---- public API ----
        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); scenes.Clear(); builders.Clear(); sceneOrder.Clear(); loads.Clear(); pendingLoads.Clear();
            invokes.Clear(); routines.Clear(); doomed.Clear();
            Time.Reset(); Input.Reset(); Logs.Clear();
            QuitRequested = false; EventSystem.current = null;
            // Random restarts from the same fixed seed on every Reset, so runs repeat the same
            // numbers; Unity seeds its generator differently on each launch.
            UnityEngine.Random.rng = new System.Random(0);
            Cursor.visible = true; Cursor.lockState = CursorLockMode.None; Screen.fullScreen = true; Application.targetFrameRate = -1;
            fixedAccum = 0; suspend = 0; building = null; inFrame = false; nextHandle = 0;
            activeScene = new SceneData { handle = ++nextHandle, name = "" };
            scenes.Add(activeScene);
            ddol = new SceneData { handle = ++nextHandle, name = "DontDestroyOnLoad" };
            ResetHooks?.Invoke();
        }

        public static void Step(float dt = 1f / 60f)
        {
            inFrame = true;
            try
            {
                Time.frame++;
                Time.unscaledDelta = dt; Time.unscaledNow += dt;
                Time.frameDelta = dt * Time.timeScale; Time.now += Time.frameDelta;
                Input.BeginFrame();
                RunStarts();
                fixedAccum += Time.frameDelta;
                // Every owed fixed step runs, however large dt is. Unity caps the time a single
                // frame can add at Time.maximumDeltaTime, which limits how many FixedUpdate calls
                // one frame can catch up.
                while (Time.fixedDeltaTime > 0 && fixedAccum >= Time.fixedDeltaTime - 1e-7)
                {
                    fixedAccum -= Time.fixedDeltaTime;
                    Time.inFixed = true;
                    try
                    {
                        Pass("FixedUpdate");
                        try { PhysicsStep?.Invoke(Time.fixedDeltaTime); } catch (Exception e) { Debug.LogException(e); }
                    }
                    finally { Time.inFixed = false; }
                    RunStarts();
                }
                RunStarts();
                Pass("Update");
                RunInvokes();
                RunRoutines(false);
                Pass("LateUpdate");
                RunRoutines(true);
                RunDestroys();
                RunLoads();
            }
            finally { inFrame = false; }
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            int n = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < n; i++) Step(dt);
        }

        public static void RegisterScene(string name, Action build)
        {
            if (!builders.ContainsKey(name)) sceneOrder.Add(name);
            builders[name] = build;
        }

        // A prefab: an object kept out of every scene (no messages, not found by Find), for Instantiate.
        public static GameObject Prefab(string name) { var g = new GameObject(name) { asset = true, sceneData = null }; return g; }

        static Input.State St<T>(Dictionary<T, Input.State> d, T k) { if (!d.TryGetValue(k, out var s)) d[k] = s = new Input.State(); return s; }
        public static void SetButton(string name, bool down) => St(Input.buttons, name).want = down;
        public static void SetKey(KeyCode key, bool down) => St(Input.keys, key).want = down;
        public static void SetAxis(string name, float value) => Input.axes[name] = value;

        // ---- messages ----
        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
                m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return messageCache[(type, name)] = m;
        }

        internal static void Call(Component c, MethodInfo m, object arg)
        {
            try
            {
                var r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Any message whose method returns an IEnumerator is started as a coroutine,
                // including Awake, Update and LateUpdate. Unity does this only for Start and some
                // event messages, and reports an error for Awake or Update written as a coroutine.
                if (r is IEnumerator e && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) StartRoutine(mb, e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void Msg(Component c, string name) { var m = FindMessage(c.GetType(), name); if (m != null) Call(c, m, null); }

        static List<Component> AllComps()
        {
            var l = new List<Component>();
            foreach (var g in objects.ToArray()) l.AddRange(g.comps);
            return l;
        }

        static void Pass(string name)
        {
            foreach (var c in AllComps())
            {
                var m = FindMessage(c.GetType(), name);
                if (m != null && c.started && !c.destroyed && c.On && c.gameObject.activeInHierarchy) Call(c, m, null);
            }
        }

        static void RunStarts()
        {
            foreach (var c in AllComps())
                if (c.awoken && !c.started && !c.destroyed && c.On && c.gameObject.activeInHierarchy) { c.started = true; Msg(c, "Start"); }
        }

        // Awake (once) and OnEnable for a component that is now on an active object.
        internal static void Activate(Component c)
        {
            if (suspend > 0 || c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Msg(c, "Awake"); if (c.destroyed || !c.gameObject.activeInHierarchy) return; }
            if (c.On && !c.isOn) { c.isOn = true; Msg(c, "OnEnable"); }
        }

        internal static void Deactivate(Component c)
        {
            if (c.isOn) { c.isOn = false; Msg(c, "OnDisable"); }
        }

        static List<GameObject> Tree(GameObject g)
        {
            var l = new List<GameObject>();
            void Walk(Transform t) { l.Add(t.gameObject); foreach (var ch in t.children.ToArray()) Walk(ch); }
            Walk(g.transform);
            return l;
        }

        internal static void ActivityChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (now == was) return;
            foreach (var o in Tree(g))
                foreach (var c in o.comps.ToArray())
                    if (now) Activate(c); else Deactivate(c);
            if (!now) foreach (var r in routines) if (!r.owner.gameObject.activeInHierarchy) r.done = true;
        }

        // ---- Invoke and coroutines ----
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            var m = FindMessage(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called."); return; }
            invokes.Add(new InvokeRec { mb = mb, name = name, m = m, at = Time.now + time, rate = rate });
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.OrderBy(i => i.at).ToList())
            {
                if (!invokes.Contains(i)) continue;
                if (i.mb.destroyed) { invokes.Remove(i); continue; }
                if (i.at > Time.now + 1e-6) continue;
                if (i.rate > 0) i.at = Math.Max(i.at + i.rate, Time.now); else invokes.Remove(i);
                Call(i.mb, i.m, null);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e)
        {
            var co = new Coroutine { owner = mb, routine = e };
            routines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                bool more;
                try { more = co.routine.MoveNext(); } catch (Exception ex) { Debug.LogException(ex); more = false; }
                if (co.done) return;
                if (!more) { Finish(co); return; }
                co.waitingOn = null; co.waitingOp = null; co.endOfFrame = false; co.resumeAt = 0; co.frame = Time.frame;
                switch (co.routine.Current)
                {
                    case IEnumerator inner: var ch = StartRoutine(co.owner, inner); if (ch.done) continue; co.waitingOn = ch; return;
                    case Coroutine other: if (other.done) continue; co.waitingOn = other; return;
                    case WaitForSeconds w: co.resumeAt = Time.now + w.seconds; return;
                    case WaitForEndOfFrame _: co.endOfFrame = true; return;
                    case AsyncOperation op: co.waitingOp = op; return;
                    // Any other yielded value resumes on the next frame after Update, as a yielded
                    // null does. Unity resumes a WaitForFixedUpdate after the next physics step
                    // instead.
                    default: return;
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (var w in routines.ToArray())
                if (!w.done && w.waitingOn == co) { w.waitingOn = null; Advance(w); }
        }

        static bool Ready(Coroutine co) => !co.endOfFrame && Time.frame > co.frame && (co.waitingOn == null || co.waitingOn.done)
            && (co.waitingOp == null || co.waitingOp.isDone) && Time.now + 1e-6 >= co.resumeAt;

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var co in routines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (endOfFrame ? co.endOfFrame : Ready(co)) { co.endOfFrame = false; Advance(co); }
            }
            routines.RemoveAll(c => c.done);
        }

        // ---- Destroy ----
        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            doomed.Add((obj, Time.now + t));
        }

        static void RunDestroys()
        {
            while (true)
            {
                var due = doomed.Where(d => d.at <= Time.now + 1e-6).ToList();
                if (due.Count == 0) return;
                doomed.RemoveAll(d => due.Exists(e => ReferenceEquals(e.obj, d.obj) && e.at == d.at));
                foreach (var d in due) DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                var tree = Tree(g);
                foreach (var x in tree) foreach (var c in x.comps.ToArray()) Deactivate(c);
                foreach (var x in tree) foreach (var c in x.comps.ToArray()) if (c.awoken && !c.destroyed) Msg(c, "OnDestroy");
                foreach (var x in tree) { x.destroyed = true; foreach (var c in x.comps) c.destroyed = true; RemoveRef(objects, x); }
                if (g.transform.parentT != null) RemoveRef(g.transform.parentT.children, g.transform);
            }
            else if (o is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            else if (o is Component c)
            {
                Deactivate(c);
                if (c.awoken) Msg(c, "OnDestroy");
                c.destroyed = true;
                RemoveRef(c.gameObject.comps, c);
            }
            else o.destroyed = true;
            invokes.RemoveAll(i => i.mb.destroyed);
            foreach (var r in routines) if (r.owner.destroyed) r.done = true;
        }

        internal static void KeepOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            // A child object passed here moves its whole root hierarchy into the kept scene. Unity
            // keeps only root objects: for a child it warns and keeps nothing.
            if (g != null) g.Root.sceneData = ddol;
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent, bool worldSpace)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) { var copy = original.ShallowCopy(); copy.objName = original.objName + "(Clone)"; return copy; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            suspend++;
            try
            {
                root = CloneTree(srcGo, map);
                foreach (var kv in map.ToArray()) if (kv.Key is Component sc) CopyFields(sc, kv.Value, map);
                root.objName = srcGo.objName + "(Clone)";
                var t = root.transform;
                if (parent != null && !worldSpace) t.SetParent(parent, false);
                else
                {
                    t.lp = srcGo.transform.position; t.lr = srcGo.transform.rotation;
                    if (parent != null) t.SetParent(parent, false);
                    if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
                }
            }
            finally { suspend--; }
            if (suspend == 0) foreach (var x in Tree(root)) foreach (var c in x.comps.ToArray()) Activate(c);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name) { active = src.activeSelf };
            g.tag = src.tag;
            map[src] = g;
            if (src.transform.GetType() != typeof(Transform)) ReplaceTransform(g, src.transform.GetType());
            var st = src.transform; var gt = g.transform;
            map[st] = gt; gt.lp = st.lp; gt.lr = st.lr; gt.ls = st.ls;
            foreach (var c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g; g.comps.Add(n); map[c] = n;
                if (c is Behaviour b) ((Behaviour)n)._enabled = b._enabled;
            }
            foreach (var ch in st.children)
            {
                var cg = CloneTree(ch.gameObject, map);
                cg.transform.parentT = gt; gt.children.Add(cg.transform);
            }
            return g;
        }

        static bool IsCore(Type t) => t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ValueType);

        // Copies every field except [NonSerialized] ones and dictionaries (Unity does not serialize them: the clone keeps
        // its own from the field initializer); references into the cloned hierarchy point to the clone's.
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            // Private fields without [SerializeField] and readonly fields are copied too, unlike
            // Unity's Instantiate, which copies only serialized fields. Non-serialized fields on
            // the clone keep the values their initializers gave.
            for (var t = src.GetType(); t != null && !IsCore(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsNotSerialized && !(f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>))) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static bool Plain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string);
        static bool Ours(Type t) => t.IsSerializable && !(t.Namespace ?? "").StartsWith("System");

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var m)) return m;
            if (v is Object) return v;
            var t = v.GetType();
            if (Plain(t)) return v;
            if (t.IsValueType) { if (!Ours(t)) return v; var n = RuntimeHelpers.GetUninitializedObject(t); CopyFields(v, n, map); return n; }
            if (v is Array a && a.Rank == 1)
            {
                var n = (Array)a.Clone();
                if (!Plain(t.GetElementType())) for (int i = 0; i < n.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) l.Add(CopyValue(x, map));
                return l;
            }
            // Delegate fields are copied, and each target in the original's hierarchy is switched
            // to its clone. Unity does not serialize delegates, so an instantiated copy gets its
            // own initializer value for such a field.
            if (v is Delegate d)
            {
                Delegate r = null;
                foreach (var p in d.GetInvocationList())
                    r = Delegate.Combine(r, p.Target != null && map.TryGetValue(p.Target, out var nt) ? Delegate.CreateDelegate(t, nt, p.Method) : p);
                return r;
            }
            // The map entry keeps shared references shared inside one clone. Two fields that point
            // to the same serializable object end up pointing to one copy, where Unity's by-value
            // serialization would give each field its own copy.
            if (t.IsClass && Ours(t)) { var n = RuntimeHelpers.GetUninitializedObject(t); map[v] = n; CopyFields(v, n, map); return n; }
            // Objects of non-serializable classes, and of serializable types whose namespace
            // begins with "System", are shared with the original by reference. Unity leaves such
            // fields on the clone at their own initializer values.
            return v;
        }

        internal static Transform ReplaceTransform(GameObject g, Type type)
        {
            var old = g.transform;
            if (old.GetType() == type) return old;
            var n = (Transform)Activator.CreateInstance(type, true);
            n.go = g; n.lp = old.lp; n.lr = old.lr; n.ls = old.ls; n.parentT = old.parentT;
            n.children.AddRange(old.children);
            foreach (var ch in n.children) ch.parentT = n;
            if (old.parentT != null) old.parentT.children[old.parentT.children.FindIndex(e => ReferenceEquals(e, old))] = n;
            g.comps[0] = n; g.tr = n;
            n.awoken = old.awoken; n.started = old.started; n.isOn = old.isOn;
            old.destroyed = true;
            return n;
        }

        // ---- scenes ----
        internal static void UnknownScene(string name) =>
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");

        internal static void RequestLoad(string name, LoadSceneMode mode)
        {
            if (!builders.ContainsKey(name)) { UnknownScene(name); return; }
            if (inFrame) pendingLoads.Add((name, mode)); else Load(name, mode);
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var g in objects.ToArray())
                    if (!g.destroyed && g.transform.parentT == null && g.sceneData != ddol && !g.asset) DestroyNow(g);
                scenes.Clear(); activeScene = null;
            }
            var sd = new SceneData { handle = ++nextHandle, name = name, buildIndex = sceneOrder.IndexOf(name) };
            scenes.Add(sd);
            if (activeScene == null) activeScene = sd;
            var prev = building;
            building = sd; suspend++;
            try { builders[name](); }
            catch (Exception e) { Debug.LogException(e); }
            finally { suspend--; building = prev; }
            if (suspend == 0) foreach (var c in AllComps()) Activate(c);
        }

        internal static bool Unload(SceneData sd)
        {
            if (sd == null || !scenes.Contains(sd)) return false;
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.parentT == null && g.sceneData == sd) DestroyNow(g);
            scenes.Remove(sd);
            if (activeScene == sd) activeScene = scenes.FirstOrDefault();
            return true;
        }

        static void RunLoads()
        {
            foreach (var p in pendingLoads.ToArray()) { pendingLoads.Remove(p); Load(p.name, p.mode); }
            foreach (var op in loads.ToArray())
            {
                if (Time.frame <= op.startFrame) continue;
                if (op.progress < 0.9f) { op.progress = 0.9f; continue; }
                if (!op.allowSceneActivation) continue;
                loads.Remove(op);
                Load(op.scene, op.mode);
                op.progress = 1f; op.isDone = true;
            }
        }
    }
}
