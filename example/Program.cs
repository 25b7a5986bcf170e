// The start: the host's part that Unity's player and scene files would do. It points the engine stand-in at the
// shipped data and string table, registers a builder for each scene the code names, opens the menu and runs frames.
using System;
using System.Collections.Generic;
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public static class Host
{
    /// <summary>The data assets read from the output's Data folder, by asset name (the last Start's).</summary>
    public static Dictionary<string, ScriptableObject> Data { get; private set; }

    /// <summary>The project's two audio mixers (music, sounds), one asset each shared by every scene's settings panel.</summary>
    public static AudioMixer MusicMixer { get; private set; }
    public static AudioMixer SoundMixer { get; private set; }

    /// <summary>Loads the data, registers the three scenes and opens the menu (call EngineHost.Reset() first for a
    /// fresh start).</summary>
    public static void Start()
    {
        EngineHost.LocalizationFolder = Path.Combine(AppContext.BaseDirectory, "Localization");
        EngineHost.MousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f); // the pointer rests mid-screen
        Data = DataLoader.LoadAll(Path.Combine(AppContext.BaseDirectory, "Data"));
        MusicMixer = ScriptableObject.CreateInstance<AudioMixer>();
        SoundMixer = ScriptableObject.CreateInstance<AudioMixer>();
        SceneManager.RegisterScene(SceneTransitionManager.SCENE_MENU, SceneMenu.Build);
        SceneManager.RegisterScene(SceneTransitionManager.SCENE_GAME, SceneGame.Build);
        SceneManager.RegisterScene(SceneTransitionManager.SCENE_MENU_END, SceneEnd.Build);
        SceneManager.LoadScene(SceneTransitionManager.SCENE_MENU);
    }

    /// <summary>The value of a component's serialized field (e.g. the button a panel listens to), for tests.</summary>
    public static T Get<T>(object owner, string field) => Kit.Get<T>(owner, field);

    /// <summary>Sets a component's or asset's serialized field, as the scene or data would, for tests.</summary>
    public static void Set(object owner, string field, object value) => Kit.Set(owner, field, value);

    public static void Main(string[] args)
    {
        int i = Array.IndexOf(args, "--seconds");
        float seconds = i >= 0 && i + 1 < args.Length ? float.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture) : float.PositiveInfinity;
        Start();
        EngineHost.Run(seconds);
    }
}
