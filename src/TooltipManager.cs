/*
 * Shows one shared tooltip that follows the cursor, controlled from other scripts through static
 * calls on the singleton instance. Each LateUpdate while it is visible, it picks a pivot corner
 * from the cursor position so the tooltip opens away from the nearer screen edges, then places it
 * at the cursor.
 */
using TMPro;
using UnityEngine;

public class TooltipManager : Singleton<TooltipManager>
{
	[SerializeField] private float _tooltipOffset = 5;
	[SerializeField] private float _tooltipOffsetBigMouse = 15;
	[SerializeField] private GameObject _tooltipObject;
	[SerializeField] private RectTransform _tooltipTransform;
	[SerializeField] private TMP_Text _tooltipText;

	private Vector2 _currentPivot;
	private Vector2 _currentOffset;

	private void Start()
	{
		_tooltipObject.SetActive(false);
	}

	private void LateUpdate()
	{
		if (_tooltipObject.activeInHierarchy)
		{
			float widthRatio = CursorManager.CursorPosition.x / Screen.width;
			float heightRatio = CursorManager.CursorPosition.y / Screen.height;

			// Between 0.4 and 0.6 the previous pivot is kept, so the tooltip does not flip back
			// and forth near the middle of the screen.
			if (widthRatio >= 0.6f)
			{
				_currentPivot.x = 1;
			}
			else if (widthRatio <= 0.4f)
			{
				_currentPivot.x = 0;
			}

			if (heightRatio >= 0.6f)
			{
				_currentPivot.y = 1;
			}
			else if (heightRatio <= 0.4f)
			{
				_currentPivot.y = 0;
			}

			if (_currentPivot.x == 0 && _currentPivot.y == 1)
			{
				// Only for the top-left pivot, meaning the tooltip below and right of the cursor,
				// the offset grows on smaller screens: if REFERENCE_SCREEN_HEIGHT is twice
				// Screen.height, the factor is (2 - 1) / 2 + 1 = 1.5, so 5 becomes 7.5.
				float currentOffset = (SettingsManager.IsBigCursor ? _tooltipOffsetBigMouse : _tooltipOffset) * ((CursorManager.REFERENCE_SCREEN_HEIGHT / Screen.height - 1) / 2f + 1);
				_currentOffset = new Vector2(currentOffset, -currentOffset);
			}
			else
			{
				_currentOffset = Vector2.zero;
			}

			_tooltipTransform.pivot = _currentPivot;
			_tooltipTransform.position = CursorManager.CursorPosition + _currentOffset;
		}
	}

	public static void ActivateTooltip(string localizationKey)
	{
		RefreshTooltip(localizationKey);
		_instance._tooltipObject.SetActive(true);
	}

	public static void DeactivateTooltip()
	{
		// A missing instance is tolerated, so callers such as OnDisable handlers can run while the
		// scene is being torn down.
		if (_instance != null)
		{
			_instance._tooltipObject.SetActive(false);
		}
	}

	/// <summary>
	/// Changes the text without changing visibility.
	/// </summary>
	public static void RefreshTooltip(string localizationKey)
	{
		_instance._tooltipText.text = LocalizationManager.GetLocalizedString(localizationKey);
	}
}
