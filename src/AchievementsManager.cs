/*
 * Tracks game achievements and two counted stats, and mirrors them to Steam user stats. Gameplay
 * code calls the static methods on the single instance: unlocks, end-of-mission and end-of-day
 * checks, people and beauty checks, and stat increments. These set local flags and raise
 * _shouldStoreStats. Update first requests the current stats from Steam, and only after
 * OnUserStatsReceived reports OK does it check the counter achievements, write both counters and
 * ask Steam to store them. Storing is retried every frame until StoreStats accepts, and a store
 * rejected as invalid reloads values from Steam. Without an initialized Steam, only local fields
 * change.
 */
using BelvoDex.COTI;
using Steamworks;
using System;
using System.Collections.Generic;
using UnityEngine;
using static GameSignals;
		
		
		

internal class AchievementsManager : SingletonMultiScene<AchievementsManager>
{
    /// <summary>
    /// Thresholds editable in the Inspector; cats and trash are compared with a strict greater-than
    /// in CheckStatsAchievements, the others with greater-or-equal.
    /// </summary>
    [SerializeField] private int _catsTarget = 100;
    [SerializeField] private int _trashTarget = 300;
    [SerializeField] private int _moneyTarget = 1000;
    [SerializeField] private int _peopleTarget = 50;
    [SerializeField] private int _beautyTarget = 50;
    [SerializeField] private int _perfectShopsTarget = 4;

    /// <summary>
    /// Local unlocked flag per achievement, filled from Steam when stats arrive and set on unlock;
    /// ResetAchievements empties it.
    /// </summary>
    private readonly Dictionary<EAchievementName, bool> _achievementStatus = new Dictionary<EAchievementName, bool>();

    /// <summary>
    /// Steam stat API names used by SetStat and GetStat; they have to match the stats configured
    /// for the app.
    /// </summary>
    private const string STAT_CATS = "stat_cats";
    private const string STAT_TRASH = "stat_trash";

    private CGameID _gameID;
    /// <summary>
    /// _areRequestedStats becomes true once RequestCurrentStats succeeds, _areStatsValid only after
    /// an OK receipt, and _shouldStoreStats is a pending write cleared only when StoreStats returns
    /// true.
    /// </summary>
    private bool _areRequestedStats;
    private bool _areStatsValid;
    private bool _shouldStoreStats;

    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    /// <summary>
    /// Running counts, overwritten from Steam in OnUserStatsReceived and written back to Steam in
    /// Update.
    /// </summary>
    private int _statCats;
    private int _statTrash;
    
    
    private void OnEnable()
    {
        // Without Steam no callbacks are registered, so stats never become valid and Update
        // returns early.
        if (!SteamManager.Initialized) return;
        
        // Kept so the callbacks can ignore results that belong to other app IDs.
        _gameID = new CGameID(SteamUtils.GetAppID());
        
        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

        // Reset on each enable so a re-enabled manager requests the stats again.
        _areRequestedStats = false;
        _areStatsValid = false;
    }

    private void Update()
    {
        if (!SteamManager.Initialized) return;
        
        if (!_areRequestedStats)
        {
            if (!SteamManager.Initialized)
            {
                _areRequestedStats = true;
                return;
            }

            // RequestCurrentStats returns false when the request cannot be sent; the flag then
            // stays false and the request is retried next frame.
            _areRequestedStats = SteamUserStats.RequestCurrentStats();
        }
        
        // Until the receipt callback reports OK nothing is checked or written, so counts gathered
        // earlier wait here.
        if (!_areStatsValid)
            return;

        // Runs before the write so a threshold crossed this frame goes out in the same StoreStats
        // call.
        CheckStatsAchievements();

        if (_shouldStoreStats)
        {
            SteamUserStats.SetStat(STAT_CATS, _statCats);
            SteamUserStats.SetStat(STAT_TRASH, _statTrash);
            // A false return from StoreStats keeps the flag set, so the write is retried next
            // frame.
            _shouldStoreStats = !SteamUserStats.StoreStats();
        }
    }


    public static void UnlockAchievement(EAchievementName achievementName)
    {
        // The local flag is set even without Steam; the Steam write and store request happen only
        // when it is initialized.
        _instance._achievementStatus[achievementName] = true;

        if (SteamManager.Initialized)
        {
            // The enum member name serves as the Steam achievement API name.
            SteamUserStats.SetAchievement(achievementName.ToString());
            _instance._shouldStoreStats = true;
        }
    }

    public static void ResetAchievements()
    {
        if (SteamManager.Initialized)
            SteamUserStats.ResetAllStats(true);

        // Local state is cleared immediately; no store is queued here.
        _instance._achievementStatus.Clear();

        _instance._statCats = 0;
        _instance._statTrash = 0;
    }


    public static void UnlockEndOfMissionAchievements()
    {
        // Mission Main
        switch (MissionParameters.CurrentMissionName)
        {
            case EMissionName.Mission1:
                UnlockAchievement(EAchievementName.ACHIEVEMENT_MISSION_1_MAIN);
                break;
            case EMissionName.Mission2:
                UnlockAchievement(EAchievementName.ACHIEVEMENT_MISSION_2_MAIN);
                break;
            case EMissionName.Mission3:
                UnlockAchievement(EAchievementName.ACHIEVEMENT_MISSION_3_MAIN);
                break;
            case EMissionName.Mission4:
                UnlockAchievement(EAchievementName.ACHIEVEMENT_MISSION_4_MAIN);
                break;
            case EMissionName.Mission5:
                UnlockAchievement(EAchievementName.ACHIEVEMENT_MISSION_5_MAIN);
                break;
            default:
                UnlockAchievement(EAchievementName.ACHIEVEMENT_MISSION_1_MAIN);
                break;
        }

        // Mission Optional
        if (ObjectivesManager.IsOptionalDone)
        {
            switch (MissionParameters.CurrentMissionName)
            {
                case EMissionName.Mission1:
                    UnlockAchievement(EAchievementName.ACHIEVEMENT_MISSION_1_OPTIONAL);
                    break;
                case EMissionName.Mission2:
                    UnlockAchievement(EAchievementName.ACHIEVEMENT_MISSION_2_OPTIONAL);
                    break;
                case EMissionName.Mission3:
                    UnlockAchievement(EAchievementName.ACHIEVEMENT_MISSION_3_OPTIONAL);
                    break;
                case EMissionName.Mission4:
                    UnlockAchievement(EAchievementName.ACHIEVEMENT_MISSION_4_OPTIONAL);
                    break;
                case EMissionName.Mission5:
                    UnlockAchievement(EAchievementName.ACHIEVEMENT_MISSION_5_OPTIONAL);
                    break;
                default:
                    UnlockAchievement(EAchievementName.ACHIEVEMENT_MISSION_1_OPTIONAL);
                    break;
            }
        }

        // Tanuki
        if (!GameStatsManager.HasMissedTanuki)
            UnlockAchievement(EAchievementName.ACHIEVEMENT_TANUKI);

        // Bikers
        if (MissionParameters.IsBikeActive && !GameStatsManager.HasMissedBike)
            UnlockAchievement(EAchievementName.ACHIEVEMENT_BIKERS);
        
        // Upgrades
        bool hasUpgradedAll = true;
        // The upgrades achievement needs every building upgraded at least once; with no buildings
        // the flag stays true and it unlocks.
        foreach (Building building in StreetManager.Buildings)
        {
            if (!building.UpgradableBuilding.IsUpgradedAtLeastOnce)
                hasUpgradedAll = false;
        }

        if (hasUpgradedAll)
            UnlockAchievement(EAchievementName.ACHIEVEMENT_UPGRADES);
    }

    
    
    public static void EndDayTime()
    {
        // Rich
        DailyStats completedStats = DailyStatsManager.CompletedStats;

        // Uses the completed day's money total; with the default target of 1000, a total of
        // exactly 1000 unlocks it.
        if (completedStats.Money.Total >= _instance._moneyTarget)
            UnlockAchievement(EAchievementName.ACHIEVEMENT_RICH);

        // Satisfied
        if (SatisfactionManager.ClampedSatisfaction >= 100)
            UnlockAchievement(EAchievementName.ACHIEVEMENT_SATISFACTION);
        
        // Perfect Shops
        HashSet<EBuildingType> buildingTypesWithGoodShops = new HashSet<EBuildingType>();
        
        // Null lists are skipped, so a day without shop stats leaves the set empty.
        if (DailyStatsManager.CompletedStats.Shops.ShopStats != null)
        {
            foreach (ShopStats shopStats in DailyStatsManager.CompletedStats.Shops.ShopStats)
            {
                if (shopStats.ClientTypeStats != null)
                {
                    foreach (ClientTypeShopStats clientTypeShopStats in shopStats.ClientTypeStats)
                    {
                        // A shop qualifies when any non-Yokai client type gives it the top price
                        // grade and the top recipe grade.
                        if (clientTypeShopStats.ClientType != EClientType.Yokai && // Yokai are always satisfied
                            clientTypeShopStats.PriceGrade == GameParameters.MaxShopGrade && 
                            clientTypeShopStats.RecipeGrade == GameParameters.MaxShopGrade)
                        {
                            // The set holds building types, so two perfect shops of one type count
                            // once; with the default target of 4, four distinct types are needed.
                            buildingTypesWithGoodShops.Add(ShopsManager.GetShopById(shopStats.ShopId).Data.BuildingType);
                        }
                    }
                }
            }
        }
        
        if (buildingTypesWithGoodShops.Count >= _instance._perfectShopsTarget)
            UnlockAchievement(EAchievementName.ACHIEVEMENT_PERFECT_SHOPS);
    }

    /// <summary>
    /// Callers decide when this runs; both checks use greater-or-equal, so 50 people with a target
    /// of 50 unlocks the people achievement.
    /// </summary>
    public static void CheckPeopleAndBeauty()
    {
        // People
        if (StreetManager.TotalPeople >= _instance._peopleTarget)
            UnlockAchievement(EAchievementName.ACHIEVEMENT_PEOPLE);

        // Beauty
        if (StreetManager.Beauty >= _instance._beautyTarget)
            UnlockAchievement(EAchievementName.ACHIEVEMENT_BEAUTY);
    }
    
    /// <summary>
    /// Increments only locally; Update pushes the value once stats are valid, and a stats receipt
    /// arriving later replaces these counts with Steam's.
    /// </summary>
    public static void AddStatCats()
    {
        _instance._statCats++;
        _instance._shouldStoreStats = true;
    }

    public static void AddStatTrash()
    {
        _instance._statTrash++;
        _instance._shouldStoreStats = true;
    }

    private void CheckStatsAchievements()
    {
        // Strict comparison: with a target of 100, the count has to reach 101.
        if (_statCats > _catsTarget)
            UnlockAchievement(EAchievementName.ACHIEVEMENT_CATS);

        if (_statTrash > _trashTarget)
            UnlockAchievement(EAchievementName.ACHIEVEMENT_TRASH);
    }

    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (!SteamManager.Initialized) return;
        
        // Results for other app IDs are ignored.
        if ((ulong)_gameID != pCallback.m_nGameID)
            return;

        if (EResult.k_EResultOK == pCallback.m_eResult)
        {
            _areStatsValid = true;
            // Queries each enum member by name; a failed query is logged and leaves that entry
            // unchanged.
            foreach (var value in Enum.GetValues(typeof(EAchievementName)))
            {
                if (SteamUserStats.GetAchievement(value.ToString(), out bool isUnlocked))
                {
                    _achievementStatus[(EAchievementName)value] = isUnlocked;
                }
                else
                {
                    Debug.LogWarning($"SteamUserStats.GetAchievement failed for Achievement {value}");
                }
            }

            // Replaces the local counters with the values stored on Steam.
            SteamUserStats.GetStat(STAT_CATS, out _statCats);
            SteamUserStats.GetStat(STAT_TRASH, out _statTrash);
        }
        else
        {
            Debug.LogError($"RequestStats - failed, {pCallback.m_eResult}");
        }
    }

    private void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        if ((ulong)_gameID != pCallback.m_nGameID)
            return;

        // A successful store needs no further action.
        if (EResult.k_EResultOK == pCallback.m_eResult)
            return;

        if (EResult.k_EResultInvalidState == pCallback.m_eResult)
        {
            Debug.LogError($"StoreStats - some failed to validate");
            
            // A synthetic OK receipt reuses the load path to reread achievements and counters from
            // Steam after a rejected store.
            UserStatsReceived_t callback = new UserStatsReceived_t();
            callback.m_eResult = EResult.k_EResultOK;
            callback.m_nGameID = (ulong)_gameID;
            OnUserStatsReceived(callback);
        }
        else
        {
            Debug.LogError($"StoreStats - failed, " + pCallback.m_eResult);
        }
    }

    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
    }
}
