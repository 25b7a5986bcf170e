using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using SaveData = ShopsManagerSaveData;

/// <summary>
/// Keeps the street's shops, in street order, and the perfect recipe or selection of each shop type
/// for each client type: drawn at random for the mission's shop types, kept in the save, and drawn
/// again by the taste-change events.
/// </summary>
public class ShopsManager : Singleton<ShopsManager>
{
    #region Fields

    private static readonly List<Shop> _shops = new List<Shop>();
    private static readonly Dictionary<(EBuildingType, EClientType), Dictionary<EIngredientName, int>> _perfectRecipes = new Dictionary<(EBuildingType, EClientType), Dictionary<EIngredientName, int>>();
    private static readonly Dictionary<(EBuildingType, EClientType), List<EArticleName>> _perfectSelections = new Dictionary<(EBuildingType, EClientType), List<EArticleName>>();

    #endregion
    #region Props

    public static List<Shop> Shops => _shops;

    #endregion
    #region Global

    /// <summary>
    /// Runs after GameData.Initialize and before the street loads and registers its shops.
    /// </summary>
    public static void Initialize()
    {
        _shops.Clear();
        _perfectRecipes.Clear();
        _perfectSelections.Clear();

        foreach (BuildingData buildingData in MissionParameters.BuildingsData)
        {
            foreach (EClientType clientType in GameData.ExistingClientTypes)
            {
                if (buildingData is ShopRecipeData)
                {
                    RefreshRecipe(buildingData.BuildingType, clientType);
                }
                else if (buildingData is ShopSelectionData)
                {
                    RefreshSelection(buildingData.BuildingType, clientType);
                }
            }
        }
    }

    /// <summary>
    /// Saved perfect recipes and selections overwrite the ones drawn by Initialize.
    /// </summary>
    public static void LoadSave()
    {
        SaveData saveData = SaveManager.MissionSaveData.ShopsManagerSaveData;

        if (saveData.PerfectRecipes != null)
        {
            foreach (PerfectRecipeSaveData recipe in saveData.PerfectRecipes)
            {
                _perfectRecipes[(recipe.BuildingType, recipe.ClientType)] = recipe.IngredientsQuantity.ToDictionary(iq => iq.IngredientName, iq => iq.Quantity);
            }
        }

        if (saveData.PerfectSelections != null)
        {
            foreach (PerfectSelectionSaveData selection in saveData.PerfectSelections)
            {
                _perfectSelections[(selection.BuildingType, selection.ClientType)] = new List<EArticleName>(selection.Articles);
            }
        }
    }

    public static SaveData PrepareSaveData()
    {
        return new SaveData
        {
            PerfectRecipes = _perfectRecipes.Select(pair => new PerfectRecipeSaveData
            {
                BuildingType = pair.Key.Item1,
                ClientType = pair.Key.Item2,
                IngredientsQuantity = pair.Value.Select(iq => new IngredientQuantitySaveData { IngredientName = iq.Key, Quantity = iq.Value }).ToList()
            }).ToList(),
            PerfectSelections = _perfectSelections.Select(pair => new PerfectSelectionSaveData
            {
                BuildingType = pair.Key.Item1,
                ClientType = pair.Key.Item2,
                Articles = new List<EArticleName>(pair.Value)
            }).ToList()
        };
    }

    #endregion
    #region Shops

    /// <summary>
    /// Called by the street when a shop building is placed or loaded.
    /// </summary>
    public static void RegisterShop(Shop shop)
    {
        _shops.Add(shop);
    }

    /// <summary>
    /// Called by the street when a shop building is demolished.
    /// </summary>
    public static void UnregisterShop(Shop shop)
    {
        _shops.Remove(shop);
    }

    public static Shop GetShopById(string id)
    {
        return _shops.Find(shop => shop.UniqueId == id);
    }

    public static bool HasOtherShops()
    {
        return _shops.Count > 1;
    }

    public static Shop GetNextShop(Shop current)
    {
        return _shops[(_shops.IndexOf(current) + 1) % _shops.Count];
    }

    public static Shop GetPreviousShop(Shop current)
    {
        return _shops[(_shops.IndexOf(current) + _shops.Count - 1) % _shops.Count];
    }

    /// <summary>
    /// Day start: each shop plans its clients and sets its money per client.
    /// </summary>
    public static void RefreshShopsDailyValues()
    {
        foreach (Shop shop in _shops)
        {
            shop.RefreshDailyValues();
        }
    }

    #endregion
    #region Perfect Recipes and Selections

    public static Dictionary<EIngredientName, int> GetPerfectRecipe(EBuildingType type, EClientType clientType)
    {
        return _perfectRecipes[(type, clientType)];
    }

    public static List<EArticleName> GetPerfectSelection(EBuildingType type, EClientType clientType)
    {
        return _perfectSelections[(type, clientType)];
    }

    public static bool HasPerfectRecipes(EBuildingType type)
    {
        return _perfectRecipes.Keys.Any(key => key.Item1 == type);
    }

    public static bool HasPerfectSelections(EBuildingType type)
    {
        return _perfectSelections.Keys.Any(key => key.Item1 == type);
    }

    /// <summary>
    /// Draws each ingredient's perfect quantity between its PerfectMin and PerfectMax for that
    /// client type; ingredients out of that client type's recipe get 0.
    /// </summary>
    public static void RefreshRecipe(EBuildingType type, EClientType clientType)
    {
        ShopRecipeData data = (ShopRecipeData)GameData.GetBuildingData(type);
        RecipeData recipeData = data.GetRecipeData(clientType);

        _perfectRecipes[(type, clientType)] = data.Ingredients.ToDictionary(
            ingredient => ingredient.Name,
            ingredient => Random.Range(recipeData.GetRecipeIngredientData(ingredient.Name).PerfectMin, recipeData.GetRecipeIngredientData(ingredient.Name).PerfectMax + 1));
    }

    /// <summary>
    /// Draws ArticlesLikedCount different articles of that shop type.
    /// </summary>
    public static void RefreshSelection(EBuildingType type, EClientType clientType)
    {
        ShopSelectionData data = (ShopSelectionData)GameData.GetBuildingData(type);

        _perfectSelections[(type, clientType)] = data.Articles.Select(article => article.Name).OrderBy(article => Random.value).Take(GameParameters.ArticlesLikedCount).ToList();
    }

    public static void RefreshRecipes(EClientType clientType)
    {
        foreach (EBuildingType type in _perfectRecipes.Keys.Select(key => key.Item1).Distinct().ToList())
        {
            RefreshRecipe(type, clientType);
        }
    }

    public static void RefreshSelections(EClientType clientType)
    {
        foreach (EBuildingType type in _perfectSelections.Keys.Select(key => key.Item1).Distinct().ToList())
        {
            RefreshSelection(type, clientType);
        }
    }

    #endregion
}
