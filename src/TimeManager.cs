/*
 * Keeps the game speed in the static _timeSpeed and mirrors it into Time.timeScale. It steps
 * between the named speeds set up in _daytimeSpeeds. Every static method that touches the array
 * goes through _instance, so the singleton must have run Awake first. A menu pause stores the
 * current speed and puts it back when the menu closes. Each speed change refreshes the HUD when
 * one exists.
 */
using UnityEngine;

public class TimeManager : SingletonMultiScene<TimeManager>
{
    [SerializeField]
    private daytimeSpeed[] _daytimeSpeeds;

    private static float _timeSpeed = 1;

    public static float TimeSpeed => _timeSpeed;

    private static float _menuPausePreviousSpeed;
    private static bool _isInMenuPause;
    
    public static void StopTime()
    {
        _instance.StopAllCoroutines();
        // _timeSpeed is left unchanged, so ResetTime can bring back the speed that was active.
        Time.timeScale = 0f;
    }

    public static void ResetTime()
    {
        Time.timeScale = _timeSpeed;
    }

    public static void DecreaseDaytimeSpeed()
    {
        // Speeds are matched exactly; if the current one is not in the array, index stays 0 and
        // nothing changes.
        int index = 0;
        for (int i = 0; i < _instance._daytimeSpeeds.Length; i++)
        {
            if (_instance._daytimeSpeeds[i].Speed == _timeSpeed)
            {
                index = i;
                break;
            }
        }

        if (index > 0)
        {
            ChangeTimeSpeed(_instance._daytimeSpeeds[index-1].Speed);
        }
    }

    public static void IncreaseDaytimeSpeed()
    {
        // Starting at Length means that a speed with no match leaves index out of range, and
        // nothing changes.
        int index = _instance._daytimeSpeeds.Length;
        for (int i = 0; i < _instance._daytimeSpeeds.Length; i++)
        {
            if (_instance._daytimeSpeeds[i].Speed == _timeSpeed)
            {
                index = i;
                break;
            }
        }

        if (index < _instance._daytimeSpeeds.Length - 1)
        {
            ChangeTimeSpeed(_instance._daytimeSpeeds[index+1].Speed);
        }
    }

    public static void StartMenuDaytimePause()
    {
        // Only the first call stores the speed, so a repeated call does not overwrite it with the
        // paused speed.
        if (!_isInMenuPause)
        {
            _menuPausePreviousSpeed = _timeSpeed;
            _isInMenuPause = true;
            ChangeTimeSpeed(EdaytimeSpeedName.Paused);
        }
    }
    
    public static void StopMenuDaytimePause()
    {
        _isInMenuPause = false;
        ChangeTimeSpeed(_menuPausePreviousSpeed);
    }

    private static void ChangeTimeSpeed(float speed)
    {
        _timeSpeed = speed;
        Time.timeScale = _timeSpeed;
        
        if (HUDManager.HasInstance)
        {
            HUDManager.RefreshSpeed();
        }

        // Any positive speed ends the menu pause, so the next StartMenuDaytimePause records the
        // current speed again.
        if (_timeSpeed > 0)
        {
            _isInMenuPause = false;
        }
    }

    public static void ChangeTimeSpeed(EdaytimeSpeedName speedName)
    {
        ChangeTimeSpeed(GetDaytimeSpeed(speedName).Speed);
    }

    private static daytimeSpeed GetDaytimeSpeed(EdaytimeSpeedName speedName)
    {
        foreach (daytimeSpeed speed in _instance._daytimeSpeeds)
        {
            if (speed.Name == speedName)
            {
                return speed;
            }
        }

        // A name with no entry yields a newly constructed entry instead of throwing.
        return new daytimeSpeed();
    }

    public static EdaytimeSpeedName GetCurrentSpeedName()
    {
        foreach (daytimeSpeed speed in _instance._daytimeSpeeds)
        {
            if (speed.Speed == _timeSpeed)
            {
                return speed.Name;
            }
        }

        // Falls back to Normal when the current speed matches no configured entry.
        return EdaytimeSpeedName.Normal;
    }
}
