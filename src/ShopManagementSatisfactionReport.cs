/*
 * Builds a per-client-type satisfaction report for a shop, pairing the completed stats with the
 * previous day's stats for each type. It shows a warning when a taste-change event could affect
 * this shop.
 */
using UnityEngine;

public class ShopManagementSatisfactionReport : MonoBehaviour
{
    [SerializeField] private Transform _clientTypeReportsHolder = null;
    [SerializeField] private ClientTypeShopReport _clientTypeShopReportPrefab = null;

    [SerializeField] private GameObject _warningSign = null;

    public void Initialize(Shop shop)
    {
        ShopStats stats = DailyStatsManager.CompletedStats.Shops.GetShopStats(shop.UniqueId);
        ShopStats previousStats = DailyStatsManager.PreviousDayStats.Shops.GetShopStats(shop.UniqueId);
        // The report is hidden when the shop had no clients, though the rows below are still
        // rebuilt.
        gameObject.SetActive(stats.HasClients());

        // - Destroy existing reports
        foreach (Transform child in _clientTypeReportsHolder)
        {
            Destroy(child.gameObject);
        }

        // - Generate client type reports
        foreach (EClientType clientType in GameData.ExistingClientTypes)
        {
            Instantiate(_clientTypeShopReportPrefab, _clientTypeReportsHolder)
                .Refresh(
                    stats.GetClientTypeStats(clientType),
                    previousStats.GetClientTypeStats(clientType));
        }

        if (DailyEventsManager.CurrentEvent == null)
        {
            _warningSign.SetActive(false);
        }
        else
        {
            // Any all-shops taste change turns the sign on regardless of client type, while a
            // shop-type change also needs a matching building type.
            _warningSign.SetActive(DailyEventsManager.CurrentEvent.Type == EDailyEventType.TasteChangeInAllShopsForClientType
           || (DailyEventsManager.CurrentEvent.Type == EDailyEventType.TasteChangeInShopTypeForClientType
           && DailyEventsManager.CurrentEvent.BuildingTypeParameter == shop.Data.BuildingType));
        }
    }
}
