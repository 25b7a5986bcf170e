/*
 * Builds one option button per color of a customization part and switches on the one matching the
 * building's current option. The chosen index is written back to the building's flag through
 * SelectOption. All buttons share one toggle group, so switching one on switches the previous one
 * off.
 */
using System.Collections.Generic;

using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CustomizationOptionsSelector : MonoBehaviour
{
  [SerializeField] private RectTransform _rectTransform;
  [SerializeField] private TMP_Text _nameText;
  [SerializeField] private Transform _buttonsHolder;
  [SerializeField] private ToggleGroup _buttonsToggleGroup;
  [SerializeField] private CustomizationOptionButton _buttonPrefab;

  private readonly List<CustomizationOptionButton> _buttons = new();
  private CustomizableBuilding _building;
  private ECustomizationFlag _flag;

  public void Initialize(CustomizableBuilding building, CustomizationPart part)
  {
    _building = building;
    _flag = part.Flag;
    
    _nameText.text = LocalizationManager.GetLocalizedString(part.NameKey);

    // The old buttons are destroyed before the new ones are made for this part.
    foreach (Transform t in _buttonsHolder)
    {
      Destroy(t.gameObject);
    }

    int current = _building.GetFlag(_flag);

    _buttons.Clear();
    
    for (int i = 0; i < part.OptionColors.Count; i++)
    {
      CustomizationOptionButton button = Instantiate(_buttonPrefab, _buttonsHolder);
      // Only the button whose index equals the building's current flag starts on. If the flag lies
      // outside 0 to Count-1, no button does.
      button.Initialize(i, part.OptionColors[i], _buttonsToggleGroup, this, i == current);
      _buttons.Add(button);
    }

    Vector2 size = _rectTransform.sizeDelta;
    // The width is 100 per option plus 20 of padding: three options give 320.
    size.x = part.OptionColors.Count * 100 + 20;
    _rectTransform.sizeDelta = size;
  }

  /// <summary>
  /// Called by the button switched on, not by the one the toggle group switches off.
  /// </summary>
  public void SelectOption(int index)
  {
    _building.SetFlag(_flag, index);
  }
}
