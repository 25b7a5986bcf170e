/*
 * Fills the day-transition screen with the current day number and a localized hint, then fires the
 * animator's start trigger. AnimatorTriggerNewDay later hands control back to
 * GameManager.PostTransitionNewDay and plays the rooster sound.
 */
using System;
using UnityEngine;
using TMPro;
using Random = UnityEngine.Random;

/// <summary>
/// Manage the day transition UI under scene transitioner.
/// </summary>
public class DayTransitionManager : Singleton<DayTransitionManager>
{
    //Constants
    private const string ANIMATOR_TRIGGER_START = "Start";

    //Variables
    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private TMP_Text _textDay;
    [SerializeField]
    private TMP_Text _textHint;

    //Methods
    public static void NewDay()
    {
        //Day
        _instance._textDay.text = $"{GameManager.Day}";

        //Hint
        string hintKey;
        // Hints are chosen in priority order: a fixed hint on day 2 of Mission1, then the
        // completed day's hint if it contains "HINT_", otherwise a random mission hint key.
        if (MissionParameters.CurrentMissionName == EMissionName.Mission1 && GameManager.Day == 2)
        {
            hintKey = "HINT_CLICK_VILLAGERS";
        }
        else if (!String.IsNullOrEmpty(DailyStatsManager.CompletedStats.DailyHint) && DailyStatsManager.CompletedStats.DailyHint.Contains("HINT_"))
        {
            hintKey = DailyStatsManager.CompletedStats.DailyHint;
        }
        else
        {
            // The integer overload of Random.Range excludes its upper bound, so this picks any
            // index from 0 to Length - 1.
            hintKey = MissionParameters.DailyHintKeys[Random.Range(0, MissionParameters.DailyHintKeys.Length)];
        }
        _instance._textHint.text = LocalizationManager.GetLocalizedString(hintKey);

        //Animation
        _instance._animator.SetTrigger(ANIMATOR_TRIGGER_START);
    }

    /// <summary>
    /// Resumes the day setup that GameManager.NewDay deferred until the transition plays.
    /// </summary>
    public void AnimatorTriggerNewDay()
    {
        GameManager.PostTransitionNewDay();
        SoundsManager.PlaySound(ESoundName.Rooster, 1, 1);
    }
}
