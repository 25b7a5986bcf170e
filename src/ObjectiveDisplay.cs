/*
 * Shows one mission objective: its localized description, a check mark and, when the objective
 * reports progression, a progress bar with "value / total" text. Initialize stores the objective
 * and must run before Refresh. Refresh reads the status and progression from ObjectivesManager on
 * every call. The row height switches between two sizes depending on whether the bar is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveDisplay : MonoBehaviour
{
    [SerializeField] private TMPro.TMP_Text _textDescription;
    [SerializeField] private Image _checkImage;

    [Header("Progress")]
    [SerializeField] private RectTransform _rectTransform;
    [SerializeField] private GameObject _progressBar;
    [SerializeField] private int _sizeWithoutBar= 50;
    [SerializeField] private int _sizeWithBar = 85;
    [SerializeField] private RectTransform _barBackgroundTransform;
    [SerializeField] private RectTransform _barFillerTransform;
    [SerializeField] private Image _barFillerImage;
    [SerializeField] private TMPro.TMP_Text _textProgression;

    private ObjectiveData _data;

    public void Initialize(ObjectiveData data)
    {
        _data = data;
        _textDescription.text = LocalizationManager.GetLocalizedString(data.DescriptionKey);

        Refresh();
    }

    public void Refresh()
    {
        // In sandbox missions every objective shows as checked, whatever its status.
        _checkImage.sprite = ObjectivesManager.ObjectivesStatus[_data] || MissionParameters.IsSandbox ? UIParameters.CheckYes : UIParameters.CheckNo;

        ObjectiveProgression progression = ObjectivesManager.GetObjectiveProgression(_data);

        _progressBar.SetActive(progression.HasProgression);
        // sizeDelta is a struct, so it is copied, changed and assigned back for the new height to
        // take effect.
        Vector2 sizeDelta = _rectTransform.sizeDelta;
        sizeDelta.y = progression.HasProgression ? _sizeWithBar : _sizeWithoutBar;
        _rectTransform.sizeDelta = sizeDelta;

        if (progression.HasProgression)
        {
            _textProgression.text = progression.ValueText + " / " + progression.TotalText;

            // The filler width is the background width times Progression. For example, a 200-wide
            // background at 0.25 gives a 50-wide filler. Progression is not clamped here.
            Vector2 sizeDeltaFiller = _barBackgroundTransform.sizeDelta;
            sizeDeltaFiller.x *= progression.Progression;
            _barFillerTransform.sizeDelta = sizeDeltaFiller;

            // For "less than" objectives the filler turns negative once Progression reaches 1,
            // unless the value text equals the total text. Sitting exactly on the limit stays
            // positive, and anything below it is positive too.
            if (progression.IsLessThan)
            {
                _barFillerImage.color = progression.Progression >= 1f && progression.ValueText != progression.TotalText ? UIParameters.ColorObjectiveNegative : UIParameters.ColorObjectivePositive;
            }
            else
            {
                // Other objectives show the neutral colour until Progression reaches 1.
                _barFillerImage.color = progression.Progression >= 1f ? UIParameters.ColorObjectivePositive : UIParameters.ColorObjectiveNeutral;
            }
        }
    }
}
