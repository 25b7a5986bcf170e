/*
 * Drives the main panel. Open reloads the player's mission save, shows Continue when a save exists
 * and Play otherwise, and selects whichever is shown. Its Open and Close only toggle button
 * interactivity and fire no animator triggers. Each navigation handler closes this panel before
 * asking MainMenuManager to open the next one.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

/// <summary>
/// Opens main menu panel.
/// </summary>
public class MenuPanelMain : MenuPanel
{
    [SerializeField] private GameObject _playButton;
    [SerializeField] private GameObject _continueButton;

    public override void Open()
    {
        SetButtonsInteractable(true);

        // Reloaded on every open, so the buttons reflect the save as it is now.
        SaveManager.LoadPlayerMissionSave();

        _playButton.SetActive(!SaveManager.HasLoadedMissionSave);
        _continueButton.SetActive(SaveManager.HasLoadedMissionSave);

        InputsManager.SetDefaultSelectedObject(SaveManager.HasLoadedMissionSave ? _continueButton : _playButton);
    }

    public override void Close()
    {
        SetButtonsInteractable(false);
    }

    public void OnContinueButtonClicked()
    {
        if (SaveManager.HasLoadedMissionSave)
        {
            MissionParameters.SetMission(SaveManager.MissionSaveData.MissionName);
        }
        else
        {
            MissionParameters.SetMission(EMissionName.Mission1);
            SaveManager.LoadDefaultMissionSave();
        }

        SceneTransitionManager.LoadScene("GameScene");
    }

    public void OnMissionsPanelButtonClicked()
    {
        Close();
        MainMenuManager.OpenPanelMission();
    }

    public void OnSettingsPanelButtonClicked()
    {
        Close();
        MainMenuManager.OpenPanelSettings();
    }

    public void OnCreditsPanelButtonClicked()
    {
        Close();
        MainMenuManager.OpenPanelCredits();
    }

    public void OnSandboxPanelButtonClicked()
    {
        Close();
        MainMenuManager.OpenPanelSandbox();
    }

    public void OnQuitButtonClicked()
    {
        Application.Quit();
    }
}
