// Stand-in for UnityEngine's GameObject: components, activation (OnEnable/OnDisable propagate), lookups, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _isPrefab;
        internal int _scene;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(transform);
            Engine.RegisterObject(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is kept; Unity throws when a tag is set that the project does not define.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform._parent is null || transform._parent.gameObject.activeInHierarchy);

        /// <summary>Unity's order: OnDisable (and coroutines stop) when going inactive; Awake (first time) and OnEnable when going active.</summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool parentActive = transform._parent is null || transform._parent.gameObject.activeInHierarchy;
            _activeSelf = value;
            if (parentActive) Engine.ActivationChanged(this, value);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return transform;
            if (componentType == typeof(RectTransform))
            {
                if (transform is not RectTransform) transform.ReplaceWith(new RectTransform());
                return transform;
            }
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            Engine.ComponentAdded(c);
            return c;
        }
        internal void Attach(Component c) { c.gameObject = this; _components.Add(c); }

        public T GetComponent<T>() { foreach (var c in _components) if (c is T t && !c._destroyed) return t; return default; }
        public Component GetComponent(Type type) => _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed);
        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g._components.OfType<T>()).ToArray();
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = transform; t is not null; t = t._parent)
                if (includeInactive || t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        /// <summary>This object and its descendants, depth first (inactive ones skipped unless asked).</summary>
        internal IEnumerable<GameObject> Tree(bool includeInactive = true)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform._children.ToArray())
                foreach (var g in child.gameObject.Tree(includeInactive)) yield return g;
        }

        /// <summary>Calls the named method (any visibility, no argument or one) on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var b in _components.OfType<MonoBehaviour>().ToArray())
                if (Engine.FindMethod(b.GetType(), methodName) is MethodInfo m)
                {
                    received = true;
                    Engine.Invoke(b, m, value);
                }
            if (!received) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        /// <summary>
        /// Matches the whole name only; Unity also reads a name containing '/' as a path through
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(g => !g._destroyed && g.name == name && g.activeInHierarchy);
    }
}
