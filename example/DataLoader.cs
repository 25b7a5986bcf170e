using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Reads the shipped data assets as the engine would deserialize them: each <c>Data/&lt;Type&gt;/&lt;Name&gt;.json</c>
    /// becomes a ScriptableObject of that type named after the file, filled with JsonUtility. A field that
    /// refers to another asset holds that asset's name in the JSON and is resolved once every asset is read;
    /// art (Sprite, AudioClip, Material, ...) gets a blank placeholder; a TextAsset named in the JSON comes
    /// from the <c>.txt</c> file of that name. Prefab references (components, GameObjects) are left for the
    /// scene builders.
    /// </summary>
    public static class DataLoader
    {
        static readonly Dictionary<string, UnityEngine.Object> _assets = new();
        static readonly Assembly _game = typeof(MissionData).Assembly;
        static string _folder;

        public static string DefaultFolder => Path.Combine(AppContext.BaseDirectory, "Data");

        public static Dictionary<string, ScriptableObject> LoadAll(string dataFolder = null)
        {
            _folder = dataFolder ?? DefaultFolder;
            _assets.Clear();
            var read = new List<(ScriptableObject asset, JObject json)>();
            var types = _game.GetTypes().Where(t => typeof(ScriptableObject).IsAssignableFrom(t)).ToDictionary(t => t.Name);
            foreach (string file in Directory.GetFiles(_folder, "*.*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                if (file.EndsWith(".txt"))
                {
                    _assets[name] = new TextAsset(File.ReadAllText(file)) { name = name };
                }
                else if (file.EndsWith(".json") && types.TryGetValue(Path.GetFileName(Path.GetDirectoryName(file)), out Type type))
                {
                    var asset = ScriptableObject.CreateInstance(type);
                    asset.name = name;
                    string text = File.ReadAllText(file);
                    JsonUtility.FromJsonOverwrite(text, asset); // skips the asset references, as Unity's JsonUtility does
                    read.Add((asset, JObject.Parse(text)));
                    _assets[name] = asset;
                }
            }
            foreach (var (asset, json) in read)
                Resolve(asset, asset.GetType(), json);
            return _assets.Values.OfType<ScriptableObject>().ToDictionary(a => a.name);
        }

        /// <summary>The asset of that name; (re)loads the default folder when nothing is loaded or the asset was destroyed.</summary>
        public static T Get<T>(string name) where T : UnityEngine.Object
        {
            if (!_assets.TryGetValue(name, out var asset) || asset == null)
            {
                LoadAll(_folder);
                asset = _assets[name];
            }
            return (T)asset;
        }

        /// <summary>Every loaded asset of that type, by name order.</summary>
        public static T[] GetAll<T>() where T : UnityEngine.Object
        {
            if (_assets.Count == 0 || _assets.Values.Any(a => a == null)) LoadAll(_folder);
            return _assets.Values.OfType<T>().OrderBy(a => a.name, StringComparer.Ordinal).ToArray();
        }

        // Serialized fields as Unity picks them: public or [SerializeField], not [NonSerialized], base classes included.
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)))
                        yield return f;
        }

        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        static bool IsAsset(Type t) => typeof(UnityEngine.Object).IsAssignableFrom(t);
        static bool IsNested(Type t) => t.Assembly == _game && !t.IsEnum && !IsAsset(t);

        // Sets the referenced assets and art placeholders, and gives null arrays/lists/strings Unity's empty value.
        static void Resolve(object target, Type type, JObject json)
        {
            foreach (var f in SerializedFields(type))
                f.SetValue(target, Value(f.FieldType, f.GetValue(target), json?[f.Name]));
        }

        static object Value(Type type, object current, JToken token)
        {
            if (IsAsset(type)) return Reference(type, current, token);
            Type element = ElementType(type);
            if (element != null)
            {
                var list = (IList)current;
                if (token is JArray array && (IsAsset(element) || IsNested(element)))
                {
                    var items = array.Select((item, i) => Value(element, list != null && i < list.Count ? list[i] : null, item)).ToList();
                    list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                    for (int i = 0; i < items.Count; i++)
                        if (type.IsArray) list[i] = items[i]; else list.Add(items[i]);
                }
                return list ?? (type.IsArray ? Array.CreateInstance(element, 0) : (IList)Activator.CreateInstance(type));
            }
            if (IsNested(type))
            {
                object value = current ?? Activator.CreateInstance(type);
                Resolve(value, type, token as JObject);
                return value;
            }
            return type == typeof(string) ? current ?? "" : current;
        }

        static object Reference(Type type, object current, JToken token)
        {
            if (token?.Type == JTokenType.String)
            {
                string name = (string)token;
                if (_assets.TryGetValue(name, out var asset) && type.IsInstanceOfType(asset)) return asset;
                throw new InvalidDataException($"Data asset '{name}' ({type.Name}) not found in {_folder}");
            }
            if (current != null || typeof(ScriptableObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
                return current;
            var blank = (UnityEngine.Object)Activator.CreateInstance(type, true);
            blank.name = "";
            return blank;
        }
    }
}
