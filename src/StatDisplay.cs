/*
 * Shows an integer value with optional percent and money formatting, plus its signed change from a
 * previous value, coloured by direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatDisplay : MonoBehaviour
{
    [SerializeField] private TMPro.TMP_Text _valueText;
    [SerializeField] private TMPro.TMP_Text _differenceText;

    public void Refresh(int currentValue, int previousValue, bool isMoney = false, bool isPercentage=false)
    {
        string valueString = string.Format("{0}", currentValue);
        // The percent format is applied first, so if both flags are set the money format wraps the
        // already formatted percentage.
        if (isPercentage)
        {
            valueString = LocalizationManager.GetLocalizedSmartString("PERCENT_AMOUNT", "Number", valueString);
        }
        if (isMoney)
        {
            valueString = LocalizationManager.GetLocalizedSmartString("MONEY_AMOUNT", "Number", valueString);
        }
        _valueText.text = valueString;
        // For example, 5 against 8 shows "-3" in the negative colour. Equal values show "0" in the
        // positive colour.
        _differenceText.text = (currentValue - previousValue > 0 ? "+" : "") + string.Format("{0}", currentValue - previousValue);
        _differenceText.color = currentValue - previousValue >= 0 ? UIParameters.ColorPositive : UIParameters.ColorNegative;
    }
}
