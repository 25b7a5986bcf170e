/*
 * Shows one client type's icon, tooltip and current street count. It plays a gain animation with
 * the signed difference whenever the count changes between refreshes.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ClientTypeInlineSmall : MonoBehaviour
{
  private const string ANIMATOR_TRIGGER_SHOWGAIN = "ShowGain";
  
  [SerializeField] private Image _icon;
  [SerializeField] private TooltipOnHover _tooltip;
  [SerializeField] private TMP_Text _valueText;
  [SerializeField] private TMP_Text _gainText;
  [SerializeField] private Animator _animator;

  private ClientTypeData _data;
  private int _lastValue;

  public void Initialize(ClientTypeData data)
  {
    _data = data;
  }
  
  public void Refresh()
  {
    _icon.sprite = _data.Icon;
    _tooltip.Refresh(_data.IconTooltipKey);

    // A type that is absent from StreetManager.People keeps its old text and its last value.
    if (StreetManager.People.ContainsKey(_data.Name))
    {
      _valueText.text = $"{StreetManager.People[_data.Name]}";

      // _lastValue starts at 0, so the first refresh with 5 people shows "+5". A later drop from 5
      // to 3 shows "-2".
      if (_lastValue != StreetManager.People[_data.Name])
      {
        ShowGain(StreetManager.People[_data.Name] - _lastValue);
        _lastValue = StreetManager.People[_data.Name];
      }
    }
  }

  public void ShowGain(int gain)
  {
    string gainSign = gain > 0 ? "+" : "";

    _gainText.text = $"{gainSign}{gain}";
    _animator.SetTrigger(ANIMATOR_TRIGGER_SHOWGAIN);
  }
}
