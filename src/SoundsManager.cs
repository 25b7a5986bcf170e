using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Plays one-shot sounds on a pool of SoundAudioSource players, one pool per scene.
/// </summary>
public class SoundsManager : Singleton<SoundsManager>
{
    /// <summary>
    /// The clip played for a sound name.
    /// </summary>
    [Serializable]
    public struct SoundClip
    {
        public ESoundName Name;
        public AudioClip Clip;
    }

    #region Editor
    [SerializeField] private SoundClip[] _soundClips;
    [SerializeField] private SoundAudioSource _soundAudioSourcePrefab;
    /// <summary>
    /// Largest pitch change, up or down, at a variation multiplier of 1: 0.1 plays between 0.9
    /// and 1.1.
    /// </summary>
    [SerializeField] private float _pitchVariation = 0.1f;
    #endregion

    /// <summary>
    /// Sources of the current scene; each scene's Initialize drops those of the previous one.
    /// </summary>
    private static readonly List<SoundAudioSource> _soundAudioSources = new List<SoundAudioSource>();


    #region Managers
    public static void Initialize()
    {
        _soundAudioSources.Clear();
    }
    #endregion


    #region Sounds
    /// <summary>
    /// A new source becomes available only after its first sound ends, so the pool grows by
    /// playing on a new source whenever none is free.
    /// </summary>
    public static void PlaySound(ESoundName soundName, float soundVariationMultiplier = 1f, float volumeMultiplier = 1f)
    {
        SoundAudioSource source = _soundAudioSources.Find(soundSource => soundSource.IsAvailable);

        if (source == null)
        {
            source = Instantiate(_instance._soundAudioSourcePrefab, _instance.transform);
            _soundAudioSources.Add(source);
        }

        float pitch = 1f + Random.Range(-_instance._pitchVariation, _instance._pitchVariation) * soundVariationMultiplier;
        source.PlaySound(Array.Find(_instance._soundClips, soundClip => soundClip.Name == soundName).Clip, volumeMultiplier, pitch);
    }
    #endregion
}
