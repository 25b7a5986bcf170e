/*
 * Shows and applies the player's settings. RefreshSettings copies stored values into the toggles,
 * dropdowns and bar widgets without firing their callbacks, and applies them to the screen,
 * cursor, audio mixers and locale. Button and dropdown handlers write a new value to
 * PlayerPrefsController or SettingsManager and then call the matching refresh, so the display and
 * the effect change together. Volumes and cursor speed are stored as indexes into the serialized
 * _volumeLevels and _cursorSpeedMultipliers arrays, and closing the panel calls
 * SaveManager.SaveGlobal.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;


public class MenuPanelSettings : MenuPanel
{
    /// <summary>
    /// Resolutions whose width is under 1.59 times their height are hidden: 1920x1080 stays (1080 ×
    /// 1.59 = 1717.2, which does not exceed 1920), while 1280x1024 is dropped (1628.16 &gt; 1280).
    /// </summary>
    private const float MIN_RESOLUTION_RATIO = 1.59f;

    private const string SOUNDS_MIXER_PARAM = "SoundsVolume";
    private const string MUSIC_MIXER_PARAM = "MusicVolume";

    /// <summary>
    /// Holds the accepted resolutions in dropdown order, so a dropdown index picks the entry at the
    /// same position here.
    /// </summary>
    private readonly List<Resolution> _resolutions = new List<Resolution>();

    // Data
    [Header("Data")]
    [SerializeField] private float[] _volumeLevels;
    /// <summary>
    /// Indexed by PlayerPrefsController.CursorSpeed; its length sets the highest step the up button
    /// can reach.
    /// </summary>
    [SerializeField] private float[] _cursorSpeedMultipliers;

    [Header("References")]
    [SerializeField] private Toggle _toggleFullscreen;
    [SerializeField] private TMP_Dropdown _resolutionDropdown;
    [SerializeField] private TMP_Dropdown _languageDropdown;
    [SerializeField] private VolumeBars _musicBars;
    [SerializeField] private VolumeBars _soundsBars;
    [SerializeField] private AudioMixer _musicMixer;
    [SerializeField] private AudioMixer _soundMixer;
    [SerializeField] private VolumeBars _cursorSpeedBars;
    [SerializeField] private Toggle _toggleVillagerFollow;
    [SerializeField] private Toggle _toggleVillagerZoom;
    [SerializeField] private Toggle _toggleVillagerPause;
    [SerializeField] private Toggle _toggleBigCursor;

    public override void Open()
    {
        base.Open();

        RefreshSettings();
    }

    public override void Close()
    {
        base.Close();

        // Every close writes the global save once, after base.Close has disabled the buttons and
        // fired the close trigger.
        SaveManager.SaveGlobal();
    }

    public void RefreshSettings()
    {
        // SetIsOnWithoutNotify keeps the toggle callbacks, which write settings, from firing while
        // values are only being shown.
        _toggleVillagerFollow.SetIsOnWithoutNotify(SettingsManager.IsVillagerClickFollow);
        _toggleVillagerZoom.SetIsOnWithoutNotify(SettingsManager.IsVillagerClickZoom);
        _toggleVillagerPause.SetIsOnWithoutNotify(SettingsManager.IsVillagerClickPause);

        RefreshCursorSize();
        RefreshCursorSpeed();
        RefreshFullScreen();
        RefreshResolutions();
        // Languages are filled by a coroutine because the locale list is read only after
        // LocalizationSettings finishes initializing.
        StartCoroutine(WaitAndRefreshLanguages());
        RefreshMusicVolume();
        RefreshSoundsVolume();
    }

    private void RefreshCursorSize()
    {
        _toggleBigCursor.SetIsOnWithoutNotify(SettingsManager.IsBigCursor);

        CursorManager.RefreshCursorSize();
    }

    private void RefreshFullScreen()
    {
        _toggleFullscreen.SetIsOnWithoutNotify(PlayerPrefsController.IsFullScreen);

        // Applied at every refresh, so the stored flag wins over the current screen state.
        Screen.fullScreen = PlayerPrefsController.IsFullScreen;
    }

    private void RefreshResolutions()
    {
        Resolution[] resolutions = Screen.resolutions;
        List<string> resolutionsNames = new List<string>();

        int previousWidth = 0;
        int previousHeight = 0;

        _resolutions.Clear();

        int count = 0;
        foreach (Resolution resolution in resolutions)
        {
            // Only the previous accepted entry is compared, so a repeated size is skipped only
            // when it is adjacent, as with one size listed at several refresh rates.
            if (previousWidth == resolution.width && previousHeight == resolution.height)
            {
                continue;
            }

            if (resolution.height * MIN_RESOLUTION_RATIO > resolution.width)
            {
                continue;
            }

            _resolutions.Add(resolution);
            resolutionsNames.Add(string.Format("{0} x {1}", resolution.width, resolution.height));

            previousWidth = resolution.width;
            previousHeight = resolution.height;

            // Until the user picks one, the index follows the current screen resolution. The
            // fallback after the loop then overrides it with the last entry.
            if (!PlayerPrefsController.HasSetResolution && resolution.width == Screen.currentResolution.width && resolution.height == Screen.currentResolution.height)
            {
                PlayerPrefsController.SetResolutionIndex(count);
            }

            count += 1;
        }

        // With nothing accepted, a 1920x1080 entry is added so that _resolutions[count - 1] below
        // is valid.
        if (count == 0)
        {
            Resolution resolution = new Resolution();
            resolution.width = 1920;
            resolution.height = 1080;
            _resolutions.Add(resolution);

            count = 1;
        }

        if (!PlayerPrefsController.HasSetResolution)
        {
            PlayerPrefsController.SetResolutionIndex(count - 1);

            Screen.SetResolution(_resolutions[count - 1].width, _resolutions[count - 1].height, PlayerPrefsController.IsFullScreen);
        }

        _resolutionDropdown.ClearOptions();
        _resolutionDropdown.AddOptions(resolutionsNames);

        // A stored index past the end of the list is clamped to the last option, or to 0 when the
        // list is empty.
        if (PlayerPrefsController.ResolutionIndex >= resolutionsNames.Count)
        {
            PlayerPrefsController.SetResolutionIndex(Mathf.Max(resolutionsNames.Count - 1, 0));
        }
        _resolutionDropdown.value = PlayerPrefsController.ResolutionIndex;
        _resolutionDropdown.RefreshShownValue();
    }

    private IEnumerator WaitAndRefreshLanguages()
    {
        yield return LocalizationSettings.InitializationOperation;

        RefreshLanguages();
    }

    private void RefreshLanguages()
    {
        List<string> languagesNames = new List<string>();

        for (int i = 0; i < LocalizationSettings.AvailableLocales.Locales.Count; i++)
        {
            Locale locale = LocalizationSettings.AvailableLocales.Locales[i];
            // The active locale's index is recorded only until the player picks a language; after
            // that the stored choice is kept.
            if (LocalizationSettings.SelectedLocale == locale && !PlayerPrefsController.HasSetLanguage)
            {
                PlayerPrefsController.SetLanguageIndex(i);
            }

            languagesNames.Add(LocalizationManager.GetLocalizedLocale(locale.name));
        }

        _languageDropdown.ClearOptions();
        _languageDropdown.AddOptions(languagesNames);

        if (PlayerPrefsController.LanguageIndex >= languagesNames.Count)
        {
            PlayerPrefsController.SetLanguageIndex(Mathf.Max(languagesNames.Count - 1, 0));
        }
        _languageDropdown.value = PlayerPrefsController.LanguageIndex;
        _languageDropdown.RefreshShownValue();
    }

    private void MusicDown()
    {
        // Clamping keeps the index within _volumeLevels: with 5 levels, pressing up at 4 stays at
        // 4 and pressing down at 0 stays at 0.
        PlayerPrefsController.SetMusicVolume(Mathf.Clamp(PlayerPrefsController.MusicVolume - 1, 0, _volumeLevels.Length - 1));
        RefreshMusicVolume();
    }

    private void MusicUp()
    {
        PlayerPrefsController.SetMusicVolume(Mathf.Clamp(PlayerPrefsController.MusicVolume + 1, 0, _volumeLevels.Length - 1));
        RefreshMusicVolume();
    }

    private void SoundsDown()
    {
        PlayerPrefsController.SetSoundsVolume(Mathf.Clamp(PlayerPrefsController.SoundsVolume - 1, 0, _volumeLevels.Length - 1));
        RefreshSoundsVolume();
    }

    private void SoundsUp()
    {
        PlayerPrefsController.SetSoundsVolume(Mathf.Clamp(PlayerPrefsController.SoundsVolume + 1, 0, _volumeLevels.Length - 1));
        RefreshSoundsVolume();
    }

    private void RefreshMusicVolume()
    {
        int volume = PlayerPrefsController.MusicVolume;
        _musicBars.SetBars(volume);

        // The mixer parameter gets the level stored at that index, not the index itself.
        _musicMixer.SetFloat(MUSIC_MIXER_PARAM, _volumeLevels[volume]);
    }

    private void RefreshSoundsVolume()
    {
        int volume = PlayerPrefsController.SoundsVolume;
        _soundsBars.SetBars(volume);

        _soundMixer.SetFloat(SOUNDS_MIXER_PARAM, _volumeLevels[volume]);
    }

    private void CursorSpeedDown()
    {
        PlayerPrefsController.SetCursorSpeed(Mathf.Clamp(PlayerPrefsController.CursorSpeed - 1, 0, _cursorSpeedMultipliers.Length - 1));
        RefreshCursorSpeed();
    }

    private void CursorSpeedUp()
    {
        PlayerPrefsController.SetCursorSpeed(Mathf.Clamp(PlayerPrefsController.CursorSpeed + 1, 0, _cursorSpeedMultipliers.Length - 1));
        RefreshCursorSpeed();
    }

    private void RefreshCursorSpeed()
    {
        int speed = PlayerPrefsController.CursorSpeed;
        _cursorSpeedBars.SetBars(speed);

        // As with volume, the stored step is turned into a multiplier through the serialized array
        // before CursorManager receives it.
        CursorManager.SetCursorSpeedMultiplier(_cursorSpeedMultipliers[speed]);
    }

    public void OnFullscreenToggle(bool value)
    {
        PlayerPrefsController.SetFullScreen(value);
        // The refresh both mirrors the value on the toggle and applies it to Screen.fullScreen.
        RefreshFullScreen();
    }

    public void OnResolutionDropdownValueSelected(int index)
    {
        PlayerPrefsController.SetResolutionIndex(index);
        // Marking the choice stops RefreshResolutions from later overriding it with the current or
        // last resolution.
        PlayerPrefsController.SetHasSetResolution(true);

        // The stored fullscreen mode is kept when the size changes.
        Screen.SetResolution(_resolutions[index].width, _resolutions[index].height, PlayerPrefsController.IsFullScreen);
    }

    public void OnLanguageDropdownValueSelected(int index)
    {
        PlayerPrefsController.SetLanguageIndex(index);
        PlayerPrefsController.SetHasSetLanguage(true);

        // The dropdown index maps straight onto AvailableLocales, since RefreshLanguages builds
        // the options in that order.
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[index];
    }

    public void OnMusicDownClicked()
    {
        MusicDown();
    }

    public void OnMusicUpClicked()
    {
        MusicUp();
    }

    public void OnSoundsDownClicked()
    {
        SoundsDown();
    }

    public void OnSoundsUpClicked()
    {
        SoundsUp();
    }

    // Cursor speed
    public void OnCursorSpeedDownClicked()
    {
        CursorSpeedDown();
    }

    public void OnCursorSpeedUpClicked()
    {
        CursorSpeedUp();
    }

    // Accessibility
    public void OnToggleVillagerFollow(bool value)
    {
        // These accessibility toggles only store the flag; unlike the big cursor toggle, they need
        // no refresh here.
        SettingsManager.SetIsVillagerClickFollow(value);
    }

    public void OnToggleVillagerZoom(bool value)
    {
        SettingsManager.SetIsVillagerClickZoom(value);
    }

    public void OnToggleVillagerPause(bool value)
    {
        SettingsManager.SetIsVillagerClickPause(value);
    }

    public void OnToggleBigCursor(bool value)
    {
        SettingsManager.SetIsBigCursor(value);
        // Refreshing updates the toggle and tells CursorManager to apply the new size.
        RefreshCursorSize();
    }
}
