/*
 * Fills the daytime activities section of the end-of-day report from the completed day's activity
 * stats. Each activity row shows its count against its total, and the cat and bike rows are hidden
 * when the current mission has them turned off. The section ends with the day's money earned
 * outside shops.
 */
using UnityEngine;

public class ActivitiesReport : MonoBehaviour
{
    [SerializeField] private DaytimeActivityDisplay _catsDisplay;
    [SerializeField] private DaytimeActivityDisplay _bikesDisplay;
    [SerializeField] private DaytimeActivityDisplay _tanukiDisplay;
    [SerializeField] private DaytimeActivityDisplay _trashDisplay;
    [SerializeField] private TMPro.TMP_Text _totalMoneyText;

    public void Refresh()
    {
        ActivitiesStats activitiesStats = DailyStatsManager.CompletedStats.Activities;
        _catsDisplay.Refresh(activitiesStats.Cats, activitiesStats.CatsTotal);
        _bikesDisplay.Refresh(activitiesStats.Bikes, activitiesStats.BikesTotal);
        // The tanuki row is given a fixed total of 1 rather than a total read from the stats.
        _tanukiDisplay.Refresh(activitiesStats.Tanuki, 1);
        _trashDisplay.Refresh(activitiesStats.Trash, activitiesStats.TrashTotal);

        // Visibility is set after every row has been refreshed, so a hidden row still holds
        // current values if it is shown again later.
        _bikesDisplay.gameObject.SetActive(MissionParameters.IsBikeActive);
        _catsDisplay.gameObject.SetActive(MissionParameters.IsCatActive);

        // Only Money.Other is shown here, not the day's total money.
        _totalMoneyText.text = LocalizationManager.GetLocalizedSmartString("MONEY_AMOUNT", "Number", DailyStatsManager.CompletedStats.Money.Other.ToString());
    }
}
