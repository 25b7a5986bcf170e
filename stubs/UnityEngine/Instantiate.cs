// Stand-in for UnityEngine's Object.Instantiate: clones a whole GameObject hierarchy, copying serialized
// fields and remapping references that point inside the original hierarchy to the clone's counterparts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static T Instantiate<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            switch (original)
            {
                case GameObject go: return (T)(Object)CloneTree(go, parent, position, map);
                case Component c: CloneTree(c.gameObject, parent, position, map); return (T)map[c];
                default:
                    var copy = (T)Activator.CreateInstance(original.GetType(), true);
                    CopyFields(original, copy, map, 0);
                    copy.name = original.name + "(Clone)";
                    return copy;
            }
        }

        static GameObject CloneTree(GameObject original, Transform parent, Vector3? position, Dictionary<object, object> map)
        {
            var root = Shell(original, map);
            root.name = original.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component src && src is not Transform) CopyFields(src, pair.Value, map, 0);
            if (parent is null) root.transform._localPosition = original.transform.position;
            else
            {
                root.transform._parent = parent;
                parent._children.Add(root.transform);
                foreach (var g in root.Tree()) g._scene = parent.gameObject._scene;
                if (parent.gameObject._isPrefab) Engine.MakePrefab(root);
            }
            if (position is Vector3 p) root.transform.position = p;
            foreach (var g in root.Tree()) foreach (var c in g._components.ToArray()) Engine.ComponentAdded(c);
            return root;
        }

        /// <summary>The new objects and components (no lifecycle yet), with transforms laid out like the original's.</summary>
        static GameObject Shell(GameObject original, Dictionary<object, object> map)
        {
            var go = original.transform is RectTransform ? new GameObject(original.name, typeof(RectTransform)) : new GameObject(original.name);
            go._activeSelf = original._activeSelf;
            go.tag = original.tag;
            go.layer = original.layer;
            go.transform.CopyFrom(original.transform);
            map[original] = go;
            map[original.transform] = go.transform;
            foreach (var c in original._components)
                if (c is not Transform)
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(copy);
                    map[c] = copy;
                }
            foreach (var child in original.transform._children)
            {
                var t = Shell(child.gameObject, map).transform;
                t._parent = go.transform;
                go.transform._children.Add(t);
            }
            return go;
        }

        /// <summary>Serialized fields for the game's types (Unity's rule); every field for the stand-in's own components.</summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            var fields = src.GetType().Assembly == typeof(Object).Assembly && src is Object ? UnitySerialization.AllFields(src.GetType()) : UnitySerialization.UnityFields(src.GetType(), true);
            foreach (var f in fields) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            if (src is Behaviour b) ((Behaviour)dst)._enabled = b._enabled;
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case UnityEventBase e: return e.Clone(map);
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return arr;
                case IDictionary d:
                    var dict = (IDictionary)Activator.CreateInstance(v.GetType());
                    foreach (DictionaryEntry en in d) dict[en.Key] = CopyValue(en.Value, map, depth);
                    return dict;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(CopyValue(x, map, depth));
                    return list;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || depth >= 10 || !t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace?.StartsWith("System") == true || t.Assembly == typeof(Object).Assembly) return v;
            var copy = t.IsValueType ? v : Activator.CreateInstance(t, true);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
