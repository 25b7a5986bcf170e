/*
 * Lists the missions. Opening refreshes every MissionLaunchWindow, and each mission button sets
 * its mission, loads the default save and then loads GameScene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

/// <summary>
/// Opens mission menu panel.
/// </summary>
public class MenuPanelMissions : MenuPanel
{
    [Header("Missions")]
    [SerializeField] private MissionLaunchWindow[] _missionLaunchWindows;

    public override void Open()
    {
        base.Open();

        Refresh();
        // Selected again because Refresh changes which objects are active after base.Open has
        // already picked a default, and SelectDefault takes the first active entry.
        SelectDefault();
    }

    private void Refresh()
    {
        // Each window reads the current save and progress state, so this runs on every open.
        foreach (MissionLaunchWindow missionLaunchWindow in _missionLaunchWindows)
        {
            missionLaunchWindow.Refresh();
        }
    }

    public void OnMission1ButtonClicked()
    {
        MissionParameters.SetMission(EMissionName.Mission1);
        // Each handler here loads the default save rather than the player's, so a mission picked
        // from this list starts without the player's progress even when a save exists.
        SaveManager.LoadDefaultMissionSave();

        SceneTransitionManager.LoadScene("GameScene");
    }

    public void OnMission2ButtonClicked()
    {
        MissionParameters.SetMission(EMissionName.Mission2);
        SaveManager.LoadDefaultMissionSave();

        SceneTransitionManager.LoadScene("GameScene");
    }

    public void OnMission3ButtonClicked()
    {
        MissionParameters.SetMission(EMissionName.Mission3);
        SaveManager.LoadDefaultMissionSave();

        SceneTransitionManager.LoadScene("GameScene");
    }

    public void OnMission4ButtonClicked()
    {
        MissionParameters.SetMission(EMissionName.Mission4);
        SaveManager.LoadDefaultMissionSave();

        SceneTransitionManager.LoadScene("GameScene");
    }

    public void OnMission5ButtonClicked()
    {
        MissionParameters.SetMission(EMissionName.Mission5);
        SaveManager.LoadDefaultMissionSave();

        SceneTransitionManager.LoadScene("GameScene");
    }
}
