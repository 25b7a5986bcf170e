/*
 * Describes one daily event as an asset: an event type, three general parameters (an integer, a
 * building type and a client type) and the text keys for its title, description and button. All
 * values are read-only through getters.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Daily Event Data")]
public class DailyEventData : ScriptableObject
{
    /// <summary>
    /// Assigning 0 selects the enum's zero value, whatever member that is.
    /// </summary>
    [SerializeField] private EDailyEventType _type = 0;
    /// <summary>
    /// No initializer, so a new asset starts at 0.
    /// </summary>
    [SerializeField] private int _intParameter;
    [SerializeField] private EBuildingType _buildingTypeParameter = default;
    [SerializeField] private EClientType _clientTypeParameter = default;

    [SerializeField] private string _titleKey;
    [SerializeField] private string _descriptionKey;
    [SerializeField] private string _buttonTextKey;

    public EDailyEventType Type => _type;
    public int IntParameter => _intParameter;
    public EBuildingType BuildingTypeParameter => _buildingTypeParameter;
    public EClientType ClientTypeParameter => _clientTypeParameter;
    public string TitleKey => _titleKey;
    public string DescriptionKey => _descriptionKey;
    public string ButtonTextKey => _buttonTextKey;
}
