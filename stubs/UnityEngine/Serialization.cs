// Stand-in for Unity's serialization rules, JsonUtility (handed on to Newtonsoft.Json) and PlayerPrefs
// (kept in a JSON file under Application.persistentDataPath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal static class UnitySerialization
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Type[] EngineBases = { typeof(object), typeof(ValueType), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };
        static readonly Dictionary<(Type, bool), FieldInfo[]> _unity = new Dictionary<(Type, bool), FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> _all = new Dictionary<Type, FieldInfo[]>();

        static IEnumerable<Type> Chain(Type t) { for (; t != null && Array.IndexOf(EngineBases, t) < 0; t = t.BaseType) yield return t; }

        /// <summary>Unity's serialized fields: public, or marked [SerializeField]; not static, readonly or [NonSerialized];
        /// of a type Unity serializes. <paramref name="objects"/>: whether UnityEngine.Object references count.</summary>
        internal static FieldInfo[] UnityFields(Type type, bool objects)
        {
            if (_unity.TryGetValue((type, objects), out var fs)) return fs;
            fs = Chain(type).Reverse().SelectMany(t => t.GetFields(Declared))
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && IsSerializable(f.FieldType, objects, 0))
                .ToArray();
            return _unity[(type, objects)] = fs;
        }

        /// <summary>Every instance field below the engine's base classes (the stand-in's own components).</summary>
        internal static FieldInfo[] AllFields(Type type)
        {
            if (!_all.TryGetValue(type, out var fs)) _all[type] = fs = Chain(type).SelectMany(t => t.GetFields(Declared)).ToArray();
            return fs;
        }

        internal static bool IsSerializable(Type t, bool objects, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return objects;
            if (depth == 0 && t.IsArray && t.GetArrayRank() == 1) return IsSerializable(t.GetElementType(), objects, 1);
            if (depth == 0 && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0], objects, 1);
            if ((t.Namespace ?? "").StartsWith("System") || t.IsAbstract || t.IsInterface) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Assembly == typeof(Object).Assembly) || typeof(Events.UnityEventBase).IsAssignableFrom(t);
        }

        /// <summary>Newtonsoft contracts with Unity's rules: serialized fields only; Object references skipped; a null string,
        /// list or nested object is written as Unity writes it ("", [], an object of defaults).</summary>
        sealed class UnityResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) => UnityFields(t, false).GroupBy(f => f.Name).Select(g => (MemberInfo)g.Last()).ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                p.ValueProvider = new NotNull(p.ValueProvider, ((FieldInfo)member).FieldType);
                return p;
            }
        }
        sealed class NotNull : IValueProvider
        {
            readonly IValueProvider _inner; readonly Type _type;
            public NotNull(IValueProvider inner, Type type) { _inner = inner; _type = type; }
            public void SetValue(object target, object value) => _inner.SetValue(target, value);
            public object GetValue(object target) => _inner.GetValue(target) ?? (_type == typeof(string) ? "" : _type.IsArray ? Array.CreateInstance(_type.GetElementType(), 0) : Activator.CreateInstance(_type, true));
        }

        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, UnitySerialization.Settings);
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonConvert.DeserializeObject<T>(json, UnitySerialization.Settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, UnitySerialization.Settings);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;
        static string _path;

        /// <summary>The values of the current data folder (read again when the folder changes).</summary>
        static Dictionary<string, string> Values
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (_values == null || path != _path)
                {
                    _path = path;
                    _values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return _values;
            }
        }
        internal static void Forget() => _values = null;

        /// <summary>
        /// Values are kept as text, so GetInt parses whatever string the key holds and throws on
        /// text that is not a number, and GetString returns an int's digits. Unity keeps ints and
        /// strings apart and returns the default when the types don't match.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        /// <summary>Writes the file (every change also writes it, as the player's quit would).</summary>
        public static void Save() { var values = Values; File.WriteAllText(_path, JsonConvert.SerializeObject(values)); }
    }
}
