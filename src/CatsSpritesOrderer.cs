/*
 * Sets the sorting order of all cat sprites from the y position, so cats lower on screen draw in
 * front.
 */
using BelvoDex.COTI;
using UnityEngine;

public class CatsSpritesOrderer : MonoBehaviour
{
    [SerializeField] SpriteRenderer[] _spriteRenderers;

    float _currentYPosition;

    public void RefreshOrder()
    {
        if (Mathf.Abs(transform.position.y - _currentYPosition) > 0.05f)
        {
            foreach (SpriteRenderer sr in _spriteRenderers)
            {
                // For y 1.23 this gives -3 * 25 = -75; a refresh is skipped until y moves more
                // than 0.05.
                sr.sortingOrder = -3 * Mathf.RoundToInt(transform.position.y * 20f);
                _currentYPosition = transform.position.y;
            }
        }
    }
}
