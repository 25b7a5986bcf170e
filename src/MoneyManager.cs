using UnityEngine;

/// <summary>
/// Holds the player's cash and the total money earned during the mission.
/// </summary>
public class MoneyManager : Singleton<MoneyManager>
{
    #region Fields
    private static int _money;
    private static int _totalEarnedMoney;
    #endregion


    #region Properties
    public static int Money { get { return _money; } }
    /// <summary>
    /// Sum of every gain; spending never lowers it.
    /// </summary>
    public static int TotalEarnedMoney { get { return _totalEarnedMoney; } }
    #endregion


    #region Global
    public static void Initialize()
    {
        _money = 0;
        _totalEarnedMoney = 0;
    }

    public static void LoadSave()
    {
        MoneyManagerSaveData saveData = SaveManager.MissionSaveData.MoneyManagerSaveData;
        _money = saveData.Money;
        _totalEarnedMoney = saveData.TotalEarnedMoney;
    }

    public static MoneyManagerSaveData PrepareSaveData()
    {
        return new MoneyManagerSaveData()
        {
            Money = _money,
            TotalEarnedMoney = _totalEarnedMoney,
        };
    }
    #endregion


    #region Money
    /// <summary>
    /// Adds a signed amount. sendEvents counts it in the day's money outside shops (shops register
    /// their own sales), doPunchEffect plays the HUD gain effect on a gain, save writes the mission.
    /// </summary>
    public static void ChangeMoney(int amount, bool save = false, bool doPunchEffect = true, bool sendEvents = true)
    {
        _money += amount;
        if (amount > 0)
        {
            _totalEarnedMoney += amount;
        }

        if (sendEvents)
        {
            DailyStatsManager.RegisterDailyActivityMoneyChange(amount);
        }

        if (doPunchEffect && amount > 0)
        {
            HUDManager.TriggerMoneyGain();
        }
        HUDManager.RefreshMoney();

        if (save)
        {
            SaveManager.SaveMission();
        }
    }
    #endregion
}
