/*
 * Drives the Animator's hover bool from UI pointer enter and exit. Entering sets it only when any
 * Button and any Toggle on this object are interactable, while exiting always clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Hoverable : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public const string ANIMATOR_HOVER_BOOL = "IsHovered";
	
	[SerializeField] private Animator _animator;

	public void OnPointerEnter(PointerEventData eventData)
	{
		Button btn = GetComponent<Button>();
		Toggle toggle = GetComponent<Toggle>();

		if (btn == null || btn.interactable)
		{
			if (toggle == null || toggle.interactable)
			{
				_animator.SetBool(ANIMATOR_HOVER_BOOL, true);
			}
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		_animator.SetBool(ANIMATOR_HOVER_BOOL, false);
	}
}
