/*
 * Shows one slot of the shop's selected articles, either as an empty placeholder or filled with
 * the article's picture, cost, sale price and profit. Plus and minus buttons move the article's
 * price by one and redraw the figures. Perfect-indicator icons mark each client type whose
 * completed daily stats flag this article as perfect.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ArticleSlot : MonoBehaviour
{
    #region Fields

    [SerializeField] private GameObject _filled = null;
    [SerializeField] private GameObject _empty = null;

    [SerializeField] private Image _image = null;
    [SerializeField] private TMP_Text _nameText = null;
    [SerializeField] private TMP_Text _costText = null;
    [SerializeField] private TMP_Text _priceText = null;
    [SerializeField] private TMP_Text _profitText = null;

    [Header("Perfect Indicators")]
    [SerializeField] private Transform _perfectIndicatorsHolder = null;
    [SerializeField] private PerfectIndicator _perfectIndicatorPrefab = null;

    [Header("Buttons")]
    [SerializeField] private Button _minusButton = null;
    [SerializeField] private Button _plusButton = null;

    private ArticleData _data = default;
    private ShopSelection _shop = default;

    #endregion
    #region Methods

    /// <summary>
    /// This is the empty-slot variant: it only swaps the visible child objects and leaves earlier
    /// data and listeners in place.
    /// </summary>
    public void Initialize()
    {
        _filled.SetActive(false);
        _empty.SetActive(true);
    }

    /// <summary>
    /// Listeners are cleared before being added because the selection window calls this on every
    /// refresh of the same slot.
    /// </summary>
    public void Initialize(ArticleData data, ShopSelection shop)
    {
        _filled.SetActive(true);
        _empty.SetActive(false);

        _data = data;
        _shop = shop;

        _image.sprite = data.Sprite;

        _nameText.text = GameData.GetArticleDisplayName(data.Name);
        _plusButton.onClick.RemoveAllListeners();
        _plusButton.onClick.AddListener(OnPlusButtonClicked);
        _minusButton.onClick.RemoveAllListeners();
        _minusButton.onClick.AddListener(OnMinusButtonClicked);

        RefreshPerfectIndicators();
        Refresh();
    }

    private void Refresh()
    {
        // Profit is price minus cost; cost 4 and price 6 give 2, shown in the positive colour,
        // while zero or less uses the negative colour. Minus stays usable only while profit is
        // above zero, and plus only while profit is below GameParameters.MaxShopProfitPerSale, so
        // the buttons keep profit within that band.
        int articleCost = _data.Cost;
        int articlePrice = _shop.ArticlePrices[_data.Name];

        _costText.text = LocalizationManager.GetLocalizedSmartString(
            "MONEY_AMOUNT",
            "Number", articleCost.ToString());
        _priceText.text = LocalizationManager.GetLocalizedSmartString(
            "MONEY_AMOUNT",
            "Number", articlePrice.ToString());
        _profitText.text = LocalizationManager.GetLocalizedSmartString(
            "MONEY_AMOUNT",
            "Number", (articlePrice - articleCost).ToString());
        _profitText.color = (articlePrice - articleCost) > 0 ? UIParameters.ColorPositive : UIParameters.ColorNegative;

        _minusButton.interactable = (articlePrice - articleCost) > 0;
        _plusButton.interactable = (articlePrice - articleCost) < GameParameters.MaxShopProfitPerSale;
    }

    private void RefreshPerfectIndicators()
    {
        // Existing indicators are destroyed first so that repeated initialization does not pile up
        // icons.
        foreach (Transform child in _perfectIndicatorsHolder)
        {
            Destroy(child.gameObject);
        }

        // - Don't display these indicators if we don't have the recipe service
        if (!ServicesManager.IsServiceActive(EServiceName.Recipe))
        {
            return;
        }

        foreach (EClientType clientType in GameData.ExistingClientTypes)
        {
            // One icon is added per client type in GameData.ExistingClientTypes whose stats for
            // this shop mark the article perfect.
            ClientTypeShopStats stats = DailyStatsManager.CompletedStats.Shops.GetShopStats(_shop.UniqueId).GetClientTypeStats(clientType);

            if (stats.IsArticleMarkedPerfect(_data.Name))
            {
                Instantiate(_perfectIndicatorPrefab, _perfectIndicatorsHolder).Initialize(GameData.GetClientTypeData(clientType));
            }

        }
    }

    #endregion
    #region Listeners

    public void OnPlusButtonClicked()
    {
        _shop.ChangeArticlePrice(_data.Name, 1);
        SoundsManager.PlaySound(ESoundName.ClicHigh, soundVariationMultiplier: 1f, volumeMultiplier: 1f);
        Refresh();
    }

    public void OnMinusButtonClicked()
    {
        // This handler never lowers a price below zero.
        if (_shop.ArticlePrices[_data.Name] > 0)
        {
            _shop.ChangeArticlePrice(_data.Name, -1);
            SoundsManager.PlaySound(ESoundName.ClicLow, soundVariationMultiplier: 1f, volumeMultiplier: 1f);
            Refresh();
        }
    }

    #endregion
}
