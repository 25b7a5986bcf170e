// The menu scene: the managers that live through every scene, the main menu and its panels.
using System;
using System.Linq;
using UnityEngine;
using static Kit;

static class SceneMenu
{
    /// <summary>
    /// Order counts: Basics supplies the event system, inputs and sounds manager, the managers kept
    /// across scenes come next, and the canvas panels come last so the main menu can be pointed at
    /// all five panels at the end.
    /// </summary>
    public static void Build()
    {
        Basics();
        MultiSceneManagers();
        // Add runs Fill, which gives MenuMusicManager's unset AudioSource field a child named
        // after the field without its leading underscore, here "audioSource"; Get reads that
        // source back so its clip and looping can be set.
        var music = Get<AudioSource>(Add<MenuMusicManager>(Go("MenuMusic")), "_audioSource");
        (music.clip, music.loop) = (Clip("MenuMusic"), true);

        var canvas = Go("Canvas");
        canvas.AddComponent<Canvas>();
        // Its panel fields are set at the end, once every panel exists.
        var menu = Add<MainMenuManager>(canvas, "MainMenu");

        // Main panel: Play (no save) and Continue both go through OnContinueButtonClicked.
        var main = Add<MenuPanelMain>(Go("PanelMain", canvas));
        Anim(main.gameObject);
        // Set stores the buttons' GameObjects, not their Button components.
        Set(main, "_playButton", Btn(main.gameObject, "PlayButton", main.OnContinueButtonClicked).gameObject,
            "_continueButton", Btn(main.gameObject, "ContinueButton", main.OnContinueButtonClicked).gameObject);
        // Act binds by method name, so "Credits" calls OnCreditsPanelButtonClicked;
        // Delegate.CreateDelegate throws if the panel has no such method.
        foreach (var n in new[] { "Missions", "Sandbox", "Settings", "Credits" })
            Btn(main.gameObject, n + "Button", Act(main, "On" + n + "PanelButtonClicked"));
        Btn(main.gameObject, "QuitButton", main.OnQuitButtonClicked);

        // Missions panel: one launch window per mission; Start (no save) or Continue/Restart (this mission's save).
        var missions = Add<MenuPanelMissions>(Go("PanelMissions", canvas));
        Anim(missions.gameObject);
        // Window i gets mission (EMissionName)i for i = 1 to 5; ToArray runs the lazy Select here,
        // so every window exists before the Back button is added and before Panel gathers the
        // selectables.
        var windows = Enumerable.Range(1, 5).Select(i =>
        {
            var window = Set(Add<MissionLaunchWindow>(missions.gameObject, "Mission" + i), "_mission", (EMissionName)i);
            var unlocked = Go("Mission" + i + "Unlocked", window.gameObject);
            var noSave = Go("Mission" + i + "NoSave", unlocked);
            var ongoing = Go("Mission" + i + "Ongoing", unlocked);
            // Restart calls the same panel handler as Start; only Continue goes through the
            // window.
            Btn(noSave, "Mission" + i + "Start", Act(missions, $"OnMission{i}ButtonClicked"));
            Btn(ongoing, "Mission" + i + "Continue", window.OnMissionContinueButtonClicked);
            Btn(ongoing, "Mission" + i + "Restart", Act(missions, $"OnMission{i}ButtonClicked"));
            // Both button holders sit under the unlocked holder, so deactivating that holder also
            // hides both button groups.
            return Set(window, "_unlocked", unlocked, "_noSaveButtons", noSave, "_ongoingButtons", ongoing);
        }).ToArray();
        Btn(missions.gameObject, "MissionsBack", missions.OnButtonBackToMainClicked).Pad(EUIShortcut.Cancel);
        Panel(Set(missions, "_missionLaunchWindows", windows, "_animationTrigger", "Missions"));

        // Sandbox panel: Start when never played, Continue/Restart once played, for each mode.
        var sandbox = Add<MenuPanelSandbox>(Go("PanelSandbox", canvas));
        Anim(sandbox.gameObject);
        foreach (var mode in new[] { "Builder", "Planner" })
        {
            var unplayed = Go("Sandbox" + mode + "Unplayed", sandbox.gameObject);
            var played = Go("Sandbox" + mode + "Played", sandbox.gameObject);
            Btn(unplayed, "Sandbox" + mode + "Start", Act(sandbox, $"OnSandbox{mode}StartButtonClicked"));
            Btn(played, "Sandbox" + mode + "Continue", Act(sandbox, $"OnSandbox{mode}ContinueButtonClicked"));
            Btn(played, "Sandbox" + mode + "Restart", Act(sandbox, $"OnSandbox{mode}StartButtonClicked"));
            // Field names are built from the mode, "Builder" giving "_builderUnplayed" and
            // "_builderPlayed"; a name MenuPanelSandbox lacks makes Set throw
            // MissingFieldException.
            Set(sandbox, $"_{mode.ToLower()}Unplayed", unplayed, $"_{mode.ToLower()}Played", played);
        }
        Btn(sandbox.gameObject, "SandboxBack", sandbox.OnButtonBackToMainClicked).Pad(EUIShortcut.Cancel);
        Panel(Set(sandbox, "_animationTrigger", "Sandbox"));

        // Settings wires its own controls and calls Panel itself; the lambda picks the back
        // handler from the panel it has just made.
        var settings = Settings(canvas, true, s => s.OnButtonBackToMainClicked);

        var credits = Add<MenuPanelCredits>(Go("PanelCredits", canvas));
        Anim(credits.gameObject);
        Btn(credits.gameObject, "DiscordButton", credits.OnDiscordButtonClicked);
        Btn(credits.gameObject, "CreditsBack", credits.OnButtonBackToMainClicked).Pad(EUIShortcut.Cancel);
        Panel(Set(credits, "_animationTrigger", "Credits"));

        // Main's selectables are gathered here, with all of its buttons in place; the first one in
        // hierarchy order becomes its default selection.
        Panel(main);
        Set(menu, "_panelMain", main, "_panelMission", missions, "_panelSettings", settings, "_panelCredit", credits, "_panelSandbox", sandbox);
    }

    /// <summary>The managers kept through scene loads (SingletonMultiScene), each on its own object, and Steam.</summary>
    static void MultiSceneManagers()
    {
        Add<SaveManager>(Go("SaveManager"));
        // Only mission assets whose names parse as EMissionName are kept, sorted by that enum
        // value.
        Set(Add<MissionParameters>(Go("MissionParameters")), "_missionsData", Host.Data.Values.OfType<MissionData>()
            .Where(m => Enum.TryParse<EMissionName>(m.name, out _))
            .Select(m => new NamedMissionData { Name = Enum.Parse<EMissionName>(m.name), Data = m }).OrderBy(m => m.Name).ToArray());
        Set(Add<TimeManager>(Go("TimeManager")), "_daytimeSpeeds", new[]
        {
            new daytimeSpeed { Name = EdaytimeSpeedName.Paused, Speed = 0f }, new daytimeSpeed { Name = EdaytimeSpeedName.Normal, Speed = 1f },
            new daytimeSpeed { Name = EdaytimeSpeedName.Fast, Speed = 2f }, new daytimeSpeed { Name = EdaytimeSpeedName.VeryFast, Speed = 4f },
        });
        Set(Add<LocalizationManager>(Go("LocalizationManager")), "_localeKeys", new[] { new LocaleKey { LocaleName = "English (en)", LocalizationKey = "LANGUAGE_ENGLISH" } });
        var transition = Add<SceneTransitionManager>(Go("SceneTransition"));
        Anim(transition.gameObject);
        // Each device family gets its own list of loading-hint keys, and the lists differ in
        // length.
        Set(transition, "_keyboardHintKeys", new[] { "HINT_LOADING_KEYBOARD_1", "HINT_LOADING_KEYBOARD_2" },
            "_gamepadHintKeys", new[] { "HINT_LOADING_GAMEPAD_1", "HINT_LOADING_GAMEPAD_2" },
            "_playstationHintKeys", new[] { "HINT_LOADING_PLAYSTATION_1" }, "_switchHintKeys", new[] { "HINT_LOADING_SWITCH_1" });
        Add<CursorManager>(Go("Cursor"));
        Add<ProgressManager>(Go("ProgressManager"));
        Set(Add<RumbleManager>(Go("RumbleManager")), "_rumbleBuildData", new Vector3(0.3f, 0.3f, 0.2f), "_rumbleDestroyData", new Vector3(0.5f, 0.5f, 0.3f),
            "_rumbleCatData", new Vector3(0.2f, 0.1f, 0.2f), "_rumbleTrashData", new Vector3(0.2f, 0.2f, 0.1f),
            "_rumbleTanukiData", new Vector3(0.5f, 0.5f, 0.3f), "_rumbleWinData", new Vector3(0.8f, 0.8f, 0.5f));
        // The component is added by its runtime type rather than through Add, so Fill does not run
        // on it.
        Go("AchievementsManager").AddComponent(typeof(GameManager).Assembly.GetType("AchievementsManager")); // internal class
        Go("SteamManager").AddComponent<SteamManager>();
    }
}
