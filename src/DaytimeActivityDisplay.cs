/*
 * Shows an activity count and its total as two texts, for example "3" and "/5".
 */
using UnityEngine;
using UnityEngine.UI;

public class DaytimeActivityDisplay : MonoBehaviour
{
    [SerializeField] private TMPro.TMP_Text _valueText;
    [SerializeField] private TMPro.TMP_Text _totalText;

    public void Refresh(int value, int total)
    {
        _valueText.text = string.Format("{0}", value);
        _totalText.text = string.Format("/{0}", total);
    }
}
