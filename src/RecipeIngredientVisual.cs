/*
 * Tags a recipe picture part with its ingredient and the quantity at which it appears.
 */
using UnityEngine;

public class RecipeIngredientVisual : MonoBehaviour
{
    public EIngredientName Ingredient = default;
    
    public int Index = default;
}
