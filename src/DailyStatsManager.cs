/*
 * Keeps per-day statistics in three DailyStats records: the day being filled, the last finished
 * day and the day before that. While the day runs, the Register methods add counters and money to
 * the open record. EndDaytime writes snapshots of satisfaction, people, hint and shop figures into
 * the open record, shifts all three records down by one and starts a fresh open record. LoadSave
 * and PrepareSaveData move the three records between this class and the mission save.
 */
using System.Collections.Generic;
using UnityEngine;

using SaveData = DailyStatsManagerSaveData;

public class DailyStatsManager : Singleton<DailyStatsManager>
{
    static DailyStats _openStats;
    public static DailyStats CompletedStats => _completedStats;
    public static DailyStats PreviousDayStats => _previousStats;
    public static DailyStats OpenStats => _openStats;

    static DailyStats _completedStats;

    static DailyStats _previousStats;

    public static void Initialize()
    {
        _openStats = new DailyStats();
        _completedStats = new DailyStats();
        _previousStats = new DailyStats();
    }

    public static void EndDaytime()
    {
        // The snapshots must be taken before the shift below, so they end up in the record that
        // becomes the completed day.
        RegisterDailySatisfaction();
        RegisterDailyPeople();
        RegisterDailyHint();

        RegisterShopsStats();

        // The records are structs: each moves down by copy, sharing its lists with the one it came from.
        _previousStats = _completedStats;
        _completedStats = _openStats;

        _openStats = new DailyStats();
    }

    static void RegisterDailySatisfaction()
    {
        // Total is stored as ClampedSatisfaction gives it, while every component is rounded to an
        // int.
        _openStats.Satisfaction.Total = SatisfactionManager.ClampedSatisfaction;
        _openStats.Satisfaction.Beauty = Mathf.RoundToInt(SatisfactionManager.SatisfactionBeauty);
        _openStats.Satisfaction.StreetShopGrades = Mathf.RoundToInt(SatisfactionManager.SatisfactionShopsGrade);
        _openStats.Satisfaction.StreetShopPrices = Mathf.RoundToInt(SatisfactionManager.SatisfactionShopsPrice);
        _openStats.Satisfaction.StreetShopDiversity = Mathf.RoundToInt(SatisfactionManager.SatisfactionShopDiversity);
        _openStats.Satisfaction.BonusCats = Mathf.RoundToInt(SatisfactionManager.SatisfactionCats);
    }

    static void RegisterDailyPeople()
    {
        _openStats.People.TotalPeople = StreetManager.TotalPeople;
        
        // A new list is built each time, so the record holds only the people counts at the end of
        // this day.
        _openStats.People.ClientTypes = new List<ClientTypeStats>();

        foreach (var p in StreetManager.People)
        {
            ClientTypeStats clientTypeStats = new ClientTypeStats
            {
                ClientType = p.Key,
                Value = p.Value
            };

            _openStats.People.ClientTypes.Add(clientTypeStats);
        }
    }

    static void RegisterDailyHint()
    {
        // Picks one hint key uniformly from the mission's list.
        _openStats.DailyHint = MissionParameters.DailyHintKeys[Random.Range(0, MissionParameters.DailyHintKeys.Length)];
    }

    static void RegisterShopsStats()
    {
        _openStats.Shops.ShopStats = new List<ShopStats>();

        foreach (Shop shop in ShopsManager.Shops)
        {
            ShopStats shopStat = new ShopStats
            {
                ShopId = shop.UniqueId,
                TotalSales = 0,
                ClientTypeStats = new List<ClientTypeShopStats>()
            };

            foreach (EClientType clientType in GameData.ExistingClientTypes)
            {
                ClientTypeShopStats clientTypeShopStats = new ClientTypeShopStats
                {
                    ClientType = clientType,

                    RecipeGrade = shop.GetGrade(clientType),
                    PriceGrade = Mathf.RoundToInt((shop.GetPriceSatisfaction(clientType) / GameParameters.MaxSatisfactionShopPrice) * 10f),

                    ClientsCount = shop.CurrentDailyClients[clientType],
                    ProfitPerClient = shop.CurrentMoneyPerClient[clientType],
                    ProfitTotal = shop.CurrentDailyClients[clientType] * shop.CurrentMoneyPerClient[clientType],

                    PerfectIngredients = shop.CurrentDailyClients[clientType] <= 0 ? null : shop.GetPerfectIngredients(clientType),
                    PerfectArticles = shop.CurrentDailyClients[clientType] <= 0 ? null : shop.GetPerfectArticles(clientType),
                };

                // TotalSales starts at 0 and sums ProfitTotal over all existing client types.
                shopStat.TotalSales += clientTypeShopStats.ProfitTotal;
                shopStat.ClientTypeStats.Add(clientTypeShopStats);
            }

            _openStats.Shops.ShopStats.Add(shopStat);

            // Adds to the open record's running total, which starts from the default value of the
            // fresh record made in EndDaytime.
            _openStats.Shops.TotalShopSales += shopStat.TotalSales;
        }
    }

    public static bool IsThoughtSaved(Thought thought)
    {
        // Thoughts are tracked per day, in the open record only.
        return _openStats.IsThoughtSaved(thought);
    }

    public static void SaveThought(Thought thought)
    {
        _openStats.SaveThought(thought);
    }

    public static void RegisterHiddenObject()
    {
        // Each hidden object found adds one to the Tanuki counter.
        _openStats.Activities.Tanuki++;
    }

    public static void RegisterNewTrash()
    {
        // The Total counters count what appeared during the day; Trash, Bikes and Cats count what
        // the player cleaned or clicked.
        _openStats.Activities.TrashTotal++;
    }

    public static void RegisterTrashCleaned()
    {
        _openStats.Activities.Trash++;
    }

    public static void RegisterNewBike()
    {
        _openStats.Activities.BikesTotal++;
    }

    public static void RegisterBikeClicked()
    {
        _openStats.Activities.Bikes++;
    }

    public static void RegisterNewCat()
    {
        _openStats.Activities.CatsTotal++;
    }

    public static void RegisterCatClicked()
    {
        _openStats.Activities.Cats++;
    }

    public static void RegisterShopMoneyChange(int value)
    {
        // Income is split into shop money and money from other daily activities.
        _openStats.Money.Shops += value;
    }

    public static void RegisterDailyActivityMoneyChange(int value)
    {
        _openStats.Money.Other += value;
    }

    public static void LoadSave()
    {
        SaveData saveData = SaveManager.MissionSaveData.DailyStatsManagerSaveData;

        // Saved records replace the current ones as they are; a save without them leaves default
        // records whose lists are null.
        _openStats = saveData.OpenStats;
        _completedStats = saveData.CompletedStats;
        _previousStats = saveData.PreviousStats;
    }

    public static SaveData PrepareSaveData()
    {
        // The records are copied by value, but their lists are shared with the save data.
        return new SaveData
        {
            OpenStats = _openStats,
            CompletedStats = _completedStats,
            PreviousStats = _previousStats
        };
    }
}
