/*
 * Shows a level by picking the sprite at that index; a level past the end of the sprite array logs
 * an error and leaves the image unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolumeBars : MonoBehaviour
{
    [SerializeField] private Image _barsImage;
    [SerializeField] private Sprite[] _barsSprites;

    public void SetBars(int count)
    {
        if (count >= _barsSprites.Length)
        {
            Debug.LogError($"No bar sprite for such volume");
            return;
        }

        _barsImage.sprite = _barsSprites[count];
    }
}
