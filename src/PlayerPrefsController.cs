using UnityEngine;

/// <summary>
/// Display, language, volume and cursor-speed preferences, kept in PlayerPrefs outside the JSON
/// saves. Volumes and cursor speed are indexes into the settings panel's level arrays, so their
/// defaults must be valid indexes there.
/// </summary>
public static class PlayerPrefsController
{
    #region Keys
    private const string KEY_FULLSCREEN = "IsFullScreen";
    private const string KEY_HAS_SET_RESOLUTION = "HasSetResolution";
    private const string KEY_RESOLUTION_INDEX = "ResolutionIndex";
    private const string KEY_HAS_SET_LANGUAGE = "HasSetLanguage";
    private const string KEY_LANGUAGE_INDEX = "LanguageIndex";
    private const string KEY_MUSIC_VOLUME = "MusicVolume";
    private const string KEY_SOUNDS_VOLUME = "SoundsVolume";
    private const string KEY_CURSOR_SPEED = "CursorSpeed";
    #endregion


    #region Defaults
    /// <summary>
    /// Index 4 of the volume levels and index 2 of the cursor speed multipliers: the panel's arrays
    /// need at least 5 and 3 entries.
    /// </summary>
    private const int DEFAULT_VOLUME = 4;
    private const int DEFAULT_CURSOR_SPEED = 2;
    #endregion


    #region Properties
    public static bool IsFullScreen => PlayerPrefs.GetInt(KEY_FULLSCREEN, 1) == 1;
    public static bool HasSetResolution => PlayerPrefs.GetInt(KEY_HAS_SET_RESOLUTION, 0) == 1;
    public static int ResolutionIndex => PlayerPrefs.GetInt(KEY_RESOLUTION_INDEX, 0);
    public static bool HasSetLanguage => PlayerPrefs.GetInt(KEY_HAS_SET_LANGUAGE, 0) == 1;
    public static int LanguageIndex => PlayerPrefs.GetInt(KEY_LANGUAGE_INDEX, 0);
    public static int MusicVolume => PlayerPrefs.GetInt(KEY_MUSIC_VOLUME, DEFAULT_VOLUME);
    public static int SoundsVolume => PlayerPrefs.GetInt(KEY_SOUNDS_VOLUME, DEFAULT_VOLUME);
    public static int CursorSpeed => PlayerPrefs.GetInt(KEY_CURSOR_SPEED, DEFAULT_CURSOR_SPEED);
    #endregion


    #region Setters
    public static void SetFullScreen(bool value) => PlayerPrefs.SetInt(KEY_FULLSCREEN, value ? 1 : 0);
    public static void SetHasSetResolution(bool value) => PlayerPrefs.SetInt(KEY_HAS_SET_RESOLUTION, value ? 1 : 0);
    public static void SetResolutionIndex(int index) => PlayerPrefs.SetInt(KEY_RESOLUTION_INDEX, index);
    public static void SetHasSetLanguage(bool value) => PlayerPrefs.SetInt(KEY_HAS_SET_LANGUAGE, value ? 1 : 0);
    public static void SetLanguageIndex(int index) => PlayerPrefs.SetInt(KEY_LANGUAGE_INDEX, index);
    public static void SetMusicVolume(int level) => PlayerPrefs.SetInt(KEY_MUSIC_VOLUME, level);
    public static void SetSoundsVolume(int level) => PlayerPrefs.SetInt(KEY_SOUNDS_VOLUME, level);
    public static void SetCursorSpeed(int level) => PlayerPrefs.SetInt(KEY_CURSOR_SPEED, level);
    #endregion


    #region Reset
    /// <summary>
    /// Deletes every preference, so each reads its default again.
    /// </summary>
    public static void ResetAllPlayerPrefs() => PlayerPrefs.DeleteAll();
    #endregion
}
