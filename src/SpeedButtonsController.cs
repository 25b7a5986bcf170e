using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls the speed UI buttons.
/// </summary>
public class SpeedButtonsController : MonoBehaviour
{
    [SerializeField] Toggle _togglePause = null;
    [SerializeField] Toggle _toggleSpeed1 = null;
    [SerializeField] Toggle _toggleSpeed2 = null;
    [SerializeField] Toggle _toggleSpeed3 = null;

    void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps the static event from
        // holding on to a destroyed controller.
        InputsManager.ShortcutTriggeredEvent += OnShortcutTriggered;
    }

    void OnDisable()
    {
        InputsManager.ShortcutTriggeredEvent -= OnShortcutTriggered;
    }
    
    /// <summary>
    /// Update toggles depending on time speed.
    /// </summary>
    public void RefreshTogglesStatus()
    {
        EdaytimeSpeedName timeSpeed = TimeManager.GetCurrentSpeedName();

        // SetIsOnWithoutNotify updates visuals without firing the toggles' callbacks, so
        // refreshing never calls ChangeTimeSpeed again.
        _togglePause.SetIsOnWithoutNotify(timeSpeed == EdaytimeSpeedName.Paused);
        _toggleSpeed1.SetIsOnWithoutNotify(timeSpeed == EdaytimeSpeedName.Normal);
        _toggleSpeed2.SetIsOnWithoutNotify(timeSpeed == EdaytimeSpeedName.Fast);
        _toggleSpeed3.SetIsOnWithoutNotify(timeSpeed == EdaytimeSpeedName.VeryFast);
    }

    /// <summary>
    /// Triggers UI sound and decreases the time speed.
    /// </summary>
    void DecreaseSpeed()
    {
        TimeManager.DecreaseDaytimeSpeed();
        SoundsManager.PlaySound(ESoundName.ClicLow, 1f, 1f);
    }
    
    /// <summary>
    /// Triggers UI sound and increases the time speed.
    /// </summary>
    void IncreaseSpeed()
    {
        TimeManager.IncreaseDaytimeSpeed();
        SoundsManager.PlaySound(ESoundName.ClicHigh, 1f, 1f);
    }
    
    /// <summary>
    /// Gets called when a shortcut is triggered.
    /// </summary>
    void OnShortcutTriggered(EUIShortcut shortcut)
    {
        // The event is static, so this filters out shortcuts while the HUD is hidden but the
        // component is still subscribed.
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        // L and R step the speed down and up; clamping at the ends is left to TimeManager.
        if (shortcut == EUIShortcut.L)
        {
            DecreaseSpeed();
        }
        else if (shortcut == EUIShortcut.R)
        {
            IncreaseSpeed();
        }
    }

    /// <summary>
    /// Called when the player clicks on the Pause button.
    /// </summary>
    public void OnSpeedButtonPauseClicked()
    {
        TimeManager.ChangeTimeSpeed(EdaytimeSpeedName.Paused);
    }

    /// <summary>
    /// Called when the player clicks on the X1 button.
    /// </summary>
    public void OnSpeedButtonNormalClicked()
    {
        TimeManager.ChangeTimeSpeed(EdaytimeSpeedName.Normal);
    }

    /// <summary>
    /// Called when the player clicks on the X2 button.
    /// </summary>
    public void OnSpeedButtonFastClicked()
    {
        TimeManager.ChangeTimeSpeed(EdaytimeSpeedName.Fast);
    }

    /// <summary>
    /// Called when the player clicks on the X4 button.
    /// </summary>
    public void OnSpeedButtonVeryFastClicked()
    {
        TimeManager.ChangeTimeSpeed(EdaytimeSpeedName.VeryFast);
    }
}
