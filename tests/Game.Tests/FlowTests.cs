// A mission from its objectives to its win or loss, the camera and inputs, music and sounds, and the rules they rest
// on: objectives and constraints, daily events' effects, money changes.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using Xunit;

public class FlowTests : DayTest
{
    /// <summary>A menu button that opens a save, the transition over, then the intro (or outro) button.</summary>
    static void Continue(string button = "ContinueButton", string intro = "IntroStart")
    {
        Click(button);
        Until(() => SceneName == "GameScene" && !Field<bool>(One<SceneTransitionManager>(), "_isLoading")); // the transition over
        Click(intro);
    }

    [Fact]
    public void ObjectivesWinAndLose()
    {
        StartMission(1);
        Click("PopupButton");
        Click("ObjectivesButton");
        Assert.Contains("0 / 20", One<ObjectivesPanel>().GetComponentsInChildren<TMP_Text>().Select(t => t.text));
        Place(2); // a ramen shop: the optional objective
        for (int day = 1; day <= 3; day++)
        {
            if (day > 1) Place(0); // young houses: 20 inhabitants on day 3
            StartDay();
            EndDay();
            if (day < 3) NextDay();
        }

        // Won: the animation, the outro dialogue, the outro with both checks; kept in the global save.
        Assert.True(WinAnimationManager.IsPlayingAnimation);
        Until(() => DialogueManager.IsShowingDialogue);
        SkipDialogue();
        Until(() => Shown("OutroWinPanel"));
        var outro = One<IntroOutroManager>();
        Assert.Equal(UIParameters.CheckMissionOptionalYes, Field<UnityEngine.UI.Image>(outro, "_outroOptionalCheck").sprite);
        Assert.Equal("3", Text(outro, "_outroDaysText"));
        var progress = JsonUtility.FromJson<GlobalSaveData>(System.IO.File.ReadAllText(SavePath("global"))).ProgressManagerSaveData.MissionsProgress;
        Assert.Contains(progress, p => p.MissionName == EMissionName.Mission1 && p.CompletedMain && p.CompletedOptional);

        // Next mission: Mission 2 from its default save; the missions panel of a later run shows it unlocked and ongoing.
        Click("OutroNextMission");
        Until(() => MissionParameters.CurrentMissionName == EMissionName.Mission2 && DialogueManager.IsShowingDialogue);
        Assert.Equal(1, GameManager.Day);
        Restart();
        Click("MissionsButton");
        Assert.True(Shown("Mission2Unlocked") && Shown("Mission2Continue"));
    }

    [Fact]
    public void Objectives_WinWithoutOptionalReopenWonLoseOnConstraint()
    {
        StartMission(1);
        var save = Save();

        // Main met, optional not: won without the optional.
        save.GameManagerSaveData.HasPlayedAlready = true;
        save.StreetManagerSaveData.People[0] = new PeopleSaveData { ClientType = EClientType.Young, People = 20 };
        WriteSave(save);
        Restart();
        Continue();
        Until(() => DialogueManager.IsShowingDialogue);
        SkipDialogue();
        Until(() => Shown("OutroWinPanel"));
        Assert.Equal(UIParameters.CheckMissionOptionalNo, Field<UnityEngine.UI.Image>(One<IntroOutroManager>(), "_outroOptionalCheck").sprite);

        // A won mission's save opens on its outro, and Continue plays on.
        Restart();
        Continue(intro: "OutroContinue");
        Assert.False(Shown("IntroPanel"));
        Assert.Equal(EGameState.Management, GameManager.GameState);

        // Day 21 breaks Mission 3's "under 20 days" constraint: lost; Restart starts it over from its default save.
        save.MissionName = EMissionName.Mission3;
        save.GameManagerSaveData.Day = 21;
        save.StreetManagerSaveData.People[0] = new PeopleSaveData { ClientType = EClientType.Young, People = 0 };
        WriteSave(save);
        Restart();
        Continue();
        Assert.True(Shown("OutroLosePanel"));
        Click("OutroRestart");
        Until(() => SceneName == "GameScene" && GameManager.Day == 1);
        Assert.Equal(EMissionName.Mission3, MissionParameters.CurrentMissionName);
    }

    [Fact]
    public void DailyEvents_Effects()
    {
        StartSandbox("Planner");
        Place(6); // a ramen shop
        StartDay();
        EndDay();
        NextDay();
        var save = Save("sandboxplanner");
        save.StreetManagerSaveData.People[0] = new PeopleSaveData { ClientType = EClientType.Young, People = 10 };
        var recipe = save.ShopsManagerSaveData.PerfectRecipes.Single(r => r.BuildingType == EBuildingType.ShopRamen && r.ClientType == EClientType.Young);

        // A later run of that save with that event as the day's news.
        void With(string eventName)
        {
            save.DailyEventsManagerSaveData.EventName = eventName;
            WriteSave(save, "sandboxplanner");
            Restart();
            Click("SandboxButton");
            Continue("SandboxPlannerContinue", "IntroSandboxStart");
            Assert.Equal(eventName, DailyEventsManager.CurrentEvent.name);
        }
        int Clients()
        {
            StartDay();
            EndDay();
            return DailyStatsManager.CompletedStats.Shops.ShopStats.Single().GetClientTypeStats(EClientType.Young).ClientsCount;
        }

        With("EventMoneyGift");
        Assert.Equal($"¥{save.MoneyManagerSaveData.Money + 50}", Hud("_moneyText"));
        Assert.Equal(save.MoneyManagerSaveData.Money, Save("sandboxplanner").MoneyManagerSaveData.Money); // paid on each load, never saved twice
        int clients = Clients();

        With("EventClientsBonus"); // +20 %
        Assert.Equal(clients + Mathf.RoundToInt(clients * 0.2f), Clients());

        With("EventProfitShiftOld"); // old clients' profit only
        Assert.Equal((0, 2), (DailyEventsManager.GetProfitShift(EClientType.Young), DailyEventsManager.GetProfitShift(EClientType.Old)));

        With("EventYoungBecomesOld");
        Assert.Equal((9, 1), (StreetManager.People[EClientType.Young], StreetManager.People[EClientType.Old]));

        With("EventRamenTasteChangeYoung");
        Assert.NotEqual(recipe.IngredientsQuantity.Select(i => i.Quantity), ShopsManager.GetPerfectRecipe(EBuildingType.ShopRamen, EClientType.Young).Values);

        With("EventBuildingsPriceRise"); // +10 %
        Click("newBuildingButton");
        for (int i = 0; i < 6; i++) Click("SelectionRight");
        var card = One<BuildingSelectionManager>().GetComponentsInChildren<BuildingCard>().Single();
        Assert.Equal(("¥44", "+10%"), (Text(card, "_costText"), Text(card, "_discountText")));
    }

    [Fact]
    public void TimeSpeed_LimitsAndNestedMenuPause()
    {
        StartMission(1);
        Click("PopupButton");
        Place(0);
        StartDay();
        var input = One<PlayerInput>();
        EngineHost.PressKey(KeyCode.Alpha3);
        Frames(1);
        input.Trigger("Player/ShortcutR", true); // already the fastest
        Assert.Equal(4f, Time.timeScale);
        Click("ObjectivesButton"); // a menu pause, then another panel over it
        Click("SettingsButton");
        Assert.Equal(0f, Time.timeScale);
        Click("SettingsButton");
        Assert.Equal(4f, Time.timeScale); // the speed from before the first one
        EngineHost.PressKey(KeyCode.Space);
        Frames(1);
        Assert.Equal(0f, Time.timeScale);
        input.Trigger("Player/ShortcutL", true); // already the slowest
        Assert.Equal(0f, Time.timeScale);
        EndDay();
        Assert.Equal(1f, Time.timeScale); // the report at x1
    }

    [Fact]
    public void Money_Changes()
    {
        StartSandbox("Builder");
        Place(3); // a park: 20 paid
        Assert.Equal("¥99980", Hud("_moneyText"));
        Assert.Equal(0, MoneyManager.TotalEarnedMoney);
        StartDay();
        Until(() => One<HiddenObject>() != null);
        Click(One<HiddenObject>()); // an activity gain: counted in the day's other money, not saved at once
        Assert.Equal("¥100000", Hud("_moneyText"));
        Assert.Equal(20, MoneyManager.TotalEarnedMoney);
        Assert.Equal(20, DailyStatsManager.OpenStats.Money.Other);
        Assert.Equal(100000, Save("sandboxbuilder").MoneyManagerSaveData.Money);
    }

    [Fact]
    public void CameraCursorAndInput()
    {
        StartMission(1);
        Click("PopupButton");
        var rig = One<CameraMover>().transform;
        var camera = Field<Camera>(One<CameraMover>(), "_camera");

        // The pointer at the right edge pans; the wheel zooms.
        var start = rig.position;
        EngineHost.MousePosition = new Vector3(Screen.width - 1, Screen.height / 2f);
        Frames(30);
        Assert.True(rig.position.x > start.x);
        Assert.Equal(EngineHost.MousePosition.x, CursorManager.CursorPosition.x, 1);
        EngineHost.MousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f);
        float size = camera.orthographicSize;
        EngineHost.ScrollDelta = new Vector2(0, 1);
        Frames(1);
        Assert.True(camera.orthographicSize < size);

        // A clicked villager is followed.
        Place(0);
        StartDay();
        Until(() => One<Villager>() is Villager v && v.HasAppeared);
        var villager = One<Villager>();
        Click(villager);
        Seconds(2f);
        Assert.Equal(Field<Transform>(villager, "_headPoint").position.x, rig.position.x, 2);
        EndDay();
        NextDay();

        // Gamepad: its glyphs show, the stick moves the cursor, Y opens the building selection.
        var gamepad = InputSystem.AddDevice<UnityEngine.InputSystem.XInput.XInputController>();
        One<PlayerInput>().SwitchControlScheme("Gamepad");
        Assert.Equal(EControlScheme.Gamepad, InputsManager.CurrentScheme);
        var glyph = Field<GameObject>(Field<UnityEngine.UI.Button>(One<ManagementManager>(), "_newBuildingButton").GetComponent<GamepadButtonController>(), "_controlIndicator");
        Assert.True(glyph.activeSelf);
        var cursor = CursorManager.CursorPosition;
        InputState.Change(gamepad.leftStick, new Vector2(1f, 0f));
        Frames(10);
        InputState.Change(gamepad.leftStick, Vector2.zero);
        Assert.True(CursorManager.CursorPosition.x > cursor.x);
        One<PlayerInput>().Trigger("Player/ShortcutY", true);
        Frames(2);
        Assert.Equal(EGameState.BuildingSelection, GameManager.GameState);
        glyph = Field<GameObject>(Field<UnityEngine.UI.Button>(One<BuildingSelectionManager>(), "_okButton").GetComponent<GamepadButtonController>(), "_controlIndicator");
        Assert.True(glyph.activeSelf);
        One<PlayerInput>().SwitchControlScheme("Keyboard&Mouse");
        Assert.False(glyph.activeSelf);
    }

    [Fact]
    public void MusicAndSounds()
    {
        Frames(30);
        Assert.True(Field<AudioSource>(One<MenuMusicManager>(), "_audioSource").isPlaying);
        StartMission(1);
        var music = One<MusicManager>();
        AudioSource Source(string name) => Field<AudioSource>(music, name);
        Assert.True(Source("_musicBaseSource").isPlaying && Source("_musicMidSource").isPlaying);
        Assert.Equal(0f, Source("_musicMidSource").volume); // calm

        // One-shot sounds on the pooled sources: the unlock popup's and the menu's.
        var sounds = One<SoundsManager>();
        Assert.Contains(sounds.GetComponentsInChildren<AudioSource>(), s => s.isPlaying);

        Click("PopupButton");
        Place(0);
        StartDay();
        Assert.Equal(1f, Source("_musicMidSource").volume); // daytime
        float crowd = Source("_ambianceCrowdSource").volume;
        EngineHost.ScrollDelta = new Vector2(0, 2);
        Frames(1);
        Assert.True(Source("_ambianceCrowdSource").volume > crowd); // closer, louder crowd
        EndDay();
        Assert.Equal(0f, Source("_musicMidSource").volume);
        Assert.Equal(0f, Source("_ambianceCrowdSource").volume);
    }
}
