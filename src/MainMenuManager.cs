using UnityEngine;

/// <summary>
/// Manager of the main menu.
/// </summary>
public class MainMenuManager : Singleton<MainMenuManager>
{
    [SerializeField] private MenuPanel _panelMain;
    [SerializeField] private MenuPanel _panelMission;
    [SerializeField] private MenuPanel _panelSettings;
    [SerializeField] private MenuPanel _panelCredit;
    [SerializeField] private MenuPanel _panelSandbox;

    private void Start()
    {
        SoundsManager.Initialize();

        InputsManager.SetIsInMenu(true);

        (_panelSettings as MenuPanelSettings).RefreshSettings();

        // Every panel starts locked, so only the panel opened next accepts input.
        SetAllButtonsNotInteractable();
        OpenPanelMain();
    }

    /// <summary>
    /// Panels never disable each other, so this is the only place that locks all of them at once.
    /// </summary>
    private static void SetAllButtonsNotInteractable()
    {
        _instance._panelMain.SetButtonsInteractable(false);
        _instance._panelMission.SetButtonsInteractable(false);
        _instance._panelSettings.SetButtonsInteractable(false);
        _instance._panelCredit.SetButtonsInteractable(false);
        _instance._panelSandbox.SetButtonsInteractable(false);
    }

    /// <summary>
    /// Opens the main menu panel.
    /// </summary>
    public static void OpenPanelMain()
    {
        _instance._panelMain.Open();
    }

    /// <summary>
    /// Opens the mission menu panel.
    /// </summary>
    public static void OpenPanelMission()
    {
        _instance._panelMission.Open();
    }

    /// <summary>
    /// Opens the settings menu panel.
    /// </summary>
    public static void OpenPanelSettings()
    {
        _instance._panelSettings.Open();
    }

    /// <summary>
    /// Opens the credits menu panel.
    /// </summary>
    public static void OpenPanelCredits()
    {
        _instance._panelCredit.Open();
    }

    /// <summary>
    /// Opens the sandbox menu panel.
    /// </summary>
    public static void OpenPanelSandbox()
    {
        _instance._panelSandbox.Open();
    }
}
