using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Places the buildings one after the other along the street, from its start down-left on the 30
/// degree axis, and keeps the street's people and beauty. Starts the StreetConstructor, whose
/// pavement follows the buildings' total width.
/// </summary>
public class StreetManager : Singleton<StreetManager>
{
    #region Fields

    [SerializeField] private Transform _buildingsHolder = null;
    [SerializeField] private StreetConstructor _streetConstructor = null;
    [SerializeField] private StreetPath[] _bikePaths = null;

    /// <summary>
    /// One pavement unit along the street: the pavement end moves by this for each part.
    /// </summary>
    private static readonly Vector3 _streetStep = new Vector3(1f, 1f / GameParameters.XY_RATIO, 0f);

    private static readonly List<Building> _buildings = new();
    private static readonly Dictionary<EClientType, int> _people = new();
    private static int _beauty;
    private static float _totalBuildingWidth;
    private static Building _lastPlacedBuilding;
    private static Building _previewedBuilding;

    #endregion

    #region Props

    public static List<Building> Buildings => _buildings;
    public static Dictionary<EClientType, int> People => _people;
    public static int TotalPeople => _people.Values.Sum();
    public static int Beauty => _beauty;
    public static float TotalBuildingWidth => _totalBuildingWidth;
    public static Vector3 NextBuildingPosition => _instance._buildingsHolder.position - _totalBuildingWidth * _streetStep;
    public static Building LastPlacedBuilding => _lastPlacedBuilding;
    public static Vector2 PreviewedBuildingCenterPosition => _previewedBuilding.CenterPosition;
    public static List<HiddenObjectSpot> HiddenObjectSpots => _buildings.SelectMany(b => b.HiddenObjectSpots).ToList();
    public static StreetPath[] BikePaths => _instance._bikePaths;
    public static IEnumerable<Transform> CatEntries => _instance._streetConstructor.GetCatEntries();

    #endregion

    #region Global

    /// <summary>
    /// Every client type of the mission gets a people entry, so lookups by type never miss.
    /// </summary>
    public static void Initialize()
    {
        _buildings.Clear();
        _people.Clear();
        foreach (EClientType clientType in GameData.ExistingClientTypes)
        {
            _people[clientType] = 0;
        }

        _beauty = 0;
        _totalBuildingWidth = 0;
        _lastPlacedBuilding = null;
        _previewedBuilding = null;

        _instance._streetConstructor.Initialize();
    }

    /// <summary>
    /// Rebuilds the saved buildings in street order; the street totals are read as saved.
    /// </summary>
    public static void LoadSave()
    {
        StreetManagerSaveData saveData = SaveManager.MissionSaveData.StreetManagerSaveData;
        _beauty = saveData.Beauty;
        foreach (EClientType clientType in GameData.ExistingClientTypes)
        {
            _people[clientType] = saveData.GetPeopleCount(clientType);
        }

        foreach (BuildingSaveData buildingSaveData in saveData.Buildings)
        {
            Building building = Instantiate(GameData.GetBuildingData(buildingSaveData.BuildingType).Prefab, _instance._buildingsHolder);
            building.LoadSave(buildingSaveData);
            PlaceBuilding(building);
        }

        _instance._streetConstructor.ConstructNeededPavement();
    }

    public static StreetManagerSaveData PrepareSaveData()
    {
        return new StreetManagerSaveData()
        {
            Beauty = _beauty,
            People = _people.Select(p => new PeopleSaveData() { ClientType = p.Key, People = p.Value }).ToList(),
            Buildings = _buildings.Select(b => b.PrepareSaveData()).ToList(),
        };
    }

    #endregion

    #region Building Selection

    /// <summary>
    /// Shows the selected building at the street end; a previous preview is removed first.
    /// </summary>
    public static void PreviewBuilding(BuildingData data)
    {
        StopBuildingPreview();
        _previewedBuilding = Instantiate(data.Prefab, _instance._buildingsHolder);
        _previewedBuilding.transform.position = NextBuildingPosition;
    }

    public static void StopBuildingPreview()
    {
        if (_previewedBuilding != null)
        {
            Destroy(_previewedBuilding.gameObject);
            _previewedBuilding = null;
        }
    }

    /// <summary>
    /// The preview becomes a street building with its people and beauty. Its cost is paid like a
    /// hired service: no save and no daily money event.
    /// </summary>
    public static void AddPreviewedBuilding()
    {
        Building building = _previewedBuilding;
        _previewedBuilding = null;
        _lastPlacedBuilding = building;

        PlaceBuilding(building);
        _instance._streetConstructor.ConstructNeededPavement();
        building.AddPeopleAndBeauty(building.Data.People, building.Data.Beauty);

        MoneyManager.ChangeMoney(-building.Data.Cost, save: false, sendEvents: false);

        SoundsManager.PlaySound(ESoundName.Building, 1f, 1f);
        RumbleManager.RumbleBuild();
    }

    #endregion

    #region Management

    /// <summary>
    /// Later buildings move up to close the gap; the building's people and beauty leave the street
    /// and its recycling gains are paid.
    /// </summary>
    public static void DestroyBuilding(Building building)
    {
        _buildings.Remove(building);
        if (building == _lastPlacedBuilding)
        {
            _lastPlacedBuilding = null;
        }

        if (building.IsShop)
        {
            ShopsManager.UnregisterShop(building.Shop);
        }

        AddPeopleAndBeauty(building.People.ToDictionary(p => p.Key, p => -p.Value), -building.Beauty);

        FXManager.SpawnRecycleFX(building.CenterPosition);
        SoundsManager.PlaySound(ESoundName.Recycle, 1f, 1f);
        RumbleManager.RumbleDestroy();
        Destroy(building.gameObject);

        _totalBuildingWidth = 0;
        foreach (Building b in _buildings)
        {
            PlaceAtStreetEnd(b);
        }
        _instance._streetConstructor.ConstructNeededPavement();

        MoneyManager.ChangeMoney(building.Data.RecyclingGains, save: false, sendEvents: false);
    }

    /// <summary>
    /// Adds people (per client type) and beauty to the street totals; negative values remove them.
    /// </summary>
    public static void AddPeopleAndBeauty(Dictionary<EClientType, int> people, int beauty)
    {
        foreach (KeyValuePair<EClientType, int> p in people)
        {
            _people[p.Key] += p.Value;
        }
        _beauty += beauty;

        HUDManager.RefreshStats();
        AchievementsManager.CheckPeopleAndBeauty();
    }

    public static bool HasOtherUpgradableBuildings()
    {
        return _buildings.Count(b => !b.UpgradableBuilding.IsUpgraded) > 1;
    }

    /// <summary>
    /// Next building in street order that can still be upgraded, wrapping; the current one if none.
    /// </summary>
    public static Building GetNextUpgradableBuildings(Building current)
    {
        return GetUpgradableBuilding(current, 1);
    }

    public static Building GetPreviousUpgradableBuildings(Building current)
    {
        return GetUpgradableBuilding(current, -1);
    }

    #endregion

    #region Daytime

    /// <summary>
    /// Picks count points at random among the buildings' extra activity points; none without any.
    /// </summary>
    public static IEnumerable<InteractionPoint> GetBonusInteractionPoints(int count)
    {
        List<ExtraActivityPoint> points = _buildings.SelectMany(b => b.GetComponentsInChildren<ExtraActivityPoint>()).ToList();
        List<InteractionPoint> picked = new();
        for (int i = 0; i < count && points.Count > 0; i++)
        {
            picked.Add(points[Random.Range(0, points.Count)]);
        }
        return picked;
    }

    #endregion

    #region Utilities

    /// <summary>
    /// Adds the building at the street end; a shop joins the ShopsManager.
    /// </summary>
    private static void PlaceBuilding(Building building)
    {
        PlaceAtStreetEnd(building);
        _buildings.Add(building);

        if (building.IsShop)
        {
            ShopsManager.RegisterShop(building.Shop);
        }
    }

    /// <summary>
    /// Puts the building at the street end and lengthens the street by its width.
    /// </summary>
    private static void PlaceAtStreetEnd(Building building)
    {
        building.transform.position = NextBuildingPosition;
        _totalBuildingWidth += building.Data.Width;
    }

    private static Building GetUpgradableBuilding(Building current, int step)
    {
        int index = _buildings.IndexOf(current);
        for (int i = 1; i < _buildings.Count; i++)
        {
            Building building = _buildings[((index + step * i) % _buildings.Count + _buildings.Count) % _buildings.Count];
            if (!building.UpgradableBuilding.IsUpgraded)
                return building;
        }
        return current;
    }

    #endregion
}
