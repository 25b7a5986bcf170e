/*
 * Plays one clip at a time through the required AudioSource and reports through IsAvailable when
 * it is free again.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundAudioSource : MonoBehaviour
{
    [SerializeField]
    private AudioSource _audioSource;

    private float _timer = 0f;
    private bool _isAvailable;
    
    public bool IsAvailable => _isAvailable;
    
    public void PlaySound(AudioClip clip, float volume, float pitch)
    {
        _audioSource.pitch = pitch;
        _audioSource.PlayOneShot(clip, volume);
        _isAvailable = false;
        // Busy time shrinks as pitch rises: a 2 s clip at pitch 2 keeps the source busy for 1 s.
        _timer = clip.length / pitch;
    }

    void Update()
    {
        if (_timer > 0f)
        {
            // Unscaled time keeps the countdown running while Time.timeScale is 0.
            _timer -= Time.unscaledDeltaTime;
            if (_timer <= 0f)
            {
                _isAvailable = true;
            }
        }
    }
}
