using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Upgrade options of a building, one of which can be bought. The bought option (1-based, 0 for
/// none) is shown through the Upgrade customization flag.
/// </summary>
public class UpgradableBuilding : MonoBehaviour
{
    #region Fields

    [SerializeField] private UpgradeData[] _upgrades = new UpgradeData[0];

    private int _selectedUpgradeIndex;

    #endregion

    #region Props

    public UpgradeData[] Upgrades => _upgrades;
    public Building Building => GetComponent<Building>();

    /// <summary>
    /// Nothing left to buy: an option is bought, or the building has none.
    /// </summary>
    public bool IsUpgraded => _selectedUpgradeIndex > 0 || _upgrades.Length == 0;
    public bool IsUpgradedAtLeastOnce => _selectedUpgradeIndex > 0;

    #endregion

    #region Save

    public void LoadSave(UpgradableBuildingSaveData saveData)
    {
        _selectedUpgradeIndex = saveData.SelectedUpgradeIndex;
        StopPreviewUpgrades();
    }

    public UpgradableBuildingSaveData PrepareSaveData()
    {
        return new UpgradableBuildingSaveData() { SelectedUpgradeIndex = _selectedUpgradeIndex };
    }

    #endregion

    #region Upgrades

    /// <summary>
    /// One localized line per effect, e.g. "+2 people" and "+5 beauty".
    /// </summary>
    public string GetUpgradeDescription(UpgradeData upgrade)
    {
        List<string> effects = new();
        if (upgrade.People > 0)
            effects.Add(LocalizationManager.GetLocalizedSmartString("STAT_PLUS_PEOPLE", "Number", upgrade.People.ToString()));
        if (upgrade.Beauty > 0)
            effects.Add(LocalizationManager.GetLocalizedSmartString("STAT_PLUS_BEAUTY", "Number", upgrade.Beauty.ToString()));
        return string.Join("\n", effects);
    }

    /// <summary>
    /// Buys option 1 or 2 and applies its effects; paid like a hired service (no save, no daily
    /// money event).
    /// </summary>
    public void ExecuteUpgrade(int option)
    {
        UpgradeData upgrade = _upgrades[option - 1];
        _selectedUpgradeIndex = option;
        StopPreviewUpgrades();

        Building.AddPeopleAndBeauty(upgrade.People, upgrade.Beauty);
        if (upgrade.NewShopLevel > 0)
        {
            Building.Shop.SetEfficiencyLevel(upgrade.NewShopLevel);
        }

        MoneyManager.ChangeMoney(-upgrade.TruePrice, save: false, sendEvents: false);

        SoundsManager.PlaySound(ESoundName.Upgrade, 1f, 1f);
        RumbleManager.RumbleBuild();
    }

    public void PreviewUpgrade(int option)
    {
        Building.CustomizableBuilding.ShowFlag(ECustomizationFlag.Upgrade, option);
    }

    public void StopPreviewUpgrades()
    {
        Building.CustomizableBuilding.ShowFlag(ECustomizationFlag.Upgrade, _selectedUpgradeIndex);
    }

    #endregion
}
