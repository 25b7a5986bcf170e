using UnityEngine;

/// <summary>
/// Music of the menu scene: the end scene's fades, faded in as soon as the menu starts, faded out
/// before another scene loads.
/// </summary>
public class MenuMusicManager : EndMenuMusicManager
{
    private void Start()
    {
        FadeIn();
    }
}
