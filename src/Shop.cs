using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shop component on a shop building's GameObject, its ShopPoints as children. A new shop starts
/// from its data in Awake; a loaded one then takes its save. Each day it plans a number of clients
/// per client type from its grade, its profit and the other shops, and sells to them at its points.
/// </summary>
public abstract class Shop : MonoBehaviour
{
    private const string ANIM_TRIGGER_INTERACTION = "Interaction";

    #region Fields

    [SerializeField] private ShopData _data = null;
    [SerializeField] private Animator _animator = null;

    protected string _uniqueId;
    protected string _displayName;
    protected int _efficiencyLevel;

    private ShopPoint[] _shopPoints;
    private readonly Dictionary<EClientType, int> _dailyInteractionsCount = new Dictionary<EClientType, int>();
    private readonly Dictionary<EClientType, int> _currentDailyClients = new Dictionary<EClientType, int>();
    private readonly Dictionary<EClientType, int> _currentMoneyPerClient = new Dictionary<EClientType, int>();

    #endregion
    #region Props

    public ShopData Data => _data;
    public Building Building => GetComponent<Building>();
    public string UniqueId => _uniqueId;
    public string DisplayName => _displayName;
    public int EfficiencyLevel => _efficiencyLevel;
    /// <summary>
    /// Clients served today per client type, counted at each sale.
    /// </summary>
    public Dictionary<EClientType, int> CurrentDailyClients => _currentDailyClients;
    /// <summary>
    /// Money one client of each type brings today, set at the start of the day.
    /// </summary>
    public Dictionary<EClientType, int> CurrentMoneyPerClient => _currentMoneyPerClient;

    #endregion
    #region Initialization and Save

    protected virtual void Awake()
    {
        _shopPoints = GetComponentsInChildren<ShopPoint>();
        foreach (ShopPoint shopPoint in _shopPoints)
        {
            shopPoint.Initialize(this);
        }

        _uniqueId = System.Guid.NewGuid().ToString();
        _displayName = LocalizationManager.GetLocalizedString(Data.DefaultDisplayNameKey);
        _efficiencyLevel = Data.EfficiencyLevel;
    }

    public abstract void LoadSave(BuildingSaveData data);

    /// <summary>
    /// Writes this shop's sub-save into the building's save entry.
    /// </summary>
    public abstract void FillSave(ref BuildingSaveData data);

    public void SetDisplayName(string name)
    {
        _displayName = name;
    }

    /// <summary>
    /// New level from an upgrade.
    /// </summary>
    public void SetEfficiencyLevel(int level)
    {
        _efficiencyLevel = level;
    }

    #endregion
    #region Daytime

    /// <summary>
    /// Plans today's clients per client type: residents of that type times the shop level, the
    /// grade and profit multipliers, one competition multiplier per other shop, then the event
    /// bonus. Called by ShopsManager before the interactions are handed out.
    /// </summary>
    public void RefreshDailyValues()
    {
        foreach (EClientType clientType in GameData.ExistingClientTypes)
        {
            ClientTypeData clientTypeData = GameData.GetClientTypeData(clientType);
            int profit = GetClientProfit(clientType);

            float clients = StreetManager.People[clientType] * _efficiencyLevel
                * clientTypeData.GetGradeClientsMultiplier(GetGrade(clientType))
                * GetProfitClientsMultiplier(clientTypeData, profit);

            foreach (Shop shop in ShopsManager.Shops)
            {
                if (shop != this)
                {
                    clients *= shop.Data.BuildingType == Data.BuildingType ? GameParameters.SameShopClientsMultiplier : GameParameters.OtherShopClientsMultiplier;
                }
            }

            int dailyClients = Mathf.RoundToInt(clients);
            _dailyInteractionsCount[clientType] = dailyClients + DailyEventsManager.GetClientsBonus(Data.BuildingType, clientType, dailyClients);
            _currentMoneyPerClient[clientType] = profit;
            _currentDailyClients[clientType] = 0;
        }
    }

    /// <summary>
    /// One point per planned client, going round the shop's points.
    /// </summary>
    public IEnumerable<InteractionPoint> GetDailyInteractionPoints(EClientType type)
    {
        for (int i = 0; i < _dailyInteractionsCount[type]; i++)
        {
            yield return _shopPoints[i % _shopPoints.Length];
        }
    }

    /// <summary>
    /// A sale: the money goes through MoneyManager without its activity events, and is counted
    /// here and in the day's shop money.
    /// </summary>
    public void MakeTransaction(ShopPoint point, Villager villager)
    {
        int money = _currentMoneyPerClient[villager.ClientType];
        _currentDailyClients[villager.ClientType]++;

        MoneyManager.ChangeMoney(money, save: false, doPunchEffect: true, sendEvents: false);
        DailyStatsManager.RegisterShopMoneyChange(money);
        FXManager.SpawnMoneyFX((Vector2)point.transform.position + Vector2.up * 0.5f);
    }

    public void LaunchInteractionAnimation()
    {
        _animator.SetTrigger(ANIM_TRIGGER_INTERACTION);
    }

    #endregion
    #region Grades and Satisfaction

    /// <summary>
    /// 0 to MaxShopGrade, MaxShopGrade being the perfect recipe or selection. Yokai are always
    /// satisfied.
    /// </summary>
    public int GetGrade(EClientType type)
    {
        return type == EClientType.Yokai ? GameParameters.MaxShopGrade : ComputeGrade(type);
    }

    public float GetGradeSatisfaction(EClientType type)
    {
        return GetGrade(type) * GameParameters.MaxSatisfactionShopGrade / GameParameters.MaxShopGrade;
    }

    /// <summary>
    /// The client type's profit curve (0 to 1) at today's profit, times MaxSatisfactionShopPrice.
    /// </summary>
    public float GetPriceSatisfaction(EClientType type)
    {
        return GetProfitSatisfaction(GameData.GetClientTypeData(type), GetClientProfit(type)) * GameParameters.MaxSatisfactionShopPrice;
    }

    /// <summary>
    /// A shop counts for every client type living on the street.
    /// </summary>
    public bool IsCountedInSatisfaction(EClientType type)
    {
        return StreetManager.People[type] > 0;
    }

    public virtual List<EIngredientName> GetPerfectIngredients(EClientType type) => null;

    public virtual List<EArticleName> GetPerfectArticles(EClientType type) => null;

    /// <summary>
    /// Profit made on one client of that type, shifted by today's event.
    /// </summary>
    private int GetClientProfit(EClientType type)
    {
        return GetSaleProfit(type) + DailyEventsManager.GetProfitShift(type);
    }

    protected abstract int ComputeGrade(EClientType type);
    protected abstract int GetSaleProfit(EClientType type);
    protected abstract float GetProfitSatisfaction(ClientTypeData clientTypeData, float profit);
    protected abstract float GetProfitClientsMultiplier(ClientTypeData clientTypeData, float profit);

    #endregion
}
