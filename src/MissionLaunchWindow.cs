/*
 * Fills one mission card from progress, mission data and save state each time Refresh runs. The
 * card unlocks when the previous mission's main goal is done and shows main and optional
 * checkmarks. Its picture switches to the end image once this mission's main goal is done, and it
 * shows continue buttons only when the loaded save belongs to this mission.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Localization.Settings;

public class MissionLaunchWindow : MonoBehaviour
{
    [SerializeField] private EMissionName _mission;

    [Header("Mission Info")]
    [SerializeField] private Image _imageUnlocked;
    [SerializeField] private Image _imageLocked;
    [SerializeField] private TMP_Text _textTitle;
    [SerializeField] private TMP_Text _textTitleLocked;
    [SerializeField] private TMP_Text _textDescription;
    [SerializeField] private TMP_Text _textDescriptionLocked;
    [SerializeField] private TMP_Text _textNumber;
    [SerializeField] private TMP_Text _textNumberLocked;

    [Header("State")]
    [SerializeField] private GameObject _unlocked;
    [SerializeField] private GameObject _locked;

    [Header("Progress")]
    [SerializeField] private Image _checkmarkMain;
    [SerializeField] private Image _checkmarkOptional;

    [Header("Buttons")]
    [SerializeField] private GameObject _noSaveButtons;
    [SerializeField] private GameObject _ongoingButtons;

    public void Refresh()
    {
        // Missions 2 to 5 each need the one before, while Mission1 and any other value map to None
        // and start unlocked. Example: Mission3 unlocks once ProgressManager reports Mission2's
        // main goal done.
        EMissionName requiredMission = _mission switch
        {
            EMissionName.Mission2 => EMissionName.Mission1,
            EMissionName.Mission3 => EMissionName.Mission2,
            EMissionName.Mission4 => EMissionName.Mission3,
            EMissionName.Mission5 => EMissionName.Mission4,
            _ => EMissionName.None,
        };

        bool isUnlocked = requiredMission is EMissionName.None || ProgressManager.GetMissionProgressMain(requiredMission);
        _unlocked.SetActive(isUnlocked);
        _locked.SetActive(!isUnlocked);

        _checkmarkMain.sprite = ProgressManager.GetMissionProgressMain(_mission) ? UIParameters.CheckMissionYes : UIParameters.CheckMissionNo;
        _checkmarkOptional.sprite = ProgressManager.GetMissionProgressOptional(_mission) ? UIParameters.CheckMissionOptionalYes : UIParameters.CheckMissionOptionalNo;

        // The locked and unlocked variants get the same localized title and description, since
        // either one may be shown.
        MissionData missionData = MissionParameters.GetMissionData(_mission);
        _imageLocked.sprite = missionData.ImageLocked;
        _imageUnlocked.sprite = ProgressManager.GetMissionProgressMain(_mission) ? missionData.ImageEnd : missionData.ImageStart;
        _textTitle.text = LocalizationManager.GetLocalizedString(missionData.NameKey);
        _textTitleLocked.text = LocalizationManager.GetLocalizedString(missionData.NameKey);
        _textDescription.text = LocalizationManager.GetLocalizedString(missionData.DescriptionKey);
        _textDescriptionLocked.text = LocalizationManager.GetLocalizedString(missionData.DescriptionKey);

        // Numbers exist only for the five story missions; any other mission shows an empty number.
        _textNumber.text = _mission switch
        {
            EMissionName.Mission1 => "1",
            EMissionName.Mission2 => "2",
            EMissionName.Mission3 => "3",
            EMissionName.Mission4 => "4",
            EMissionName.Mission5 => "5",
            _ => ""
        };
        _textNumberLocked.text = _textNumber.text;

        // The save state comes from the last LoadPlayerMissionSave, which MenuPanelMain.Open runs;
        // a save for another mission leaves this card with the no-save buttons.
        _noSaveButtons.SetActive(!SaveManager.HasLoadedMissionSave || SaveManager.MissionSaveData.MissionName != _mission);
        _ongoingButtons.SetActive(SaveManager.HasLoadedMissionSave && SaveManager.MissionSaveData.MissionName == _mission);
    }

    public void OnMissionContinueButtonClicked()
    {
        // The mission comes from the loaded save, and Refresh shows this button only when that
        // save matches _mission.
        MissionParameters.SetMission(SaveManager.MissionSaveData.MissionName);

        SceneTransitionManager.LoadScene("GameScene");
    }
}
