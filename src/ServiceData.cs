/*
 * Holds one service's name, UI sprite, name and description keys and cost as an asset, each read
 * through a getter.
 */
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(menuName = "Service Data")]
public class ServiceData : ScriptableObject
{
    /// <summary>
    /// GameData.Initialize keys its service table on this value, so two services with the same name
    /// leave only the later one.
    /// </summary>
    [SerializeField] private EServiceName _name = default;
    [SerializeField] private Sprite _uISprite = null;
    [FormerlySerializedAs("_uIName")]
    [SerializeField] private string _uINameKey = null;
    [FormerlySerializedAs("_uIDescription")]
    [TextArea(2, 5)]
    [SerializeField] private string _uIDescriptionKey = null;
    [SerializeField] private int _cost = default;

    public EServiceName Name => _name;
    public Sprite UISprite => _uISprite;
    public string UINameKey => _uINameKey;
    public string UIDescriptionKey => _uIDescriptionKey;
    public int Cost => _cost;
}
