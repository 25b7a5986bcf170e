/*
 * Draws a satisfaction percentage as a level icon, optional text and a circular fill contour.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SatisfactionDisplay : MonoBehaviour
{
    [SerializeField] private Image _icon = null;
    [SerializeField] private TMP_Text _text = null;
    [SerializeField] private Image _contourBackground = null;
    [SerializeField] private Image _contourFiller = null;

    public void Refresh(
        int satisfaction,
        bool isBigIcon = false)
    {
        _icon.sprite = isBigIcon ? SatisfactionManager.GetSatisfactionLevel(satisfaction).BigIcon : SatisfactionManager.GetSatisfactionLevel(satisfaction).Icon;

        if (_text != null)
        {
            _text.text = LocalizationManager.GetLocalizedSmartString(
                "PERCENT_AMOUNT",
                "Number", satisfaction.ToString());
        }

        // Satisfaction is read on a 0 to 100 scale. At 75 the filler is 0.75 and the background
        // 0.76 for the big icon or 0.77 otherwise, leaving a thin rim past the filler.
        _contourBackground.fillAmount = satisfaction / 100f + (isBigIcon ? 0.01f : 0.02f);
        _contourFiller.fillAmount = satisfaction / 100f;
    }
}
