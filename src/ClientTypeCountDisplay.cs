/*
 * Shows one client type's resident count with its icon, tooltip and localized name, and colours
 * the change from the previous count.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClientTypeCountDisplay : MonoBehaviour
{
    [SerializeField] private Image _icon;
    [SerializeField] private TooltipOnHover _tooltip;
    [SerializeField] private TMPro.TMP_Text _nameText;
    [SerializeField] private TMPro.TMP_Text _valueText;
    [SerializeField] private TMPro.TMP_Text _differenceText;

    public void Refresh(int currentValue, int previousValue, ClientTypeData data)
    {
        _icon.sprite = data.Icon;
        _tooltip.Refresh(data.IconTooltipKey);
        _nameText.text = LocalizationManager.GetLocalizedString(data.IconTooltipKey);
        _valueText.text = string.Format("{0}", currentValue);
        // A "+" is added only for a positive difference, because negative numbers already format
        // with their minus sign. For example, 12 against 9 gives "+3", and 9 against 12 gives
        // "-3".
        _differenceText.text = (currentValue - previousValue > 0 ? "+" : "") + string.Format("{0}", currentValue - previousValue);
        // A zero difference takes the positive colour.
        _differenceText.color = currentValue - previousValue >= 0 ? UIParameters.ColorPositive : UIParameters.ColorNegative;
    }
}
