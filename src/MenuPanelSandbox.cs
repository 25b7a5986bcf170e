/*
 * Offers the builder and planner sandboxes. Open shows the played or unplayed variant of each,
 * depending on whether save data exists. Start handlers set the sandbox mission and load the
 * default save. Continue handlers load the matching player save and take the mission from it, and
 * both then load GameScene.
 */
using UnityEngine;
/// <summary>
/// Opens sandbox menu panel.
/// </summary>
public class MenuPanelSandbox : MenuPanel
{
    [Header("Sandbox Panel")]
    [SerializeField] private GameObject _builderUnplayed;
    [SerializeField] private GameObject _builderPlayed;
    [SerializeField] private GameObject _plannerUnplayed;
    [SerializeField] private GameObject _plannerPlayed;

    public override void Open()
    {
        base.Open();

        _builderUnplayed.SetActive(!SaveManager.HasSandboxBuilderSaveData());
        _builderPlayed.SetActive(SaveManager.HasSandboxBuilderSaveData());

        _plannerUnplayed.SetActive(!SaveManager.HasSandboxPlannerSaveData());
        _plannerPlayed.SetActive(SaveManager.HasSandboxPlannerSaveData());

        // Repeated after base.Open because the toggles above change which default candidates are
        // active.
        SelectDefault();
    }
    
    public void OnSandboxBuilderStartButtonClicked()
    {
        MissionParameters.SetMission(EMissionName.SandboxBuilder);
        SaveManager.LoadDefaultMissionSave();

        SceneTransitionManager.LoadScene("GameScene");
    }

    public void OnSandboxPlannerStartButtonClicked()
    {
        MissionParameters.SetMission(EMissionName.SandboxPlanner);
        SaveManager.LoadDefaultMissionSave();

        SceneTransitionManager.LoadScene("GameScene");
    }

    public void OnSandboxBuilderContinueButtonClicked()
    {
        // The save has to load first, since the mission name passed to SetMission is read from the
        // save just loaded.
        SaveManager.LoadPlayerSandboxBuilderSave();

        MissionParameters.SetMission(SaveManager.MissionSaveData.MissionName);

        SceneTransitionManager.LoadScene("GameScene");
    }

    public void OnSandboxPlannerContinueButtonClicked()
    {
        SaveManager.LoadPlayerSandboxPlannerSave();

        MissionParameters.SetMission(SaveManager.MissionSaveData.MissionName);

        SceneTransitionManager.LoadScene("GameScene");
    }
}
