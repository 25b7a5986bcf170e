/*
 * Draws one satisfaction percentage as a bar. The filler is the background width scaled by
 * value/100, so 40 on a 300-wide background gives 120. The change from the previous value is shown
 * as a percentage, and the value's fraction tints the percentage background.
 */
using UnityEngine;
using UnityEngine.UI;

public class SatisfactionBar : MonoBehaviour
{
    [SerializeField] private RectTransform _barBackgroundTransform;
    [SerializeField] private RectTransform _barFillerTransform;
    [SerializeField] private StatDisplay _statDisplay;

    [SerializeField] private Image _percentageBackground;

    public void Refresh(int currentValue, int previousValue)
    {
        Vector2 sizeDelta = _barBackgroundTransform.sizeDelta;
        sizeDelta.x *= currentValue / 100f;
        _barFillerTransform.sizeDelta = sizeDelta;

        _statDisplay.Refresh(currentValue, previousValue, false, true);

        _percentageBackground.color = UIParameters.GetBackgroundColor(currentValue / 100f);
    }
}
