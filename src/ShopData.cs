/*
 * Extends BuildingData with a thought theme, an efficiency level and a sprite; it has no Create
 * menu entry and is used through its subclasses.
 */
using UnityEngine;

public class ShopData : BuildingData
{
    [Header("Shop")]
    [SerializeField] private EThoughtPreviewTheme _thoughtRecipeTheme = 0;
    /// <summary>
    /// Defaults to 1 for a new asset.
    /// </summary>
    [SerializeField] private int _efficiencyLevel = 1;
    [SerializeField] private Sprite _shopSprite = null;

    public EThoughtPreviewTheme ThoughtRecipeTheme => _thoughtRecipeTheme;
    public int EfficiencyLevel => _efficiencyLevel;
    public Sprite ShopSprite => _shopSprite;
}
