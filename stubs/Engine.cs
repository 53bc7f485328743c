// Stand-in for the Unity player loop, and the small surface the host (examples/Play, tests) drives it
// with: register scene builders, load a scene, run frames or seconds, press buttons, set the joystick
// and the save folder, read the sounds played and the errors raised. Not Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> _roots = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        static readonly List<GameObject> _pending = new List<GameObject>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static int _building;
        static string _pendingScene;
        static float _fixedAccum;

        /// <summary>Seconds of unscaled time one frame lasts.</summary>
        public const float FrameTime = 0.02f;
        public static string CurrentScene { get; private set; }
        public static string SaveFolder = Path.Combine(AppContext.BaseDirectory, "save");
        /// <summary>The touch joystick's horizontal value, -1..1.</summary>
        public static float JoystickX;
        /// <summary>Names of the clips played, oldest first; the host empties it when it has shown them.</summary>
        public static readonly List<string> Sounds = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static bool Quiet;
        internal static event Action FrameTick, ResetTick;

        public static void RegisterScene(string name, Action build) => _scenes[name] = build;
        public static bool HasScene(string name) => _scenes.ContainsKey(name);

        /// <summary>Runs build with Awake/OnEnable held back until everything it made is wired, as a scene load does.</summary>
        internal static void Build(Action build)
        {
            _building++;
            try { build(); }
            finally { _building--; }
            if (_building == 0)
                while (_pending.Count > 0)
                {
                    var list = _pending.ToArray();
                    _pending.Clear();
                    foreach (var g in list) if (g && g.activeInHierarchy) Activate(g);
                }
        }

        /// <summary>Loads a scene now: everything but DontDestroyOnLoad objects goes, the builder makes the new one.</summary>
        public static void LoadScene(string name)
        {
            if (!_scenes.TryGetValue(name, out var build)) { Write("error", "Scene '" + name + "' is not registered"); return; }
            foreach (var r in _roots.ToArray()) if (!r._dontDestroy) DestroyNow(r);
            CurrentScene = name;
            Build(build);
            SceneManager.RaiseLoaded(name);
        }
        internal static void RequestScene(string name) => _pendingScene = name;

        public static void Press(string button) => Input._down.Add(button);
        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }
        public static void Run(float seconds) => Step((int)Math.Round(seconds / FrameTime));

        /// <summary>Back to an empty world (DontDestroyOnLoad objects stay), for tests.</summary>
        public static void Reset()
        {
            foreach (var r in _roots.ToArray()) if (!r._dontDestroy) DestroyNow(r);
            _destroyQueue.Clear();
            _pendingScene = null;
            Time.timeScale = 1;
            Time.time = 0;
            Input._down.Clear();
            JoystickX = 0;
            Sounds.Clear();
            Errors.Clear();
            ResetTick?.Invoke();
        }

        public static void Focus(bool hasFocus)
        {
            foreach (var mb in _behaviours.ToArray())
                if (!mb._destroyed && mb.isActiveAndEnabled) Call(mb, "OnApplicationFocus", hasFocus);
        }

        public static IEnumerable<GameObject> AllObjects()
        {
            var stack = new Stack<GameObject>(_roots.Where(r => r).Reverse());
            while (stack.Count > 0)
            {
                var g = stack.Pop();
                yield return g;
                for (int i = g.transform._children.Count - 1; i >= 0; i--) stack.Push(g.transform._children[i].gameObject);
            }
        }

        static void Frame()
        {
            // Every frame lasts exactly 0.02 s of unscaled time here, unlike Unity, where
            // deltaTime follows real elapsed time; this makes runs repeatable.
            Time._unscaledDeltaTime = FrameTime;
            Time._deltaTime = FrameTime * Time.timeScale;
            Time.time += Time._deltaTime;
            Time.frameCount++;
            _fixedAccum += Time._deltaTime;
            while (_fixedAccum >= Time.fixedDeltaTime - 1e-5f)
            {
                _fixedAccum -= Time.fixedDeltaTime;
                Time._inFixed = true;
                RunStarts();
                Each("FixedUpdate");
                Physics2D.Simulate();
                Time._inFixed = false;
            }
            RunStarts();
            Each("Update");
            Resume(false);
            FrameTick?.Invoke();
            Each("LateUpdate");
            Resume(true);
            Input._down.Clear();
            while (_destroyQueue.Count > 0)
            {
                var q = _destroyQueue.ToArray();
                _destroyQueue.Clear();
                foreach (var o in q) DestroyNow(o);
            }
            _behaviours.RemoveAll(b => b._destroyed);
            if (_pendingScene != null)
            {
                var s = _pendingScene;
                _pendingScene = null;
                LoadScene(s);
            }
        }

        static void RunStarts()
        {
            foreach (var mb in _behaviours.ToArray())
                if (!mb._started && mb._awoken && !mb._destroyed && mb.isActiveAndEnabled)
                {
                    mb._started = true;
                    Call(mb, "Start");
                }
        }

        static void Each(string message)
        {
            foreach (var mb in _behaviours.ToArray())
                if (mb._started && !mb._destroyed && mb.isActiveAndEnabled) Call(mb, message);
        }

        // ---- lifecycle ----
        internal static void AddRoot(GameObject g) { if (!_roots.Contains(g)) _roots.Add(g); }
        internal static void RemoveRoot(GameObject g) => _roots.Remove(g);

        internal static void InitSerialized(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Only null List<> and UnityEvent fields get an instance here. Unity's
                    // serializer also fills null serialized arrays and fields of [Serializable]
                    // classes.
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || f.GetValue(c) != null) continue;
                    if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                        f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is Collider2D col) Physics2D._colliders.Add(col);
            if (c is Rigidbody2D rb) Physics2D._bodies.Add(rb);
            if (!(c is MonoBehaviour mb)) return;
            _behaviours.Add(mb);
            if (_building > 0) _pending.Add(c.gameObject);
            else if (c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb._awoken)
            {
                mb._awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb._onEnabled && !mb._destroyed && mb.gameObject.activeInHierarchy)
            {
                mb._onEnabled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Activate(GameObject go)
        {
            if (_building > 0) { _pending.Add(go); return; }
            foreach (var c in go._components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb._destroyed) Wake(mb);
            }
            foreach (var ch in go.transform._children.ToArray())
                if (ch.gameObject.activeInHierarchy) Activate(ch.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go._components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                    if (mb._onEnabled)
                    {
                        mb._onEnabled = false;
                        Call(mb, "OnDisable");
                    }
                }
            foreach (var ch in go.transform._children.ToArray())
                if (ch.gameObject._active) Deactivate(ch.gameObject);
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (go._isAsset) return;
            bool now = go.activeInHierarchy;
            if (wasActive && !now) Deactivate(go);
            else if (!wasActive && now) Activate(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb._awoken || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Wake(mb);
            else if (mb._onEnabled)
            {
                mb._onEnabled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void QueueDestroy(Object o) { if (!_destroyQueue.Contains(o)) _destroyQueue.Add(o); }

        static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is Transform tr) o = tr.gameObject;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                var p = go.transform.parent;
                if (p != null) p._children.Remove(go.transform); else _roots.Remove(go);
                DestroyTree(go);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) Unload(mb, true);
                c._destroyed = true;
                c.gameObject._components.Remove(c);
            }
            else o._destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var ch in go.transform._children.ToArray()) DestroyTree(ch.gameObject);
            foreach (var c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb) Unload(mb, false);
                c._destroyed = true;
            }
            go._destroyed = true;
        }

        static void Unload(MonoBehaviour mb, bool disable)
        {
            StopCoroutines(mb);
            if (disable && mb._onEnabled)
            {
                mb._onEnabled = false;
                Call(mb, "OnDisable");
            }
            if (mb._awoken) Call(mb, "OnDestroy");
        }

        // ---- messages ----
        internal static object Call(MonoBehaviour mb, string name, object arg = null)
        {
            var m = Method(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                var r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e) mb.StartCoroutine(e);
                return r;
            }
            catch (TargetInvocationException ex)
            {
                Report(ex.InnerException, mb.GetType().Name + "." + name);
                return null;
            }
        }

        static MethodInfo Method(Type t, string name)
        {
            if (_methods.TryGetValue((t, name), out var m)) return m;
            for (var bt = t; m == null && bt != null && bt != typeof(MonoBehaviour); bt = bt.BaseType)
                m = bt.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return _methods[(t, name)] = m;
        }

        internal static void Report(Exception e, string where)
        {
            Errors.Add(where + ": " + e);
            Write("error", e.GetType().Name + " in " + where + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }

        internal static void Write(string kind, object message)
        {
            if (!Quiet) Console.WriteLine("[" + kind + "] " + message);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!mb.gameObject.activeInHierarchy)
            {
                Write("error", "Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { _owner = mb };
            c._stack.Push(routine);
            _coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var c in _coroutines) if (c._owner == (object)mb) c._done = true;
        }

        static void Advance(Coroutine c)
        {
            while (!c._done)
            {
                var e = c._stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex)
                {
                    Report(ex, c._owner.GetType().Name + " coroutine");
                    c._done = true;
                    return;
                }
                if (c._done) return;
                if (!more)
                {
                    c._stack.Pop();
                    if (c._stack.Count == 0) c._done = true;
                    continue;
                }
                c._atEndOfFrame = false;
                c._waitFor = null;
                c._resumeTime = 0;
                c._resumeFrame = Time.frameCount + 1;
                switch (e.Current)
                {
                    case WaitForSeconds w: c._resumeTime = Time.time + w._seconds; return;
                    case WaitForEndOfFrame _: c._atEndOfFrame = true; c._resumeFrame = Time.frameCount; return;
                    case Coroutine other: c._waitFor = other; return;
                    case IEnumerator nested: c._stack.Push(nested); continue;
                    default: return;
                }
            }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var c in _coroutines.ToArray())
            {
                if (c._done) continue;
                if (!c._owner || !c._owner.gameObject.activeInHierarchy) { c._done = true; continue; }
                if (c._atEndOfFrame != endOfFrame || Time.frameCount < c._resumeFrame || Time.time < c._resumeTime - 1e-4f
                    || c._waitFor != null && !c._waitFor._done) continue;
                Advance(c);
            }
            _coroutines.RemoveAll(c => c._done);
        }
    }
}
