/*
 * Shows one shop's report for the day: its name, sprite, efficiency level icon and building type,
 * plus total sales against the previous day. Below that, one ClientTypeShopReport row is built for
 * every existing client type. Both days' stats are looked up by the shop's unique id, and rows for
 * client types with no clients hide themselves.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopReport : MonoBehaviour
{

    [Header("Main")]
    [SerializeField] private ShopNameDisplay _shopNameDisplay;
    [SerializeField] private Image _shopImage;
    [SerializeField] private Image _levelImage;
    [SerializeField] private TMPro.TMP_Text _buildingTypeName;

    [Header("Total Sales")]
    [SerializeField] private StatDisplay _totalSales;

    [Header("Client Types Details")]
    [SerializeField] private TMPro.TMP_Text _recipeSelectionText;
    [SerializeField] private Transform _clientTypeReportsHolder;
    [SerializeField] private ClientTypeShopReport _clientTypeShopReportPrefab;

    public void Refresh(Shop shop)
    {
        _shopNameDisplay.Initialize(shop);
        _shopImage.sprite = shop.Data.ShopSprite;
        _levelImage.sprite = UIParameters.GetShopLevelSprite(shop.EfficiencyLevel);
        _buildingTypeName.text = LocalizationManager.GetLocalizedString(shop.Data.DefaultDisplayNameKey);

        // Both days' stats are fetched by UniqueId, so the comparison follows the same shop.
        ShopStats currentStats = DailyStatsManager.CompletedStats.Shops.GetShopStats(shop.UniqueId);
        ShopStats previousStats = DailyStatsManager.PreviousDayStats.Shops.GetShopStats(shop.UniqueId);

        _totalSales.Refresh(currentStats.TotalSales, previousStats.TotalSales, true, false);

        // The label depends on the shop's runtime type: "recipe" for a ShopRecipe, "selection" for
        // any other shop.
        _recipeSelectionText.text = shop is ShopRecipe ? LocalizationManager.GetLocalizedString("REPORT_RECIPE") : LocalizationManager.GetLocalizedString("REPORT_SELECTION");

        // Old rows are destroyed before the rebuild so that rows from a previously shown shop do
        // not remain.
        foreach (Transform tr in _clientTypeReportsHolder)
        {
            Destroy(tr.gameObject);
        }

        foreach (EClientType clientType in GameData.ExistingClientTypes)
        {
            Instantiate(_clientTypeShopReportPrefab, _clientTypeReportsHolder).Refresh(currentStats.GetClientTypeStats(clientType), previousStats.GetClientTypeStats(clientType));
        }
    }


}
