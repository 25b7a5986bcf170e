/*
 * Controls the mission intro, win outro, lose outro and sandbox intro panels as a scene singleton.
 * Initialize fills each panel's texts and images from MissionParameters through localization and
 * hides them all, so it must run before any Show call. ShowIntro picks which panel to reveal from
 * sandbox mode and objective state. The button handlers hide panels and then either advance
 * GameManager's state or switch scenes, saving or resetting mission data first where needed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class IntroOutroManager : Singleton<IntroOutroManager>
{
    [Header("Intro")]
    [SerializeField] private GameObject _introPanel = default;
    [SerializeField] private Image _introImage = default;
    [SerializeField] private TMP_Text _introNumberText = default;
    [SerializeField] private TMP_Text _introNameText = default;
    [SerializeField] private TMP_Text _introLoreText = default;
    [SerializeField] private TMP_Text _introMissionText = default;
    [SerializeField] private TMP_Text _introOptionalText = default;

    [Header("Outro Win")]
    [SerializeField] private GameObject _outroWinPanel = default;
    [SerializeField] private Image _outroWinImage = default;
    [SerializeField] private TMP_Text _outroNumberText = default;
    [SerializeField] private TMP_Text _outroNameText = default;
    [SerializeField] private TMP_Text _outroDaysText = default;
    [SerializeField] private TMP_Text _outroMissionText = default;
    [SerializeField] private TMP_Text _outroOptionalText = default;
    [SerializeField] private Image _outroMissionCheck = default;
    [SerializeField] private Image _outroOptionalCheck = default;
    [SerializeField] private TMP_Text _outroContinueText = default;

    [Header("Outro Lose")]
    [SerializeField] private GameObject _outroLosePanel = default;
    [SerializeField] private TMP_Text _outroLoseMissionText = default;
    [SerializeField] private TMP_Text _outroLoseOptionalText = default;

    [Header("Sandbox Intro")]
    [SerializeField] private GameObject _introSandboxPanel = default;

    /// <summary>
    /// True when any of the four panels is active in the hierarchy.
    /// </summary>
    public static bool IsShowingSomething { get { return _instance._introPanel.activeInHierarchy || _instance._outroWinPanel.activeInHierarchy || _instance._outroLosePanel.activeInHierarchy || _instance._introSandboxPanel.activeInHierarchy; } }

    public static void Initialize()
    {
        _instance.InitializeSelf();
    }

    private void InitializeSelf()
    {
        _introImage.sprite = MissionParameters.ImageStart;
        _outroWinImage.sprite = MissionParameters.ImageEnd;

        // The mission number is shown as stored, not localized; names and objectives go through
        // localization keys.
        _introNumberText.text = MissionParameters.CurrentMissionNumber;
        _introNameText.text = LocalizationManager.GetLocalizedString(MissionParameters.NameKey);
        _introLoreText.text = LocalizationManager.GetLocalizedString(MissionParameters.DescriptionKey);
        _introMissionText.text = LocalizationManager.GetLocalizedString(MissionParameters.IntroMissionKey);
        _introOptionalText.text = LocalizationManager.GetLocalizedString(MissionParameters.IntroOptionalKey);

        _outroNumberText.text = MissionParameters.CurrentMissionNumber;
        _outroNameText.text = LocalizationManager.GetLocalizedString(MissionParameters.NameKey);
        // Win and lose outros reuse the intro's mission and optional objective texts.
        _outroMissionText.text = LocalizationManager.GetLocalizedString(MissionParameters.IntroMissionKey);
        _outroOptionalText.text = LocalizationManager.GetLocalizedString(MissionParameters.IntroOptionalKey);
        // Only Mission5 gets the goodbye label, matching OnNextMissionButtonClicked sending that
        // mission to the end scene.
        _outroContinueText.text = LocalizationManager.GetLocalizedString((MissionParameters.CurrentMissionName == EMissionName.Mission5) ? "BUTTON_SAY_GOODBYE" : "BUTTON_NEXT_MISSION");

        _outroLoseMissionText.text = LocalizationManager.GetLocalizedString(MissionParameters.IntroMissionKey);
        _outroLoseOptionalText.text = LocalizationManager.GetLocalizedString(MissionParameters.IntroOptionalKey);

        // Every panel starts hidden; ShowIntro decides which one appears.
        _introPanel.SetActive(false);
        _outroWinPanel.SetActive(false);
        _outroLosePanel.SetActive(false);
        _introSandboxPanel.SetActive(false);
    }

    public static void ShowIntro()
    {
        if (MissionParameters.IsSandbox)
        {
            _instance._introSandboxPanel.SetActive(true);
        }
        else
        {
            // A mission whose objectives are already done skips the intro and goes straight to the
            // win outro.
            if (ObjectivesManager.IsMissionDone)
            {
                ShowOutroWin();
            }
            else
            {
                _instance._introPanel.SetActive(true);
            }
        }
    }

    public static void ShowOutroWin()
    {
        // Day count and check icons are filled at show time rather than in Initialize, since they
        // change during play.
        _instance.RefreshOutroWin();
        _instance._outroWinPanel.SetActive(true);
    }

    private void RefreshOutroWin()
    {
        _instance._outroDaysText.text = $"{GameManager.Day}";

        // The main objective check always gets the done sprite here; only the optional check
        // depends on ObjectivesManager.
        _outroMissionCheck.sprite = UIParameters.CheckMissionYes;
        _outroOptionalCheck.sprite = ObjectivesManager.IsOptionalDone ? UIParameters.CheckMissionOptionalYes : UIParameters.CheckMissionOptionalNo;
    }

    public static void ShowOutroLose()
    {
        _instance._outroLosePanel.SetActive(true);
    }

    public void OnStartButtonClicked()
    {
        _introPanel.SetActive(false);
        _introSandboxPanel.SetActive(false);

        // Hides both intro panels before starting day one.
        GameManager.FirstDay();
    }

    public void OnContinueButtonClicked()
    {
        _introPanel.SetActive(false);
        _outroWinPanel.SetActive(false);
        _outroLosePanel.SetActive(false);
        _introSandboxPanel.SetActive(false);

        // State None means play has not started, so continuing begins day one; from Daytime it
        // moves to the daily report; any other state only hides the panels.
        if (GameManager.GameState == EGameState.None)
        {
            GameManager.FirstDay();
        }
        else if (GameManager.GameState == EGameState.Daytime)
        {
            GameManager.ChangeState(EGameState.DailyReport);
        }
    }

    public void OnNextMissionButtonClicked()
    {
        if (MissionParameters.CurrentMissionName == EMissionName.Mission5)
        {
            // Returning here stops the mission switch below from running once the end scene load
            // is requested.
            SceneTransitionManager.LoadScene("EndScene");
            return;
        }

        // Exits without changing missions when GameManager already reports another mission loaded.
        if (GameManager.HasLoadedAnotherMission) { return; }

        EMissionName nextMission;
        // Each mission maps to the next one; any other value falls back to Mission1.
        switch (MissionParameters.CurrentMissionName)
        {
            case EMissionName.Mission1:
                nextMission = EMissionName.Mission2;
                break;
            case EMissionName.Mission2:
                nextMission = EMissionName.Mission3;
                break;
            case EMissionName.Mission3:
                nextMission = EMissionName.Mission4;
                break;
            case EMissionName.Mission4:
                nextMission = EMissionName.Mission5;
                break;
            default:
                nextMission = EMissionName.Mission1;
                break;
        }

        // The mission is set before its default save is loaded, and the load is confirmed with
        // GameManager before the scene switch.
        MissionParameters.SetMission(nextMission);
        SaveManager.LoadDefaultMissionSave();

        GameManager.ConfirmLoadingNewMission();

        SceneTransitionManager.LoadScene("GameScene");
    }

    public void OnMenuButtonClicked()
    {
        // Mission progress is saved before leaving for the menu.
        SaveManager.SaveMission();
        SceneTransitionManager.LoadScene("MenuScene");
    }

    public void OnRestartButtonClicked()
    {
        // Re-selects the current mission and loads its default save before reloading the game
        // scene.
        MissionParameters.SetMission(MissionParameters.CurrentMissionName);
        SaveManager.LoadDefaultMissionSave();

        SceneTransitionManager.LoadScene("GameScene");
    }
}
