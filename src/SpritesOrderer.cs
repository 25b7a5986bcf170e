/*
 * Shifts the sorting order of every SpriteRenderer under this object, inactive ones included, by
 * delta and keeps the running total in Delta.
 */
using UnityEngine;

public class SpritesOrderer : MonoBehaviour
{
    private int _delta;
    public int Delta => _delta;

    public void ChangeSpritesOrder(int delta)
    {
        _delta += delta;
        foreach (SpriteRenderer renderer in GetComponentsInChildren<SpriteRenderer>(true))
        {
            renderer.sortingOrder += delta;
        }
    }
}
