/*
 * Runs the management phase UI as a scene singleton: the management screen, one building window at
 * a time (upgrade, recipe shop, selection shop, service or demolition) and the new-building and
 * start-day buttons. State is static: _managedBuilding is the building whose window is open, and
 * _hasManagedPlacedBuilding lets StartManagement auto-open a window for the day's placed building
 * once until NewDay clears it. Each Manage method stops any current management, locks the camera
 * on the building, opens its window, hides the buttons and closes HUD panels; StopManagingBuilding
 * undoes this and runs on any camera move attempt. The buttons leave management for daytime or
 * building selection.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ManagementManager : Singleton<ManagementManager>
{
    private const string ANIMATOR_BOOL_HIDE_BUTTON_NEWBUILDING = "HideNewBuildingButton";
    private const string ANIMATOR_BOOL_HIDE_BUTTON_STARTDAY = "HideStartDayButton";

    [SerializeField] private GameObject _UIScreen = default;
    [SerializeField] private Animator _animator = default;

    [Header("Windows")]
    [SerializeField] private UpgradeWindow _upgradeWindow = default;
    [SerializeField] private ShopRecipeManagementWindow _shopRecipeManagementWindow = default;
    [SerializeField] private ShopSelectionManagementWindow _shopSelectionManagementWindow = default;
    [SerializeField] private ServiceManagementWindow _serviceManagementWindow = default;
    [SerializeField] private DemolitionWindow _demolitionWindow = default;

    [Header("Buttons")]
    [SerializeField] private Button _newBuildingButton = default;
    [SerializeField] private Button _startDayButton = default;

    private static Building _managedBuilding;
    private static bool _hasManagedPlacedBuilding;

    /// <summary>
    /// Screen and every window start hidden; StartManagement shows the screen and the Manage
    /// methods open windows.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        _UIScreen.SetActive(false);
        _upgradeWindow.gameObject.SetActive(false);
        _shopRecipeManagementWindow.gameObject.SetActive(false);
        _shopSelectionManagementWindow.gameObject.SetActive(false);
        _serviceManagementWindow.gameObject.SetActive(false);
        _demolitionWindow.gameObject.SetActive(false);
    }

    public static void NewDay()
    {
        _hasManagedPlacedBuilding = false;
    }

    public static void StartManagement()
    {
        _instance._UIScreen.SetActive(true);

        foreach (Building building in StreetManager.Buildings)
        {
            // Signs on every building are refreshed when management begins.
            building.RefreshSigns();
        }

        RefreshButtons();

        // Auto-opens management for today's placed building at most once per day; a building that
        // is both shop and service ends in the service window, since ManageServices stops the shop
        // management first.
        if (!_hasManagedPlacedBuilding)
        {
            if (GameManager.HasPlacedBuildingToday)
            {
                if (StreetManager.LastPlacedBuilding != null)
                {
                    if (StreetManager.LastPlacedBuilding.IsShop)
                    {
                        ManageShop(StreetManager.LastPlacedBuilding);
                    }

                    if (StreetManager.LastPlacedBuilding.IsServiceBuilding)
                    {
                        ManageServices(StreetManager.LastPlacedBuilding);
                    }

                    // Set only when a placed building existed, so a later StartManagement the same
                    // day does not reopen its window.
                    _hasManagedPlacedBuilding = true;
                }
            }
        }
    }

    private void EndManagement(EGameState nextState)
    {
        _instance._UIScreen.SetActive(false);

        foreach (Building building in StreetManager.Buildings)
        {
            building.StopManagement();
        }

        HUDManager.CloseAllPanelsPlease();

        // The state changes last, after the screen is hidden and building management and HUD
        // panels are closed.
        GameManager.ChangeState(nextState);
    }

    public static void ManageUpgrades(Building building)
    {
        // Stopping the previous building first leaves only one window open.
        if (_managedBuilding != null) { StopManagingBuilding(); }

        _managedBuilding = building;
        _managedBuilding.StopManagement();

        CameraMover.MoveAndLock(building.CenterPosition, true);

        _instance._upgradeWindow.gameObject.SetActive(true);
        _instance._upgradeWindow.Initialize(building.UpgradableBuilding);

        // Any camera move attempt while locked ends management through OnCameraTryMove.
        CameraMover.TriedToMoveEvent += OnCameraTryMove;

        SoundsManager.PlaySound(ESoundName.MenuOpen);

        HideButtons();
        HUDManager.CloseAllPanelsPlease();
    }

    public static void ManageShop(Building building)
    {
        // A non-shop building is only logged; it still becomes the managed building and the camera
        // locks, but no window opens.
        if (!building.IsShop)
        {
            Debug.LogError("Trying to start Shop Management on a non shop building");
        }

        if (_managedBuilding != null) { StopManagingBuilding(); }

        _managedBuilding = building;
        _managedBuilding.StopManagement();

        CameraMover.MoveAndLock(building.CenterPosition, true);

        if (building.IsShop)
        {
            // Recipe shops are checked first; a shop of neither type opens no window.
            ShopRecipe shopRecipe = building.Shop as ShopRecipe;
            if (shopRecipe != null)
            {
                _instance._shopRecipeManagementWindow.gameObject.SetActive(true);
                _instance._shopRecipeManagementWindow.Initialize(shopRecipe);
            }
            else
            {
                ShopSelection shopSelection = building.Shop as ShopSelection;
                if (shopSelection != null)
                {
                    _instance._shopSelectionManagementWindow.gameObject.SetActive(true);
                    _instance._shopSelectionManagementWindow.Initialize(shopSelection);
                }
            }
        }

        CameraMover.TriedToMoveEvent += OnCameraTryMove;

        SoundsManager.PlaySound(ESoundName.MenuOpen);

        HideButtons();
        HUDManager.CloseAllPanelsPlease();
    }

    public static void ManageServices(Building building)
    {
        // A non-service building is only logged; the service window still opens.
        if (!building.IsServiceBuilding)
        {
            Debug.LogError("Trying to start Service Management on a non service building");
        }

        if (_managedBuilding != null) { StopManagingBuilding(); }

        _managedBuilding = building;
        _managedBuilding.StopManagement();

        CameraMover.MoveAndLock(building.CenterPosition, true);

        _instance._serviceManagementWindow.gameObject.SetActive(true);
        _instance._serviceManagementWindow.Initialize();

        CameraMover.TriedToMoveEvent += OnCameraTryMove;

        SoundsManager.PlaySound(ESoundName.MenuOpen);

        HideButtons();
        HUDManager.CloseAllPanelsPlease();
    }

    public static void StartDemolishingBuilding(Building building)
    {
        if (_managedBuilding != null) { StopManagingBuilding(); }

        _managedBuilding = building;
        _managedBuilding.StopManagement();

        CameraMover.MoveAndLock(building.CenterPosition, true);

        _instance._demolitionWindow.gameObject.SetActive(true);
        _instance._demolitionWindow.Initialize(building);

        CameraMover.TriedToMoveEvent += OnCameraTryMove;

        SoundsManager.PlaySound(ESoundName.MenuOpen);

        HideButtons();
        HUDManager.CloseAllPanelsPlease();
    }

    public static void StopManagingBuilding()
    {
        // Also cancels building selection and customization, making this the common exit for every
        // management mode.
        BuildingSelectionManager.CancelBuildingSelection();
        BuildingCustomizationManager.EndBuildingCustomization();

        CameraMover.Unlock();

        _instance._upgradeWindow.gameObject.SetActive(false);
        _instance._shopRecipeManagementWindow.gameObject.SetActive(false);
        _instance._shopSelectionManagementWindow.gameObject.SetActive(false);
        _instance._serviceManagementWindow.gameObject.SetActive(false);
        _instance._demolitionWindow.gameObject.SetActive(false);

        // Removes the camera handler added by the Manage methods.
        CameraMover.TriedToMoveEvent -= OnCameraTryMove;

        foreach (Building building in StreetManager.Buildings)
        {
            building.RefreshSigns();
            // Upgrade previews are cleared on every building, not just the managed one.
            building.UpgradableBuilding.StopPreviewUpgrades();
        }

        // The close sound plays only if a building was being managed, so calls with nothing open
        // stay silent.
        if (_managedBuilding != null)
        {
            _managedBuilding = null;

            SoundsManager.PlaySound(ESoundName.MenuClose);
        }

        RefreshButtons();
    }

    public static void RefreshButtons()
    {
        // && binds tighter than ||: new building hides once a building was placed today outside
        // sandbox-builder mode, or at 40 or more buildings; start day hides with no buildings, or
        // on Mission1's first day until one is placed.
        HideButtonNewBuilding(GameManager.HasPlacedBuildingToday && !MissionParameters.IsSandboxBuilder || !(StreetManager.Buildings.Count < 40));
        HideButtonStartDay(StreetManager.Buildings.Count == 0 || (MissionParameters.CurrentMissionName == EMissionName.Mission1 && GameManager.Day == 1 && !GameManager.HasPlacedBuildingToday));
    }

    public static void HideButtons()
    {
        HideButtonNewBuilding(true);
        HideButtonStartDay(true);
    }

    private static void HideButtonNewBuilding(bool status)
    {
        // Hiding disables clicks as well as driving the animator bool, so a hidden button cannot
        // be pressed during its animation.
        _instance._newBuildingButton.interactable = !status;
        _instance._animator.SetBool(ANIMATOR_BOOL_HIDE_BUTTON_NEWBUILDING, status);
    }

    private static void HideButtonStartDay(bool status)
    {
        _instance._startDayButton.interactable = !status;
        _instance._animator.SetBool(ANIMATOR_BOOL_HIDE_BUTTON_STARTDAY, status);
    }

    private static void OnCameraTryMove()
    {
        StopManagingBuilding();
    }

    public void OnStartDayButtonClicked()
    {
        // Windows and the camera lock are cleared before the state change.
        StopManagingBuilding();
        EndManagement(EGameState.Daytime);
    }

    public void OnStopManagingBuildingClicked()
    {
        StopManagingBuilding();
    }

    public void OnNewBuildingButtonClicked()
    {
        StopManagingBuilding();
        EndManagement(EGameState.BuildingSelection);
    }
}
