/*
 * Builds the main summary of the report from three sections in turn: satisfaction, residents and
 * money. Each section compares the completed day's stats with the previous day's. Every
 * StatDisplay receives both values so it can show the change. Money values are formatted as
 * amounts, and only the overall satisfaction is shown as a percentage. The residents section
 * rebuilds its per-client-type rows on every refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainInfoReport : MonoBehaviour
{
    [Header("Satisfaction")]
    [SerializeField] private SatisfactionDisplay _satisfactionDisplay;
    [SerializeField] private StatDisplay _satisfactionStat;
    [SerializeField] private StatDisplay _satisfactionBeautyStat;
    [SerializeField] private StatDisplay _satisfactionStreetStat;
    [SerializeField] private StatDisplay _satisfactionBonusStat;

    [Header("Residents")]
    [SerializeField] private StatDisplay _residentsStat;
    [SerializeField] private Transform _clientTypesCountHolder;
    [SerializeField] private ClientTypeCountDisplay _clientTypesCountPrefab;

    [Header("Money")]
    [SerializeField] private StatDisplay _moneyStat;
    [SerializeField] private StatDisplay _moneyShopsStat;
    [SerializeField] private StatDisplay _moneyOtherStat;

    public void Refresh()
    {
        RefreshSatisfaction();
        RefreshResidents();
        RefreshMoney();
    }

    private void RefreshSatisfaction()
    {
        SatisfactionStats currentSatisfactionStats = DailyStatsManager.CompletedStats.Satisfaction;
        SatisfactionStats previousSatisfactionStats = DailyStatsManager.PreviousDayStats.Satisfaction;

        _satisfactionDisplay.Refresh(currentSatisfactionStats.Total, false);

        // Only the overall total is flagged as a percentage; the beauty, street and cat components
        // below it are shown as plain numbers.
        _satisfactionStat.Refresh(currentSatisfactionStats.Total, previousSatisfactionStats.Total, false, true);
        _satisfactionBeautyStat.Refresh(currentSatisfactionStats.Beauty, previousSatisfactionStats.Beauty, false, false);
        _satisfactionStreetStat.Refresh(currentSatisfactionStats.Street, previousSatisfactionStats.Street, false, false);
        _satisfactionBonusStat.Refresh(currentSatisfactionStats.BonusCats, previousSatisfactionStats.BonusCats, false, false);
    }

    private void RefreshResidents()
    {
        PeopleStats currentPeopleStats = DailyStatsManager.CompletedStats.People;
        PeopleStats previousPeopleStats = DailyStatsManager.PreviousDayStats.People;
        _residentsStat.Refresh(currentPeopleStats.TotalPeople, previousPeopleStats.TotalPeople, false, false);

        // The old rows are destroyed first so that repeated refreshes do not stack rows. Unity
        // defers Destroy to the end of the frame, so destroying children while enumerating the
        // holder is allowed.
        foreach (Transform tr in _clientTypesCountHolder)
        {
            Destroy(tr.gameObject);
        }

        foreach (EClientType clientType in GameData.ExistingClientTypes)
        {
            // A row is created for every existing client type, including types whose count is zero
            // on both days.
            Instantiate(_clientTypesCountPrefab, _clientTypesCountHolder).Refresh(currentPeopleStats.GetPeopleCount(clientType), previousPeopleStats.GetPeopleCount(clientType), GameData.GetClientTypeData(clientType));
        }
    }

    private void RefreshMoney()
    {
        MoneyStats currentMoneyStats = DailyStatsManager.CompletedStats.Money;
        MoneyStats previousMoneyStats = DailyStatsManager.PreviousDayStats.Money;

        // All three money stats pass isMoney, so their values are wrapped in the MONEY_AMOUNT
        // format.
        _moneyStat.Refresh(currentMoneyStats.Total, previousMoneyStats.Total, true, false);
        _moneyShopsStat.Refresh(currentMoneyStats.Shops, previousMoneyStats.Shops, true, false);
        _moneyOtherStat.Refresh(currentMoneyStats.Other, previousMoneyStats.Other, true, false);
    }
}
