/*
 * Shows a localized tooltip through TooltipManager while the pointer is over this UI element, and
 * hides it on exit or when the component is disabled. Refresh sets the key; without one, the
 * serialized default is used.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TooltipOnHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField] [TextArea(1, 3)] private string _defaultKey = "<MISSING KEY>";

	private string _localizationKey;


	public void Refresh(string localizationKey)
	{
		_localizationKey = localizationKey;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (string.IsNullOrEmpty(_localizationKey))
		{
			// The default is stored, so it stays in use until Refresh supplies another key.
			_localizationKey = _defaultKey;
		}

		TooltipManager.ActivateTooltip(_localizationKey);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		TooltipManager.DeactivateTooltip();
	}

	private void OnDisable()
	{
		TooltipManager.DeactivateTooltip();
	}
}
