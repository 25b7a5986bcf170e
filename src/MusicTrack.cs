using UnityEngine;

/// <summary>
/// One layer of a mission's music: the clip that the MusicManager source of that name plays.
/// </summary>
[System.Serializable]
public struct MusicTrack
{
    public EMusicName Name;
    public AudioClip Clip;
}
