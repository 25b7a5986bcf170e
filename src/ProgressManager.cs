/*
 * Keeps, per mission, whether its main and its optional objectives are complete, in two static
 * dictionaries keyed by mission name. LoadSave fills them from the global save, PrepareSaveData
 * turns them back into a list for the save file, and the getters and SetMissionProgress read and
 * write them during play. Each write path in this class sets both dictionaries for the same
 * mission, which PrepareSaveData depends on.
 */
using System;
using System.Collections.Generic;

public class ProgressManager : SingletonMultiScene<ProgressManager>
{
    private static readonly Dictionary<EMissionName, bool> _missionsProgressMain = new Dictionary<EMissionName, bool>();
    private static readonly Dictionary<EMissionName, bool> _missionsProgressOptional = new Dictionary<EMissionName, bool>();

    #region Global
    public static void LoadSave()
    {
        ProgressManagerSaveData progressManagerSaveData = SaveManager.GlobalSaveData.ProgressManagerSaveData;

        // A save without mission data leaves the dictionaries as they are. Entries are
        // overwritten, not cleared first, so a mission absent from the save keeps whatever value
        // it already had.
        if (progressManagerSaveData.MissionsProgress != null)
        {
            foreach (MissionProgressSaveData m in progressManagerSaveData.MissionsProgress)
            {
                _missionsProgressMain[m.MissionName] = m.CompletedMain;
                _missionsProgressOptional[m.MissionName] = m.CompletedOptional;
            }
        }
    }

    public static ProgressManagerSaveData PrepareSaveData()
    {
        ProgressManagerSaveData progressManagerSaveData = new ProgressManagerSaveData
        {
            MissionsProgress = new List<MissionProgressSaveData>()
        };

        // Walks the main keys and indexes the optional dictionary with the same key. This only
        // works while both dictionaries hold the same set of missions; otherwise the lookup throws
        // KeyNotFoundException.
        foreach (EMissionName m in _missionsProgressMain.Keys)
        {
            MissionProgressSaveData missionProgressSaveData = new MissionProgressSaveData
            {
                MissionName = m,
                CompletedMain = _missionsProgressMain[m],
                CompletedOptional = _missionsProgressOptional[m]
            };

            progressManagerSaveData.MissionsProgress.Add(missionProgressSaveData);
        }

        return progressManagerSaveData;
    }
    #endregion


    #region Progress
    public static bool GetMissionProgressMain(EMissionName missionName)
    {
        // A mission with no entry yet counts as not completed rather than throwing.
        return _missionsProgressMain.ContainsKey(missionName) && _missionsProgressMain[missionName];
    }

    public static bool GetMissionProgressOptional(EMissionName missionName)
    {
        return _missionsProgressOptional.ContainsKey(missionName) && _missionsProgressOptional[missionName];
    }

    public static void SetMissionProgress(EMissionName missionName, bool isMainCompleted, bool isOptionalCompleted)
    {
        _missionsProgressMain[missionName] = isMainCompleted;
        // Optional completion is sticky. If the stored value is true and the caller passes false,
        // the result is still true. Main completion is simply overwritten with whatever is passed.
        _missionsProgressOptional[missionName] = isOptionalCompleted || (_missionsProgressOptional.ContainsKey(missionName) && _missionsProgressOptional[missionName]);
    }
    #endregion
}
