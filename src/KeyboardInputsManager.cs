/*
 * Reads keyboard shortcuts every frame, only in "GameScene" and only while a day is ongoing. It
 * maps them to time-speed changes and to showing or hiding the HUD.
 */
using UnityEngine;

/// <summary>
/// Catches the player's keyboard inputs and trigger the corresponding commands.
/// </summary>
public class KeyboardInputsManager : Singleton<KeyboardInputsManager>
{
    void Update()
    {
        if (SceneTransitionManager.GetCurrentSceneName() == "GameScene")
        {
            CheckDaytimeCommands();
        }
    }

    void CheckDaytimeCommands()
    {
        if (!DaytimeManager.IsDayOngoing)
        {
            return;
        }
        
        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape))
        {
            // Space or Escape pauses from any speed but always resumes to Normal, not to the speed
            // used before the pause.
            TimeManager.ChangeTimeSpeed(TimeManager.GetCurrentSpeedName() == EdaytimeSpeedName.Paused ? EdaytimeSpeedName.Normal : EdaytimeSpeedName.Paused);
        }
        // The checks are separate ifs, so keys pressed in the same frame all apply in order; for
        // Space and 3 together, VeryFast ends up set.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            TimeManager.ChangeTimeSpeed(EdaytimeSpeedName.Normal);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            TimeManager.ChangeTimeSpeed(EdaytimeSpeedName.Fast);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            TimeManager.ChangeTimeSpeed(EdaytimeSpeedName.VeryFast);
        }
        
        if (Input.GetKeyDown(KeyCode.P))
        {
            HUDManager.SwitchUIActive();
        }
    }
}
