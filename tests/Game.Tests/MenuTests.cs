// The menus as the player goes through them: main menu and its panels, settings, credits, the pause menu, the
// string table and the end scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test gets a fresh save folder and an open menu from the GameTest constructor. Every Restart
/// inside a test carries over only what the earlier run wrote to disk.
/// </summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Find asserts the object is active, so a hidden control fails the test instead of reading
    /// false. A shown control can still be not interactable, which is what MainMenu checks panel by
    /// panel.
    /// </summary>
    static bool Interactable(string name) => Find(name).GetComponent<Selectable>().interactable;

    /// <summary>A mission save whose street meets the objectives, continued in a new run: won on its first day, to the outro.</summary>
    static void WinSavedMission(EMissionName mission, params (EClientType, int)[] people)
    {
        // The save is written before Restart so the new run opens its menu with the file already
        // on disk. MainMenu shows the Continue button appearing only after a Restart.
        Saves.WriteMission(mission, people);
        Restart();
        Click("ContinueButton");
        ToManagement("IntroStart");
        Until(() => DialogueManager.IsShowingDialogue); // the win animation, then the outro dialogue
        SkipDialogue();
        // The outro panel's buttons are what callers click next, so this wait is the helper's end
        // point.
        Until(() => Shown("OutroWinPanel"));
    }

    /// <summary>
    /// Find asserts that Mission{n} is active, so callers open the missions panel first. The title
    /// is read through the window's private _textTitle field via Host.Get.
    /// </summary>
    static string Title(int mission) => Field<TMP_Text>(Find("Mission" + mission).GetComponent<MissionLaunchWindow>(), "_textTitle").text;

    [Fact]
    public void MainMenu()
    {
        Assert.Equal("MenuScene", SceneName);
        Assert.True(Shown("PlayButton") && !Shown("ContinueButton"));
        // Each tuple is a panel's open button, a control inside that panel and its back button.
        // The inside control is interactable only while its panel is open, and Play is not
        // interactable during that time.
        foreach (var (open, inside, back) in new[] { ("MissionsButton", "Mission1Start", "MissionsBack"), ("SandboxButton", "SandboxBuilderStart", "SandboxBack"),
            ("SettingsButton", "MusicUp", "SettingsBack"), ("CreditsButton", "DiscordButton", "CreditsBack") })
        {
            Assert.False(Interactable(inside));
            Click(open);
            Assert.True(Interactable(inside));
            Assert.False(Interactable("PlayButton"));
            Click(back);
            Assert.False(Interactable(inside));
            Assert.True(Interactable("PlayButton"));
        }

        // With no mission save, Play starts Mission1 directly. The mission save that this run
        // leaves behind is what turns Play into Continue after the next Restart.
        Click("PlayButton");
        Until(() => SceneName == "GameScene");
        Assert.Equal(EMissionName.Mission1, MissionParameters.CurrentMissionName);

        Restart(); // the mission save now exists: Continue takes its place
        Assert.True(Shown("ContinueButton") && !Shown("PlayButton"));
        // Mission3 overwrites the save left by the Play run, so the Continue below proves the file
        // is loaded rather than the last mission played.
        Saves.WriteMission(EMissionName.Mission3, (EClientType.Young, 1));
        Restart();
        Click("ContinueButton");
        ToManagement("IntroStart");
        Assert.Equal(EMissionName.Mission3, MissionParameters.CurrentMissionName);

        Restart();
        // EngineHost records the quit request instead of ending the process, so the test can read
        // the flag afterwards.
        Click("QuitButton");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void MissionsPanel()
    {
        Click("MissionsButton");
        // On a fresh install only mission 1 can be started: it has no Continue, and mission 2 is
        // not unlocked.
        Assert.True(Shown("Mission1Start") && !Shown("Mission1Continue") && !Shown("Mission2Unlocked"));
        Assert.Equal("A new street", Title(1));

        Click("Mission1Start");
        ToManagement("IntroStart");
        Assert.Equal(EMissionName.Mission1, MissionParameters.CurrentMissionName);

        ProgressManager.SetMissionProgress(EMissionName.Mission1, true, false); // as the win writes it
        // Progress is kept in the global save, so it must reach disk before Restart; otherwise the
        // next run would start with mission 1 unwon.
        SaveManager.SaveGlobal();
        Restart();
        Click("MissionsButton");
        // A win on mission 1 shows mission 2 as unlocked and startable while mission 3 stays
        // locked. Mission 1 itself now offers Continue instead of Start.
        Assert.True(Shown("Mission2Unlocked") && Shown("Mission2Start") && !Shown("Mission3Unlocked"));
        Assert.True(Shown("Mission1Continue") && !Shown("Mission1Start"));
        Assert.Equal(UIParameters.CheckMissionYes, Field<Image>(Find("Mission1").GetComponent<MissionLaunchWindow>(), "_checkmarkMain").sprite);

        Click("Mission1Continue");
        Until(() => SceneName == "GameScene");
        Frames(2);
        Assert.Equal(EMissionName.Mission1, MissionParameters.CurrentMissionName);
        Assert.True(Shown("IntroPanel") && !DialogueManager.IsShowingDialogue); // played already: no intro dialogue again
    }

    [Fact]
    public void SandboxPanel()
    {
        StartSandbox("Builder");
        Assert.Equal(EMissionName.SandboxBuilder, MissionParameters.CurrentMissionName);

        Restart();
        Assert.True(Shown("PlayButton")); // the story mission save is untouched
        Click("SandboxButton");
        // The builder save written by the first run switches that mode to Continue. The planner
        // was never started, so it still offers Start.
        Assert.True(Shown("SandboxBuilderContinue") && !Shown("SandboxBuilderStart"));
        Assert.True(Shown("SandboxPlannerStart") && !Shown("SandboxPlannerContinue"));
        Click("SandboxBuilderContinue");
        Until(() => SceneName == "GameScene");
        Frames(2);
        Assert.Equal(EMissionName.SandboxBuilder, MissionParameters.CurrentMissionName);

        Restart();
        StartSandbox("Planner");
        Assert.Equal(EMissionName.SandboxPlanner, MissionParameters.CurrentMissionName);
    }

    [Fact]
    public void Settings()
    {
        Click("SettingsButton");
        // A single click flips each toggle, so the values read back after Restart are the inverse
        // of a fresh install's.
        foreach (var toggle in new[] { "toggleFullscreen", "toggleVillagerFollow", "toggleVillagerZoom", "toggleVillagerPause", "toggleBigCursor" })
            Click(toggle);
        var resolution = Find("resolutionDropdown").GetComponent<TMP_Dropdown>();
        Assert.Equal(4, resolution.options.Count);
        // The dropdown is opened by a click, then its value is set directly. Option 0 is expected
        // to apply 1280x720 at once, before any other step.
        Click(resolution);
        resolution.value = 0;
        Assert.Equal((1280, 720), (Screen.width, Screen.height));
        // Music starts at level 4 (the level the unsaved-settings test in SaveTests reads), so two
        // Down steps leave level 2. Two Up steps on sounds reach level 5, the top.
        foreach (var button in new[] { "MusicDown", "MusicDown", "SoundsUp", "SoundsUp", "CursorSpeedUp" })
            Click(button);
        Assert.False(Screen.fullScreen);
        Assert.Equal("English", Find("languageDropdown").GetComponent<TMP_Dropdown>().options.Single().text);
        // Closing the panel writes the global save. Without it, the Restart below would forget
        // every change made above.
        Click("SettingsBack");

        Restart();
        var settings = One<MenuPanelSettings>();
        // These are the menu settings panel's private toggles in a new run, so they show what was
        // loaded back from the global save.
        Assert.Equal(new[] { false, false, true, true, true }, new[] { "_toggleFullscreen", "_toggleVillagerFollow", "_toggleVillagerZoom", "_toggleVillagerPause", "_toggleBigCursor" }
            .Select(f => Field<Toggle>(settings, f).isOn));
        Assert.True(SettingsManager.IsVillagerClickZoom && SettingsManager.IsVillagerClickPause && SettingsManager.IsBigCursor && !SettingsManager.IsVillagerClickFollow);
        Assert.False(Screen.fullScreen);
        Assert.Equal(0, Field<TMP_Dropdown>(settings, "_resolutionDropdown").value);
        Field<AudioMixer>(settings, "_musicMixer").GetFloat("MusicVolume", out float music);
        Field<AudioMixer>(settings, "_soundMixer").GetFloat("SoundsVolume", out float sounds);
        Assert.Equal((-20f, 0f), (music, sounds)); // levels 2 and 5 (the top, the second Up is clamped)
        Assert.Equal(3, PlayerPrefsController.CursorSpeed);
        Assert.Equal(1.5f, Field<float>(One<CursorManager>(), "_cursorSpeedMultiplier"));

        StartMission(1); // the game scene plays at the chosen volume before its settings are opened
        Click("SettingsButton");
        // The game scene's settings panel is reached through the mini menu's _gameSettingsPanel.
        // Its mixer must already hold the -20 saved in the menu run.
        Field<AudioMixer>(Field<MenuPanelSettings>(One<MiniMenuPanel>(), "_gameSettingsPanel"), "_musicMixer").GetFloat("MusicVolume", out music);
        Assert.Equal(-20f, music);
    }

    [Fact]
    public void Credits()
    {
        Click("CreditsButton");
        var content = Field<RectTransform>(One<MenuPanelCredits>(), "_contentTransform");
        float start = content.position.y;
        Seconds(1f);
        // 0.9 over one second is only a floor for the automatic speed, not its exact value.
        Assert.True(content.position.y > start + 0.9f); // scrolls up by itself

        float before = content.position.y;
        EngineHost.ScrollDelta = new Vector2(0f, 5f);
        Frames(1);
        // A positive wheel delta of 5 moves the content down by more than 4 units in that single
        // frame.
        Assert.True(content.position.y < before - 4f); // the wheel moves it down at once
        before = content.position.y;
        Seconds(0.5f);
        Assert.Equal(before, content.position.y); // and holds the automatic scroll a moment
        Seconds(1f);
        Assert.True(content.position.y > before);

        EngineHost.ScrollDelta = new Vector2(0f, -1000f); // past the end: starts again from below
        Frames(1);
        Assert.True(content.position.y < start - 999f);
    }

    [Fact]
    public void PauseMenu()
    {
        StartMission(1);
        Click("SettingsButton");
        // On a first mission the pause menu has no next-mission button; it appears only after a
        // win, as the end of this test shows.
        Assert.True(Shown("MiniMenu") && !Shown("NextMissionButton"));
        Click("GameSettingsButton");
        Click("toggleBigCursor");
        Click("SettingsBack");
        Assert.False(Shown("PanelSettings"));
        // The file is read from disk rather than from SettingsManager, so this shows that closing
        // the game settings saved them immediately.
        Assert.True(Saves.Read<GlobalSaveData>(Saves.Global).SettingsSaveData.IsBigCursor);
        Click("ControlsButton");
        Assert.True(Shown("ControlsKeyboard") && !Shown("ControlsXbox"));
        Click("ControlsClose");
        Assert.False(Shown("Controls"));

        Click("QuitGameButton");
        Assert.True(EngineHost.QuitRequested);
        // The flag is cleared by hand so the rest of the test goes on in the same run.
        EngineHost.QuitRequested = false;

        Click("BackToMenuButton");
        Until(() => SceneName == "MenuScene");
        Frames(2);
        Assert.True(Shown("ContinueButton"));
        // Leaving for the menu keeps Mission1 as the mission save, which is why Continue is shown.
        Assert.Equal(EMissionName.Mission1, Saves.Read<MissionSaveData>(Saves.Mission).MissionName);

        // Twenty young villagers are enough for Mission1's objectives in this save.
        // WinSavedMission restarts, so it begins a separate run.
        WinSavedMission(EMissionName.Mission1, (EClientType.Young, 20));
        Click("OutroContinue");
        Click("SettingsButton");
        // After the win, the pause menu shows the next-mission button, and clicking it loads
        // Mission2.
        Assert.Equal("Next mission", Field<TMP_Text>(One<MiniMenuPanel>(), "_nextMissionText").text);
        Click("NextMissionButton");
        Until(() => SceneName == "GameScene" && MissionParameters.CurrentMissionName == EMissionName.Mission2);
    }

    [Fact]
    public void Localization()
    {
        // Console.Error is Log here, as GameTest sets it. The redirect collects this part's
        // messages on their own, and the finally puts Log back.
        var errors = new StringWriter();
        var stderr = Console.Error;
        Console.SetError(errors);
        try
        {
            foreach (var panel in new[] { "Missions", "Sandbox", "Settings", "Credits" })
            {
                Click(panel + "Button");
                Click(panel + "Back");
            }
            StartMission(1);
            Assert.Equal("¥100", Field<TMP_Text>(One<HUDManager>(), "_moneyText").text); // smart argument filled
        }
        finally { Console.SetError(stderr); }
        Assert.DoesNotContain("No translation found", errors.ToString());

        // A second table: the language is chosen in the settings and kept.
        string folder = Path.Combine(SaveFolder, "Localization");
        Directory.CreateDirectory(folder);
        // The English table is round-tripped as a dictionary. The French copy differs only in
        // MISSION1_NAME, so that title is the single string that shows which table is in use.
        var english = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(EngineHost.LocalizationFolder, "MainStringTable.en.json")));
        File.WriteAllText(Path.Combine(folder, "MainStringTable.en.json"), JsonConvert.SerializeObject(english));
        english["MISSION1_NAME"] = "Une nouvelle rue";
        File.WriteAllText(Path.Combine(folder, "MainStringTable.fr.json"), JsonConvert.SerializeObject(english));
        Restart();
        // The folder is set after Restart, yet the dropdown opened next lists both tables, so the
        // tables are read no earlier than the settings are opened.
        EngineHost.LocalizationFolder = folder;
        Click("SettingsButton");
        var language = Find("languageDropdown").GetComponent<TMP_Dropdown>();
        Assert.Equal(2, language.options.Count);
        Click(language);
        // Index 1 picks the French table here, whose only change is the mission 1 title checked
        // below.
        language.value = 1;
        Click("SettingsBack");
        Click("MissionsButton");
        Assert.Equal("Une nouvelle rue", Title(1));

        // In this run no language is chosen, yet French still shows, so the choice was kept in the
        // global save written when the settings closed.
        Restart();
        EngineHost.LocalizationFolder = folder;
        Click("MissionsButton");
        Assert.Equal("Une nouvelle rue", Title(1));
    }

    [Fact]
    public void EndScene()
    {
        // Mission5 is won with 35 young and 5 yokai villagers. Its outro's next button leads to
        // the end scene instead of another mission.
        WinSavedMission(EMissionName.Mission5, (EClientType.Young, 35), (EClientType.Yokai, 5));
        Assert.True(ProgressManager.GetMissionProgressMain(EMissionName.Mission5));
        Assert.Equal("Say goodbye", Field<TMP_Text>(One<IntroOutroManager>(), "_outroContinueText").text);
        Click("OutroNextMission");
        Until(() => SceneName == "EndScene");
        Until(() => DialogueManager.IsShowingDialogue);
        var line = Field<TMP_Text>(One<DialogueManager>(), "_contentText");
        // The line is waited for, up to 10 seconds of play, rather than read as soon as the
        // dialogue shows.
        Until(() => line.text == "So this is goodbye...", 10f);
        SkipDialogue();
        Until(() => One<EndMenuLightbug>() != null);
        var bug = One<EndMenuLightbug>().transform as RectTransform;
        float y = bug.anchoredPosition.y;
        Frames(10);
        // The lightbug rises on its own: ten frames are enough for its anchored y to grow.
        Assert.True(bug.anchoredPosition.y > y);
        Click("EndBackButton");
        Until(() => SceneName == "MenuScene");
    }
}
