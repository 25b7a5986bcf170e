/*
 * Edits how much of one ingredient a recipe shop uses, showing its name, unit cost and current
 * quantity. Each plus or minus click changes the quantity by one with saving on and rebuilds the
 * perfect-ingredient icons. It then refreshes the owning recipe window so its cost, profit and
 * recipe picture follow the new quantity.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IngredientSelector : MonoBehaviour
{
    #region Fields

    [SerializeField] private TMP_Text _nameText = null;
    [SerializeField] private TMP_Text _valueText = null;
    [SerializeField] private TMP_Text _costText = null;

    [SerializeField] private Button _minusButton = null;
    [SerializeField] private Button _plusButton = null;

    [Header("Perfect Indicators")]
    [SerializeField] private Transform _perfectIndicatorsHolder = null;
    [SerializeField] private PerfectIndicator _perfectIndicatorPrefab = null;

    private IngredientData _data = default;
    private ShopRecipe _shop = default;
    private ShopRecipeManagementWindow _window = default;

    #endregion
    #region Methods

    /// <summary>
    /// Cost text is set once here because it depends only on the ingredient data, while quantity is
    /// redrawn on each Refresh.
    /// </summary>
    public void Initialize(IngredientData data, ShopRecipe shop, ShopRecipeManagementWindow window)
    {
        _data = data;
        _shop = shop;
        _window = window;

        _plusButton.onClick.RemoveAllListeners();
        _plusButton.onClick.AddListener(OnPlusButtonClicked);
        _minusButton.onClick.RemoveAllListeners();
        _minusButton.onClick.AddListener(OnMinusButtonClicked);
        _nameText.text = GameData.GetIngredientDisplayName(data.Name);
        _costText.text = LocalizationManager.GetLocalizedSmartString(
            "MONEY_AMOUNT",
            "Number", data.Cost.ToString());

        Refresh();
    }

    private void Refresh()
    {
        _valueText.text = _shop.IngredientsQuantity[_data.Name].ToString();
        // Minus is disabled at zero quantity, so the button never asks for a negative amount.
        _minusButton.interactable = _shop.IngredientsQuantity[_data.Name] > 0;

        RefreshPerfectIndicators();
        // Because this calls the window's Refresh, the window must have its shop and recipe visual
        // set before any selector is initialized.
        _window.Refresh();
    }

    private void RefreshPerfectIndicators()
    {
        // Old icons are destroyed before new ones are added, so each refresh shows one icon per
        // qualifying client type.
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
            // The icons come from the completed daily stats for this shop, not from the quantity
            // just changed.
            ClientTypeShopStats stats = DailyStatsManager.CompletedStats.Shops.GetShopStats(_shop.UniqueId).GetClientTypeStats(clientType);

            if (stats.IsIngredientMarkedPerfect(_data.Name))
            {
                Instantiate(_perfectIndicatorPrefab, _perfectIndicatorsHolder).Initialize(GameData.GetClientTypeData(clientType));
            }

        }
    }

    #endregion
    #region Listeners

    public void OnPlusButtonClicked()
    {
        _shop.ChangeIngredientQuantity(_data.Name, 1, save: true);
        SoundsManager.PlaySound(ESoundName.ClicHigh, soundVariationMultiplier: 1f, volumeMultiplier: 1f);
        Refresh();
    }

    public void OnMinusButtonClicked()
    {
        _shop.ChangeIngredientQuantity(_data.Name, -1, save: true);
        SoundsManager.PlaySound(ESoundName.ClicLow, soundVariationMultiplier: 1f, volumeMultiplier: 1f);
        Refresh();
    }

    #endregion
}
