/*
 * Sets the sprite's sorting order from its height on the same -3 × round(y × 20) scale as street
 * elements, recomputing only after a move of more than 0.05 units.
 */
using UnityEngine;

public class StreetStuffSpriteOrderer : MonoBehaviour
{
  [SerializeField] private SpriteRenderer _spriteRenderer;
  
  private float _currentYPosition;

  public void RefreshOrder()
  {
    if (Mathf.Abs(transform.position.y - _currentYPosition) > 0.05f)
    {
      _spriteRenderer.sortingOrder = -3 * Mathf.RoundToInt(transform.position.y * 20);
      _currentYPosition = transform.position.y;
    }
  }
}
