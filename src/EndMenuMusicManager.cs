using System.Collections;
using UnityEngine;

/// <summary>
/// Music of the end scene: silent until the closing dialogue ends, then faded in with the credits
/// and faded out before another scene loads.
/// </summary>
public class EndMenuMusicManager : MonoBehaviour
{
    [SerializeField] private AudioSource _audioSource;
    [SerializeField] private float _fadeDuration = 1f;

    public void FadeIn()
    {
        _audioSource.volume = 0f;
        _audioSource.Play();
        StopAllCoroutines();
        StartCoroutine(Fade(1f));
    }

    public void FadeOut()
    {
        StopAllCoroutines();
        StartCoroutine(Fade(0f));
    }

    /// <summary>
    /// Unscaled time, so the fade runs while the game is paused, as the scene transition does.
    /// </summary>
    private IEnumerator Fade(float targetVolume)
    {
        float startVolume = _audioSource.volume;

        for (float timer = 0f; timer < _fadeDuration; timer += Time.unscaledDeltaTime)
        {
            _audioSource.volume = Mathf.Lerp(startVolume, targetVolume, timer / _fadeDuration);
            yield return null;
        }

        _audioSource.volume = targetVolume;
    }
}
