/*
 * Small icon with a hover tooltip, set from a client type's icon and tooltip key, used to mark a
 * perfect article or ingredient.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerfectIndicator : MonoBehaviour
{
    #region Fields

    [SerializeField] private Image _icon = null;
    [SerializeField] private TooltipOnHover _tooltip = null;

    #endregion
    #region Methods

    public void Initialize(ClientTypeData data)
    {
        _icon.sprite = data.Icon;
        _tooltip.Refresh(data.IconTooltipKey);
    }

    #endregion
}
