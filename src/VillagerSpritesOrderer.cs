/*
 * Sorts a villager's registered sprites by height: it remembers each renderer's starting order,
 * and RefreshOrder subtracts DELTA times the rounded product of y and SCALE.
 */
using System.Collections.Generic;
using UnityEngine;

public class VillagerSpritesOrderer : MonoBehaviour
{
    public const float SCALE = 20f;
    public const int DELTA = 3; // Villager order delta

    private readonly Dictionary<SpriteRenderer, int> _spriteRendererDefaultOrders = new();

    private float _currentYPosition;
            
    public void AddSpriteRenderer(SpriteRenderer renderer)
    {
        _spriteRendererDefaultOrders[renderer] = renderer.sortingOrder;
    }

    public void RefreshOrder()
    {
        // The 0.05 threshold equals one SCALE step, so smaller moves skip the update.
        if (Mathf.Abs(transform.position.y - _currentYPosition) > 0.05f)
        {
            _currentYPosition = transform.position.y;
            foreach (var pair in _spriteRendererDefaultOrders)
            {
                // A default order of 5 at y = 1 gives 5 - 3*20 = -55, so villagers higher up are
                // drawn behind lower ones.
                pair.Key.sortingOrder = pair.Value - DELTA * Mathf.RoundToInt(transform.position.y * SCALE);
            }
        }
    }
}
