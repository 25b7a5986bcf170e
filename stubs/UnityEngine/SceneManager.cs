// Stand-in for UnityEngine.SceneManagement: named scenes made by host-registered builders, and the blank
// placeholders that stand in for a scene file's references once a builder has made its objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    public struct Scene : IEquatable<Scene>
    {
        internal readonly int handle;
        public string name { get; }
        internal Scene(int handle, string name) { this.handle = handle; this.name = name; }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public bool Equals(Scene other) => handle == other.handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal const int DontDestroyHandle = -1;
        static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        static int _nextHandle = 1;
        internal static Scene _active = new Scene(1, "");
        static (string name, AsyncOperation op)? _pending;

        /// <summary>The host's part: <paramref name="builder"/> makes the scene's objects when it is loaded.</summary>
        public static void RegisterScene(string name, Action builder) => _builders[name] = builder;
        public static void ClearBuilders() => _builders.Clear();

        public static Scene GetActiveScene() => _active;
        public static Scene GetSceneByName(string name) => _active.name == name ? _active : default;

        /// <summary>Loads now when called by the host; from inside a frame, at the end of that frame (as Unity).</summary>
        public static void LoadScene(string sceneName)
        {
            if (Engine.InStep) _pending = (sceneName, null);
            else Load(sceneName);
        }

        /// <summary>The load happens at the end of the current (or next) frame; the operation is then done.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            _pending = (sceneName, op);
            return op;
        }

        internal static void RunPendingLoad()
        {
            if (_pending is not { } p) return;
            _pending = null;
            Load(p.name);
            if (p.op != null) p.op.isDone = true;
        }

        internal static void Reset()
        {
            _active = new Scene(_nextHandle = 1, "");
            _pending = null;
        }

        /// <summary>Unloads the old scene's objects (not DontDestroyOnLoad ones), runs the builder with Awake/OnEnable
        /// held back, fills the blank placeholders, then wakes the new components in creation order.</summary>
        static void Load(string name)
        {
            if (!_builders.TryGetValue(name, out var builder))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (var go in Engine.Objects.ToArray())
                if (go._scene == _active.handle && go.transform._parent is null) Engine.DestroyNow(go);
            _active = new Scene(++_nextHandle, name);
            var loading = Engine.Loading = new List<Component>();
            try
            {
                builder();
                Placeholders.Fill(loading);
            }
            finally { Engine.Loading = null; }
            foreach (var b in loading.OfType<MonoBehaviour>()) b._pending = false;
            foreach (var b in loading.OfType<MonoBehaviour>()) Engine.WakeAndEnable(b);
            foreach (var a in loading.OfType<Animator>()) a.OnEnable();
        }
    }

    /// <summary>Fills each unset serialized reference of the game's components made by a builder.</summary>
    internal static class Placeholders
    {
        static readonly Type[] Assets = { typeof(Sprite), typeof(AudioClip), typeof(Material), typeof(TextAsset) };

        /// <summary><paramref name="components"/> grows while filling: new placeholder components get filled too.</summary>
        internal static void Fill(List<Component> components)
        {
            for (int i = 0; i < components.Count; i++)
            {
                var c = components[i];
                if (!c || c.GetType().Assembly == typeof(Object).Assembly) continue;
                var fields = UnitySerialization.UnityFields(c.GetType(), true);
                var taken = fields.Select(f => f.GetValue(c)).OfType<Component>().ToList();
                foreach (var f in fields)
                {
                    var t = f.FieldType;
                    if (f.GetValue(c) is Object o && o) continue;
                    Object value = null;
                    if (typeof(Transform).IsAssignableFrom(t)) value = NewChild(c, f.Name, t == typeof(RectTransform)).transform;
                    else if (typeof(Component).IsAssignableFrom(t)) value = FindOrMake(c, t, f.Name, taken);
                    else if (t == typeof(GameObject)) value = NewChild(c, f.Name, false);
                    else if (Array.IndexOf(Assets, t) >= 0) { value = (Object)Activator.CreateInstance(t, true); value.name = f.Name; }
                    if (value is null) continue;
                    f.SetValue(c, value);
                    if (value is Component v) taken.Add(v);
                }
            }
        }

        /// <summary>One of that type on the owner's object, its children or its parents (not already held by another field),
        /// else the only one in the scene, else a new child carrying one.</summary>
        static Component FindOrMake(Component owner, Type t, string fieldName, List<Component> taken)
        {
            var go = owner.gameObject;
            var near = go.Tree().Concat(Ancestors(go)).SelectMany(g => g._components);
            var found = near.FirstOrDefault(c => t.IsInstanceOfType(c) && c != owner && !taken.Contains(c));
            if (found is null && !go._isPrefab)
            {
                var inScene = Engine.Objects.Where(g => g._scene == go._scene && !g._destroyed).SelectMany(g => g._components).Where(c => t.IsInstanceOfType(c) && c != owner).Take(2).ToList();
                if (inScene.Count == 1) found = inScene[0];
            }
            if (found is null && !t.IsAbstract) found = NewChild(owner, fieldName, false).AddComponent(t);
            return found;
        }

        static IEnumerable<GameObject> Ancestors(GameObject go) { for (var p = go.transform._parent; p is not null; p = p._parent) yield return p.gameObject; }

        static GameObject NewChild(Component owner, string name, bool rect)
        {
            var child = rect || owner.transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            return child;
        }
    }
}
