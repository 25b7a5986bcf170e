/*
 * Drives the in-game heads-up display as a scene singleton whose static methods read other
 * managers (street, money, satisfaction, time, missions) and push their values into text fields,
 * active flags and animator parameters. Callers run Refresh for a full redraw or a single Refresh
 * method after one value changes, and Initialize must run before use to leave daytime mode and set
 * up the objectives and client panels. Daytime mode shows the speed controls and hides the
 * top-right menus through the animator, closing every open panel. The button handlers open one
 * top-right panel at a time and pause daytime while objectives or settings are shown.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class HUDManager : Singleton<HUDManager>
{
    private const string ANIMATOR_BOOL_DAYTIME_MODE = "HideTopRightBottomLeft";
    private const string ANIMATOR_TRIGGER_MONEYGAIN = "MoneyChange";

    [SerializeField] private GameObject _canvas = default;

    [Header("Stats")]
    [SerializeField] private TMP_Text _moneyText = default;
    [SerializeField] private SatisfactionDisplay _satisfactionDisplay = default;
    [SerializeField] private TMP_Text _peopleText = default;
    [SerializeField] private TMP_Text _beautyText = default;

    [Header("ClientTypeDetails")]
    [SerializeField] private ClientTypeDetailsHUDDisplay _clientTypeDetailsHUDDisplay = default;

    [Header("GameStates")]
    [SerializeField] private TMP_Text _gameStateText = default;
    [SerializeField] private GameStateDescription[] _gameStateDescriptions = default;

    [Header("Time")]
    [SerializeField] private TMP_Text _timeText = default;
    [SerializeField] private TMP_Text _dayText = default;

    [Header("Speed")]
    [SerializeField] private GameObject _speedButtons = default;
    [SerializeField] private GameObject _speedElement = default;
    [SerializeField] private TMP_Text _speedText = default;
    [SerializeField] private SpeedButtonsController _speedButtonsController = default;

    [Header("Top Right Panels")]
    [SerializeField] private GameObject _reportButton = default;
    [SerializeField] private GameObject _objectivesButton = default;
    [SerializeField] private ObjectivesPanel _objectivesPanel = default;
    [SerializeField] private GameObject _dailyNewsButton = default;
    [SerializeField] private DailyNewsPanel _dailyNewsPanel = default;
    [SerializeField] private MiniMenuPanel _miniMenuPanel = default;

    [Header("Animator")]
    [SerializeField] private Animator _animator = default;

    /// <summary>
    /// True while the mini menu reports a big panel or the report is open; it reads _instance, so a
    /// HUDManager must exist in the scene.
    /// </summary>
    public static bool HasBigPanelOpened { get { return _instance._miniMenuPanel.HasBigPanelOpened || ReportManager.HasReportOpened; } }

    public static void Initialize()
    {
        // Starting outside daytime mode hides the speed buttons and clears the animator's hide
        // flag for the top-right menus.
        HUDManager.SetDaytimeMode(false);
        _instance._objectivesPanel.Initialize();
        _instance._clientTypeDetailsHUDDisplay.Initialize();
    }

    public static void Refresh()
    {
        // Full redraw of every display; RefreshSpeed is not part of it.
        RefreshStats();
        RefreshMoney();
        RefreshSatisfaction();
        RefreshGameState();
        RefreshDay();
        RefreshTime();
        RefreshTopRightButtons();
    }

    public static void RefreshStats()
    {
        _instance._peopleText.text = $"{StreetManager.TotalPeople}";
        _instance._beautyText.text = $"{StreetManager.Beauty}";
        _instance._clientTypeDetailsHUDDisplay.Refresh();
    }

    public static void RefreshMoney()
    {
        // Money goes in as the Number argument of a smart string, so the table entry decides how
        // the amount is formatted.
        _instance._moneyText.text = LocalizationManager.GetLocalizedSmartString("MONEY_AMOUNT", "Number", $"{MoneyManager.Money}");
    }

    public static void RefreshSatisfaction()
    {
        _instance._satisfactionDisplay.Refresh(SatisfactionManager.ClampedSatisfaction, false);
    }

    public static void RefreshGameState()
    {
        // Every matching entry writes the text, so with duplicate states the last one wins; with
        // no match the text keeps its previous value.
        foreach (GameStateDescription description in _instance._gameStateDescriptions)
        {
            if (description.State == GameManager.GameState)
            {
                _instance._gameStateText.text = LocalizationManager.GetLocalizedString(description.DescriptionKey);
            }
        }

        // Runs after the loop so the Mission1 management text overrides the generic description.
        if (GameManager.GameState == EGameState.Management && MissionParameters.CurrentMissionName == EMissionName.Mission1)
        {
            _instance._gameStateText.text = LocalizationManager.GetLocalizedString("GAME_STATE_MANAGEMENT_MISSION1");
        }
    }

    static private void RefreshDay()
    {
        _instance._dayText.text = $"{GameManager.Day}";
    }

    public static void RefreshTime()
    {
        // Daytime and the daily report map DayProgress from 0 to 1 linearly onto 8:00 to 20:00;
        // every other state shows a fixed 6:00.
        float currentHour = (GameManager.GameState == EGameState.Daytime || GameManager.GameState == EGameState.DailyReport) ? Mathf.Lerp(8f, 20f, DaytimeManager.DayProgress) : 6f;

        // Example: progress 0.5 gives 14.0, so hour12 is 2, hour24 is 14 and the part of day is
        // PM; an hour of 0 on the 12-hour clock becomes 12.
        int hour12 = Mathf.FloorToInt(currentHour % 12f);
        hour12 = (hour12 == 0) ? 12 : hour12;

        int hour24 = Mathf.FloorToInt(currentHour);
        // Minutes are rounded down to 5-minute steps: progress 0.1 gives 9.2 hours, 0.2 * 60 = 12
        // minutes, 12 / 5 = 2.4 floored to 2, times 5 gives 10.
        int minute = Mathf.FloorToInt(currentHour % 1f * 60f / 5f) * 5;

        string partOfDay = LocalizationManager.GetLocalizedString((currentHour >= 12f) ? "TIME_PM" : "TIME_AM");

        // Each value sits in its own one-entry dictionary so the localized pattern picks 12- or
        // 24-hour form and word order; minutes are zero-padded to two digits.
        _instance._timeText.text = LocalizationManager.GetLocalizedSmartString("TIME_DISPLAY", new object[]
        {
            new Dictionary<string, string> { { "Hour12", $"{hour12}" } },
            new Dictionary<string, string> { { "Hour24", $"{hour24}" } },
            new Dictionary<string, string> { { "Minute", $"{minute:00}" } },
            new Dictionary<string, string> { { "PartOfDay", $"{partOfDay}" } }
        });
    }

    public static void RefreshSpeed()
    {
        // The multiplier is rounded to a whole number, e.g. a speed of 1.6 shows as x2.
        _instance._speedText.text = $"x{Mathf.RoundToInt(TimeManager.TimeSpeed)}";

        EdaytimeSpeedName speedName = TimeManager.GetCurrentSpeedName();

        _instance._speedButtonsController.RefreshTogglesStatus();
        // In daytime the top-right menus stay hidden while time runs and come back only when
        // paused; hiding also closes every open panel.
        if (GameManager.GameState == EGameState.Daytime)
        {
            HUDManager.HideTopRightMenus(speedName != EdaytimeSpeedName.Paused);
        }
    }

    static private void RefreshTopRightButtons()
    {
        // The report button appears from day 2 on, objectives are hidden in sandbox, and news
        // shows only while a daily event exists.
        _instance._reportButton.SetActive(GameManager.Day > 1);
        _instance._objectivesButton.SetActive(!MissionParameters.IsSandbox);

        _instance._dailyNewsButton.SetActive(DailyEventsManager.CurrentEvent != null);
    }

    public static void SetDaytimeMode(bool status)
    {
        ShowSpeedButtons(status);
        HideTopRightMenus(status);
    }

    public static void ShowSpeedButtons(bool status)
    {
        _instance._speedButtons.SetActive(status);
        _instance._speedElement.SetActive(status);
    }

    static private void HideTopRightMenus(bool status)
    {
        _instance._animator.SetBool(ANIMATOR_BOOL_DAYTIME_MODE, status);

        // Panels are closed only when hiding; showing the menus leaves panel state alone.
        if (status)
        {
            _instance.CloseAllPanels();
        }
    }

    public static void TriggerMoneyGain()
    {
        _instance._animator.SetTrigger(ANIMATOR_TRIGGER_MONEYGAIN);
    }

    /// <summary>
    /// Public static entry so other managers can close the panels without the instance.
    /// </summary>
    public static void CloseAllPanelsPlease()
    {
        _instance.CloseAllPanels();
    }

    private void CloseAllPanels()
    {
        _objectivesPanel.Close();
        _dailyNewsPanel.Close();
        _miniMenuPanel.Close();
        ReportManager.CloseReport();
    }

    public static void SwitchUIActive()
    {
        // The cursor state is computed from the canvas before it flips, so cursor object and
        // canvas always end up in the same active state.
        CursorManager.SetCursorObjectActive(!_instance._canvas.activeInHierarchy);
        _instance._canvas.SetActive(!_instance._canvas.activeInHierarchy);
    }

    public static void SetUIActive()
    {
        CursorManager.SetCursorObjectActive(true);
        _instance._canvas.SetActive(true);
    }

    /// <summary>
    /// The report toggles without pausing time, unlike objectives and settings.
    /// </summary>
    public void OnReportButtonClicked()
    {
        ManagementManager.StopManagingBuilding();
        _objectivesPanel.Close();
        _dailyNewsPanel.Close();
        _miniMenuPanel.Close();
        ReportManager.ToggleReport();
    }

    public void OnMissionButtonClicked()
    {
        // Pause starts when the panel opens and stops when it closes, each only while the state is
        // Daytime.
        if (_objectivesPanel.IsOpened)
        {
            _objectivesPanel.Close();
            if (GameManager.GameState == EGameState.Daytime) { TimeManager.StopMenuDaytimePause(); }
        }
        else
        {
            // Closing every panel first keeps a single top-right panel open and ends any building
            // management.
            CloseAllPanels();
            ManagementManager.StopManagingBuilding();
            _objectivesPanel.Open();
            if (GameManager.GameState == EGameState.Daytime) { TimeManager.StartMenuDaytimePause(); }
        }
    }

    public void OnDailyNewsButtonClicked()
    {
        if (_dailyNewsPanel.IsOpened)
        {
            _dailyNewsPanel.Close();
        }
        else
        {
            CloseAllPanels();
            ManagementManager.StopManagingBuilding();
            _dailyNewsPanel.Open();
        }
    }

    public void OnSettingsButtonClicked()
    {
        if (_miniMenuPanel.IsOpened)
        {
            _miniMenuPanel.Close();
            if (GameManager.GameState == EGameState.Daytime) { TimeManager.StopMenuDaytimePause(); }
        }
        else
        {
            CloseAllPanels();
            ManagementManager.StopManagingBuilding();
            _miniMenuPanel.Open();
            if (GameManager.GameState == EGameState.Daytime) { TimeManager.StartMenuDaytimePause(); }
        }
    }
}
