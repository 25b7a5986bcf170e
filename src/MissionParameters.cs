/*
 * Cross-scene singleton that maps mission names to their MissionData assets and keeps the chosen
 * mission in static fields. SetMission selects the entry, and the data properties below then
 * forward to that MissionData, so SetMission has to succeed before they are read. GetMissionData
 * looks up any mission without changing the current one, and the daily-event helpers search the
 * current mission's event arrays.
 */
using UnityEngine;

public class MissionParameters : SingletonMultiScene<MissionParameters>
{
    //------------ MISSIONS -------------
    [SerializeField] private NamedMissionData[] _missionsData;
    /// <summary>
    /// Holds the enum's default value until SetMission is called.
    /// </summary>
    private static EMissionName _currentMissionName;
    /// <summary>
    /// Null until SetMission finds a match, and reset to null at the start of each call.
    /// </summary>
    private static MissionData _currentMissionData;


    //------------ PROPERTIES -------------
    public static EMissionName CurrentMissionName => _currentMissionName;
    
    public static bool IsSandbox => _currentMissionName == EMissionName.SandboxBuilder || _currentMissionName == EMissionName.SandboxPlanner;
    public static bool IsSandboxBuilder => _currentMissionName == EMissionName.SandboxBuilder;
    
    /// <summary>
    /// All properties from here to DefaultSaveData dereference _currentMissionData, so they need a
    /// successful SetMission first.
    /// </summary>
    public static Sprite ImageStart => _currentMissionData.ImageStart;
    public static Sprite ImageEnd => _currentMissionData.ImageEnd;
    public static DialogueInfo[] IntroDialogue => _currentMissionData.IntroDialogue;
    public static DialogueInfo[] OutroDialogue => _currentMissionData.OutroDialogue;
    public static DialogueInfo[] TutoDialogue => _currentMissionData.TutoDialogue;
    public static string NameKey => _currentMissionData.NameKey;
    public static string DescriptionKey => _currentMissionData.DescriptionKey;
    public static string IntroMissionKey => _currentMissionData.IntroMissionKey;
    public static string IntroOptionalKey => _currentMissionData.IntroOptionalKey;

    public static float TrashPerVillager => _currentMissionData.TrashPerVillager;
    public static bool IsBikeActive => _currentMissionData.IsBikeActive;
    public static bool IsCatActive => _currentMissionData.IsCatActive;
    public static bool IsThoughtSaveActive => _currentMissionData.IsThoughtSaveActive;
    /// <summary>
    /// Both are derived from array lengths: any daily event turns the news on, and more than one
    /// client type counts as multiple.
    /// </summary>
    public static bool IsDailyNewsActive => _currentMissionData.DailyEvents.Length > 0;
    public static bool IsMultipleClientTypes => _currentMissionData.ClientTypesData.Length > 1;
    public static int MaxShopsForFullDiversitySatisfaction => _currentMissionData.MaxShopsForFullDiversitySatisfaction;

    public static ObjectiveData[] Objectives => _currentMissionData.Objectives;
    public static DailyEventData[] DailyEvents => _currentMissionData.DailyEvents;
    public static DailyEventsFixedDayData[] DailyEventsFixedDays => _currentMissionData.DailyEventsFixedDays;
    public static ClientTypeData[] ClientTypesData => _currentMissionData.ClientTypesData;
    public static BuildingData[] BuildingsData => _currentMissionData.BuildingsData;
    public static ServiceData[] ServicesData => _currentMissionData.ServicesData;
    public static string[] DailyHintKeys => _currentMissionData.DailyHintKeys;
    public static PopupUnlockData[] UnlockPopups => _currentMissionData.UnlockPopups;
    public static MusicTrack[] MusicTracks => _currentMissionData.MusicTracks;
    public static SandboxMusicTracks[] SandboxMusicTracks => _currentMissionData.SandboxMusicTracks;

    public static EStreetPavementColor PavementColor => _currentMissionData.PavementColor;
    public static EStreetTreeColor TreeColor => _currentMissionData.TreeColor;
    public static EStreeDecorationType DecorationType => _currentMissionData.DecorationType;
    public static EStreetElectricPoleType ElectricPoleType => _currentMissionData.ElectricPoleType;

    public static MissionDefaultSave DefaultSaveData => _currentMissionData.DefaultSaveData;

    public static string CurrentMissionNumber
    {
        get
        {
            // Only Mission1 to Mission5 have a number; any other mission, sandboxes included,
            // yields an empty string.
            return CurrentMissionName switch
            {
                EMissionName.Mission1 => "1",
                EMissionName.Mission2 => "2",
                EMissionName.Mission3 => "3",
                EMissionName.Mission4 => "4",
                EMissionName.Mission5 => "5",
                _ => "",
            };
        }
    }

    public static void SetMission(EMissionName missionName)
    {
        // The name is stored even when no data is found, and the old data is cleared first so a
        // failed lookup can't leave the previous mission's data active.
        _currentMissionName = missionName;
        _currentMissionData = null;

        foreach (NamedMissionData namedMissionData in _instance._missionsData)
        {
            if (namedMissionData.Name == missionName)
            {
                _currentMissionData = namedMissionData.Data;
                // The first matching entry wins; later entries with the same name are ignored.
                break;
            }
        }

        if (_currentMissionData == null)
        {
            // A miss is only logged: the mission name stays set while the data stays null.
            Debug.LogError($"No MissionData found for {missionName}");
        }
    }

    /// <summary>
    /// Returns the events of the first fixed-day entry whose Day equals day, or null when none
    /// matches or the mission has no fixed days.
    /// </summary>
    public static DailyEventData[] GetDailyEventFixedDay(int day)
    {
        if (DailyEventsFixedDays != null)
        {
            foreach (DailyEventsFixedDayData fixedDay in DailyEventsFixedDays)
            {
                if (fixedDay.Day == day)
                {
                    return fixedDay.DailyEvents;
                }
            }
        }

        return null;
    }

    public static DailyEventData GetDailyEventByName(string eventName)
    {
        // Compares each event's name with eventName exactly; the first match is returned, or null
        // if there is none.
        foreach (DailyEventData eventData in DailyEvents)
        {
            if (eventData.name == eventName)
            {
                return eventData;
            }
        }

        return null;
    }
    

    /// <summary>
    /// Looks up any mission's data without touching the current selection; as in SetMission the
    /// first match wins, but a miss returns null without logging.
    /// </summary>
    public static MissionData GetMissionData(EMissionName missionName ) {
        foreach (NamedMissionData namedMissionData in _instance._missionsData) {
            if (namedMissionData.Name == missionName) {
                return namedMissionData.Data;
            }
        }
        return null;
    }
}
