/*
 * Describes a shop that sells recipes, built from ingredients, with one recipe per client type,
 * plus a visual, a starting profit and a product name key. The RecipeData struct pairs a client
 * type with its ingredient list. Each lookup scans its array and returns the first entry whose key
 * matches. When nothing matches, GetIngredientData and GetRecipeIngredientData return the default
 * value of their type, and GetRecipeData returns an empty RecipeData.
 */
using UnityEngine;
using UnityEngine.Serialization;

[System.Serializable]
public struct RecipeData
{
    public EClientType ClientType;
    public RecipeIngredientData[] RecipeIngredients;
    public RecipeIngredientData GetRecipeIngredientData(EIngredientName ingredientName)
    {
        // Throws if RecipeIngredients is null, as it is in the empty RecipeData that GetRecipeData
        // returns on a miss.
        foreach(var ri in RecipeIngredients)
        {
            if (ri.Name == ingredientName)
                return ri;
        }

        // default is null if RecipeIngredientData is a class, or an all-zero value if it is a
        // struct.
        return default;
    }
}

[CreateAssetMenu(menuName = "Buildings/Shop Recipe Data")]
public class ShopRecipeData : ShopData
{
    [Header("Recipes")]
    [SerializeField] private IngredientData[] _ingredients = null;
    [SerializeField] private RecipeData[] _recipes = null;
    [SerializeField] private RecipeVisual _recipeVisual = null;
    [SerializeField] private int _startingProfit = default;

    [Header("Product Infos")]
    [FormerlySerializedAs("_productName")]
    [SerializeField] private string _productNameKey = "PRODUCT_NAME";

    public IngredientData[] Ingredients => _ingredients;
    public int StartingProfit => _startingProfit;
    public RecipeVisual RecipeVisual => _recipeVisual;
    public string ProductNameKey => _productNameKey;

    public IngredientData GetIngredientData(EIngredientName ingredientName)
    {
        foreach(var id in _ingredients)
        {
            if (id.Name == ingredientName)
                return id;
        }

        return default;
    }

    public RecipeData GetRecipeData(EClientType clientType)
    {
        foreach (var rd in _recipes)
        {
            if (rd.ClientType == clientType)
                return rd;
        }

        // Same as default: ClientType has its zero value and RecipeIngredients is null.
        return new RecipeData();
    }
}
