using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shop selling one product made of ingredients; the player sets the quantities and the profit, the
/// price being the ingredients' cost plus that profit.
/// </summary>
public class ShopRecipe : Shop
{
    #region Fields

    private readonly Dictionary<EIngredientName, int> _ingredientsQuantity = new Dictionary<EIngredientName, int>();
    private int _productProfit;

    #endregion
    #region Props

    public new ShopRecipeData Data => (ShopRecipeData)base.Data;
    /// <summary>
    /// One entry per ingredient of the data.
    /// </summary>
    public Dictionary<EIngredientName, int> IngredientsQuantity => _ingredientsQuantity;
    public int ProductProfit => _productProfit;
    public int ProductPrice => GetProductCost() + _productProfit;

    #endregion
    #region Initialization and Save

    /// <summary>
    /// A new shop starts with the starting quantity of each ingredient unlocked at start, none of
    /// the others, and the data's starting profit.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        foreach (IngredientData ingredient in Data.Ingredients)
        {
            _ingredientsQuantity[ingredient.Name] = ingredient.UnlockedAtStart ? ingredient.StartingQuantity : 0;
        }

        _productProfit = Data.StartingProfit;
    }

    /// <summary>
    /// Saved quantities overwrite the starting ones; ingredients absent from the save keep theirs.
    /// </summary>
    public override void LoadSave(BuildingSaveData data)
    {
        ShopRecipeSaveData saveData = data.ShopRecipeSaveData;
        _efficiencyLevel = saveData.EfficiencyLevel;
        _displayName = saveData.DisplayName;
        _uniqueId = saveData.UniqueId;
        _productProfit = saveData.ProductProfit;

        if (saveData.IngredientsQuantity != null)
        {
            foreach (IngredientQuantitySaveData ingredientQuantity in saveData.IngredientsQuantity)
            {
                _ingredientsQuantity[ingredientQuantity.IngredientName] = ingredientQuantity.Quantity;
            }
        }
    }

    public override void FillSave(ref BuildingSaveData data)
    {
        data.ShopRecipeSaveData = new ShopRecipeSaveData
        {
            EfficiencyLevel = _efficiencyLevel,
            DisplayName = _displayName,
            UniqueId = _uniqueId,
            IngredientsQuantity = _ingredientsQuantity.Select(pair => new IngredientQuantitySaveData { IngredientName = pair.Key, Quantity = pair.Value }).ToList(),
            ProductProfit = _productProfit
        };
    }

    #endregion
    #region Recipe

    public void ChangeIngredientQuantity(EIngredientName ingredient, int delta, bool save)
    {
        _ingredientsQuantity[ingredient] += delta;

        if (save)
        {
            SaveManager.SaveMission();
        }
    }

    public int GetProductCost()
    {
        return Data.Ingredients.Sum(ingredient => _ingredientsQuantity[ingredient.Name] * ingredient.Cost);
    }

    /// <summary>
    /// Moves the price by moving the profit, which stays at most MaxShopProfitPerSale.
    /// </summary>
    public void ChangeProductPrice(int delta)
    {
        _productProfit = Mathf.Min(_productProfit + delta, GameParameters.MaxShopProfitPerSale);
    }

    /// <summary>
    /// Quantity of that ingredient in today's perfect recipe of this shop type for that client type.
    /// </summary>
    public int GetRecipeIngredientCorrectAmount(EClientType type, EIngredientName ingredient)
    {
        return ShopsManager.GetPerfectRecipe(Data.BuildingType, type)[ingredient];
    }

    #endregion
    #region Grades

    /// <summary>
    /// MaxShopGrade minus one per unit away from the perfect recipe, down to 0.
    /// </summary>
    protected override int ComputeGrade(EClientType type)
    {
        return Mathf.Max(0, GameParameters.MaxShopGrade - _ingredientsQuantity.Sum(pair => Mathf.Abs(pair.Value - GetRecipeIngredientCorrectAmount(type, pair.Key))));
    }

    public override List<EIngredientName> GetPerfectIngredients(EClientType type)
    {
        return _ingredientsQuantity.Keys.Where(ingredient => _ingredientsQuantity[ingredient] == GetRecipeIngredientCorrectAmount(type, ingredient)).ToList();
    }

    protected override int GetSaleProfit(EClientType type) => _productProfit;

    protected override float GetProfitSatisfaction(ClientTypeData clientTypeData, float profit) => clientTypeData.GetRecipeProfitSatisfaction(profit);

    protected override float GetProfitClientsMultiplier(ClientTypeData clientTypeData, float profit) => clientTypeData.GetRecipeProfitClientsMultiplier(profit);

    #endregion
}
