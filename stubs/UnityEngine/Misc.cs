// Stand-in for UnityEngine's small parts: assets, attributes, Debug, Application, Screen, Cursor, the old Input
// class, KeyCode and UnityEvent.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Material : Object { }
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, P = 112 }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard error, with a "Warning: ", "Error: " or "Exception: " prefix on the
        /// others, rather than to Unity's Console and player log.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    public static class Application
    {
        /// <summary><c>$GAME_DATA_DIR</c> if set, else a folder under the user's local application data.</summary>
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TownShopsGame");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        /// <summary>
        /// Only raises a flag for the host to act on; in Unity, Quit ends the running player.
        /// </summary>
        public static void Quit() => EngineHost.QuitRequested = true;
        /// <summary>
        /// Only logs the URL; Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public override string ToString() => $"{width} x {height}";
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1920 x 1080 display, whereas Unity reports the actual monitor.
        /// </summary>
        static readonly Resolution Monitor = new Resolution { width = 1920, height = 1080 };
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution => Monitor;
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720 }, new Resolution { width = 1366, height = 768 },
            new Resolution { width = 1600, height = 900 }, Monitor,
        };
        /// <summary>
        /// Takes effect at once; in Unity the resolution switch happens only once the current frame
        /// is finished.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    /// <summary>The old input class; the host presses keys and moves the mouse through <see cref="EngineHost"/>.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static Vector2 mouseScrollDelta { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        internal static void Press(KeyCode key) => _down.Add(key);
        internal static void EndFrame() { _down.Clear(); mouseScrollDelta = Vector2.zero; }
        internal static void Reset() { EndFrame(); mousePosition = Vector3.zero; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) => m_Type1 = requiredComponent2;
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) => m_Type2 = requiredComponent3;
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners in call order; Instantiate copies them, re-aiming those whose target is inside the cloned hierarchy.</summary>
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> _listeners = new List<Delegate>();
        public void RemoveAllListeners() => _listeners.Clear();
        internal UnityEventBase Clone(IDictionary<object, object> map)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var d in _listeners)
                e._listeners.Add(d.Target is Object o && map.TryGetValue(o, out var n) ? Delegate.CreateDelegate(d.GetType(), n, d.Method) : d);
            return e;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void RemoveListener(UnityAction call) => _listeners.Remove(call);
        public void Invoke() { foreach (UnityAction a in _listeners.ToArray()) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => _listeners.Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in _listeners.ToArray()) a(arg0); }
    }
}
