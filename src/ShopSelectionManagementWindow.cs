/*
 * Management window for a shop that sells a chosen set of articles. Initialize fills the header,
 * satisfaction report and thoughts, and wires one ArticleSelector per article the shop data lists.
 * Every selector click ends in Refresh, which updates all selectors and redraws the
 * selected-article slots.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopSelectionManagementWindow : MonoBehaviour
{
    #region Fields

    [SerializeField] private ShopNameDisplay _shopNameDisplay = null;
    [SerializeField] private Image _levelImage = null;
    [SerializeField] private Image _shopImage = null;
    [SerializeField] private ShopManagementSatisfactionReport _satisfactionReport = null;
    [SerializeField] private HintAndThoughtsDisplay _hintAndThoughtDisplay = null;
    [SerializeField] private GameObject _leftBuildingButton = null;
    [SerializeField] private GameObject _rightBuildingButton = null;

    [Header("Articles")]
    [SerializeField] private ArticleSelector[] _articleSelectors = null;
    [SerializeField] private ArticleSlot[] _articleSlots = null;

    private ShopSelection _shop = default;

    #endregion
    #region Methods

    public void Initialize(ShopSelection shop)
    {
        _shop = shop;

        _shopNameDisplay.Initialize(shop);
        _levelImage.sprite = UIParameters.GetShopLevelSprite(shop.EfficiencyLevel);
        _shopImage.sprite = shop.Data.ShopSprite;
        // Expects one selector per listed article, since Refresh later refreshes every selector in
        // the array.
        for (int i = 0; i < shop.Data.Articles.Length; ++i)
        {
            _articleSelectors[i].Initialize(shop.Data.Articles[i], shop, this);
        }

        _leftBuildingButton.SetActive(ShopsManager.HasOtherShops());
        _rightBuildingButton.SetActive(ShopsManager.HasOtherShops());

        _satisfactionReport.Initialize(shop);
        _hintAndThoughtDisplay.Initialize(
            DailyStatsManager.CompletedStats.GetSavedThoughts(_shop.UniqueId));

        Refresh();
    }

    public void Refresh()
    {
        foreach (ArticleSelector selector in _articleSelectors)
        {
            selector.Refresh();
        }

        // Slots fill in selection order and the rest show as empty; with three slots and two
        // selected articles, slots 0 and 1 are filled and slot 2 is empty. Filled slots are fully
        // reinitialized each time, which rebuilds their indicators and price figures.
        for (int i = 0; i < _articleSlots.Length; ++i)
        {
            if (i < _shop.SelectedArticles.Count)
            {
                _articleSlots[i].Initialize(_shop.Data.GetArticleData(_shop.SelectedArticles[i]), _shop);
            }
            else
            {
                _articleSlots[i].Initialize();
            }
        }
    }

    #endregion
    #region Listeners

    public void OnLeftBuildingButtonClicked()
    {
        // As in the recipe window, left uses GetNextShop and right uses GetPreviousShop.
        ManagementManager.ManageShop(ShopsManager.GetNextShop(_shop).Building);
    }

    public void OnRightBuildingButtonClicked()
    {
        ManagementManager.ManageShop(ShopsManager.GetPreviousShop(_shop).Building);
    }

    #endregion
}
