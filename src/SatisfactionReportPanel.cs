/*
 * Fills the satisfaction report. It shows the overall value with its icon, and each component with
 * its change from the previous day. Four bars convert raw satisfaction values into percentages of
 * their maximums from GameParameters. The cat line depends on the current mission.
 */
using UnityEngine;
using UnityEngine.UI;

public class SatisfactionReportPanel : MonoBehaviour
{
    [Header("Overall")]
    [SerializeField] private SatisfactionDisplay _overallIcon;
    [SerializeField] private StatDisplay _overralValue;

    [Header("Details")]
    [SerializeField] private StatDisplay _beautyValue;
    [SerializeField] private StatDisplay _streetValue;
    [SerializeField] private StatDisplay _catValue;
    [SerializeField] private SatisfactionBar _beautyBar;
    [SerializeField] private SatisfactionBar _shopRecipesBar;
    [SerializeField] private SatisfactionBar _shopPricesBar;
    [SerializeField] private SatisfactionBar _shopDiversityBar;
    [SerializeField] private TMPro.TMP_Text _catText;

    public void Refresh()
    {
        SatisfactionStats currentStats = DailyStatsManager.CompletedStats.Satisfaction;
        SatisfactionStats previousStats = DailyStatsManager.PreviousDayStats.Satisfaction;

        // Passes true for the second argument, where MainInfoReport passes false for the same
        // display type.
        _overallIcon.Refresh(currentStats.Total, true);
        _overralValue.Refresh(currentStats.Total, previousStats.Total, false, true);

        _beautyValue.Refresh(currentStats.Beauty, previousStats.Beauty, false, false);
        _streetValue.Refresh(currentStats.Street, previousStats.Street, false, false);
        _catValue.Refresh(currentStats.BonusCats, previousStats.BonusCats, false, false);

        // The beauty maximum is the raw maximum plus the per-client maximum. Multiplying by 100f
        // forces float division before rounding, so a beauty of 30 against a combined maximum of
        // 50 gives 60.
        _beautyBar.Refresh(Mathf.RoundToInt(100f * currentStats.Beauty / (GameParameters.MaxSatisfactionBeautyRaw + GameParameters.MaxSatisfactionBeautyPerClient)), Mathf.RoundToInt(100f * previousStats.Beauty / (GameParameters.MaxSatisfactionBeautyRaw + GameParameters.MaxSatisfactionBeautyPerClient)));
        // The recipe, price and diversity bars each use the same percentage conversion against
        // their own GameParameters maximum.
        _shopRecipesBar.Refresh(Mathf.RoundToInt(100f * currentStats.StreetShopGrades / GameParameters.MaxSatisfactionShopGrade), Mathf.RoundToInt(100f * previousStats.StreetShopGrades / GameParameters.MaxSatisfactionShopGrade));
        _shopPricesBar.Refresh(Mathf.RoundToInt(100f * currentStats.StreetShopPrices / GameParameters.MaxSatisfactionShopPrice), Mathf.RoundToInt(100f * previousStats.StreetShopPrices / GameParameters.MaxSatisfactionShopPrice));
        _shopDiversityBar.Refresh(Mathf.RoundToInt(100f * currentStats.StreetShopDiversity / GameParameters.MaxSatisfactionShopDiversity), Mathf.RoundToInt(100f * previousStats.StreetShopDiversity / GameParameters.MaxSatisfactionShopDiversity));

        // Missions 1 and 2 show a fixed next-mission message instead of the day's cat count.
        _catText.text = MissionParameters.CurrentMissionName == EMissionName.Mission1 || MissionParameters.CurrentMissionName == EMissionName.Mission2 ? LocalizationManager.GetLocalizedString("REPORT_CATS_NEXT_MISSION") : LocalizationManager.GetLocalizedSmartString("REPORT_CATS_SATISFACTION_COUNT", "Cats", DailyStatsManager.CompletedStats.Activities.Cats.ToString());
    }
}
