// Stand-in for UnityEngine's Transform and RectTransform: hierarchy and position/scale (no rotation:
// world position = parent's position + localPosition scaled by the parent's scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Vector3 _localScale = Vector3.one;

        internal Transform() { }

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent is null ? this : _parent.root;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public bool IsChildOf(Transform parent) => this == parent || (_parent is not null && _parent.IsChildOf(parent));
        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, _parent)) return;
            Vector3 pos = position, scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                _localScale = p is null ? scale : Div(scale, p.lossyScale);
            }
            Engine.ParentChanged(gameObject, wasActive);
        }

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 lossyScale => _parent is null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);
        public Vector3 position
        {
            get => _parent is null ? _localPosition : _parent.position + Vector3.Scale(_localPosition, _parent.lossyScale);
            set => _localPosition = _parent is null ? value : Div(value - _parent.position, _parent.lossyScale);
        }

        /// <summary>Moves by <paramref name="translation"/> (no rotation in the stand-in, so local and world axes agree).</summary>
        public void Translate(Vector3 translation) => position += translation;

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        internal virtual void CopyFrom(Transform t) { _localPosition = t._localPosition; _localScale = t._localScale; }

        /// <summary>Swaps this Transform for <paramref name="t"/> (AddComponent&lt;RectTransform&gt;), keeping place and children.</summary>
        internal void ReplaceWith(Transform t)
        {
            var go = gameObject;
            t.CopyFrom(this);
            go._components[go._components.IndexOf(this)] = t;
            t.gameObject = go;
            go.transform = t;
            t._parent = _parent;
            if (_parent is not null) _parent._children[_parent._children.IndexOf(this)] = t;
            t._children.AddRange(_children);
            foreach (var c in _children) c._parent = t;
            _destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Here anchoredPosition is simply localPosition, and rect comes from sizeDelta and pivot
        /// alone. In Unity, anchoredPosition is measured from the anchors, and rect's size adds the
        /// anchors' span to sizeDelta. These match Unity only when the anchors meet in one point,
        /// and, for the position, only when that point is the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            if (t is RectTransform r) { sizeDelta = r.sizeDelta; pivot = r.pivot; }
        }
    }
}
