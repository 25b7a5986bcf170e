using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Chosen option per customization flag of a building; the animator shows each flag's option
/// through an integer parameter named after the flag.
/// </summary>
public class CustomizableBuilding : MonoBehaviour
{
    #region Fields

    [SerializeField] private CustomizationPart[] _customizationParts = new CustomizationPart[0];
    /// <summary>
    /// Options the building starts with; a flag not listed shows option 0.
    /// </summary>
    [SerializeField] private CustomizationFlagIndex[] _defaultFlags = new CustomizationFlagIndex[0];

    [Header("Inner References")]
    [SerializeField] private Animator _animator = null;

    private readonly Dictionary<ECustomizationFlag, int> _flags = new();

    #endregion

    #region Props

    public IEnumerable<CustomizationPart> CustomizationParts => _customizationParts;

    #endregion

    private void Awake()
    {
        foreach (CustomizationFlagIndex flag in _defaultFlags)
        {
            _flags[flag.Flag] = flag.Index;
            ShowFlag(flag.Flag, flag.Index);
        }
    }

    #region Save

    public void LoadSave(CustomizableBuildingSaveData saveData)
    {
        foreach (CustomizationFlagSaveData flag in saveData.Flags)
        {
            _flags[flag.Flag] = flag.Index;
            ShowFlag(flag.Flag, flag.Index);
        }
    }

    public CustomizableBuildingSaveData PrepareSaveData()
    {
        return new CustomizableBuildingSaveData()
        {
            Flags = _flags.Select(f => new CustomizationFlagSaveData() { Flag = f.Key, Index = f.Value }).ToList(),
        };
    }

    #endregion

    #region Flags

    public int GetFlag(ECustomizationFlag flag)
    {
        return _flags.GetValueOrDefault(flag);
    }

    /// <summary>
    /// Selecting the current option changes nothing. A change made from management (the Custo
    /// service) counts as a repaint; the customization right after placement does not.
    /// </summary>
    public void SetFlag(ECustomizationFlag flag, int index)
    {
        if (GetFlag(flag) == index)
            return;

        _flags[flag] = index;
        ShowFlag(flag, index);

        if (GameManager.GameState == EGameState.Management)
        {
            GameStatsManager.RegisterRepaint();
        }
    }

    /// <summary>
    /// Shows an option without keeping it, as the upgrade preview does.
    /// </summary>
    public void ShowFlag(ECustomizationFlag flag, int index)
    {
        _animator.SetInteger(flag.ToString(), index);
    }

    #endregion
}
