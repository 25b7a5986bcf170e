using UnityEngine;

/// <summary>
/// One upgrade option of a building: its price and what it adds (people, beauty, shop level).
/// </summary>
[CreateAssetMenu(menuName = "Buildings/Upgrade Data")]
public class UpgradeData : ScriptableObject
{
    [SerializeField] private Sprite _uISprite = null;
    [SerializeField] private int _price = default;
    /// <summary>
    /// Optional; an empty key shows no details.
    /// </summary>
    [SerializeField] private string _detailsKey = null;

    [Header("Effects")]
    [SerializeField] private int _people = default;
    [SerializeField] private int _beauty = default;
    /// <summary>
    /// 0 keeps the shop level.
    /// </summary>
    [SerializeField] private int _newShopLevel = default;

    public Sprite UISprite => _uISprite;
    public string DetailsKey => _detailsKey;
    public int People => _people;
    public int Beauty => _beauty;
    public int NewShopLevel => _newShopLevel;

    /// <summary>
    /// Today's price: the base price changed by the daily event.
    /// </summary>
    public int TruePrice => _price + DailyEventsManager.GetUpgradesPriceChange(_price);
}
