/*
 * Drives the mission loop. Start calls LoadGame, which loads the mission save if needed,
 * initializes every manager, applies saved data, and shows the intro. Each day passes through
 * FirstDay or NewDay, then the transition animation, then PostTransitionNewDay, which enters
 * Management. ChangeState runs the entry method of each state's manager. Daytime ends in
 * DailyReport. The day counter and flags are saved through PrepareSaveData and restored by
 * LoadSave.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Game loop handler.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    //Variables
    private static EGameState _gameState = EGameState.None;

    /// <summary>
    /// Cleared by each new day and by AllowNewBuildingPlacement; set by ConfirmBuildingSelection.
    /// </summary>
    private static bool _hasPlacedBuildingToday;
    /// <summary>
    /// Once true and saved, the intro dialogue is skipped and unlock popups are not queued again.
    /// </summary>
    private static bool _hasPlayedAlready;
    /// <summary>
    /// Set by ConfirmLoadingNewMission and cleared at the end of LoadGame.
    /// </summary>
    private static bool _hasLoadedAnotherMission;
    private static int _day;

    //Properties
    public static EGameState GameState { get { return _gameState; } }
    public static int Day { get { return _day; } }
    public static bool HasPlacedBuildingToday { get { return _hasPlacedBuildingToday; } }
    public static bool HasLoadedAnotherMission { get { return _hasLoadedAnotherMission; } }

    //Methods
    void Start()
    {
        //Init
        _gameState = EGameState.None;

        //Game start
        LoadGame();
    }

    /// <summary>
    /// Every Initialize call runs before any LoadSave, so saved values overwrite the defaults
    /// instead of being reset by them.
    /// </summary>
    private void LoadGame()
    {
        //If we have not load save yet, we probably never load mission save before (otherwise mission save data is not empty)
        if (!SaveManager.HasLoadedMissionSave)
        {
            SaveManager.LoadPlayerMissionSave();
            MissionParameters.SetMission(SaveManager.MissionSaveData.MissionName);
        }

        //Managers with only initialization, no save rely
        GameData.Initialize();
        BirdsManager.Initialize();
        VillagersManager.Initialize();
        MoneyManager.Initialize();
        StreetManager.Initialize();
        ShopsManager.Initialize();
        DaytimeManager.Initialize();
        IntroOutroManager.Initialize();
        DailyStatsManager.Initialize();
        GameStatsManager.Initialize();
        DailyEventsManager.Initialize();
        ObjectivesManager.Initialize();
        ServicesManager.Initialize();
        HUDManager.Initialize();
        SoundsManager.Initialize();
        MusicManager.Initialize();
        ReportManager.Initialize();
        PopupManager.Initialize();
        DialogueManager.Initialize();

        //Managers with save rely
        LoadSave();
        MoneyManager.LoadSave();
        StreetManager.LoadSave();
        ShopsManager.LoadSave();
        ServicesManager.LoadSave();
        SatisfactionManager.LoadSave();
        ObjectivesManager.LoadSave();
        DailyStatsManager.LoadSave();
        GameStatsManager.LoadSave();
        DailyEventsManager.LoadSave();

        //Last operations
        InputsManager.SetIsInMenu(false);
        HUDManager.Refresh();

        //Intro or skip
        if (!_hasPlayedAlready)
        {
            // On the first play, the intro opens only after the delayed intro dialogue closes and
            // fires its callback.
            DialogueManager.StartDialogue(MissionParameters.IntroDialogue, IntroOutroManager.ShowIntro, true);
        }
        else
        {
            IntroOutroManager.ShowIntro();
        }

        _hasLoadedAnotherMission = false;
    }

    public static void LoadSave()
    {
        GameManagerSaveData saveData = SaveManager.MissionSaveData.GameManagerSaveData;
        _day = saveData.Day;
        _hasPlacedBuildingToday = saveData.HasPlacedBuildingToday;
        _hasPlayedAlready = saveData.HasPlayedAlready;
    }

    public static GameManagerSaveData PrepareSaveData()
    {
        return new GameManagerSaveData()
        {
            Day = _day,
            HasPlacedBuildingToday = _hasPlacedBuildingToday,
            HasPlayedAlready = _hasPlayedAlready,
        };
    }

    /// <summary>
    /// Queues the unlock popups once per mission. It skips the day increment and transition
    /// animation and goes straight to PostTransitionNewDay.
    /// </summary>
    public static void FirstDay()
    {
        if (!_hasPlayedAlready)
        {
            foreach (var popupData in MissionParameters.UnlockPopups)
            {
                PopupManager.QueuePopup(popupData);
            }
            _hasPlayedAlready = true;
        }

        ObjectivesManager.CheckObjectives();
        PostTransitionNewDay();
    }

    /// <summary>
    /// The day is incremented before the transition because DayTransitionManager reads
    /// GameManager.Day for its text.
    /// </summary>
    public static void NewDay()
    {
        _hasPlacedBuildingToday = false;
        _day++;

        DayTransitionManager.NewDay();
    }

    public static void PostTransitionNewDay()
    {
        DaytimeManager.NewDay();
        ManagementManager.NewDay();
        SatisfactionManager.NewDay();

        TimeManager.ChangeTimeSpeed(EdaytimeSpeedName.Normal);
        DailyEventsManager.PrepareDailyEvent();
        ChangeState(EGameState.Management);

        PopupManager.ShowNextPopup();

        SaveManager.SaveMission(); //after DailyEventsManager.PrepareDailyEvent() to properly save next event

        DailyEventsManager.ExecuteCurrentEvent();

        HUDManager.SetUIActive();
        HUDManager.Refresh();
        HUDManager.SetDaytimeMode(false);
    }

    /// <summary>
    /// The state is stored and shown before dispatch, so the manager being entered already sees the
    /// new state.
    /// </summary>
    public static void ChangeState(EGameState newState)
    {
        _gameState = newState;
        HUDManager.RefreshGameState();

        switch (newState)
        {
            case EGameState.None:
                break;
            case EGameState.BuildingSelection:
                BuildingSelectionManager.StartBuildingSelection();
                break;
            case EGameState.BuildingCustomization:
                BuildingCustomizationManager.StartBuildingCustomization(null);
                break;
            case EGameState.Management:
                ManagementManager.StartManagement();
                break;
            case EGameState.Daytime:
                DaytimeManager.StartDaytime();
                break;
            case EGameState.DailyReport:
                ReportManager.StartDailyReport();
                break;
        }
    }

    /// <summary>
    /// Changes the state without running any state's entry method.
    /// </summary>
    public static void SetStateWithoutChange(EGameState newState)
    {
        _gameState = newState;
        HUDManager.RefreshGameState();
    }

    public static void LoseGame()
    {
        IntroOutroManager.ShowOutroLose();
    }

    public static void WinGame()
    {
        // Progress is recorded before SaveGlobal so the save includes it, and the win outro only
        // opens when the win animation finishes.
        ProgressManager.SetMissionProgress(MissionParameters.CurrentMissionName, true, ObjectivesManager.IsOptionalDone);
        AchievementsManager.UnlockEndOfMissionAchievements();

        SaveManager.SaveGlobal();
        RumbleManager.RumbleWin();

        SoundsManager.PlaySound(ESoundName.WinMission, 1f, 1f);
        TimeManager.ChangeTimeSpeed(EdaytimeSpeedName.Normal);
        WinAnimationManager.StartAnimation(IntroOutroManager.ShowOutroWin);
    }

    public static void ConfirmBuildingSelection()
    {
        _hasPlacedBuildingToday = true;
    }

    public static void ConfirmLoadingNewMission()
    {
        _hasLoadedAnotherMission = true;
    }

    /// <summary>
    /// Re-entering Management runs StartManagement again with placement reopened for the same day.
    /// </summary>
    public static void AllowNewBuildingPlacement()
    {
        _hasPlacedBuildingToday = false;
        ChangeState(EGameState.Management);
    }
}
