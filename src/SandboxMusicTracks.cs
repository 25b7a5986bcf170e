/// <summary>
/// A full set of music layers for a sandbox; the MusicManager draws one set at random per load.
/// </summary>
[System.Serializable]
public struct SandboxMusicTracks
{
    public MusicTrack[] Tracks;
}
