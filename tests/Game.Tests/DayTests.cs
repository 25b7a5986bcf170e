// The days of a mission as the player lives them: its start, the street by day, time speed, the daily report, news and
// transition, and the HUD.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>What the day and flow tests do over and over: place a building, run a day, read a shown text or the save.</summary>
public abstract class DayTest : GameTest
{
    protected static string Hud(string field) => Text(One<HUDManager>(), field);

    protected string SavePath(string file = "mission") => Path.Combine(SaveFolder, $"RELEASE{file}savedata.json");

    protected MissionSaveData Save(string file = "mission") => JsonUtility.FromJson<MissionSaveData>(File.ReadAllText(SavePath(file)));

    protected void WriteSave(MissionSaveData save, string file = "mission") => File.WriteAllText(SavePath(file), JsonUtility.ToJson(save));

    /// <summary>The player won Mission 1 in an earlier run (progress in the global save).</summary>
    protected static void Mission1WonBefore()
    {
        ProgressManager.SetMissionProgress(EMissionName.Mission1, true, false);
        SaveManager.SaveGlobal();
        Restart();
    }
}

public class DayTests : DayTest
{
    [Fact]
    public void MissionStart()
    {
        Mission1WonBefore();
        Click("MissionsButton");
        Click("Mission2Start");
        Until(() => One<DialogueManager>() is DialogueManager d && Text(d, "_contentText") == "Welcome back!"); // first play: the intro dialogue
        SkipDialogue();
        Until(() => Shown("IntroPanel"));
        Assert.Equal("Young and old", Text(One<IntroOutroManager>(), "_introNameText"));
        Assert.Equal("¥150", Hud("_moneyText")); // Mission 2's default save
        Click("IntroStart");

        // The unlock popups one after the other, then the day's news.
        var popup = One<PopupManager>();
        foreach (var key in new[] { "OLD_PEOPLE", "SHOP_SELECTION", "BIKES", "DAILY_NEWS", "SERVICES" })
        {
            Assert.Equal(LocalizationManager.GetLocalizedString($"POPUP_UNLOCK_{key}_TITLE"), Text(popup, "_titleText"));
            Click("PopupButton");
        }
        Assert.Equal(LocalizationManager.GetLocalizedString(DailyEventsManager.CurrentEvent.TitleKey), Text(popup, "_titleText"));
        Click("PopupButton");
        Assert.False(Shown("PopupPanel"));
        Assert.Equal(EGameState.Management, GameManager.GameState);
        Assert.Equal("1", Hud("_dayText"));

        // Played already: Continue opens its save straight on the intro panel, without dialogue or unlock popups.
        Restart();
        Click("ContinueButton");
        Until(() => SceneName == "GameScene");
        Frames(2);
        Assert.True(Shown("IntroPanel"));
        Assert.False(DialogueManager.IsShowingDialogue);
        Click("IntroStart");
        Assert.Equal(LocalizationManager.GetLocalizedString(DailyEventsManager.CurrentEvent.TitleKey), Text(One<PopupManager>(), "_titleText"));
    }

    [Fact]
    public void Dialogues_QueuedBehindTheOneShowing_AndChained()
    {
        StartSandbox("Builder");
        DialogueInfo[] Line(int n) => new[] { new DialogueInfo { LocalizationKey = "END_DIALOGUE_" + n } };
        var done = new List<string>();
        DialogueManager.StartDialogue(Line(1), () => { done.Add("first"); DialogueManager.StartDialogue(Line(3), () => done.Add("chained")); });
        DialogueManager.StartDialogue(Line(2), () => done.Add("queued")); // while the first one is typing

        // Each line read to its end, then a click.
        var dialogue = One<DialogueManager>();
        var shown = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            Until(() => Field<GameObject>(dialogue, "_arrow").activeSelf);
            shown.Add(Text(dialogue, "_contentText"));
            MouseClick();
            Seconds(1f);
        }
        Assert.Equal(new[] { 1, 2, 3 }.Select(n => LocalizationManager.GetLocalizedString("END_DIALOGUE_" + n)), shown);
        Assert.Equal(new[] { "first", "queued", "chained" }, done);
        Assert.False(DialogueManager.IsShowingDialogue);
    }

    [Fact]
    public void Daytime()
    {
        StartSandbox("Builder");
        Place(0); // young houses
        Place(6); // ramen shop
        int money = MoneyManager.Money;
        foreach (var type in GameData.ExistingClientTypes) SetField(GameData.GetClientTypeData(type).Prefab, "_discussionProbability", 1f); // every contact a chat
        StartDay();
        Assert.Equal(10, VillagersManager.RemainingVillagersCount); // one villager per inhabitant

        // A villager clicked shows what they think.
        Until(() => One<Villager>() is Villager v && v.HasAppeared);
        var villager = One<Villager>();
        Click(villager);
        var bubble = Field<GameObject>(villager.GetComponent<VillagerThinker>(), "_thoughtBubble");
        Assert.True(bubble.activeSelf);
        Assert.False(string.IsNullOrEmpty(Text(villager.GetComponent<VillagerThinker>(), "_thoughtText")));
        Click("ThoughtQuit");
        Assert.False(bubble.activeSelf);
        Until(() => Object.FindObjectsOfType<Villager>().Any(v => Field<EVillagerState>(v, "_state") == EVillagerState.Discussing), 120);

        EndDay();
        Assert.Equal(0, VillagersManager.RemainingVillagersCount);
        Assert.Equal(EGameState.DailyReport, GameManager.GameState); // a sandbox day is never won
        var stats = DailyStatsManager.CompletedStats;
        Assert.True(stats.Shops.ShopStats.Single().GetClientTypeStats(EClientType.Young).ClientsCount > 0);
        Assert.True(stats.Activities.TrashTotal > 0);
        Assert.Equal(money + stats.Shops.TotalShopSales, MoneyManager.Money);
        Assert.True(MoneyManager.Money > money);
    }

    [Fact]
    public void StreetLife()
    {
        var gamepad = InputSystem.AddDevice<UnityEngine.InputSystem.XInput.XInputController>();
        StartSandbox("Builder");
        One<PlayerInput>().SwitchControlScheme("Gamepad"); // rumbles are for gamepads
        Place(0);
        Place(3); // a park, for cats
        Place(6);
        StartDay();

        List<Transform> ClickOn<T>(int gain) where T : Component
        {
            Until(() => One<T>() != null, 60);
            var fx = Field<Transform>(One<FXManager>(), "_canvasTransform").Cast<Transform>().ToList();
            int money = MoneyManager.Money;
            EngineHost.Click(One<T>().gameObject);
            Assert.Equal("¥" + (money + gain), Hud("_moneyText"));
            var added = Field<Transform>(One<FXManager>(), "_canvasTransform").Cast<Transform>().Where(t => !fx.Contains(t)).ToList();
            Assert.NotEmpty(added);
            return added;
        }
        var moneyFx = ClickOn<HiddenObject>(GameParameters.MoneyPerTanuki);
        Assert.True(gamepad.lowFrequencyMotorSpeed > 0);
        Until(() => moneyFx.All(t => t == null), 2); // gone once its clip has played
        ClickOn<Cat>(GameParameters.MoneyPerCat);
        ClickOn<Trash>(GameParameters.MoneyPerTrash);
        ClickOn<Bike>(GameParameters.MoneyPerBike);
        Assert.Equal((1, 1, 1), (GameStatsManager.CatsClicked, GameStatsManager.TrashClicked, GameStatsManager.BikesClicked));
        Until(() => One<Bird>() != null && One<Cloud>() != null && GameObject.Find("Leaf(Clone)") != null, 60);
    }

    [Fact]
    public void TimeSpeed()
    {
        StartMission(1);
        Place(0);
        StartDay();
        var speed = One<SpeedButtonsController>();
        Assert.True(Shown("SpeedButtons"));
        foreach (var (toggle, scale) in new[] { ("_toggleSpeed2", 2f), ("_toggleSpeed3", 4f), ("_togglePause", 0f), ("_toggleSpeed1", 1f) })
        {
            Click(Field<UnityEngine.UI.Toggle>(speed, toggle));
            Assert.Equal(scale, Time.timeScale);
            Assert.Equal($"x{scale}", Hud("_speedText"));
        }
        foreach (var (key, scale) in new[] { (KeyCode.Alpha3, 4f), (KeyCode.Space, 0f), (KeyCode.Space, 1f), (KeyCode.Alpha2, 2f) })
        {
            EngineHost.PressKey(key);
            Frames(1);
            Assert.Equal(scale, Time.timeScale);
        }

        // The pause menu pauses the day and gives back its speed.
        Click("SettingsButton");
        Assert.Equal(0f, Time.timeScale);
        Click("SettingsButton");
        Assert.Equal(2f, Time.timeScale);

        // The R shortcut speeds up and plays its click on a free source of the sounds pool.
        Seconds(1f);
        var sources = One<SoundsManager>().GetComponentsInChildren<SoundAudioSource>();
        Assert.All(sources, s => Assert.True(s.IsAvailable));
        One<PlayerInput>().Trigger("Player/ShortcutR", true);
        Assert.Equal(4f, Time.timeScale);
        Assert.Equal(sources.Length, One<SoundsManager>().GetComponentsInChildren<SoundAudioSource>().Length);
        Assert.Single(sources, s => !s.IsAvailable && s.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void DailyReport()
    {
        StartMission(1);
        Place(0);
        StartDay();
        EndDay();
        var report = One<ReportManager>();
        Assert.True(Shown("ReportScreen") && Shown("OverallPanel"));
        Click(Field<UnityEngine.UI.Toggle>(report, "_toggleShops"));
        Assert.True(Shown("ShopsPanel") && !Shown("OverallPanel"));
        Click(Field<UnityEngine.UI.Toggle>(report, "_toggleSatisfaction"));
        Assert.True(Shown("SatisfactionPanel") && !Shown("ShopsPanel"));
        Click(Field<UnityEngine.UI.Toggle>(report, "_toggleOverall"));
        Assert.True(Shown("OverallPanel") && !Shown("SatisfactionPanel"));
        NextDay();
        Assert.False(Shown("ReportScreen"));
    }

    [Fact]
    public void DailyEvents()
    {
        Mission1WonBefore();
        Click("MissionsButton");
        Click("Mission2Start");
        ToManagement("IntroStart");
        while (Shown("PopupPanel")) Click("PopupButton");
        Place(0);
        StartDay();
        EndDay();
        int money = MoneyManager.Money;
        NextDay();

        // Day 2's news is Mission 2's money gift: shown, and paid.
        Assert.Equal("A gift from the town", Text(One<PopupManager>(), "_titleText"));
        Click("PopupButton");
        Assert.Equal($"¥{money + 50}", Hud("_moneyText"));
        Click("DailyNewsButton");
        Assert.True(Shown("DailyNewsPanel"));
        Assert.Equal("A gift from the town", Text(One<DailyNewsPanel>(), "_titleText"));
        Assert.Equal("2", Text(One<DailyNewsPanel>(), "_dayText"));

        // A mission whose news can't happen on an empty street (bikes and cats bonuses only): no news that day.
        Restart();
        SetField(Host.Data["SandboxPlanner"], "_dailyEvents", new[] { Host.Data["EventBikesBonus"], Host.Data["EventCatsBonus"] }.Cast<DailyEventData>().ToArray());
        StartSandbox("Planner");
        Assert.Null(DailyEventsManager.CurrentEvent);
        Assert.False(Shown("PopupPanel") || Shown("DailyNewsButton"));
    }

    [Fact]
    public void DayTransition()
    {
        StartMission(1);
        Place(0);
        StartDay();
        EndDay();
        Click("ReportEnd");
        var transition = One<DayTransitionManager>();
        Assert.Equal("2", Text(transition, "_textDay"));
        Assert.Equal(LocalizationManager.GetLocalizedString("HINT_CLICK_VILLAGERS"), Text(transition, "_textHint")); // Mission 1's first night
        Assert.Equal(1, Save().GameManagerSaveData.Day); // the screen covers the street before the new day starts
        Until(() => GameManager.GameState == EGameState.Management);
        Assert.Equal("2", Hud("_dayText"));
        Assert.Equal(2, Save().GameManagerSaveData.Day);
        Assert.Equal(10, Save().StreetManagerSaveData.GetPeopleCount(EClientType.Young));
        Assert.True(Field<UnityEngine.UI.Button>(One<ManagementManager>(), "_newBuildingButton").interactable);
        StartDay(); // a second day on the same one-building street
        Assert.True(DaytimeManager.IsDayOngoing);
    }

    [Fact]
    public void Hud_ReadoutsTooltipsAndPanels()
    {
        StartMission(1);
        Assert.Equal(("¥100", "0", "0", "1", "6:00 AM"), (Hud("_moneyText"), Hud("_peopleText"), Hud("_beautyText"), Hud("_dayText"), Hud("_timeText")));
        Assert.Equal(LocalizationManager.GetLocalizedString("GAME_STATE_MANAGEMENT_MISSION1"), Hud("_gameStateText"));
        Assert.True(Shown("ObjectivesButton") && !Shown("ReportButton") && !Shown("DailyNewsButton"));
        Place(0);
        Assert.Equal("10", Hud("_peopleText"));

        // Tooltips while the pointer is over a readout.
        EngineHost.PointerEnter(Field<TMP_Text>(One<HUDManager>(), "_moneyText").gameObject);
        Frames(1);
        Assert.Equal("Money", Text(One<TooltipManager>(), "_tooltipText"));
        var tooltip = Field<GameObject>(One<TooltipManager>(), "_tooltipObject");
        Assert.True(tooltip.activeInHierarchy);
        EngineHost.PointerExit(Field<TMP_Text>(One<HUDManager>(), "_moneyText").gameObject);
        Assert.False(tooltip.activeInHierarchy);

        // Top-right panels: objectives with their progress.
        Click("ObjectivesButton");
        Assert.True(Field<ObjectivesPanel>(One<HUDManager>(), "_objectivesPanel").IsOpened);
        Assert.Contains("10 / 20", One<ObjectivesPanel>().GetComponentsInChildren<TMP_Text>().Select(t => t.text));

        StartDay();
        Assert.Equal(LocalizationManager.GetLocalizedString("GAME_STATE_DAYTIME"), Hud("_gameStateText"));
        Seconds(10f);
        Assert.NotEqual("8:00 AM", Hud("_timeText"));
        EndDay();
        NextDay();
        Assert.True(Shown("ReportButton")); // from day 2
    }
}
