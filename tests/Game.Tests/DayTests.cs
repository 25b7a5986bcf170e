using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class DayTests : GameTest
{
    readonly ITestOutputHelper _out;
    public DayTests(ITestOutputHelper o) { _out = o; }

    void Place(int card)
    {
        Click("newBuildingButton");
        for (int i = 0; i < card; i++) Click("SelectionRight");
        Click("okButton");
        Click("CustomizationEnd");
        foreach (var n in new[] { "ShopRecipeWindowClose", "ShopSelectionWindowClose", "ServiceWindowClose" })
            if (GameObject.Find(n) is GameObject close) Click(close);
    }

    void RunDay()
    {
        Click("startDayButton");
        SkipDialogue();
        EngineHost.PressKey(KeyCode.Alpha3);
        Until(() => GameManager.GameState != EGameState.Daytime || WinAnimationManager.IsPlayingAnimation, 200);
    }

    [Fact]
    public void Explore()
    {
        var sw = Stopwatch.StartNew();
        StartMission(1);
        _out.WriteLine($"{sw.ElapsedMilliseconds} state {GameManager.GameState} day {GameManager.Day} money {MoneyManager.Money} popup {GameObject.Find("PopupPanel") != null}");
        Click("PopupButton");
        Place(2);
        RunDay();
        _out.WriteLine($"{sw.ElapsedMilliseconds} state {GameManager.GameState} money {MoneyManager.Money} frames {Time.time}");
        Click("ReportEnd");
        Until(() => GameManager.GameState == EGameState.Management && GameManager.Day == 2);
        _out.WriteLine($"{sw.ElapsedMilliseconds} day {GameManager.Day}");
        Place(0); RunDay(); Click("ReportEnd"); Until(() => GameManager.GameState == EGameState.Management && GameManager.Day == 3);
        _out.WriteLine($"{sw.ElapsedMilliseconds} day {GameManager.Day} frames {Time.time}");
        Place(0); RunDay();
        _out.WriteLine($"{sw.ElapsedMilliseconds} state {GameManager.GameState} win {WinAnimationManager.IsPlayingAnimation} frames {Time.time}");
        Until(() => DialogueManager.IsShowingDialogue);
        SkipDialogue();
        Until(() => GameObject.Find("OutroWinPanel") != null);
        _out.WriteLine($"{sw.ElapsedMilliseconds} main {ProgressManager.GetMissionProgressMain(EMissionName.Mission1)} opt {ProgressManager.GetMissionProgressOptional(EMissionName.Mission1)}");
        Click("OutroWinMenu");
        Until(() => SceneName == "MenuScene");
        Frames(3);
        Click("MissionsButton");
        _out.WriteLine($"{sw.ElapsedMilliseconds} m2 {GameObject.Find("Mission2Start") != null} m3 {GameObject.Find("Mission3Start") != null}");
    }
}
