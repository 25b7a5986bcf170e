// Stand-in for what Unity's player does around the game: the host-facing part of the engine stand-in (frames,
// reset between tests, prefabs, pointer and keys).
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host-facing part of the stand-in: frames, scenes' objects, input.</summary>
    public static class EngineHost
    {
        /// <summary>Set by <see cref="Application.Quit"/>; ends <see cref="Run"/>.</summary>
        public static bool QuitRequested { get; set; }
        /// <summary>Folder of the <c>MainStringTable.&lt;code&gt;.json</c> string tables.</summary>
        public static string LocalizationFolder { get; set; }
        /// <summary>Input.mousePosition (screen pixels).</summary>
        public static Vector3 MousePosition { get => Input.mousePosition; set => Input.mousePosition = value; }
        /// <summary>Input.mouseScrollDelta for the next frame (cleared at its end, as a wheel notch).</summary>
        public static Vector2 ScrollDelta { get => Input.mouseScrollDelta; set => Input.mouseScrollDelta = value; }

        /// <summary>Destroys every object and forgets scenes, prefabs, Time, Input and the PlayerPrefs cache (scene builders stay).</summary>
        public static void Reset()
        {
            Engine.Reset();
            SceneManager.Reset();
            Time._time = Time._unscaledTime = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Input.Reset();
            Physics2D.Reset();
            PlayerPrefs.Forget();
            UnityEngine.InputSystem.InputSystem.HostReset();
            EventSystems.EventSystem.HostReset();
            Localization.Settings.LocalizationSettings.HostReset();
            QuitRequested = false;
        }

        /// <summary>One frame of <paramref name="seconds"/>: input update, Start, triggers, Update, coroutines, animation events, LateUpdate, end-of-frame coroutines, destroys, scene load.</summary>
        public static void Step(float seconds = 1f / 60f) => Engine.Step(seconds);

        /// <summary>Steps frames until <paramref name="seconds"/> have passed or the game quits.</summary>
        public static void Run(float seconds, float frame = 1f / 60f)
        {
            for (double t = 0; t < seconds - 1e-6 && !QuitRequested; t += frame) Step(frame);
        }

        /// <summary>An asset GameObject: outside every scene, no lifecycle; clone it with Object.Instantiate.</summary>
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            Engine.MakePrefab(go);
            return go;
        }

        /// <summary>Left press and release on <paramref name="go"/> as the EventSystem would (pointer down/up/click handlers;
        /// a Button's onClick, a Toggle toggles).</summary>
        public static void Click(GameObject go) => EventSystems.EventSystem.HostClick(go);
        /// <summary>The pointer moves onto <paramref name="go"/> (pointer exit from the previous one, enter on it and its parents).</summary>
        public static void PointerEnter(GameObject go) => EventSystems.EventSystem.HostPointerEnter(go);
        public static void PointerExit(GameObject go) => EventSystems.EventSystem.HostPointerExit(go);

        /// <summary>Input.GetKeyDown(key) is true during the next frame.</summary>
        public static void PressKey(KeyCode key) => Input.Press(key);

        /// <summary>OnApplicationFocus(hasFocus) to every live behaviour.</summary>
        public static void Focus(bool hasFocus) => Engine.Broadcast("OnApplicationFocus", hasFocus);
    }
}
