/*
 * Tracks player activity for the mission: click counts, a streak of days with all trash collected,
 * and flags for missed tanukis and bikes. Initialize zeroes everything, LoadSave overwrites it
 * from the mission save, and PrepareSaveData copies it back out. Other code raises the values
 * through the Register and Miss methods, and DaytimeManager triggers EndDaytime at each day's end.
 */
using UnityEngine;

/// <summary>
/// Store the stats related to player activity and clicks.
/// </summary>
public class GameStatsManager : Singleton<GameStatsManager>
{
    //Variables
    private static int _bikesClicked;
    private static int _catsClicked;
    private static int _trashClicked;
    private static int _daysWithoutMissingTrash;
    private static int _repaintedCount;
    /// <summary>
    /// These flags only ever become true here; they return to false only through Initialize or a
    /// loaded save.
    /// </summary>
    private static bool _hasMissedTanuki;
    private static bool _hasMissedBike;

    //Properties
    public static int BikesClicked { get { return _bikesClicked; } }
    public static int CatsClicked { get { return _catsClicked; } }
    public static int TrashClicked { get { return _trashClicked; } }
    public static int DaysWithoutMissingTrash { get { return _daysWithoutMissingTrash; } }
    public static int RepaintedCount { get { return _repaintedCount; } }
    public static bool HasMissedTanuki { get { return _hasMissedTanuki; } }
    public static bool HasMissedBike { get { return _hasMissedBike; } }

    //Methods
    public static void Initialize()
    {
        _bikesClicked = 0;
        _catsClicked = 0;
        _trashClicked = 0;
        _daysWithoutMissingTrash = 0;
        _repaintedCount = 0;

        _hasMissedTanuki = false;
        _hasMissedBike = false;
    }

    public static void LoadSave()
    {
        GameStatsManagerSaveData saveData = SaveManager.MissionSaveData.GameStatsManagerSaveData;
        _bikesClicked = saveData.BikesClicked;
        _catsClicked = saveData.CatsClicked;
        _trashClicked = saveData.TrashClicked;
        _daysWithoutMissingTrash = saveData.DaysWithoutMissingTrash;
        _repaintedCount = saveData.RepaintedCount;
        _hasMissedTanuki = saveData.HasMissedTanuki;
        _hasMissedBike = saveData.HasMissedBike;
    }

    public static GameStatsManagerSaveData PrepareSaveData()
    {
        return new GameStatsManagerSaveData()
        {
            BikesClicked = _bikesClicked,
            CatsClicked = _catsClicked,
            TrashClicked = _trashClicked,
            DaysWithoutMissingTrash = _daysWithoutMissingTrash,
            RepaintedCount = _repaintedCount,
            HasMissedTanuki = _hasMissedTanuki,
            HasMissedBike = _hasMissedBike,
        };
    }

    /// <summary>
    /// Example: 8 of 8 trash collected adds one day to the streak, while 7 of 8 resets it to 0. In
    /// a mission with TrashPerVillager at 0, the streak resets every day.
    /// </summary>
    public static void EndDaytime()
    {
        //If we have missed trash, reset counter, else add one
        if (MissionParameters.TrashPerVillager > 0 && DailyStatsManager.CompletedStats.Activities.Trash >= DailyStatsManager.CompletedStats.Activities.TrashTotal)
        {
            _daysWithoutMissingTrash++;
        }
        else
        {
            _daysWithoutMissingTrash = 0;
        }
    }

    public static void RegisterBikeClicked()
    {
        _bikesClicked++;
    }

    public static void RegisterCatClicked()
    {
        _catsClicked++;
    }

    public static void RegisterTrashClicked()
    {
        _trashClicked++;
    }

    public static void RegisterRepaint()
    {
        _repaintedCount++;
    }

    public static void MissTanuki()
    {
        _hasMissedTanuki = true;
    }

    public static void MissBike()
    {
        _hasMissedBike = true;
    }
}
