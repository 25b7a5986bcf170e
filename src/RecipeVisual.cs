/*
 * Shows or hides each ingredient part of a recipe picture from a quantity dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecipeVisual : MonoBehaviour
{
    [SerializeField] private RecipeIngredientVisual[] _ingredientVisuals = null;
    
    public void Refresh(Dictionary<EIngredientName, int> ingredientsQuantity)
    {
        foreach (RecipeIngredientVisual ingredientVisual in _ingredientVisuals)
        {
            // A part appears when its ingredient is present and the quantity reaches its Index.
            // With quantity 2, parts with Index 0, 1 and 2 show and Index 3 hides.
            ingredientVisual.gameObject.SetActive(
                ingredientsQuantity.ContainsKey(ingredientVisual.Ingredient)
                && ingredientsQuantity[ingredientVisual.Ingredient] >= ingredientVisual.Index);
        }
    }
}
