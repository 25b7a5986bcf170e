using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the day's villagers from a pool per client type and despawns them at the exit point.
/// </summary>
public class VillagersManager : Singleton<VillagersManager>
{
    #region Fields
    /// <summary>
    /// Villagers appear here and come back here to leave the street.
    /// </summary>
    [SerializeField] private ExitPoint _exitPoint;
    [SerializeField] private Transform _villagersHolder;

    private static readonly Dictionary<EClientType, List<Villager>> _villagers = new();
    private static int _remainingVillagersCount;
    #endregion


    #region Properties
    /// <summary>
    /// Villagers spawned and not yet deactivated; the day ends when it reaches 0.
    /// </summary>
    public static int RemainingVillagersCount { get { return _remainingVillagersCount; } }
    #endregion


    #region Methods
    public static void Initialize()
    {
        // The pool belongs to the scene, so a reload starts it empty.
        _villagers.Clear();
        _remainingVillagersCount = 0;
    }

    /// <summary>
    /// Reuses an inactive villager of that type or instantiates one (initialized once), then
    /// prepares it for the day. The exit point is added first, so it is visited last.
    /// </summary>
    public static Villager SpawnVillager(EClientType clientType)
    {
        if (!_villagers.TryGetValue(clientType, out List<Villager> villagers))
        {
            villagers = new List<Villager>();
            _villagers[clientType] = villagers;
        }

        Villager villager = villagers.Find(v => !v.gameObject.activeSelf);
        if (villager == null)
        {
            villager = Instantiate(GameData.GetClientTypeData(clientType).Prefab, _instance._villagersHolder);
            villager.FirstTimeInitialize();
            villagers.Add(villager);
        }

        villager.transform.position = _instance._exitPoint.transform.position;
        villager.gameObject.SetActive(true);
        villager.DailyInitialize();
        villager.AddInteraction(_instance._exitPoint);

        _remainingVillagersCount++;
        return villager;
    }

    public static void DeactivateVillager(Villager villager)
    {
        villager.gameObject.SetActive(false);
        _remainingVillagersCount--;
    }
    #endregion
}
