// Stand-in for the Unity player loop, and the stand-in-only API a host (stubs/Player, the tests)
// drives it with: register scene builders and prefabs, run frames or seconds of simulated time.
// Frames are 1/60 s; each runs Start, FixedUpdate steps, Update, invokes, coroutines, tweens,
// LateUpdate, deferred Destroy, scene loads and end-of-frame waits, in that order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal enum Phase { Fixed, Update, EndOfFrame }

        internal class PendingInvoke
        {
            public MonoBehaviour owner;
            public MethodInfo method;
            public float due, repeat;
        }

        const float FrameTime = 1f / 60f;
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly List<KeyValuePair<string, GameObject>> prefabs = new List<KeyValuePair<string, GameObject>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static string pendingScene;
        static int loading;
        internal static bool Loading => loading > 0;
        static float fixedAccumulator;
        static bool focusSent;

        /// <summary>Exceptions thrown by game code the loop called (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Runs once a frame after Update and the coroutines (the DOTween stand-in hooks in here).</summary>
        public static event Action FrameUpdate;

        /// <summary>Runs when the host resets the engine.</summary>
        public static event Action Resetting;

        public static string ActiveScene { get; private set; } = "";

        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;

        /// <summary>Makes a root object a prefab asset under a Resources path ("Prefabs/UIPrefabs/PanelSave").
        /// It leaves the scene; objects parented under it later are assets too and never wake.</summary>
        public static GameObject RegisterPrefab(string path, GameObject root)
        {
            RemoveRoot(root);
            foreach (var t in root.transform.Walk()) t.gameObject.asset = true;
            prefabs.RemoveAll(p => p.Key == path);
            prefabs.Add(new KeyValuePair<string, GameObject>(path, root));
            return root;
        }

        /// <summary>Runs a builder with waking held back, as a scene load does: the objects it makes get
        /// Awake and OnEnable only once it is done, so their fields and children are set by then.</summary>
        public static void Build(Action build)
        {
            loading++;
            try { build(); }
            finally { loading--; }
            foreach (var r in Roots())
                if (r.activeInHierarchy) ActivationChanged(r, true);
        }

        public static void RunFrames(int n)
        {
            for (var i = 0; i < n; i++) Step();
        }

        public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / FrameTime - 1e-3));

        /// <summary>Runs frames until the condition holds or the simulated seconds run out; says whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30)
        {
            for (var i = 0; i < maxSeconds / FrameTime; i++)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        /// <summary>Destroys every live object, forgets the registered prefabs, drops waits, invokes and
        /// tweens, and sets time running again.</summary>
        public static void Reset()
        {
            prefabs.Clear();
            foreach (var r in roots.ToList()) DestroyNow(r);
            roots.Clear();
            behaviours.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            loads.Clear();
            pendingScene = null;
            loading = 0;
            focusSent = false;
            Time.timeScale = 1;
            Input.Release();
            Exceptions.Clear();
            Resetting?.Invoke();
        }

        public static void Step()
        {
            Time.Advance(FrameTime);
            if (!focusSent)
            {
                focusSent = true;
                SendLive("OnApplicationFocus", true);
            }
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                var frameDelta = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                SendAll("FixedUpdate");
                ResumeCoroutines(Phase.Fixed);
                Time.deltaTime = frameDelta;
            }
            SendAll("Update");
            RunInvokes();
            ResumeCoroutines(Phase.Update);
            Guard(() => FrameUpdate?.Invoke());
            SendAll("LateUpdate");
            foreach (var l in loads.ToList()) l.Tick();
            ProcessDestroys();
            if (pendingScene != null)
            {
                var s = pendingScene;
                pendingScene = null;
                LoadSceneNow(s);
            }
            foreach (var cam in LiveComponents().OfType<Camera>().ToList()) cam.Render();
            ResumeCoroutines(Phase.EndOfFrame);
            Input.EndFrame();
        }

        /// <summary>The app leaves (false) or comes back (true), as on a phone: every live behaviour gets
        /// OnApplicationFocus(false) then OnApplicationPause(true), or OnApplicationPause(false) then OnApplicationFocus(true).</summary>
        public static void SetFocus(bool focus)
        {
            if (focus) SendLive("OnApplicationPause", false);
            SendLive("OnApplicationFocus", focus);
            if (!focus) SendLive("OnApplicationPause", true);
        }

        /// <summary>Application.Quit: OnApplicationQuit to every live behaviour.</summary>
        internal static void Quit() => SendLive("OnApplicationQuit");

        static void SendLive(string message, params object[] args)
        {
            foreach (var b in behaviours.ToList())
                if (Alive(b)) Message(b, message, args);
        }

        // ---- life cycle ------------------------------------------------------------------------

        internal static void AddRoot(GameObject go)
        {
            if (!go.asset && !roots.Contains(go)) roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) => roots.Remove(go);
        internal static IEnumerable<GameObject> Roots() => roots.Where(r => !r.destroyed).ToList();

        internal static IEnumerable<Component> LiveComponents()
            => Roots().SelectMany(r => r.transform.Walk()).Where(t => t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components).Where(c => !c.destroyed).ToList();

        static bool Alive(MonoBehaviour b) => !b.destroyed && b.gameObject.live && b.gameObject.activeInHierarchy;

        internal static void ComponentAdded(Component c)
        {
            var go = c.gameObject;
            if (loading > 0 || !go.live || !go.activeInHierarchy || !(c is MonoBehaviour b)) return;
            Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                behaviours.Add(b);
                Message(b, "Awake");
            }
            if (b.isEnabled && !b.enableSent && Alive(b))
            {
                b.enableSent = true;
                Message(b, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour b)
        {
            if (!b.enableSent) return;
            b.enableSent = false;
            Message(b, "OnDisable");
        }

        // Wakes (or puts to sleep) every component below go that just became active (or inactive).
        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (var t in go.transform.Walk())
            {
                if (nowActive && !t.gameObject.activeInHierarchy) continue;
                foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (b.destroyed) continue;
                    if (nowActive) Wake(b);
                    else
                    {
                        Sleep(b);
                        foreach (var co in coroutines) if (co.owner == b) co.done = true;
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour c)
        {
            if (!(c is MonoBehaviour b) || !b.awoken || !Alive(b)) return;
            if (b.isEnabled) Wake(b);
            else Sleep(b);
        }

        static void RunStarts()
        {
            for (var i = 0; i < behaviours.Count; i++)
            {
                var b = behaviours[i];
                if (b.started || !b.isEnabled || !Alive(b)) continue;
                b.started = true;
                Message(b, "Start");
            }
        }

        static void SendAll(string message)
        {
            RunStarts();
            foreach (var b in behaviours.ToList())
                if (b.started && b.isEnabled && Alive(b)) Message(b, message);
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToList())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (Time.time < inv.due - 1e-5f) continue;
                if (inv.repeat > 0) inv.due += inv.repeat;
                else invokes.Remove(inv);
                Guard(() => inv.method.Invoke(inv.owner, null));
            }
        }

        static void ResumeCoroutines(Phase phase)
        {
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            foreach (var co in coroutines.ToList())
                if (!co.owner.destroyed && co.Ready(phase)) co.Advance();
        }

        internal static MethodInfo FindMethod(Type type, string name, params Type[] args)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, args, null);
                if (m != null) break;
            }
            return methods[(type, name)] = m;
        }

        internal static void Message(MonoBehaviour b, string name, params object[] args)
        {
            var m = FindMethod(b.GetType(), name, args.Select(a => a.GetType()).ToArray());
            if (m != null) Guard(() => m.Invoke(b, args));
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e); }
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Exceptions.Add(e);
            Console.Error.WriteLine(e);
        }

        // ---- destroy -----------------------------------------------------------------------------

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (toDestroy.Count > 0)
            {
                var o = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (o.destroyed) continue;
                if (o is GameObject go) DestroyNow(go);
                else if (o is Component c) DestroyComponent(c);
                else o.destroyed = true;
            }
        }

        static void DestroyNow(GameObject go)
        {
            foreach (var t in go.transform.Walk().Reverse().ToList())
                foreach (var c in t.gameObject.components.ToList()) DestroyComponent(c);
            foreach (var t in go.transform.Walk().ToList()) t.gameObject.destroyed = true;
            go.transform.Detach();
            roots.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b)
            {
                Sleep(b);
                if (b.awoken) Message(b, "OnDestroy");
                behaviours.Remove(b);
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        internal static void KeepOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go == null) return;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.kept = true;
        }

        // ---- scenes ------------------------------------------------------------------------------

        internal static void RequestScene(string name) => pendingScene = name;

        internal static void LoadSceneNow(string name)
        {
            // A scene with no builder throws here, unlike Unity, which logs an error that the
            // scene could not be loaded and goes on.
            if (!sceneBuilders.TryGetValue(name, out var build)) throw new ArgumentException($"Scene '{name}' has no builder registered.");
            foreach (var r in roots.ToList()) if (!r.kept) DestroyNow(r);
            foreach (var co in coroutines) if (co.owner.destroyed) co.done = true;
            Build(build);
            ActiveScene = name;
            Guard(() => SceneManager.RaiseLoaded(new Scene(name)));
        }

        internal static AsyncOperation LoadAsync(string name)
        {
            var op = new AsyncOperation(name);
            loads.Add(op);
            return op;
        }

        internal static void AsyncDone(AsyncOperation op)
        {
            loads.Remove(op);
            LoadSceneNow(op.scene);
        }

        // ---- instantiate -------------------------------------------------------------------------

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                // MemberwiseClone copies only the fields, so reference fields stay shared: a
                // cloned Material keeps the same values dictionary as the original, unlike Unity,
                // where Instantiate gives the copy its own property values.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var source = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(source, map);
            root.name = source.name + "(Clone)";
            var rootTransform = root.transform;
            loading++;
            if (parent == null) AddRoot(root);
            else rootTransform.SetParent(parent, false);
            if (placed)
            {
                rootTransform.position = position;
                rootTransform.rotation = rotation;
            }
            loading--;
            foreach (var pair in map)
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            if (root.activeInHierarchy) ActivationChanged(root, true);
            return original is Component ? map[original] : root;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            loading++;
            var go = new GameObject(source.name);
            loading--;
            RemoveRoot(go);
            go.components.Clear();
            go.active = source.active;
            go.tag = source.tag;
            foreach (var c in source.components)
            {
                if (c.destroyed) continue;
                var copy = c.CloneShallow();
                copy.destroyed = false;
                copy.Attach(go);
                go.components.Add(copy);
                map[c] = copy;
            }
            go.tr = (Transform)go.components[0];
            map[source] = go;
            foreach (var child in source.transform.children)
            {
                var cc = CopyTree(child.gameObject, map);
                cc.transform.parentTransform = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        // Engine components were copied whole; their references into the copied tree are remapped.
        // Game scripts get what Unity serializes: public or [SerializeField] fields of serializable types.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            var engineType = from.GetType().Assembly == typeof(Engine).Assembly;
            for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engineType)
                    {
                        var v = f.GetValue(to);
                        if (v is Object || v is Events.UnityEvent) f.SetValue(to, Remap(v, map));
                        continue;
                    }
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    if (!Serializable(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return t.Assembly == typeof(Engine).Assembly;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && ElementSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return ElementSerializable(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                   && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        static bool ElementSerializable(Type t) => !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && !t.IsArray && Serializable(t);

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Events.UnityEvent e: return e.CopyRemapped(map);
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (var i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
                    return arr;
                case IList list when v.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) copy.Add(Remap(item, map));
                    return copy;
                case string _: return v;
            }
            var type = v.GetType();
            if (type.IsValueType || type.IsPrimitive) return v;
            var clone = Activator.CreateInstance(type, true);
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(clone, Remap(f.GetValue(v), map));
            return clone;
        }
    }
}
