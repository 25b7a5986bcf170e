/*
 * Renders one client type's row inside a shop report. The icon and tooltip come from the type's
 * data. The recipe and price grades are compared with the previous day's, and their backgrounds
 * are tinted by grade. Client count and profit texts are filled only where the row has them. The
 * row hides itself when no client of that type visited.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClientTypeShopReport : MonoBehaviour
{
    [SerializeField] private Image _clientTypeIcon;
    [SerializeField] private TooltipOnHover _clientTypeTooltip;

    [Header("Satisfaction")]
    [SerializeField] private StatDisplay _recipeGradeDisplay;
    [SerializeField] private StatDisplay _priceGradeDisplay;
    [SerializeField] private Image _recipeGradeBackground;
    [SerializeField] private Image _priceGradeBackground;

    [Header("Sales")]
    [SerializeField] private TMPro.TMP_Text _textClients;
    [SerializeField] private TMPro.TMP_Text _textMoneyPerClient;
    [SerializeField] private TMPro.TMP_Text _textTotalMoney;

    public void Refresh(ClientTypeShopStats currentStats, ClientTypeShopStats previousStats)
    {
        // Deactivation only hides the row, and the rest of the method still runs, so a hidden row
        // is fully updated.
        gameObject.SetActive(currentStats.ClientsCount > 0);

        ClientTypeData clientTypeData = GameData.GetClientTypeData(currentStats.ClientType);
        _clientTypeIcon.sprite = clientTypeData.Icon;
        _clientTypeTooltip.Refresh(clientTypeData.IconTooltipKey);

        _recipeGradeDisplay.Refresh(currentStats.RecipeGrade, previousStats.RecipeGrade, false, false);
        _priceGradeDisplay.Refresh(currentStats.PriceGrade, previousStats.PriceGrade, false, false);

        // Each grade is divided by 10 to pass a fraction to the colour lookup, so a grade of 7
        // becomes 0.7.
        _recipeGradeBackground.color = UIParameters.GetBackgroundColor(currentStats.RecipeGrade / 10f);
        _priceGradeBackground.color = UIParameters.GetBackgroundColor(currentStats.PriceGrade / 10f);

        // Each of the three sales texts may be left unassigned on a given prefab, so each one is
        // null-checked and skipped separately.
        if (_textClients != null)
        {
            _textClients.text = string.Format("{0}", currentStats.ClientsCount);
        }

        if (_textMoneyPerClient != null)
        {
            _textMoneyPerClient.text = LocalizationManager.GetLocalizedSmartString("MONEY_AMOUNT", "Number", currentStats.ProfitPerClient.ToString());
        }

        if (_textTotalMoney != null)
        {
            _textTotalMoney.text = LocalizationManager.GetLocalizedSmartString("MONEY_AMOUNT", "Number", currentStats.ProfitTotal.ToString());
        }
    }
}
