/*
 * Chooses at most one event per day and answers other systems' questions about its effects.
 * PrepareDailyEvent picks the event from the saved name, from the events fixed to the current day,
 * or from a random pool, and then queues its popup. ExecuteCurrentEvent applies the one-off
 * effects, while the Get methods turn the event's IntParameter, mostly read as a percentage, into
 * bonuses, multipliers and price changes for the caller's values. All state is static: Initialize
 * clears the current event and the pool, and LoadSave stores a name that the next
 * PrepareDailyEvent uses once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Serialization;

using SaveData = DailyEventsManagerSaveData;

public class DailyEventsManager : Singleton<DailyEventsManager>
{
    static DailyEventData _currentEvent;
    public static DailyEventData CurrentEvent => _currentEvent;

    /// <summary>
    /// Events not yet drawn in the current cycle; GetRandomEvent empties and refills it.
    /// </summary>
    static readonly List<DailyEventData> _randomEventsPool = new List<DailyEventData>();

    /// <summary>
    /// Read from the save and used only once by PrepareDailyEvent; Initialize leaves it untouched.
    /// </summary>
    static string _loadedEventname;

    public static void Initialize()
    {
        _currentEvent = null;
        _randomEventsPool.Clear();
    }

    public static void LoadSave()
    {
        _loadedEventname = SaveManager.MissionSaveData.DailyEventsManagerSaveData.EventName;
    }

    public static SaveData PrepareSaveData()
    {
        return new SaveData
        {
            EventName = _currentEvent == null ? null : _currentEvent.name
        };
    }

    /// <summary>
    /// Order: saved event first, then events fixed to the current day, then a random one. A null
    /// lookup is handed to the popup queue too, which skips it.
    /// </summary>
    public static void PrepareDailyEvent()
    {
        // Returning before the reset leaves _currentEvent holding whatever it held before.
        if (!MissionParameters.IsDailyNewsActive)
            return;

        _currentEvent = null;

        // Try to load save first
        if (!string.IsNullOrEmpty(_loadedEventname))
        {
            _currentEvent = MissionParameters.GetDailyEventByName(_loadedEventname);
            // Cleared so later days draw normally; if the name matches no event, the lookup gives
            // null and the code falls through to the fixed-day and random choices.
            _loadedEventname = null;
        }

        if (_currentEvent == null)
        {
            DailyEventData[] fixedDayEvents = MissionParameters.GetDailyEventFixedDay(GameManager.Day);

            // Choose one of the events if several available for this specific day
            if (fixedDayEvents != null && fixedDayEvents.Length > 0)
                _currentEvent = fixedDayEvents[Random.Range(0, fixedDayEvents.Length)];
            else
                _currentEvent = GetRandomEvent();
        }

        PopupManager.QueueDailyEventPopup(_currentEvent);
    }

    /// <summary>
    /// Draws without replacement and refills the pool once it is empty, so each event comes up once
    /// per cycle. Impossible events are dropped for that cycle. If every event of the mission is
    /// impossible today, there is no event.
    /// </summary>
    static DailyEventData GetRandomEvent()
    {
        if (_randomEventsPool.Count == 0)
        {
            // This check happens only on refill, and it guarantees the recursion below ends: a
            // refilled pool holds at least one possible event, and each call removes one entry.
            if (!MissionParameters.DailyEvents.Any(IsEventPossible))
                return null;
            _randomEventsPool.AddRange(MissionParameters.DailyEvents);
        }

        int randomIndex = Random.Range(0, _randomEventsPool.Count);
        DailyEventData data = _randomEventsPool[randomIndex];

        _randomEventsPool.RemoveAt(randomIndex);

        if (!IsEventPossible(data))
            return GetRandomEvent();

        return data;
    }

    static bool IsEventPossible(DailyEventData dailyEvent)
    {
        if (dailyEvent.Type == EDailyEventType.YoungBecomesOld)
        {
            // Needs at least one Young person, because ExecuteYoungBecomesOld takes one away.
            if (!StreetManager.People.ContainsKey(EClientType.Young) || StreetManager.People[EClientType.Young] == 0)
                return false;
        }

        if (dailyEvent.Type == EDailyEventType.BikesBonusPercentage)
        {
            // Mathf.RoundToInt rounds halves to the even number, so a product of 0.4 or 0.5 gives
            // 0 and makes the event impossible.
            if (Mathf.RoundToInt(StreetManager.TotalPeople * GameParameters.MaxBikePerPeople) == 0)
                return false;
        }

        if (dailyEvent.Type == EDailyEventType.CatsBonusPercentage)
        {
            if (Mathf.RoundToInt(SatisfactionManager.SatisfactionBeauty * GameParameters.MaxCatsPerBeautySatisfaction) == 0)
                return false;
        }

        return true;
    }

    public static void ExecuteCurrentEvent()
    {
        if (!MissionParameters.IsDailyNewsActive || _currentEvent == null)
            return;

        // Types not listed here change nothing now; they act only through the Get methods below.
        switch (_currentEvent.Type)
        {
            case EDailyEventType.MoneyChange:
            {
                ExecuteMoneyChange(_currentEvent);
                break;
            }
            case EDailyEventType.TasteChangeInShopTypeForClientType:
            {
                ExecuteTasteChangeInShopTypeForClientType(_currentEvent);
                break;
            }
            case EDailyEventType.TasteChangeInAllShopsForClientType:
            {
                ExecuteTasteChangeInAllShopsForClientType(_currentEvent);
                break;
            }
            case EDailyEventType.YoungBecomesOld:
            {
                ExecuteYoungBecomesOld(_currentEvent);
                break;
            }
        }
    }

    static void ExecuteMoneyChange(DailyEventData data)
    {
        MoneyManager.ChangeMoney(data.IntParameter, doPunchEffect: false);
    }

    static void ExecuteTasteChangeInShopTypeForClientType(DailyEventData data)
    {
        // Recipes take priority over selections, and a shop type that has neither is left
        // unchanged.
        if (ShopsManager.HasPerfectRecipes(data.BuildingTypeParameter))
            ShopsManager.RefreshRecipe(data.BuildingTypeParameter, data.ClientTypeParameter);
        else if (ShopsManager.HasPerfectSelections(data.BuildingTypeParameter))
            ShopsManager.RefreshSelection(data.BuildingTypeParameter, data.ClientTypeParameter);
    }

    static void ExecuteTasteChangeInAllShopsForClientType(DailyEventData data)
    {
        ShopsManager.RefreshRecipes(data.ClientTypeParameter);
        ShopsManager.RefreshSelections(data.ClientTypeParameter);
    }

    static void ExecuteYoungBecomesOld(DailyEventData data)
    {
        if (StreetManager.People.ContainsKey(EClientType.Young))
            StreetManager.People[EClientType.Young]--;
        if (StreetManager.People.ContainsKey(EClientType.Old))
            StreetManager.People[EClientType.Old]++;

        // Stops at the first building that accepts the change, so at most one building converts a
        // person.
        foreach (Building building in StreetManager.Buildings)
        {
            if (building.TryYoungBecomesOld())
                return;
        }
    }

    public static int GetProfitShift(EClientType clientType)
    {
        if (_currentEvent == null)
            return 0;

        // Here IntParameter is a flat amount, not a percentage.
        if (_currentEvent.Type == EDailyEventType.ProfitShiftForClientTypeValue && _currentEvent.ClientTypeParameter == clientType)
            return _currentEvent.IntParameter;

        return 0;
    }

    public static int GetClientsBonus(EBuildingType buildingType, EClientType clientType, int currentClients)
    {
        if (_currentEvent == null)
            return 0;

        // Dividing by 100f makes the division a float one: 40 clients at 25 give 10, and at -25
        // give -10.
        if (_currentEvent.Type == EDailyEventType.ClientsBonusPercentage)
            return Mathf.RoundToInt(currentClients * _currentEvent.IntParameter / 100f);

        if ((_currentEvent.Type == EDailyEventType.ClientsInShopTypeBonusPercentage && _currentEvent.BuildingTypeParameter == buildingType)
            || (_currentEvent.Type == EDailyEventType.ClientsOfClientTypeBonusPercentage && _currentEvent.ClientTypeParameter == clientType))
        {
            return Mathf.RoundToInt(currentClients * _currentEvent.IntParameter / 100f);
        }

        return 0;
    }

    public static float GetTrashMultiplier()
    {
        if (_currentEvent == null)
            return 1f;

        if (_currentEvent.Type == EDailyEventType.TrashBonusPercentage)
            return 1f + _currentEvent.IntParameter / 100f;

        return 1f;
    }

    public static int GetCatsBonus(int currentCats)
    {
        if (_currentEvent == null)
            return 0;

        if (_currentEvent.Type == EDailyEventType.CatsBonusPercentage)
            return Mathf.RoundToInt(currentCats * _currentEvent.IntParameter / 100f);

        return 0;
    }

    public static int GetBikesBonus(int currentBikes)
    {
        if (_currentEvent == null)
            return 0;

        if (_currentEvent.Type == EDailyEventType.BikesBonusPercentage)
        {
            int bikesBonus = Mathf.RoundToInt(currentBikes * _currentEvent.IntParameter / 100f);

            // A positive event never gives nothing: 10 bikes at 4 percent round to 0, which
            // becomes 2. Negative values get no such floor.
            if (_currentEvent.IntParameter > 0 && bikesBonus == 0)
                bikesBonus = 2;

            return bikesBonus;
        }

        return 0;
    }

    public static int GetBuildingPriceChange(EBuildingType buildingType, int basePrice)
    {
        if (_currentEvent == null)
            return 0;

        if (_currentEvent.Type == EDailyEventType.BuildingsPriceBonusPercentage
          || (_currentEvent.Type == EDailyEventType.BuildingTypePriceBonusPercentage && _currentEvent.BuildingTypeParameter == buildingType))
        {
            // Uses the same condition as GetBuildingPriceChangePercentage, so the amount and the
            // percentage always describe the same event.
            return Mathf.RoundToInt(basePrice * _currentEvent.IntParameter / 100f);
        }

        return 0;
    }

    public static int GetBuildingPriceChangePercentage(EBuildingType buildingType)
    {
        if (_currentEvent == null)
            return 0;

        if (_currentEvent.Type == EDailyEventType.BuildingsPriceBonusPercentage
          || (_currentEvent.Type == EDailyEventType.BuildingTypePriceBonusPercentage && _currentEvent.BuildingTypeParameter == buildingType))
        {
            return _currentEvent.IntParameter;
        }

        return 0;
    }

    public static int GetUpgradesPriceChange(int basePrice)
    {
        if (_currentEvent == null)
            return 0;

        if (_currentEvent.Type == EDailyEventType.UpgradesPriceBonusPercentage)
            return Mathf.RoundToInt(basePrice * _currentEvent.IntParameter / 100f);
        else
            return 0;
    }

    public static int GetUpgradesPriceChangePercentage()
    {
        if (_currentEvent == null)
            return 0;

        if (_currentEvent.Type == EDailyEventType.UpgradesPriceBonusPercentage)
            return _currentEvent.IntParameter;
        else
            return 0;
    }
}
