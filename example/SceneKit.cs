// The scene builders' toolkit: the objects, components and serialized values a Unity scene file would hold, made by
// code, plus the parts every scene has (camera, event system, inputs, sounds, dialogue, settings panel).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;

static class Kit
{
    const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly Assembly Game = typeof(GameManager).Assembly;

    /// <summary>References a scene gives an object of their own (a text, a button, a holder, a source...); the rest
    /// is left to the stand-in's blank placeholders.</summary>
    static readonly Type[] Own = { typeof(Transform), typeof(Graphic), typeof(Selectable), typeof(SpriteRenderer), typeof(AudioSource),
        typeof(StatDisplay), typeof(SatisfactionBar), typeof(SatisfactionDisplay), typeof(DaytimeActivityDisplay), typeof(VolumeBars), typeof(ShopReport) };

    #region Objects
    public static GameObject Go(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    public static GameObject Go(string name, GameObject parent, Vector3 position)
    {
        var go = Go(name, parent);
        go.transform.position = position;
        return go;
    }

    public static GameObject Prefab(string name) => EngineHost.CreatePrefab(name);

    public static RectTransform Rect(GameObject go) => go.AddComponent<RectTransform>();

    /// <summary>Adds T (on a new child when a name is given) with its own object for each UI-like reference, made under
    /// <paramref name="under"/> (e.g. the screen it shows) or under T's object.</summary>
    public static T Add<T>(GameObject go, string child = null, GameObject under = null) where T : Component
    {
        var c = (child == null ? go : Go(child, go)).AddComponent<T>();
        Fill(c, under);
        return c;
    }

    /// <summary>Adds T with those fields set (Set's pairs) before the rest is filled.</summary>
    public static T With<T>(GameObject go, params object[] pairs) where T : Component
    {
        var c = Set(go.AddComponent<T>(), pairs);
        Fill(c);
        return c;
    }

    /// <summary>As a scene file deserializes: null arrays and lists are empty, and each unset reference of an Own type
    /// is a child named after the field.</summary>
    public static void Fill(Component c, GameObject under = null)
    {
        for (var t = c.GetType(); t != null && t.Assembly == Game; t = t.BaseType)
            foreach (var f in t.GetFields(Declared))
            {
                if (f.IsStatic || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(c) != null) continue;
                var type = f.FieldType;
                if (type.IsArray) f.SetValue(c, Array.CreateInstance(type.GetElementType(), 0));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)) f.SetValue(c, Activator.CreateInstance(type));
                else if (Own.Any(o => o.IsAssignableFrom(type)))
                {
                    var go = Go(f.Name.TrimStart('_'), under ?? c.gameObject);
                    Component v = type == typeof(Transform) ? go.transform : type == typeof(RectTransform) ? Rect(go) : go.AddComponent(type);
                    if (type.Assembly == Game) Fill(v);
                    f.SetValue(c, v);
                }
            }
    }
    #endregion

    #region Serialized values
    static FieldInfo Field(Type t, string name)
    {
        for (; t != null; t = t.BaseType)
            if (t.GetField(name, Declared) is FieldInfo f) return f;
        throw new MissingFieldException(name);
    }

    /// <summary>Sets fields by name: Set(o, "_a", 1, "_b", x).</summary>
    public static T Set<T>(T o, params object[] pairs)
    {
        for (int i = 0; i < pairs.Length; i += 2) Field(o.GetType(), (string)pairs[i]).SetValue(o, pairs[i + 1]);
        return o;
    }

    public static T Get<T>(object o, string name) => (T)Field(o.GetType(), name).GetValue(o);

    public static Sprite[] Sprites(int count) => Enumerable.Range(0, count).Select(i => new Sprite { name = "Sprite" + i }).ToArray();

    public static AudioClip Clip(string name) => AudioClip.Create(name, 22050, 1, 44100, false);
    #endregion

    #region Listeners and animation events
    public static UnityAction Act(object target, string method) => (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method);

    public static Button On(this Button b, UnityAction a) { b.onClick.AddListener(a); return b; }

    public static Toggle On(this Toggle t, UnityAction<bool> a) { t.onValueChanged.AddListener(a); return t; }

    public static Button Btn(GameObject parent, string name, UnityAction onClick) => Add<Button>(parent, name).On(onClick);

    /// <summary>An Animator on go with its clip events: (trigger, delay, method) triples.</summary>
    public static Animator Anim(GameObject go, params object[] events)
    {
        var animator = go.AddComponent<Animator>();
        for (int i = 0; i < events.Length; i += 3) animator.AddEvent((string)events[i], Convert.ToSingle(events[i + 1]), (string)events[i + 2]);
        return animator;
    }

    /// <summary>A prefab whose clip ends by destroying it: SelfDestroyer called by the clip's last event.</summary>
    public static GameObject Fleeting(GameObject go, float seconds = 1f)
    {
        go.AddComponent<SelfDestroyer>();
        Anim(go, "", seconds, nameof(SelfDestroyer.DestroySelf));
        return go;
    }

    /// <summary>An EventTrigger entry on c's object: action when that event reaches it.</summary>
    public static T When<T>(this T c, EventTriggerType type, UnityAction action) where T : Component
    {
        var trigger = c.GetComponent<EventTrigger>() ?? c.gameObject.AddComponent<EventTrigger>();
        var entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddListener(_ => action());
        trigger.triggers.Add(entry);
        return c;
    }

    /// <summary>A tooltip shown while the pointer is over c.</summary>
    public static T Tip<T>(this T c, string key) where T : Component
    {
        With<TooltipOnHover>(c.gameObject, "_defaultKey", key);
        return c;
    }

    /// <summary>A gamepad shortcut on a button (its glyph shows while selected with a gamepad).</summary>
    public static Button Pad(this Button b, EUIShortcut shortcut)
    {
        var pad = With<GamepadButtonController>(b.gameObject, "_shortcut", shortcut, "_button", b);
        return b.When(EventTriggerType.Select, pad.OnSelect).When(EventTriggerType.Deselect, pad.OnDeselect);
    }
    #endregion

    #region Parts every scene has
    /// <summary>Camera (unless the scene's camera rig makes one), event system, player input with the inputs manager,
    /// keyboard commands and the sounds manager.</summary>
    public static void Basics(bool camera = true)
    {
        if (camera) Go("Main Camera").AddComponent<Camera>().tag = "MainCamera";
        var events = Go("EventSystem");
        events.AddComponent<EventSystem>();
        var module = events.AddComponent<InputSystemUIInputModule>();

        var inputs = Go("Inputs");
        var player = inputs.AddComponent<PlayerInput>();
        player.uiInputModule = module;
        var manager = Set(Add<InputsManager>(inputs), "_playerInput", player);
        player.AddControlsChangedHandler(manager.OnControlsChanged);
        // Actions named after their handler: OnUIMouseClick is "UI/MouseClick", OnPlayerShortcutA is "Player/ShortcutA".
        foreach (var m in typeof(InputsManager).GetMethods())
            if (m.GetParameters() is var p && p.Length == 1 && p[0].ParameterType == typeof(InputAction.CallbackContext))
            {
                string n = m.Name.Substring(2);
                player.AddActionHandler(n.StartsWith("UI") ? "UI/" + n.Substring(2) : "Player/" + n.Substring(6),
                    (Action<InputAction.CallbackContext>)Delegate.CreateDelegate(typeof(Action<InputAction.CallbackContext>), manager, m));
            }
        Add<KeyboardInputsManager>(inputs);

        // Interface colours and sprites (menu cards, HUD, shortcuts glyphs).
        Color positive = new Color(0.2f, 0.7f, 0.3f), negative = new Color(0.85f, 0.25f, 0.2f), neutral = new Color(0.9f, 0.7f, 0.2f);
        Set(Add<UIParameters>(Go("UIParameters")), "_colorPositive", positive, "_colorNegative", negative, "_colorMoney", new Color(1f, 0.8f, 0.2f),
            "_colorBackgroundPositive", positive, "_colorBackgroundNeutral", neutral, "_colorBackgroundNegative", negative,
            "_colorObjectivePositive", positive, "_colorObjectiveNeutral", neutral, "_colorObjectiveNegative", negative,
            "_buttonColors", Enum.GetValues<ECustomizationColor>().Skip(1).Select(c => new CustomizationButtonColor { Color = c, SpriteMain = new Sprite { name = c + "Main" }, SpriteClicked = new Sprite { name = c + "Clicked" } }).ToArray(),
            "_shopLevelSprites", Sprites(3),
            "_thoughtPreviewIcons", Enum.GetValues<EThoughtPreviewTheme>().Skip(1).Select(t => new ThoughtPreviewIcon { Theme = t, Icon = new Sprite { name = t.ToString() } }).ToArray(),
            "_gamepadShortcutIconLists", Enum.GetValues<EGamepadType>().Skip(1).Select(g => new GamepadShortcutIconList
            {
                GamepadType = g,
                ShortcutIcons = Enum.GetValues<EUIShortcut>().Skip(1).Select(s => new GamepadShortcutIcon { Shortcut = s, Icon = new Sprite { name = $"{g}{s}" }, IconColor = Color.white }).ToArray(),
            }).ToArray());

        var source = Prefab("SoundAudioSource");
        var audio = source.AddComponent<AudioSource>();
        Set(Add<SoundsManager>(Go("SoundsManager")),
            "_soundClips", Enum.GetValues<ESoundName>().Select(n => new SoundsManager.SoundClip { Name = n, Clip = Clip(n.ToString()) }).ToArray(),
            "_soundAudioSourcePrefab", With<SoundAudioSource>(source, "_audioSource", audio));
    }

    /// <summary>The dialogue box: "Delay" opens it after a beat, "Close" hands back once its clip ends.</summary>
    public static DialogueManager Dialogue(GameObject canvas)
    {
        var dialogue = Add<DialogueManager>(canvas, "Dialogue");
        Anim(dialogue.gameObject, "Delay", 1f, nameof(DialogueManager.OnAnimatorDelayEnd), "Close", 0.5f, nameof(DialogueManager.OnAnimatorCloseEnd))
            .updateMode = AnimatorUpdateMode.UnscaledTime; // it plays over the paused game
        return Set(dialogue, "_tanukiEmotionSprites",
            Enum.GetValues<ETanukiEmotion>().Select(e => new TanukiEmotionSprite { Emotion = e, Sprite = new Sprite { name = e.ToString() } }).ToArray());
    }

    /// <summary>The settings panel (menu and pause menu); back is the button closing it.</summary>
    public static MenuPanelSettings Settings(GameObject parent, bool active, Func<MenuPanelSettings, UnityAction> back)
    {
        var go = Go("PanelSettings", parent, active);
        Anim(go);
        var s = Add<MenuPanelSettings>(go);
        Set(s, "_volumeLevels", new[] { -80f, -30f, -20f, -12f, -6f, 0f }, "_cursorSpeedMultipliers", new[] { 0.5f, 0.75f, 1f, 1.5f, 2f },
            "_musicMixer", Host.MusicMixer, "_soundMixer", Host.SoundMixer,
            "_animationTrigger", "Settings");
        Set(Get<VolumeBars>(s, "_musicBars"), "_barsSprites", Sprites(6));
        Set(Get<VolumeBars>(s, "_soundsBars"), "_barsSprites", Sprites(6));
        Set(Get<VolumeBars>(s, "_cursorSpeedBars"), "_barsSprites", Sprites(5));
        Get<Toggle>(s, "_toggleFullscreen").On(s.OnFullscreenToggle);
        Get<Toggle>(s, "_toggleVillagerFollow").On(s.OnToggleVillagerFollow);
        Get<Toggle>(s, "_toggleVillagerZoom").On(s.OnToggleVillagerZoom);
        Get<Toggle>(s, "_toggleVillagerPause").On(s.OnToggleVillagerPause);
        Get<Toggle>(s, "_toggleBigCursor").On(s.OnToggleBigCursor);
        Get<TMPro.TMP_Dropdown>(s, "_resolutionDropdown").onValueChanged.AddListener(s.OnResolutionDropdownValueSelected);
        Get<TMPro.TMP_Dropdown>(s, "_languageDropdown").onValueChanged.AddListener(s.OnLanguageDropdownValueSelected);
        foreach (var n in new[] { "MusicDown", "MusicUp", "SoundsDown", "SoundsUp", "CursorSpeedDown", "CursorSpeedUp" })
            Btn(go, n, Act(s, "On" + n + "Clicked"));
        Btn(go, "SettingsBack", back(s)).Pad(EUIShortcut.Cancel);
        return Panel(s);
    }

    /// <summary>A menu panel's selectables are its own, the first one selected by default.</summary>
    public static T Panel<T>(T panel) where T : MenuPanel
    {
        var selectables = panel.GetComponentsInChildren<Selectable>(true);
        return Set(panel, "_selectables", selectables, "_defaultSelected", selectables.Take(1).Select(s => s.gameObject).ToArray());
    }
    #endregion
}
