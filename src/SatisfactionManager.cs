/*
 * Computes street satisfaction as the sum of three parts: beauty, street (shop grades, prices and
 * diversity of shop types) and cats accumulated during the day. The displayed value moves from the
 * figure snapshotted at the last SaveStreetSatisfaction toward the live total as
 * DaytimeManager.DayProgress advances. Only the snapshot is saved with the mission. Cat
 * satisfaction resets at NewDay. Named satisfaction levels come from a threshold table in
 * GameParameters.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SatisfactionManager : Singleton<SatisfactionManager>
{
    #region Fields
    private static float _previousSatisfaction;
    private static float _currentCatSatisfaction;
    #endregion


    #region Properties
    public static float TrueSatisfaction => SatisfactionBeauty + SatisfactionStreet + SatisfactionCats;

    /// <summary>
    /// Linear interpolation between the snapshot and the live total. For example, previous 40, true
    /// 60 and DayProgress 0.25 give 40 + 20 × 0.25 = 45.
    /// </summary>
    public static float CurrentSatisfaction => _previousSatisfaction + (TrueSatisfaction - _previousSatisfaction) * DaytimeManager.DayProgress;

    /// <summary>
    /// Clamps before rounding, so 104.6 becomes 100 and 37.4 becomes 37.
    /// </summary>
    public static int ClampedSatisfaction => Mathf.RoundToInt(Mathf.Clamp(CurrentSatisfaction, 0, 100));

    // Beauty
    public static float SatisfactionBeauty => Mathf.Min(1, StreetManager.Beauty / GameParameters.MaxBeautyRaw) * GameParameters.MaxSatisfactionBeautyRaw +
        (Mathf.Min(2, StreetManager.Beauty / (StreetManager.TotalPeople + 0.1f)) / 2) * GameParameters.MaxSatisfactionBeautyPerClient;
    /// <summary>
    /// Beauty per person is capped at 2 and then halved. Adding 0.1 to the head count avoids
    /// dividing by zero on an empty street. For example, beauty 30 with 10 people gives 30 / 10.1 ≈
    /// 2.97, capped to 2, halved to 1, which yields the full per-client maximum. This is the same
    /// term as the second half of SatisfactionBeauty.
    /// </summary>
    public static float SatisfactionBeautyPerClient => (Mathf.Min(2, StreetManager.Beauty / (StreetManager.TotalPeople + 0.1f)) / 2) * GameParameters.MaxSatisfactionBeautyPerClient;


    // Street
    public static float SatisfactionStreet => SatisfactionShopsGrade + SatisfactionShopsPrice + SatisfactionShopDiversity;

    /// <summary>
    /// These are computed on every read and loop over all shops. Each read of CurrentSatisfaction
    /// or TrueSatisfaction repeats all of that work.
    /// </summary>
    public static float SatisfactionShopsGrade => ComputeShopsGradeSatisfaction();

    public static float SatisfactionShopsPrice => ComputeShopsPriceSatisfaction();

    public static float SatisfactionShopDiversity => ComputeShopsDiversitySatisfaction();


    // Cats
    public static float SatisfactionCats => _currentCatSatisfaction;
    #endregion


    #region Global
    public static void LoadSave()
    {
        SatisfactionManagerSaveData satisfactionManagerSaveData = SaveManager.MissionSaveData.SatisfactionManagerSaveData;

        _previousSatisfaction = satisfactionManagerSaveData.PreviousSatisfaction;
    }

    public static SatisfactionManagerSaveData PrepareSaveData()
    {
        return new SatisfactionManagerSaveData
        {
            PreviousSatisfaction = _previousSatisfaction
        };
    }

    public static void NewDay()
    {
        // Cats only contribute for the day in which AddCatSatisfaction was called.
        _currentCatSatisfaction = 0;
    }
    #endregion


    #region Cats Satisfaction
    public static void AddCatSatisfaction()
    {
        _currentCatSatisfaction += GameParameters.SatisfactionPerCat;
    }
    #endregion


    #region Shops Diversity Satisfaction
    private static float ComputeShopsDiversitySatisfaction()
    {
        // A set counts distinct building types, so two shops of the same type add only one.
        HashSet<EBuildingType> existingShopTypes = new HashSet<EBuildingType>();

        foreach (Shop shop in ShopsManager.Shops)
        {
            existingShopTypes.Add(shop.Data.BuildingType);
        }

        // Grows linearly with the number of distinct types and is capped at the maximum. For
        // example, with a maximum of 10 and full diversity at 5 types, 3 types give 3 × 10 / 5 =
        // 6.
        return Mathf.Min(GameParameters.MaxSatisfactionShopDiversity, (existingShopTypes.Count * GameParameters.MaxSatisfactionShopDiversity) / MissionParameters.MaxShopsForFullDiversitySatisfaction);
    }
    #endregion


    #region Shops Grade Satisfaction
    /// <summary>
    /// Averages over every (client type, shop) pair the shop counts in satisfaction, so the count
    /// is of pairs, not people. For example, two pairs scoring 4 and 8 average to 6.
    /// </summary>
    private static float ComputeShopsGradeSatisfaction()
    {
        float sum = 0;
        int numberOfClients = 0;

        foreach (EClientType clientType in GameData.ExistingClientTypes)
        {
            foreach (Shop shop in ShopsManager.Shops)
            {
                if (shop.IsCountedInSatisfaction(clientType))
                {
                    sum += shop.GetGradeSatisfaction(clientType);
                    numberOfClients++;
                }
            }
        }

        // With no counted pairs this returns 0, where a float 0 / 0 would give NaN.
        if (numberOfClients == 0)
        {
            return 0;
        }

        return sum / numberOfClients;
    }
    #endregion


    #region Shops Price Satisfaction
    /// <summary>
    /// Same averaging over (client type, shop) pairs as the grade computation, using price
    /// satisfaction instead.
    /// </summary>
    private static float ComputeShopsPriceSatisfaction()
    {
        float sum = 0;
        int numberOfClients = 0;

        foreach (EClientType clientType in GameData.ExistingClientTypes)
        {
            foreach (Shop shop in ShopsManager.Shops)
            {
                if (shop.IsCountedInSatisfaction(clientType))
                {
                    sum += shop.GetPriceSatisfaction(clientType);
                    numberOfClients++;
                }
            }
        }

        if (numberOfClients == 0)
        {
            return 0;
        }

        return sum / numberOfClients;
    }
    #endregion


    #region DayTime Steps
    public static void SaveStreetSatisfaction()
    {
        // This snapshot becomes the starting point that CurrentSatisfaction moves away from as the
        // next day progresses.
        _previousSatisfaction = TrueSatisfaction;
    }
    #endregion


    #region Utilities
    public static SatisfactionLevel GetCurrentSatisfactionLevel()
    {
        return GetSatisfactionLevel(ClampedSatisfaction);
    }

    /// <summary>
    /// Returns the level whose threshold is at or below the value while the next level's threshold
    /// is above it; the last level has no upper bound. For example, with thresholds 0, 30 and 70, a
    /// value of 50 picks the second level and 80 the third. A value below every threshold returns
    /// default.
    /// </summary>
    public static SatisfactionLevel GetSatisfactionLevel(float satisfaction)
    {
        for (int i = 0; i < GameParameters.SatisfactionLevels.Length; i++)
        {
            if (GameParameters.SatisfactionLevels[i].Threshold <= satisfaction)
            {
                if (i + 1 == GameParameters.SatisfactionLevels.Length || GameParameters.SatisfactionLevels[i + 1].Threshold > satisfaction)
                {
                    return GameParameters.SatisfactionLevels[i];
                }
            }
        }

        return default;
    }
    #endregion
}
