using UnityEngine;

/// <summary>
/// Plays the mission's music as layers kept in sync: the base layer always sounds, the mid layer
/// joins during the day, the excited layer too when the town holds at least
/// GameParameters.MusicExcitedThreshold people, and the crowd ambiance grows as the camera zooms in.
/// </summary>
public class MusicManager : Singleton<MusicManager>
{
    #region Editor
    [Header("Sources")]
    [SerializeField] private AudioSource _musicBaseSource;
    [SerializeField] private AudioSource _musicMidSource;
    [SerializeField] private AudioSource _musicExcitedSource;
    [SerializeField] private AudioSource _ambianceCrowdSource;
    #endregion

    private static bool _isDaytime;


    #region Managers
    /// <summary>
    /// A sandbox draws one of its track sets at random, a mission plays its own tracks. Every
    /// layer starts at once, so they stay in sync, with the calm mix first.
    /// </summary>
    public static void Initialize()
    {
        MusicTrack[] tracks = MissionParameters.IsSandbox
            ? MissionParameters.SandboxMusicTracks[Random.Range(0, MissionParameters.SandboxMusicTracks.Length)].Tracks
            : MissionParameters.MusicTracks;

        foreach (MusicTrack track in tracks)
        {
            AudioSource source = _instance.GetSource(track.Name);
            source.clip = track.Clip;
            source.loop = true;
            source.Play();
        }

        SetCalmMusic();
    }
    #endregion


    #region Music
    public static void SetDaytimeMusic()
    {
        _isDaytime = true;
        RefreshDaytimeAmbiance();
    }

    public static void SetCalmMusic()
    {
        _isDaytime = false;
        RefreshDaytimeAmbiance();
    }

    /// <summary>
    /// Outside the day only the base layer sounds, whatever the zoom: 0 at the widest zoom, full
    /// crowd at the closest.
    /// </summary>
    public static void RefreshDaytimeAmbiance()
    {
        _instance._musicMidSource.volume = _isDaytime ? 1f : 0f;
        _instance._musicExcitedSource.volume = _isDaytime && StreetManager.TotalPeople >= GameParameters.MusicExcitedThreshold ? 1f : 0f;
        _instance._ambianceCrowdSource.volume = _isDaytime ? CameraMover.ZoomedRatio : 0f;
    }

    private AudioSource GetSource(EMusicName musicName)
    {
        return musicName switch
        {
            EMusicName.MusicBase => _musicBaseSource,
            EMusicName.MusicMid => _musicMidSource,
            EMusicName.MusicExcited => _musicExcitedSource,
            _ => _ambianceCrowdSource,
        };
    }
    #endregion
}
