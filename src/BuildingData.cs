using UnityEngine;

/// <summary>
/// A building as offered in the selection: its prefab, street width, texts, people, beauty,
/// requirements and prices. Base of ShopData.
/// </summary>
[CreateAssetMenu(menuName = "Buildings/Building Data")]
public class BuildingData : ScriptableObject
{
    [SerializeField] private EBuildingType _buildingType = default;
    [SerializeField] private Building _prefab = null;
    /// <summary>
    /// Length taken on the street, in pavement units.
    /// </summary>
    [SerializeField] private float _width = 2f;

    [Header("Texts")]
    [SerializeField] private string _defaultDisplayNameKey = null;
    [TextArea(2, 5)]
    [SerializeField] private string _descriptionKey = null;

    [Header("Stats")]
    [SerializeField] private int _people = default;
    /// <summary>
    /// Without a preferred type, every resident gets a random client type.
    /// </summary>
    [SerializeField] private bool _hasPreferredClientType = false;
    [SerializeField] private EClientType _preferredClientType = default;
    [SerializeField] private int _beauty = default;

    [Header("Requirements")]
    [SerializeField] private int _requirementPeople = default;
    [SerializeField] private int _requirementSatisfaction = default;

    [Header("Prices")]
    [SerializeField] private int _cost = default;
    [SerializeField] private int _recyclingGains = default;

    public EBuildingType BuildingType => _buildingType;
    public Building Prefab => _prefab;
    public float Width => _width;
    public string DefaultDisplayNameKey => _defaultDisplayNameKey;
    public string DescriptionKey => _descriptionKey;
    public int People => _people;
    public EClientType? PreferredClientType => _hasPreferredClientType ? _preferredClientType : null;
    public int Beauty => _beauty;
    public int RequirementPeople => _requirementPeople;
    public int RequirementSatisfaction => _requirementSatisfaction;
    public int RecyclingGains => _recyclingGains;

    /// <summary>
    /// Today's price: the base cost changed by the daily event.
    /// </summary>
    public int Cost => _cost + DailyEventsManager.GetBuildingPriceChange(_buildingType, _cost);

    /// <summary>
    /// Enough people, satisfaction and money to place it now.
    /// </summary>
    public bool AreRequirementsMet => StreetManager.TotalPeople >= _requirementPeople
        && SatisfactionManager.ClampedSatisfaction >= _requirementSatisfaction
        && MoneyManager.Money >= Cost;
}
