/*
 * Keeps an open TMP_Dropdown list scrolled to the item selected by navigation rather than by the
 * mouse. Each frame it stops early when the topmost UI raycast hit under the mouse is part of the
 * dropdown. Otherwise, when the selected object is a dropdown child named with the "Item " prefix,
 * it counts active siblings and sets the scrollbar value to the item's share of that list.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DropdownAutoscroller : MonoBehaviour
{
	[Tooltip("Assign to the dropdown that should automatically scroll according to the currently selected item.")]
	public TMP_Dropdown dropdown;

	private void Update()
	{
		var pointer = new PointerEventData(EventSystem.current);
		pointer.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

		var results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointer, results);
		if (results.Count > 0)
		{
			// Only the topmost hit is checked.
			if (results[0].gameObject.transform.IsChildOf(dropdown.gameObject.transform))
			{
				return;
			}
		}

		if (EventSystem.current.currentSelectedGameObject != null)
		{
			if (EventSystem.current.currentSelectedGameObject.transform.IsChildOf(dropdown.gameObject.transform))
			{
				if (EventSystem.current.currentSelectedGameObject.name.StartsWith("Item "))
				{
					Transform itemParent = EventSystem.current.currentSelectedGameObject.transform.parent;

					// Inactive siblings are skipped in both the count and the index, so the two
					// stay consistent.
					int childrenNumber = 0;
					int numberOfItemChildren = itemParent.childCount;
					for (int i = 0; i < numberOfItemChildren; i++)
					{
						if (itemParent.GetChild(i).gameObject.activeInHierarchy)
							childrenNumber++;
					}

					// The index is the number of active siblings before the selected one. For
					// example, with the third of five active items selected, the index is 2 and
					// the value is 2 / 4 = 0.5 for TopToBottom, otherwise 1 - 0.5.
					int currentIndex = 0;
					for (int i = 0; i < numberOfItemChildren; i++)
					{
						GameObject itemChild = itemParent.GetChild(i).gameObject;
						if (itemChild == EventSystem.current.currentSelectedGameObject)
							break;
						if (itemChild.activeInHierarchy)
							currentIndex++;
					}

					// Needs at least two items, which also avoids dividing by zero.
					if (childrenNumber > 1)
					{
						GameObject scrollbar = GameObject.Find("Scrollbar");
						if (scrollbar != null && scrollbar.activeInHierarchy)
						{
							Scrollbar scrollbarElement = scrollbar.GetComponent<Scrollbar>();
							if (scrollbarElement.direction == Scrollbar.Direction.TopToBottom)
							{ 
								scrollbarElement.value = currentIndex / (float) (childrenNumber - 1);
							}
							else
							{
								scrollbarElement.value = 1 - currentIndex / (float) (childrenNumber - 1);
							}
						}
					}
				}
			}
		}
	}
}
