/*
 * Management window for a shop that sells one product built from ingredients. Initialize fills the
 * header, satisfaction report and thoughts, rebuilds the recipe picture from the shop data, and
 * wires one IngredientSelector per ingredient. Those selectors and the window's own price buttons
 * all lead into Refresh, which recomputes cost, price and profit and redraws the recipe picture.
 * The side buttons reopen management on another shop.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopRecipeManagementWindow : MonoBehaviour
{
    #region Fields

    [SerializeField] private ShopNameDisplay _shopNameDisplay = null;
    [SerializeField] private Image _levelImage = null;
    [SerializeField] private Image _shopImage = null;
    [SerializeField] private ShopManagementSatisfactionReport _satisfactionReport = null;
    [SerializeField] private HintAndThoughtsDisplay _hintAndThoughtDisplay = null;
    [SerializeField] private GameObject _leftBuildingButton;
    [SerializeField] private GameObject _rightBuildingButton;

    [Header("Recipe")]
    [SerializeField] private TMP_Text _productNameText = null;
    [SerializeField] private Transform _recipeVisualHolder = null;
    [SerializeField] private IngredientSelector[] _ingredientSelectors = null;

    [Header("Cost and Price")]
    [SerializeField] private TMP_Text _costText = null;
    [SerializeField] private TMP_Text _priceText = null;
    [SerializeField] private TMP_Text _profitText = null;

    [SerializeField] private Button _minusButton = null;
    [SerializeField] private Button _plusButton = null;

    private ShopRecipe _shop = default;
    private RecipeVisual _recipeVisual = default;

    #endregion
    #region Methods

    public void Initialize(ShopRecipe shop)
    {
        _shop = shop;

        _shopNameDisplay.Initialize(shop);
        _levelImage.sprite = UIParameters.GetShopLevelSprite(shop.EfficiencyLevel);
        _shopImage.sprite = shop.Data.ShopSprite;
        _productNameText.text = LocalizationManager.GetLocalizedSmartString(
            "SHOP_CUSTOMIZE_YOUR_RECIPE",
            "RecipeName", LocalizationManager.GetLocalizedString(shop.Data.ProductNameKey));

        // - Destroy and rebuild recipe visual
        foreach (Transform child in _recipeVisualHolder)
        {
            Destroy(child.gameObject);
        }

        // The visual must exist before the selectors below are initialized, since each selector's
        // Refresh calls back into this window's Refresh, which uses it.
        _recipeVisual = Instantiate(shop.Data.RecipeVisual, _recipeVisualHolder);

        // Expects at least as many selectors as the shop has ingredients; any extra selectors are
        // left untouched.
        for (int i = 0; i < shop.Data.Ingredients.Length; ++i)
        {
            _ingredientSelectors[i].Initialize(shop.Data.Ingredients[i], shop, this);
        }

        // Both side buttons share one condition: they show only when other shops exist.
        _leftBuildingButton.SetActive(ShopsManager.HasOtherShops());
        _rightBuildingButton.SetActive(ShopsManager.HasOtherShops());

        // Listeners are cleared first, so reopening the window on another shop does not add a
        // second handler per click.
        _plusButton.onClick.RemoveAllListeners();
        _minusButton.onClick.RemoveAllListeners();
        _plusButton.onClick.AddListener(OnPlusButtonClicked);
        _minusButton.onClick.AddListener(OnMinusButtonClicked);

        _satisfactionReport.Initialize(shop);
        _hintAndThoughtDisplay.Initialize(
            DailyStatsManager.CompletedStats.GetSavedThoughts(_shop.UniqueId));

        Refresh();
    }

    public void Refresh()
    {
        // Profit is price minus the cost from GetProductCost; cost 8 and price 10 give 2, shown in
        // the positive colour. As in ArticleSlot, minus works only while profit is above zero, and
        // plus only while profit is below GameParameters.MaxShopProfitPerSale.
        int productCost = _shop.GetProductCost();
        int productPrice = _shop.ProductPrice;

        _costText.text = LocalizationManager.GetLocalizedSmartString(
            "MONEY_AMOUNT",
            "Number", productCost.ToString());
        _priceText.text = LocalizationManager.GetLocalizedSmartString(
            "MONEY_AMOUNT",
            "Number", productPrice.ToString());
        _profitText.text = LocalizationManager.GetLocalizedSmartString(
            "MONEY_AMOUNT",
            "Number", (productPrice - productCost).ToString());
        _profitText.color = (productPrice - productCost) > 0 ? UIParameters.ColorPositive : UIParameters.ColorNegative;

        _minusButton.interactable = (productPrice - productCost) > 0;
        _plusButton.interactable = (productPrice - productCost) < GameParameters.MaxShopProfitPerSale;

        // The recipe picture is redrawn from current quantities, so ingredient changes show up
        // here too.
        _recipeVisual.Refresh(_shop.IngredientsQuantity);
    }

    #endregion
    #region Listeners

    public void OnPlusButtonClicked()
    {
        _shop.ChangeProductPrice(1);
        SoundsManager.PlaySound(ESoundName.ClicHigh, soundVariationMultiplier: 1f, volumeMultiplier: 1f);
        Refresh();
    }

    public void OnMinusButtonClicked()
    {
        // Keeps the price from going below zero.
        if (_shop.ProductPrice > 0)
        {
            _shop.ChangeProductPrice(-1);
            SoundsManager.PlaySound(ESoundName.ClicLow, soundVariationMultiplier: 1f, volumeMultiplier: 1f);
            Refresh();
        }
    }

    public void OnLeftBuildingButtonClicked()
    {
        // The left button moves to the shop returned by GetNextShop and the right one to
        // GetPreviousShop, reopening management on that shop's building.
        ManagementManager.ManageShop(ShopsManager.GetNextShop(_shop).Building);
    }

    public void OnRightBuildingButtonClicked()
    {
        ManagementManager.ManageShop(ShopsManager.GetPreviousShop(_shop).Building);
    }

    #endregion
}
