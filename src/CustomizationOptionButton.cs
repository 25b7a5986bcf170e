using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CustomizationOptionButton : MonoBehaviour
{
  [SerializeField] private Toggle _toggle;
  [SerializeField] private TMP_Text _textIndex;
  [SerializeField] private Image _imageMain;
  [SerializeField] private Image _imageClicked;

  private CustomizationOptionsSelector _selector;
  private int _index;

  public void Initialize(int index, ECustomizationColor color, ToggleGroup toggleGroup, CustomizationOptionsSelector selector, bool isOn)
  {
    _selector = selector;
    _index = index;

    // Colored options use the color's sprites and show no number; regular ones show a 1-based
    // index.
    if (color != ECustomizationColor.None)
    {
      CustomizationButtonColor colorData = UIParameters.GetCustomizationButtonColor(color);
      _imageMain.sprite = colorData.SpriteMain;
      _imageClicked.sprite = colorData.SpriteClicked;

      _textIndex.text = string.Empty;
    }
    else
    {
      _textIndex.text = $"{index+1}";
    }

    // Set before joining the group and adding the listener, so the initial state does not call
    // SelectOption.
    _toggle.isOn = isOn;
    _toggle.group = toggleGroup;

    _toggle.onValueChanged.AddListener((value) => OnToggleClicked(value));
  }
  
  public void OnToggleClicked(bool isOn)
  {
    // Only the button switched on selects: the one the group switches off, possibly a button of a
    // previous building not yet destroyed, keeps out.
    if (isOn)
    {
      _selector.SelectOption(_index);
    }
  }
}
