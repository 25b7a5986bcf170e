// Stand-in for the Unity player loop: object registry, lifecycle messages by reflection
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, ...), coroutines, Destroy, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        internal static double _time, _unscaledTime;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float time => (float)_time;
        internal static int frameCount;
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float _seconds; public WaitForSeconds(float seconds) => _seconds = seconds; }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double _until;
        /// <summary>
        /// WaitForSecondsRealtime here counts the host's stepped unscaled time, not the wall clock
        /// that Unity's version follows, so it ends only as Step calls add up: a 1-second wait ends
        /// after Step(0.5f) twice. The 1e-6 slack lets float rounding still end it on that step.
        /// </summary>
        public WaitForSecondsRealtime(float time) => _until = Time._unscaledTime + time - 1e-6;
        public override bool keepWaiting => Time._unscaledTime < _until;
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal double _until;
        internal int _frame;
        internal bool _done;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { _owner = owner; _stack.Push(routine); }

        /// <summary>True when the yielded instruction lets the routine go on (end-of-frame waits are handled apart).</summary>
        internal bool Ready => _frame < Time.frameCount && _wait switch
        {
            WaitForSeconds _ => Time._time >= _until - 1e-6,
            AsyncOperation op => op.isDone,
            Coroutine c => c._done,
            CustomYieldInstruction y => !y.keepWaiting,
            _ => true,
        };
    }

    /// <summary>The engine's internal state, driven by <see cref="EngineHost"/>.</summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Animator> Animators = new List<Animator>();
        internal static readonly List<(Object obj, double at)> PendingDestroys = new List<(Object, double)>();
        /// <summary>Components created while a scene builder runs (their Awake/OnEnable wait); null otherwise.</summary>
        internal static List<Component> Loading;
        internal static bool InStep;

        internal static void Reset()
        {
            foreach (var go in Objects.ToArray()) if (go.transform._parent is null) DestroyNow(go);
            Objects.Clear(); Behaviours.Clear(); Coroutines.Clear(); Animators.Clear(); PendingDestroys.Clear();
            Loading = null;
        }

        internal static void RegisterObject(GameObject go)
        {
            go._scene = SceneManager._active.handle;
            Objects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (Loading != null) { Loading.Add(c); if (c is MonoBehaviour p) p._pending = true; }
            if (c.gameObject._isPrefab) return;
            Register(c);
            if (c is MonoBehaviour b) WakeAndEnable(b);
            else if (c is Animator a && Loading == null) a.OnEnable();
        }
        internal static void Register(Component c)
        {
            if (c is MonoBehaviour b) Behaviours.Add(b);
            else if (c is Animator a) Animators.Add(a);
        }

        /// <summary>Awake (once) and OnEnable for a behaviour whose object is active in the scene.</summary>
        internal static void WakeAndEnable(MonoBehaviour b)
        {
            if (b._destroyed || b._pending || b.gameObject._isPrefab || !b.gameObject.activeInHierarchy) return;
            if (!b._awoken) { b._awoken = true; Call(b, "Awake"); }
            if (b._enabled && !b._enabledCalled && !b._destroyed && b.gameObject.activeInHierarchy) { b._enabledCalled = true; Call(b, "OnEnable"); }
        }
        internal static void Disable(MonoBehaviour b)
        {
            if (!b._enabledCalled) return;
            b._enabledCalled = false;
            Call(b, "OnDisable");
        }

        /// <summary><paramref name="root"/> went active/inactive in the hierarchy: tell every behaviour beneath that follows it.</summary>
        internal static void ActivationChanged(GameObject root, bool active)
        {
            foreach (var go in Affected(root))
            {
                foreach (var b in go._components.OfType<MonoBehaviour>().ToArray())
                    if (active) WakeAndEnable(b);
                    else { Disable(b); StopCoroutines(b); }
                if (active) foreach (var a in go._components.OfType<Animator>()) a.OnEnable();
            }
        }
        static IEnumerable<GameObject> Affected(GameObject root)
        {
            yield return root;
            foreach (var t in root.transform._children.ToArray())
                if (t.gameObject._activeSelf) foreach (var g in Affected(t.gameObject)) yield return g;
        }

        internal static void ParentChanged(GameObject go, bool wasActive)
        {
            var p = go.transform._parent?.gameObject;
            if (p is not null)
            {
                if (p._isPrefab && !go._isPrefab) MakePrefab(go);
                foreach (var g in go.Tree()) g._scene = p._scene;
            }
            bool now = go.activeInHierarchy;
            if (now != wasActive && !go._isPrefab) ActivationChanged(go, now);
        }

        /// <summary>Turns a (new) object tree into an asset: out of the scene, no lifecycle.</summary>
        internal static void MakePrefab(GameObject go)
        {
            foreach (var g in go.Tree())
            {
                g._isPrefab = true;
                Objects.Remove(g);
                foreach (var c in g._components) { if (c is MonoBehaviour b) Behaviours.Remove(b); else if (c is Animator a) Animators.Remove(a); }
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null) return;
            // Unity warns and does nothing when the object is not a root. This stub instead moves
            // the object's whole root tree into the don't-destroy scene.
            foreach (var g in go.transform.root.gameObject.Tree()) g._scene = SceneManager.DontDestroyHandle;
        }

        internal static IEnumerable<T> FindObjects<T>() where T : Object =>
            Objects.Where(g => !g._destroyed && g.activeInHierarchy).SelectMany(g => g._components.OfType<T>());

        // ---- Destroy ----
        internal static void Destroy(Object obj, float t)
        {
            if (obj is null) return;
            PendingDestroys.Add((obj, t > 0 ? Time._time + t : double.MinValue));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            switch (obj)
            {
                case GameObject go:
                    go.transform._parent?._children.Remove(go.transform);
                    DestroyTree(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.gameObject._components.Remove(c);
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }
        static void DestroyTree(GameObject go)
        {
            foreach (var c in go._components.ToArray()) DestroyComponent(c);
            foreach (var child in go.transform._children.ToArray()) DestroyTree(child.gameObject);
            go._destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                Disable(b);
                StopCoroutines(b);
                if (b._awoken) Call(b, "OnDestroy");
            }
            c._destroyed = true;
        }

        // ---- Reflection messages ----
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The most derived method of that name (any visibility, inherited private ones too) with at most one parameter.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsAbstract)
                     .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return _methods[(type, name)] = m;
        }

        internal static object Call(MonoBehaviour b, string name, object arg = null) =>
            FindMethod(b.GetType(), name) is MethodInfo m ? Invoke(b, m, arg) : null;

        /// <summary>Like Unity, an exception in a message is logged and the frame goes on.</summary>
        internal static object Invoke(MonoBehaviour b, MethodInfo m, object arg)
        {
            try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        // ---- Coroutines ----
        internal static void Advance(Coroutine co)
        {
            while (!co._done)
            {
                var top = co._stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co._done = true; break; }
                if (co._done) break;
                if (!moved)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0) co._done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested && y is not CustomYieldInstruction) { co._stack.Push(nested); continue; }
                co._wait = y;
                co._frame = Time.frameCount;
                if (y is WaitForSeconds w) co._until = Time._time + w._seconds;
                break;
            }
        }

        internal static void StopCoroutines(MonoBehaviour b) { foreach (var c in Coroutines) if (c._owner == b) c._done = true; }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in Coroutines.ToArray())
                if (!co._done && (co._wait is WaitForEndOfFrame) == endOfFrame && (endOfFrame || co.Ready)) Advance(co);
            Coroutines.RemoveAll(c => c._done);
        }

        // ---- The frame ----
        static bool Live(MonoBehaviour b) => b._enabledCalled && !b._destroyed;

        internal static void Step(float seconds)
        {
            InStep = true;
            try { Frame(seconds); }
            finally { InStep = false; }
        }

        static void Frame(float seconds)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = seconds;
            // Unity caps deltaTime at Time.maximumDeltaTime, a third of a second by default. This
            // stub has no cap, so Step(1f) at timeScale 1 gives deltaTime 1 and moves time on by a
            // full second.
            Time.deltaTime = seconds * Time.timeScale;
            Time._time += Time.deltaTime;
            Time._unscaledTime += seconds;
            UnityEngine.InputSystem.InputSystem.Update();

            foreach (var b in Behaviours.ToArray()) if (Live(b) && !b._started) Start(b);
            Physics2D.Simulate();
            foreach (var b in Behaviours.ToArray())
                if (Live(b)) { if (!b._started) Start(b); if (Live(b)) Call(b, "Update"); }
            RunCoroutines(false);
            foreach (var a in Animators.ToArray()) a.FireDueEvents();
            foreach (var b in Behaviours.ToArray()) if (Live(b) && b._started) Call(b, "LateUpdate");
            RunCoroutines(true);

            var due = PendingDestroys.Where(d => d.at <= Time._time).ToList();
            PendingDestroys.RemoveAll(d => d.at <= Time._time);
            foreach (var d in due) DestroyNow(d.obj);
            SceneManager.RunPendingLoad();

            Input.EndFrame();
            Objects.RemoveAll(g => g._destroyed);
            Behaviours.RemoveAll(b => b._destroyed);
            Animators.RemoveAll(a => a._destroyed);
        }

        static void Start(MonoBehaviour b)
        {
            b._started = true;
            if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
        }

        internal static void Broadcast(string message, object arg)
        {
            foreach (var b in Behaviours.ToArray()) if (Live(b)) Call(b, message, arg);
        }
    }
}
