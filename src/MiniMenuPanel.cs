/*
 * Drives the in-game mini menu. It opens and closes through animator triggers, shows the settings
 * and controls sub-panels, and handles going to the main menu, the next mission or the end scene,
 * or quitting. _isOpened guards Open and Close, so repeated calls do not fire triggers again. Each
 * sub-panel hides the management buttons while it is shown and refreshes them when it is closed.
 * Closing settings also saves the global settings. The next-mission button appears only once the
 * current mission is done.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MiniMenuPanel : MonoBehaviour
{
    /// <summary>
    /// These strings must match the trigger parameter names in the animator controller.
    /// </summary>
    private const string ANIMATOR_TRIGGER_OPEN = "Open";
    private const string ANIMATOR_TRIGGER_CLOSE = "Close";

    public bool IsOpened => _isOpened;

    [SerializeField] private MenuPanelSettings _gameSettingsPanel;

    [SerializeField] private GameObject _nextMissionButton;
    [SerializeField] private TMPro.TMP_Text _nextMissionText;

    [Header("Controls")]
    [SerializeField] private GameObject _controlsPanel;
    [SerializeField] private GameObject _controlsKeyboard;
    [SerializeField] private GameObject _controlsXbox;
    [SerializeField] private GameObject _controlsPlaystation;
    [SerializeField] private GameObject _controlsSwitch;
    [SerializeField] private GameObject _controlsSteamDeck;

    [Header("Inner References")]
    [SerializeField] private Animator _animator;

    private bool _isOpened;

    /// <summary>
    /// Uses activeInHierarchy, so this is false whenever the menu itself is inactive, even if a
    /// sub-panel is still flagged active.
    /// </summary>
    public bool HasBigPanelOpened => _gameSettingsPanel.gameObject.activeInHierarchy || _controlsPanel.activeInHierarchy;

    public void Open()
    {
        if (!_isOpened)
        {
            // The object is activated here, but Close never deactivates it.
            gameObject.SetActive(true);

            if (_animator != null)
            {
                // The Close trigger is reset first so that a Close still pending from a quick
                // close-then-open cannot fire right after Open.
                _animator.ResetTrigger(ANIMATOR_TRIGGER_CLOSE);
                _animator.SetTrigger(ANIMATOR_TRIGGER_OPEN);
            }

            _nextMissionButton.SetActive(ObjectivesManager.IsMissionDone);
            // On Mission5 the same button is labelled as a goodbye, matching OnNextMissionClicked,
            // which loads the end scene for that mission.
            _nextMissionText.text = LocalizationManager.GetLocalizedString(MissionParameters.CurrentMissionName == EMissionName.Mission5 ? "BUTTON_SAY_GOODBYE" : "BUTTON_NEXT_MISSION");

            _isOpened = true;
        }
    }

    public void Close()
    {
        if (_isOpened)
        {
            if (_animator != null)
            {
                _animator.SetTrigger(ANIMATOR_TRIGGER_CLOSE);
            }

            // Close hides the settings sub-panel directly without calling
            // OnGameSettingsCloseClicked, so no sound is played and no save happens.
            _gameSettingsPanel.gameObject.SetActive(false);

            _isOpened = false;
        }
    }

    public void OnGameSettingsButtonClicked()
    {
        SoundsManager.PlaySound(ESoundName.MenuOpen, 1f, 1f);
        _gameSettingsPanel.gameObject.SetActive(true);
        _gameSettingsPanel.RefreshSettings();
        ManagementManager.HideButtons();
    }

    public void OnKeyboardShortcutsButtonClicked()
    {
        SoundsManager.PlaySound(ESoundName.MenuOpen, 1f, 1f);
        _controlsPanel.SetActive(true);
        _controlsKeyboard.SetActive(false);
        _controlsXbox.SetActive(false);
        _controlsPlaystation.SetActive(false);
        _controlsSwitch.SetActive(false);
        _controlsSteamDeck.SetActive(false);

        // Layouts are chosen in priority order: Steam Deck first, then any non-gamepad scheme gets
        // the keyboard layout, and only then the gamepad type decides.
        if (InputsManager.IsOnSteamDeck)
        {
            _controlsSteamDeck.SetActive(true);
        }
        else if (InputsManager.CurrentScheme != EControlScheme.Gamepad)
        {
            _controlsKeyboard.SetActive(true);
        }
        else
        {
            EGamepadType currentGamepadType = InputsManager.GetCurrentGamepadType();
            _controlsXbox.SetActive(currentGamepadType == EGamepadType.XBox);
            _controlsPlaystation.SetActive(currentGamepadType == EGamepadType.Playstation);
            _controlsSwitch.SetActive(currentGamepadType == EGamepadType.Switch);

            // A gamepad type that matches none of the three layouts falls back to the Xbox layout.
            if (!_controlsXbox.activeSelf && !_controlsPlaystation.activeSelf && !_controlsSwitch.activeSelf)
            {
                _controlsXbox.SetActive(true);
            }
        }

        ManagementManager.HideButtons();
    }

    public void OnBackToMenuClicked()
    {
        SceneTransitionManager.LoadScene("MenuScene");
    }

    public void OnNextMissionClicked()
    {
        if (MissionParameters.CurrentMissionName == EMissionName.Mission5)
        {
            SceneTransitionManager.LoadScene("EndScene");
        }
        else if (!GameManager.HasLoadedAnotherMission) // To avoid double click
        {
            // Mission5 is handled above, so this maps Missions 1 to 4 to their successors. Any
            // other value falls back to Mission1.
            EMissionName nextMission = MissionParameters.CurrentMissionName switch
            {
                EMissionName.Mission1 => EMissionName.Mission2,
                EMissionName.Mission2 => EMissionName.Mission3,
                EMissionName.Mission3 => EMissionName.Mission4,
                EMissionName.Mission4 => EMissionName.Mission5,
                _ => EMissionName.Mission1,
            };

            // The order matters: set the next mission, load that mission's default save, mark the
            // new mission as loading, and only then load the game scene.
            MissionParameters.SetMission(nextMission);
            SaveManager.LoadDefaultMissionSave();
            GameManager.ConfirmLoadingNewMission();

            SceneTransitionManager.LoadScene("GameScene");
        }
    }

    public void OnQuitGameClicked()
    {
        Application.Quit();
    }

    public void OnGameSettingsCloseClicked()
    {
        SoundsManager.PlaySound(ESoundName.MenuClose, 1f, 1f);
        _gameSettingsPanel.gameObject.SetActive(false);

        // Global settings are saved only when the settings panel is closed through this handler.
        SaveManager.SaveGlobal();
        ManagementManager.RefreshButtons();
    }

    public void OnKeyboardShortcutsCloseClicked()
    {
        SoundsManager.PlaySound(ESoundName.MenuClose, 1f, 1f);
        _controlsPanel.SetActive(false);
        ManagementManager.RefreshButtons();
    }
}
