/*
 * Defines one mission as an asset: text keys for its name, description and intro, locked, start
 * and end images, intro, outro and tutorial dialogue, feature toggles, objectives, daily events,
 * the client type, building and service data to use, hint keys, unlock popups, music, street look
 * and a default save. All fields are set in the inspector and exposed through read-only getters;
 * the class holds no logic of its own.
 */
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(menuName = "Mission/Mission Data")]
public class MissionData : ScriptableObject
{
    /// <summary>
    /// FormerlySerializedAs keeps values saved under the old field names when existing assets load.
    /// </summary>
    [FormerlySerializedAs("_introName")] [SerializeField] private string _nameKey = null;
    /// <summary>
    /// TextArea only changes the inspector editor to a 1 to 2 line box; the stored string is
    /// unaffected.
    /// </summary>
    [TextArea(1,2)]
    [FormerlySerializedAs("_menuDescription")] [SerializeField] private string _descriptionKey = null;

    [Header("MenuInfo")]
    [SerializeField] private Sprite _imageLocked = null;

    [Header("Dialogue")]
    [SerializeField] private DialogueInfo[] _introDialogue = null;
    [SerializeField] private DialogueInfo[] _outroDialogue = null;
    [SerializeField] private DialogueInfo[] _tutoDialogue = null;

    [Header("Mission Intro Outro")]
    [SerializeField] private Sprite _imageStart = null;
    [SerializeField] private Sprite _imageEnd = null;

    [TextArea(1, 2)]
    [FormerlySerializedAs("_introMission")] [SerializeField] private string _introMissionKey = null;
    [TextArea(1, 2)]
    [FormerlySerializedAs("_introOptional")] [SerializeField] private string _introOptionalKey = null;

    /// <summary>
    /// These toggles default to off for a new asset.
    /// </summary>
    [SerializeField] private bool _isBikeActive = false;
    [SerializeField] private bool _isCatActive = false;
    [SerializeField] private bool _isThoughtSaveActive = false;

    [Header("Active Systems")]
    [SerializeField] private float _trashPerVillager = 0.2f;

    [Header("Objectives")]
    [SerializeField] private ObjectiveData[] _objectives = null;

    [Header("DailyEvents")]
    [SerializeField] private DailyEventData[] _dailyEvents = null;
    /// <summary>
    /// Daily events for fixed days are kept apart from the general DailyEvents list.
    /// </summary>
    [SerializeField] private DailyEventsFixedDayData[] _dailyEventsFixedDays = null;

    [Header("Client Types")]
    [SerializeField] private ClientTypeData[] _clientTypesData = null;

    [Header("Buildings")]
    [SerializeField] private BuildingData[] _buildingsData = null;

    [Header("Services")]
    [SerializeField] private ServiceData[] _servicesData = null;

    [Header("Satisfaction")]
    [SerializeField] private int _maxShopsForFullDiversitySatisfaction = 2;

    [Header("Hints")]
    [TextArea(1,2)] [FormerlySerializedAs("_dailyHints")] [SerializeField] private string[] _dailyHintKeys = null;

    [Header("Unlock Popups")]
    [SerializeField] private PopupUnlockData[] _unlockPopups = null;

    [Header("Music")]
    [SerializeField] private MusicTrack[] _musicTracks = null;
    [SerializeField] private SandboxMusicTracks[] _sandboxMusicTracks = null;

    [Header("Street Look")]
    [SerializeField] private EStreetPavementColor _pavementColor = 0;
    [SerializeField] private EStreetTreeColor _treeColor = 0;
    [SerializeField] private EStreeDecorationType _decorationType = 0;
    [SerializeField] private EStreetElectricPoleType _electricPoleType = 0;

    [Header("Starting Save Data")]
    [SerializeField] private MissionDefaultSave _defaultSaveData = null;


    public Sprite ImageLocked => _imageLocked;
    public Sprite ImageStart => _imageStart;
    public Sprite ImageEnd => _imageEnd;
    public DialogueInfo[] IntroDialogue => _introDialogue;
    public DialogueInfo[] OutroDialogue => _outroDialogue;
    public DialogueInfo[] TutoDialogue => _tutoDialogue;

    public string NameKey => _nameKey;
    public string DescriptionKey => _descriptionKey;
    public string IntroMissionKey => _introMissionKey;
    public string IntroOptionalKey => _introOptionalKey;
    public float TrashPerVillager => _trashPerVillager;
    public bool IsThoughtSaveActive => _isThoughtSaveActive;
    public int MaxShopsForFullDiversitySatisfaction => _maxShopsForFullDiversitySatisfaction;
    /// <summary>
    /// Array getters return the field itself, so a caller writing into an element changes this
    /// asset's data in memory.
    /// </summary>
    public ObjectiveData[] Objectives => _objectives;
    public DailyEventData[] DailyEvents => _dailyEvents;
    public DailyEventsFixedDayData[] DailyEventsFixedDays => _dailyEventsFixedDays;
    public ClientTypeData[] ClientTypesData => _clientTypesData;
    public BuildingData[] BuildingsData => _buildingsData;
    public ServiceData[] ServicesData => _servicesData;
    public string[] DailyHintKeys => _dailyHintKeys;
    public PopupUnlockData[] UnlockPopups => _unlockPopups;
    public MusicTrack[] MusicTracks => _musicTracks;
    public SandboxMusicTracks[] SandboxMusicTracks => _sandboxMusicTracks;
    public EStreetPavementColor PavementColor => _pavementColor;
    public EStreetTreeColor TreeColor => _treeColor;
    public EStreeDecorationType DecorationType => _decorationType;
    public EStreetElectricPoleType ElectricPoleType => _electricPoleType;
    public bool IsBikeActive => _isBikeActive;
    public bool IsCatActive => _isCatActive;
    public MissionDefaultSave DefaultSaveData => _defaultSaveData;
}
