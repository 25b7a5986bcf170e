/*
 * Runs the building customization screen: StartBuildingCustomization picks a building, rebuilds
 * one option selector per customization part, shows the screen and unlocks the camera.
 * EndBuildingCustomization hides the screen and returns the game to the Management state. Whether
 * customization is active is read from the screen's visibility, so no separate flag is kept.
 */
using UnityEngine;

/// <summary>
/// Manages building customization screen and buttons.
/// </summary>
public class BuildingCustomizationManager : Singleton<BuildingCustomizationManager>
{
    #region Fields

    [Header("UI")]
    [SerializeField] GameObject _UIScreen = null;
    [SerializeField] Transform _selectorsHolder = null;

    [Header("Prefabs")]
    [SerializeField] CustomizationOptionsSelector _selectorPrefab = null;

    CustomizableBuilding _building = null;

    #endregion

    #region Props

    /// <summary>
    /// Uses activeInHierarchy, so this is also false when a parent of the screen is inactive.
    /// </summary>
    public static bool IsCustomizingBuilding
    {
        get { return _instance._UIScreen.activeInHierarchy; }
    }

    #endregion

    protected override void Awake()
    {
        base.Awake();
        // Hiding the screen at startup makes IsCustomizingBuilding start out false.
        _UIScreen.SetActive(false);
    }

    public static void StartBuildingCustomization(Building building = null)
    {
        // With no argument, the building placed last by StreetManager is the one customized.
        _instance._building = building == null ? StreetManager.LastPlacedBuilding.CustomizableBuilding : building.CustomizableBuilding;
        // The options are rebuilt before the screen is shown, so it never appears with selectors
        // left from a previous building.
        _instance.RefreshCustomizationOptions();
        _instance._UIScreen.SetActive(true);
        CameraMover.Unlock();
    }

    public static void EndBuildingCustomization()
    {
        // The guard makes repeated calls harmless: the state changes only once, while the screen
        // is still shown.
        if (IsCustomizingBuilding)
        {
            _instance._UIScreen.SetActive(false);
            GameManager.ChangeState(EGameState.Management);
        }
    }

    void RefreshCustomizationOptions()
    {
        // Destroy existing
        foreach (Transform selector in _selectorsHolder)
        {
            // Only children that carry a selector are destroyed, so any other child of the holder
            // stays in place.
            if (selector.GetComponent<CustomizationOptionsSelector>() != null)
            {
                Destroy(selector.gameObject);
            }
        }

        // Create new
        foreach (CustomizationPart part in _building.CustomizationParts)
        {
            // Each customization part of the building gets its own selector, in the order of
            // CustomizationParts.
            CustomizationOptionsSelector newSelector = Instantiate(_selectorPrefab, _selectorsHolder);
            newSelector.Initialize(_building, part);
        }
    }

    public void OnEndButtonClicked()
    {
        EndBuildingCustomization();
    }
}
