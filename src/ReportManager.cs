/*
 * Shows the end-of-day report screen with three tabbed panels: overall, shops and satisfaction.
 * StartDailyReport resets the time speed and opens the screen. Each opening selects the overall
 * tab, refreshes all three panels and hides the management buttons. Closing restores those
 * buttons, and if the game is in the DailyReport state it calls GameManager.NewDay, so closing the
 * report is what ends a day.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReportManager : Singleton<ReportManager>
{
    #region Editor
    [SerializeField] private GameObject _UIScreen;

    [Header("Overall")]
    [SerializeField] private Toggle _toggleOverall;
    [SerializeField] private GameObject _panelOverall;
    [SerializeField] private OverallReportPanel _overallReportPanel;

    [Header("Shops")]
    [SerializeField] private Toggle _toggleShops;
    [SerializeField] private GameObject _panelShops;
    [SerializeField] private ShopsReportPanel _shopsReportPanel;

    [Header("Satisfaction")]
    [SerializeField] private Toggle _toggleSatisfaction;
    [SerializeField] private GameObject _panelSatisfaction;
    [SerializeField] private SatisfactionReportPanel _satisfactionReportPanel;
    #endregion


    #region Properties
    /// <summary>
    /// Uses activeInHierarchy, so this reads false when a parent of the screen is inactive, even if
    /// the screen itself is set active.
    /// </summary>
    public static bool HasReportOpened => _instance._UIScreen.activeInHierarchy;
    #endregion


    #region Awake / OnEnable
    protected override void Awake()
    {
        base.Awake();

        // The screen starts hidden, so it only appears through OpenReport or ToggleReport.
        _UIScreen.SetActive(false);
    }
    #endregion


    #region Managers
    /// <summary>
    /// Only the overall panel has an initialization step; the other two panels are only refreshed.
    /// </summary>
    public static void Initialize()
    {
        _instance._overallReportPanel.Initialize();
    }

    public static void StartDailyReport()
    {
        TimeManager.ChangeTimeSpeed(EdaytimeSpeedName.Normal);
        OpenReport();
    }

    static void EndDailyReport()
    {
        GameManager.NewDay();
    }
    #endregion


    #region UI Methods
    public static void ToggleReport()
    {
        if (_instance._UIScreen.activeInHierarchy)
        {
            CloseReport();
        }
        else
        {
            OpenReport();
        }
    }

    public static void OpenReport()
    {
        _instance._UIScreen.SetActive(true);
        // Resets to the overall tab on every opening, whichever tab was last shown. This also
        // plays the menu-open sound.
        _instance.ActivateOverallPanel();
        _instance.RefreshReport();

        ManagementManager.HideButtons();
    }

    public static void CloseReport()
    {
        // The null check allows calls when no ReportManager exists in the scene. The activeSelf
        // check turns a second call into a no-op, so the close sound and EndDailyReport run once
        // per close.
        if (_instance != null && _instance._UIScreen.activeSelf)
        {
            _instance._UIScreen.SetActive(false);
            SoundsManager.PlaySound(ESoundName.MenuClose);
            ManagementManager.RefreshButtons();

            // A report opened through ToggleReport outside the DailyReport state just hides on
            // close; only the daily one moves the game to the next day.
            if (GameManager.GameState == EGameState.DailyReport)
            {
                EndDailyReport();
            }
        }
    }

    void RefreshReport()
    {
        _overallReportPanel.Refresh();
        _shopsReportPanel.Refresh();
        _satisfactionReportPanel.Refresh();
    }

    void ActivateOverallPanel()
    {
        // SetIsOnWithoutNotify changes the toggle without raising its value-changed event. This
        // keeps the toggle listeners below from being called again from inside a panel switch.
        _toggleOverall.SetIsOnWithoutNotify(true);
        _panelOverall.SetActive(true);
        _panelShops.SetActive(false);
        _panelSatisfaction.SetActive(false);

        SoundsManager.PlaySound(ESoundName.MenuOpen);
    }

    void ActivateShopsPanel()
    {
        _toggleShops.SetIsOnWithoutNotify(true);
        _panelOverall.SetActive(false);
        _panelShops.SetActive(true);
        _panelSatisfaction.SetActive(false);

        SoundsManager.PlaySound(ESoundName.MenuOpen);
    }

    void ActivateSatisfactionPanel()
    {
        _toggleSatisfaction.SetIsOnWithoutNotify(true);
        _panelOverall.SetActive(false);
        _panelShops.SetActive(false);
        _panelSatisfaction.SetActive(true);

        SoundsManager.PlaySound(ESoundName.MenuOpen);
    }
    #endregion


    #region Event Listeners
    public void OnEndButtonClicked()
    {
        CloseReport();
    }

    /// <summary>
    /// A toggle being turned off sends false, and that call is ignored. Only the newly selected tab
    /// switches panels and plays the sound.
    /// </summary>
    public void OnOverallButtonClicked(bool isClicked)
    {
        if (isClicked)
        {
            ActivateOverallPanel();
        }
    }

    public void OnShopsButtonClicked(bool isClicked)
    {
        if (isClicked)
        {
            ActivateShopsPanel();
        }
    }

    public void OnSatisfactionButtonClicked(bool isClicked)
    {
        if (isClicked)
        {
            ActivateSatisfactionPanel();
        }
    }
    #endregion
}
