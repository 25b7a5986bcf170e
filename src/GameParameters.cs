/*
 * Scene singleton holding the game-balance numbers set in the Inspector: day length, activity
 * rewards, shop client multipliers and limits, satisfaction caps and levels, and the client-type
 * ratio. Each is exposed through a static property that reads the live instance. Only DayDuration
 * combines values, mixing these fields with StreetManager's current building and people counts.
 */
using UnityEngine;

public class GameParameters : Singleton<GameParameters>
{
    //------------ DAY -------------
    [Header("Daytime")]
    [SerializeField] float _dayBaseDuration = 10f;
    /// <summary>
    /// Added once per building in DayDuration.
    /// </summary>
    [SerializeField] float _dayDurationBuildingBonus = 10f;
    /// <summary>
    /// Multiplied by StreetManager.TotalPeople in DayDuration; with no initializer it is 0 unless
    /// set in the Inspector, so by default headcount doesn't lengthen the day.
    /// </summary>
    [SerializeField] float _dayDurationVillagerBonus;

    //------------ ACTIVITIES -------------
    [Header("Daytime Activities")]
    [SerializeField] int _moneyPerBike = 10;
    /// <summary>
    /// Whole-money rewards, one per activity kind.
    /// </summary>
    [SerializeField] int _moneyPerTanuki = 20;
    [SerializeField] int _moneyPerTrash = 5;
    [SerializeField] int _moneyPerCat = 10;
    [SerializeField] int _satisfactionPerCat = 1;
    /// <summary>
    /// Ratios rather than counts, hence float: 0.2 per person is 20 per 100 people.
    /// </summary>
    [SerializeField] float _maxBikePerPeople = 0.2f;
    [SerializeField] float _maxCatsPerBeautySatisfaction = 0.1f;

    //------------ MUSIC -------------
    [Header("Daytime Music")]
    [SerializeField] int _musicExcitedThreshold = 20;

    //------------ SHOPS -------------
    [Header("Shops")]
    [SerializeField] float _otherShopClientsMultiplier = 0.92f;
    /// <summary>
    /// Both are below 1, so multiplying by them lowers client counts; the same-shop factor is the
    /// stronger reduction.
    /// </summary>
    [SerializeField] float _sameShopClientsMultiplier = 0.85f;

    /// <summary>
    /// Integer shop limits: grade ceiling, liked and selectable article counts, and per-sale profit
    /// ceiling.
    /// </summary>
    [SerializeField] int _maxShopGrade = 10;
    [SerializeField] int _articlesLikedCount = 3;
    [SerializeField] int _maxSelectedArticles = 3;
    [SerializeField] int _maxShopProfitPerSale = 19;

    /// <summary>
    /// Satisfaction caps in points; beauty has a per-client cap as well as raw caps.
    /// </summary>
    [SerializeField] float _maxSatisfactionBeautyPerClient = 30f;
    [SerializeField] float _maxBeautyRaw = 50f;
    [SerializeField] float _maxSatisfactionBeautyRaw = 50f;
    [SerializeField] float _maxSatisfactionShopDiversity = 10f;
    [SerializeField] float _maxSatisfactionShopGrade = 30f;
    [SerializeField] float _maxSatisfactionShopPrice = 10f;

    //------------ SATISFACTION -------------
    [Header("Satisfaction")]
    [Tooltip("Needs to be sorted increasing")]
    [SerializeField] SatisfactionLevel[] _satisfactionLevels;

    //------------ CLIENT TYPES -------------
    [Header("Client Types")]
    [SerializeField] float _preferredClientTypeFixedRatio = 0.5f;

    //------------ CONSTANTS -------------
    public const float XY_RATIO = 1.7320508f;

    //------------ PROPERTIES -------------
    /// <summary>
    /// Example DayDuration with defaults, 3 buildings and any number of villagers: 10 + 10 * 3 + 0
    /// = 40.
    /// </summary>
    public static float DayDuration => _instance._dayBaseDuration + _instance._dayDurationBuildingBonus * StreetManager.Buildings.Count + _instance._dayDurationVillagerBonus * StreetManager.TotalPeople;
    
    /// <summary>
    /// Each property returns the field of _instance, so the instance must be set before any of them
    /// is read.
    /// </summary>
    public static int MoneyPerBike => _instance._moneyPerBike;
    public static int MoneyPerTanuki => _instance._moneyPerTanuki;
    public static int MoneyPerTrash => _instance._moneyPerTrash;
    
    public static int MoneyPerCat => _instance._moneyPerCat;
    public static int SatisfactionPerCat => _instance._satisfactionPerCat;
    public static float MaxBikePerPeople => _instance._maxBikePerPeople;
    public static float MaxCatsPerBeautySatisfaction => _instance._maxCatsPerBeautySatisfaction;

    public static float OtherShopClientsMultiplier => _instance._otherShopClientsMultiplier;
    public static float SameShopClientsMultiplier => _instance._sameShopClientsMultiplier;

    /// <summary>
    /// Returns the serialized array itself, so a caller that writes into it changes the shared
    /// settings.
    /// </summary>
    public static SatisfactionLevel[] SatisfactionLevels => _instance._satisfactionLevels;
    public static float MaxSatisfactionBeautyPerClient => _instance._maxSatisfactionBeautyPerClient;
    public static float MaxBeautyRaw => _instance._maxBeautyRaw;
    public static float MaxSatisfactionBeautyRaw => _instance._maxSatisfactionBeautyRaw;
    public static float MaxSatisfactionShopDiversity => _instance._maxSatisfactionShopDiversity;
    public static float MaxSatisfactionShopGrade => _instance._maxSatisfactionShopGrade;
    public static float MaxSatisfactionShopPrice => _instance._maxSatisfactionShopPrice;
    public static int MaxShopGrade => _instance._maxShopGrade;
    public static int ArticlesLikedCount => _instance._articlesLikedCount;
    public static int MaxSelectedArticles => _instance._maxSelectedArticles;
    public static int MaxShopProfitPerSale => _instance._maxShopProfitPerSale;

    public static float PreferredClientTypeFixedRatio => _instance._preferredClientTypeFixedRatio;
    public static int MusicExcitedThreshold => _instance._musicExcitedThreshold;
}
