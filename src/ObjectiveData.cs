/*
 * Describes one mission objective as an asset: an objective type, an integer, a building type and
 * a client type parameter, flags marking it as a constraint and as optional, and a description
 * key. Values are set in the inspector and read through getters.
 */
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(menuName = "Mission/Objective Data")]
public class ObjectiveData : ScriptableObject
{
    [SerializeField] private EObjectiveType _type = default;
    [SerializeField] private int _intParameter;
    [SerializeField] private EBuildingType _buildingTypeParameter = default;
    [SerializeField] private EClientType _clientTypeParameter = default;
    /// <summary>
    /// Both flags default to false, so a new objective is neither a constraint nor optional.
    /// </summary>
    [SerializeField] private bool _isConstraint = false;
    [SerializeField] private bool _isOptional = false;
    [FormerlySerializedAs("_description")]
    [TextArea(1, 3)] [SerializeField] private string _descriptionKey = null;

    public EObjectiveType Type => _type;
    public int IntParameter => _intParameter;
    public EBuildingType BuildingTypeParameter => _buildingTypeParameter;
    public EClientType ClientTypeParameter => _clientTypeParameter;
    public bool IsConstraint => _isConstraint;
    public bool IsOptional => _isOptional;
    public string DescriptionKey => _descriptionKey;
}
