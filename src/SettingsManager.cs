/*
 * Holds four player interface settings in static fields, each exposed through a read-only property
 * and a setter. SetDefaultValues gives their starting values, with only villager-click follow
 * turned on. LoadSave copies all four from the global save and PrepareSaveData copies them back
 * out. As a plain static class it needs no scene object.
 */
using UnityEngine;

public static class SettingsManager
{
    #region Properties - Private Fields
    private static bool _isVillagerClickZoom;
    public static bool IsVillagerClickZoom => _isVillagerClickZoom;

    private static bool _isVillagerClickPause;
    public static bool IsVillagerClickPause => _isVillagerClickPause;

    private static bool _isVillagerClickFollow;
    public static bool IsVillagerClickFollow => _isVillagerClickFollow;

    private static bool _isBigCursor;
    public static bool IsBigCursor => _isBigCursor;
    #endregion


    #region Initialization
    public static void SetDefaultValues()
    {
        _isVillagerClickZoom = false;
        _isVillagerClickPause = false;
        _isVillagerClickFollow = true;
        _isBigCursor = false;
    }
    #endregion


    #region Setters
    public static void SetIsVillagerClickZoom(bool status)
    {
        _isVillagerClickZoom = status;
    }

    public static void SetIsVillagerClickPause(bool status)
    {
        _isVillagerClickPause = status;
    }

    public static void SetIsVillagerClickFollow(bool status)
    {
        _isVillagerClickFollow = status;
    }

    public static void SetIsBigCursor(bool status)
    {
        _isBigCursor = status;
    }
    #endregion


    #region Global
    public static void LoadSave()
    {
        // All four fields are overwritten from the save, so values set by SetDefaultValues or a
        // setter before this call are replaced.
        SettingsSaveData settingsSaveData = SaveManager.GlobalSaveData.SettingsSaveData;

        _isVillagerClickZoom = settingsSaveData.IsVillagerClickZoom;
        _isVillagerClickPause = settingsSaveData.IsVillagerClickPause;
        _isVillagerClickFollow = settingsSaveData.IsVillagerClickFollow;
        _isBigCursor = settingsSaveData.IsBigCursor;
    }

    public static SettingsSaveData PrepareSaveData()
    {
        return new SettingsSaveData
        {
            IsVillagerClickZoom = _isVillagerClickZoom,
            IsVillagerClickPause = _isVillagerClickPause,
            IsVillagerClickFollow = _isVillagerClickFollow,
            IsBigCursor = _isBigCursor
        };
    }
    #endregion
}
