// Test helpers: each test starts the game as its player would (the start's own Host and scene builders), in a save
// folder of its own, with Random seeded; then clicks, presses and steps frames as the player does.
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using System.Reflection;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    /// <summary>What the game logs (the engine logs an exception thrown in a frame and goes on, as Unity does).</summary>
    protected readonly StringWriter Log = new StringWriter();
    readonly TextWriter _standardError = Console.Error;

    protected GameTest()
    {
        Console.SetError(Log);
        Directory.CreateDirectory(SaveFolder);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", SaveFolder);
        SteamUserStats.ResetAllStats(true);
        Restart();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.Delete(SaveFolder, true);
        Console.SetError(_standardError);
        Assert.DoesNotContain("Exception: ", Log.ToString());
    }

    static readonly FieldInfo[] Statics = typeof(GameManager).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => { RuntimeHelpers.RunClassConstructor(t.TypeHandle); return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly); })
        .Where(f => !f.IsLiteral).ToArray();

    /// <summary>The game's static fields as a new process has them, before any test ran the game (its read-only
    /// collections all start empty).</summary>
    static readonly (FieldInfo Field, object Value)[] FirstStatics = Statics.Where(f => !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();
    static readonly FieldInfo[] StaticCollections = Statics.Where(f => f.IsInitOnly && f.GetValue(null) is ICollection).ToArray();

    /// <summary>A new run of the game on the same save folder: the engine and the game's static state are
    /// forgotten, as when the process ends, then the start opens the menu.</summary>
    protected static void Restart(int seed = 1)
    {
        EngineHost.Reset();
        foreach (var (field, value) in FirstStatics)
            field.SetValue(null, value is Array array ? array.Clone() : value is ICollection ? Activator.CreateInstance(value.GetType(), value) : value);
        foreach (var field in StaticCollections)
            field.FieldType.GetMethod("Clear", Type.EmptyTypes).Invoke(field.GetValue(null), null);
        UnityEngine.Random.InitState(seed);
        Host.Start();
        Frames(3);
    }

    protected static void Frames(int count = 1)
    {
        for (int i = 0; i < count; i++) EngineHost.Step();
    }

    protected static void Seconds(float seconds) => EngineHost.Run(seconds);

    /// <summary>Steps frames until the condition holds (at most <paramref name="seconds"/> of play), and asserts it does.</summary>
    protected static void Until(Func<bool> condition, float seconds = 30f)
    {
        for (float t = 0; t < seconds && !condition(); t += 1f / 60f) EngineHost.Step();
        Assert.True(condition());
    }

    protected static GameObject Find(string name)
    {
        var go = GameObject.Find(name);
        Assert.True(go != null, name + " is not shown");
        return go;
    }

    /// <summary>A click on the active object of that name, then a few frames.</summary>
    protected static void Click(string name) => Click(Find(name));

    protected static void Click(Component component) => Click(component.gameObject);

    protected static void Click(GameObject go)
    {
        EngineHost.Click(go);
        Frames(3);
    }

    protected static T One<T>() where T : Object => Object.FindObjectOfType<T>();

    protected static bool Shown(string name) => GameObject.Find(name) != null;

    protected static string Text(object owner, string field) => Field<TMP_Text>(owner, field).text;

    protected static T Field<T>(object owner, string name) => Host.Get<T>(owner, name);

    /// <summary>A serialized setting of the game's, as its scene or data would give it.</summary>
    protected static void SetField(object owner, string name, object value) => Host.Set(owner, name, value);

    protected static string SceneName => SceneManager.GetActiveScene().name;

    /// <summary>Main menu → Missions → Mission n → Start, through the intro dialogue and panel, to the first management day.</summary>
    protected static void StartMission(int mission)
    {
        Click("MissionsButton");
        Click($"Mission{mission}Start");
        ToManagement("IntroStart");
    }

    /// <summary>Main menu → Sandbox → Start of that mode, to its first management day.</summary>
    protected static void StartSandbox(string mode)
    {
        Click("SandboxButton");
        Click($"Sandbox{mode}Start");
        ToManagement("IntroSandboxStart");
    }

    /// <summary>Clicks through the dialogue, then the intro panel's start button, to the first management day.</summary>
    protected static void ToManagement(string introButton)
    {
        Until(() => SceneName == "GameScene");
        Frames(2);
        Until(() => DialogueManager.IsShowingDialogue || GameObject.Find(introButton) != null);
        SkipDialogue();
        Until(() => GameObject.Find(introButton) != null);
        Click(introButton);
        Until(() => GameManager.GameState == EGameState.Management);
    }

    /// <summary>New building → the card shown after that many right arrow clicks (left ones if negative) → OK → the
    /// customization's end, closing the window that the day's first shop or service building opens.</summary>
    protected static void Place(int rightClicks = 0)
    {
        Click("newBuildingButton");
        for (int i = 0; i < Math.Abs(rightClicks); i++) Click(rightClicks > 0 ? "SelectionRight" : "SelectionLeft");
        Click("okButton");
        Click("CustomizationEnd");
        foreach (var window in new[] { "ShopRecipeWindowClose", "ShopSelectionWindowClose", "ServiceWindowClose" })
            if (GameObject.Find(window) is GameObject go) Click(go);
    }

    /// <summary>Start day, the tutorial (if any) read.</summary>
    protected static void StartDay()
    {
        Click("startDayButton");
        SkipDialogue();
    }

    /// <summary>x4 (key 3) until every villager has left.</summary>
    protected static void EndDay()
    {
        EngineHost.PressKey(KeyCode.Alpha3);
        Until(() => !DaytimeManager.IsDayOngoing, 300);
    }

    /// <summary>The report closed, through the transition, to the next management day (the mission is saved then).</summary>
    protected static void NextDay()
    {
        int day = GameManager.Day;
        Click("ReportEnd");
        Until(() => GameManager.Day == day + 1 && GameManager.GameState == EGameState.Management);
    }

    /// <summary>A whole day: started, played at x4 to the daily report, then the next management day.</summary>
    protected static void PlayDay()
    {
        StartDay();
        EndDay();
        Until(() => GameManager.GameState == EGameState.DailyReport);
        NextDay();
    }

    /// <summary>Clicks until the dialogue on screen has ended, as the player reads on.</summary>
    protected static void SkipDialogue()
    {
        for (int i = 0; i < 40 && DialogueManager.IsShowingDialogue; i++)
        {
            MouseClick();
            Seconds(0.3f);
        }
        Assert.False(DialogueManager.IsShowingDialogue);
    }

    /// <summary>A mouse click anywhere, through the player's input (what moves a dialogue on).</summary>
    protected static void MouseClick()
    {
        var input = One<UnityEngine.InputSystem.PlayerInput>();
        input.Trigger("UI/MouseClick", true);
        Frames(1);
        input.Trigger("UI/MouseClick", false);
    }
}
