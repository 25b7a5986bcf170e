/*
 * Lowers each sprite's sorting order by its base's height, so sprites with lower bases draw in
 * front: a base at y 0.5 subtracts 3 × 10 = 30.
 */
using UnityEngine;

public class StreetElementSpritesOrderer : MonoBehaviour
{
  [SerializeField] private SpriteRenderer[] _spriteRenderers;
  [SerializeField] private Transform[] _spriteBases;
  
  public void Initialize()
  {
    // Each renderer needs a base at the same index, and every call subtracts again.
    for (int i = 0; i < _spriteRenderers.Length; i++)
    {
      SpriteRenderer spriteRenderer = _spriteRenderers[i];
      Vector3 spritePosition = _spriteBases[i].position;
      
      spriteRenderer.sortingOrder -= 3 * Mathf.RoundToInt(spritePosition.y * 20);
    }
  }
}
