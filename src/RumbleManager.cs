/*
 * Vibrates the current gamepad for game events, each event using a low-frequency, high-frequency
 * and duration triple set in the inspector. Rumble sets the motor speeds and a shared timer;
 * Update counts that timer down and resets the haptics when it runs out. A new rumble replaces the
 * speeds and remaining time of any rumble still running, rather than adding to them.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class RumbleManager : SingletonMultiScene<RumbleManager>
{
    #region Editor
    /// <summary>
    /// In each vector, x is the low-frequency motor speed, y is the high-frequency motor speed and
    /// z is the duration in seconds. A zero vector sets both motors to zero speed.
    /// </summary>
    [Header("low freq | high freq | duration")]
    [SerializeField] private Vector3 _rumbleBuildData = Vector3.zero;
    [SerializeField] private Vector3 _rumbleDestroyData = Vector3.zero;
    [SerializeField] private Vector3 _rumbleCatData = Vector3.zero;
    [SerializeField] private Vector3 _rumbleTrashData = Vector3.zero;
    [SerializeField] private Vector3 _rumbleTanukiData = Vector3.zero;
    [SerializeField] private Vector3 _rumbleWinData = Vector3.zero;
    #endregion


    #region Fields
    private static float _rumbleTimer;
    private static Gamepad _gamepad;
    #endregion


    #region Update
    void Update()
    {
        if (_rumbleTimer > 0)
        {
            // Unscaled time keeps the vibration length the same when the game is paused or sped
            // up.
            _rumbleTimer -= Time.unscaledDeltaTime;

            if (_rumbleTimer <= 0 && _gamepad != null)
            {
                _gamepad.ResetHaptics();
            }
        }
    }
    #endregion


    #region Public Methods
    public static void RumbleBuild()
    {
        Rumble(_instance._rumbleBuildData.x, _instance._rumbleBuildData.y, _instance._rumbleBuildData.z);
    }

    public static void RumbleDestroy()
    {
        Rumble(_instance._rumbleDestroyData.x, _instance._rumbleDestroyData.y, _instance._rumbleDestroyData.z);
    }

    public static void RumbleCat()
    {
        Rumble(_instance._rumbleCatData.x, _instance._rumbleCatData.y, _instance._rumbleCatData.z);
    }

    public static void RumbleTrash()
    {
        Rumble(_instance._rumbleTrashData.x, _instance._rumbleTrashData.y, _instance._rumbleTrashData.z);
    }

    public static void RumbleTanuki()
    {
        Rumble(_instance._rumbleTanukiData.x, _instance._rumbleTanukiData.y, _instance._rumbleTanukiData.z);
    }

    public static void RumbleWin()
    {
        Rumble(_instance._rumbleWinData.x, _instance._rumbleWinData.y, _instance._rumbleWinData.z);
    }

    static void Rumble(float lowFrequency, float highFrequency, float duration)
    {
        // If the active gamepad has changed since the last rumble, the old one is stopped first.
        // Update only resets the pad stored in _gamepad, so otherwise the old pad could keep
        // vibrating.
        if (_gamepad != null && _gamepad != Gamepad.current)
        {
            _gamepad.ResetHaptics();
        }

        _gamepad = Gamepad.current;

        // With no gamepad, or with a non-gamepad control scheme, nothing vibrates. _gamepad is
        // still updated before this check.
        if (_gamepad == null || InputsManager.CurrentScheme != EControlScheme.Gamepad)
        {
            return;
        }

        _gamepad.SetMotorSpeeds(lowFrequency, highFrequency);
        // Replaces any time left. For example, with 0.5 s remaining and a new duration of 0.2, the
        // motors stop after 0.2 s.
        _rumbleTimer = duration;
    }
    #endregion
}
