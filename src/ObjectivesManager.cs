using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Checks the mission objectives against the managers' state: the main ones win the mission, a
/// failed constraint loses it, the optional ones are kept once met before the win.
/// </summary>
public class ObjectivesManager : Singleton<ObjectivesManager>
{
    #region Fields
    private static readonly Dictionary<ObjectiveData, bool> _objectivesStatus = new();
    private static bool _hasCompletedObjectives;
    private static bool _hasCompletedOptionals;
    private static int _completionDay;
    #endregion


    #region Properties
    public static Dictionary<ObjectiveData, bool> ObjectivesStatus { get { return _objectivesStatus; } }
    public static bool IsMissionDone { get { return _hasCompletedObjectives; } }
    public static bool IsOptionalDone { get { return _hasCompletedOptionals; } }
    #endregion


    #region Global
    /// <summary>
    /// Every objective of the mission gets a status, unmet until the first check.
    /// </summary>
    public static void Initialize()
    {
        _hasCompletedObjectives = false;
        _hasCompletedOptionals = false;
        _completionDay = 0;

        _objectivesStatus.Clear();
        foreach (ObjectiveData objective in MissionParameters.Objectives)
        {
            _objectivesStatus[objective] = false;
        }
    }

    public static void LoadSave()
    {
        ObjectivesManagerSaveData saveData = SaveManager.MissionSaveData.ObjectivesManagerSaveData;
        _hasCompletedObjectives = saveData.HasCompletedObjectives;
        _hasCompletedOptionals = saveData.HasCompletedOptionals;
        _completionDay = saveData.CompletionDay;
    }

    public static ObjectivesManagerSaveData PrepareSaveData()
    {
        return new ObjectivesManagerSaveData()
        {
            HasCompletedObjectives = _hasCompletedObjectives,
            HasCompletedOptionals = _hasCompletedOptionals,
            CompletionDay = _completionDay,
        };
    }
    #endregion


    #region Check
    /// <summary>
    /// Refreshes every status, then, unless in a sandbox or already won: a failed constraint loses
    /// the mission, met optionals are kept, and all main objectives met win it.
    /// </summary>
    public static void CheckObjectives()
    {
        bool isMainDone = true;
        bool isOptionalDone = true;
        bool hasFailedConstraint = false;

        foreach (ObjectiveData objective in MissionParameters.Objectives)
        {
            bool isMet = IsObjectiveMet(objective);
            _objectivesStatus[objective] = isMet;

            if (objective.IsConstraint) { hasFailedConstraint |= !isMet; }
            else if (objective.IsOptional) { isOptionalDone &= isMet; }
            else { isMainDone &= isMet; }
        }

        if (MissionParameters.IsSandbox || _hasCompletedObjectives) { return; }

        if (hasFailedConstraint)
        {
            GameManager.LoseGame();
            return;
        }

        _hasCompletedOptionals |= isOptionalDone;

        if (isMainDone)
        {
            _hasCompletedObjectives = true;
            _completionDay = GameManager.Day;
            GameManager.WinGame();
        }
    }

    /// <summary>
    /// MoreThan kinds are met once the value reaches the total, LessThan kinds while it stays at or
    /// below it.
    /// </summary>
    private static bool IsObjectiveMet(ObjectiveData data)
    {
        return IsLessThan(data.Type) ? GetValue(data) <= GetTotal(data) : GetValue(data) >= GetTotal(data);
    }

    private static bool IsLessThan(EObjectiveType type)
    {
        return type is EObjectiveType.BuildingsLessThan or EObjectiveType.DaysLessThan or EObjectiveType.PeopleLessThan;
    }

    /// <summary>
    /// Counts come from IntParameter, except the yes/no kinds (1) and AllBuildings (the mission's
    /// building types).
    /// </summary>
    private static int GetTotal(ObjectiveData data)
    {
        return data.Type switch
        {
            EObjectiveType.FakeSandbox or EObjectiveType.HasServiceRecipe => 1,
            EObjectiveType.AllBuildings => MissionParameters.BuildingsData.Length,
            _ => data.IntParameter,
        };
    }

    /// <summary>
    /// Daily kinds read the day just completed; FakeSandbox is never met.
    /// </summary>
    private static int GetValue(ObjectiveData data)
    {
        return data.Type switch
        {
            EObjectiveType.BikersClickedMoreThan => GameStatsManager.BikesClicked,
            EObjectiveType.CatsDailyMoreThan => DailyStatsManager.CompletedStats.Activities.Cats,
            EObjectiveType.CatsPetTotalMoreThan => GameStatsManager.CatsClicked,
            EObjectiveType.ClientTypeMoreThan => StreetManager.People[data.ClientTypeParameter],
            EObjectiveType.DailyMoneyMoreThan => DailyStatsManager.CompletedStats.Money.Total,
            EObjectiveType.NoMissedTrashForDaysMoreThan => GameStatsManager.DaysWithoutMissingTrash,
            EObjectiveType.PeopleMoreThan => StreetManager.TotalPeople,
            EObjectiveType.PercentYoungMoreThan => StreetManager.TotalPeople == 0 ? 0 : StreetManager.People[EClientType.Young] * 100 / StreetManager.TotalPeople,
            EObjectiveType.PerfectShopTypeRecipeMoreThan => ShopsManager.Shops.Count(s => s.Data.BuildingType == data.BuildingTypeParameter && s.GetGrade(data.ClientTypeParameter) == GameParameters.MaxShopGrade),
            EObjectiveType.RepaintMoreThan => GameStatsManager.RepaintedCount,
            EObjectiveType.SatisfactionMoreThan => SatisfactionManager.ClampedSatisfaction,
            EObjectiveType.ShopTypeCountMoreThan => ShopsManager.Shops.Count(s => s.Data.BuildingType == data.BuildingTypeParameter),
            EObjectiveType.TrashClickedMoreThan => GameStatsManager.TrashClicked,
            EObjectiveType.BuildingsLessThan => StreetManager.Buildings.Count,
            EObjectiveType.DaysLessThan => GameManager.Day,
            EObjectiveType.PeopleLessThan => StreetManager.TotalPeople,
            EObjectiveType.TotalMoney => MoneyManager.TotalEarnedMoney,
            EObjectiveType.HasServiceRecipe => ServicesManager.IsServiceActive(EServiceName.Recipe) ? 1 : 0,
            EObjectiveType.AllBuildings => MissionParameters.BuildingsData.Count(b => StreetManager.Buildings.Any(building => building.Data.BuildingType == b.BuildingType)),
            _ => 0,
        };
    }
    #endregion


    #region Progression
    /// <summary>
    /// Value over total for the bar; the yes/no kinds have no bar.
    /// </summary>
    public static ObjectiveProgression GetObjectiveProgression(ObjectiveData data)
    {
        if (data.Type is EObjectiveType.FakeSandbox or EObjectiveType.HasServiceRecipe)
        {
            return new ObjectiveProgression();
        }

        int value = GetValue(data);
        int total = GetTotal(data);
        return new ObjectiveProgression()
        {
            HasProgression = true,
            ValueText = $"{value}",
            TotalText = $"{total}",
            Progression = Mathf.Clamp01((float)value / total),
            IsLessThan = IsLessThan(data.Type),
        };
    }
    #endregion
}
