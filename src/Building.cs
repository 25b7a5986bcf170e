using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A building on the street, holding its residents per client type and its beauty. In management
/// its signs open the upgrade, shop or services window, and with the Custo and Recycling services
/// the repaint and demolition ones.
/// </summary>
public class Building : MonoBehaviour
{
    #region Fields

    [SerializeField] private BuildingData _data = null;

    [Header("Signs")]
    [SerializeField] private Button _upgradeSign = null;
    [SerializeField] private Button _manageSign = null;
    [SerializeField] private Button _customizeSign = null;
    [SerializeField] private Button _demolishSign = null;

    [Header("Daytime")]
    [SerializeField] private HiddenObjectSpot[] _hiddenObjectSpots = new HiddenObjectSpot[0];

    private readonly Dictionary<EClientType, int> _people = new();
    private int _beauty;

    #endregion

    #region Props

    public BuildingData Data => _data;
    public Dictionary<EClientType, int> People => _people;
    public int Beauty => _beauty;
    public HiddenObjectSpot[] HiddenObjectSpots => _hiddenObjectSpots;

    public Shop Shop => GetComponent<Shop>();
    public bool IsShop => Shop != null;
    public bool IsServiceBuilding => _data.BuildingType == EBuildingType.ServiceBuilding;
    public UpgradableBuilding UpgradableBuilding => GetComponent<UpgradableBuilding>();
    public CustomizableBuilding CustomizableBuilding => GetComponent<CustomizableBuilding>();

    /// <summary>
    /// The building stands from its position down-left along the street over its width.
    /// </summary>
    public Vector2 CenterPosition => transform.position - _data.Width / 2f * new Vector3(1f, 1f / GameParameters.XY_RATIO, 0f);

    #endregion

    private void Awake()
    {
        foreach (EClientType clientType in GameData.ExistingClientTypes)
        {
            _people[clientType] = 0;
        }

        _upgradeSign.onClick.AddListener(() => ManagementManager.ManageUpgrades(this));
        _manageSign.onClick.AddListener(OnManageSignClicked);
        _customizeSign.onClick.AddListener(OnCustomizeSignClicked);
        _demolishSign.onClick.AddListener(() => ManagementManager.StartDemolishingBuilding(this));

        StopManagement();
    }

    #region Save

    public void LoadSave(BuildingSaveData saveData)
    {
        _beauty = saveData.Beauty;
        foreach (EClientType clientType in GameData.ExistingClientTypes)
        {
            _people[clientType] = saveData.GetPeopleCount(clientType);
        }

        CustomizableBuilding.LoadSave(saveData.CustomizableBuildingSaveData);
        UpgradableBuilding.LoadSave(saveData.UpgradableBuildingSaveData);
        if (IsShop)
        {
            Shop.LoadSave(saveData);
        }
    }

    public BuildingSaveData PrepareSaveData()
    {
        BuildingSaveData saveData = new BuildingSaveData()
        {
            BuildingType = _data.BuildingType,
            Beauty = _beauty,
            People = _people.Select(p => new PeopleSaveData() { ClientType = p.Key, People = p.Value }).ToList(),
            CustomizableBuildingSaveData = CustomizableBuilding.PrepareSaveData(),
            UpgradableBuildingSaveData = UpgradableBuilding.PrepareSaveData(),
        };

        if (IsShop)
        {
            Shop.FillSave(ref saveData);
        }

        return saveData;
    }

    #endregion

    #region People

    /// <summary>
    /// New residents go to the street too. The preferred client type gets its fixed share (all of
    /// them for Yokai), the others are drawn by the client types' random weights.
    /// </summary>
    public void AddPeopleAndBeauty(int people, int beauty)
    {
        Dictionary<EClientType, int> added = GameData.ExistingClientTypes.ToDictionary(t => t, t => 0);
        int fixedCount = 0;

        if (_data.PreferredClientType != null && added.ContainsKey(_data.PreferredClientType.Value))
        {
            fixedCount = _data.PreferredClientType == EClientType.Yokai ? people : Mathf.RoundToInt(people * GameParameters.PreferredClientTypeFixedRatio);
            added[_data.PreferredClientType.Value] = fixedCount;
        }

        EClientType[] clientTypes = added.Keys.ToArray();
        float totalWeight = clientTypes.Sum(t => GameData.GetClientTypeData(t).RandomNewPeopleWeight);
        for (int i = fixedCount; i < people; i++)
        {
            float random = Random.Range(0f, totalWeight);
            EClientType picked = clientTypes[0];
            foreach (EClientType clientType in clientTypes)
            {
                picked = clientType;
                random -= GameData.GetClientTypeData(clientType).RandomNewPeopleWeight;
                if (random < 0f)
                    break;
            }
            added[picked]++;
        }

        foreach (KeyValuePair<EClientType, int> p in added)
        {
            _people[p.Key] += p.Value;
        }
        _beauty += beauty;

        StreetManager.AddPeopleAndBeauty(added, beauty);
    }

    /// <summary>
    /// Moves one Young resident to Old; false when none lives here.
    /// </summary>
    public bool TryYoungBecomesOld()
    {
        if (_people.GetValueOrDefault(EClientType.Young) == 0)
            return false;

        // As on the street, a missing Old entry is skipped, not added.
        _people[EClientType.Young]--;
        if (_people.ContainsKey(EClientType.Old))
            _people[EClientType.Old]++;
        return true;
    }

    #endregion

    #region Management

    /// <summary>
    /// Signs show only in management, each for what this building offers.
    /// </summary>
    public void RefreshSigns()
    {
        bool isManagement = GameManager.GameState == EGameState.Management;

        _upgradeSign.gameObject.SetActive(isManagement && !UpgradableBuilding.IsUpgraded);
        _manageSign.gameObject.SetActive(isManagement && (IsShop || IsServiceBuilding));
        _customizeSign.gameObject.SetActive(isManagement && ServicesManager.IsServiceActive(EServiceName.Custo));
        _demolishSign.gameObject.SetActive(isManagement && ServicesManager.IsServiceActive(EServiceName.Recycling));
    }

    public void StopManagement()
    {
        _upgradeSign.gameObject.SetActive(false);
        _manageSign.gameObject.SetActive(false);
        _customizeSign.gameObject.SetActive(false);
        _demolishSign.gameObject.SetActive(false);
    }

    private void OnManageSignClicked()
    {
        if (IsShop)
            ManagementManager.ManageShop(this);
        else
            ManagementManager.ManageServices(this);
    }

    /// <summary>
    /// Repaint: customization of a placed building, from management.
    /// </summary>
    private void OnCustomizeSignClicked()
    {
        ManagementManager.StopManagingBuilding();
        ManagementManager.HideButtons();
        StopManagement();
        BuildingCustomizationManager.StartBuildingCustomization(this);
    }

    #endregion
}
