/*
 * Reads and writes the game's JSON save files under Application.persistentDataPath with
 * JsonUtility. There is one global file for settings and progress, and one mission file per slot:
 * the shared mission slot or either sandbox slot. Global data is loaded in Awake, while mission
 * data is loaded on request. Saving first rebuilds the whole record from each manager's
 * PrepareSaveData, then overwrites the file chosen from MissionParameters' current mission.
 */
using System.IO;
using UnityEngine;

public class SaveManager : SingletonMultiScene<SaveManager>
{
    private static GlobalSaveData _globalSaveData;
    private static MissionSaveData _missionSaveData;
    /// <summary>
    /// Set to true by a successful mission load; nothing here sets it back to false.
    /// </summary>
    private static bool _hasLoadedMissionSave = false;

    private static string GlobalSavePath => Application.persistentDataPath + "/RELEASEglobalsavedata.json";
    private static string MissionSavePath => Application.persistentDataPath + "/RELEASEmissionsavedata.json";
    private static string SandboxBuilderSavePath => Application.persistentDataPath + "/RELEASEsandboxbuildersavedata.json";
    private static string SandboxPlannerSavePath => Application.persistentDataPath + "/RELEASEsandboxplannersavedata.json";

    public static GlobalSaveData GlobalSaveData => _globalSaveData;
    public static MissionSaveData MissionSaveData => _missionSaveData;

    public static bool HasLoadedMissionSave => _hasLoadedMissionSave;

    protected override void Awake()
    {
        base.Awake();
        // Runs after base.Awake so settings and progress are restored as soon as this manager
        // wakes.
        LoadGlobalSave();
    }

    private void LoadGlobalSave()
    {
        if (File.Exists(GlobalSavePath))
        {
            string fileText = File.ReadAllText(GlobalSavePath);
            _globalSaveData = JsonUtility.FromJson<GlobalSaveData>(fileText);
            // Called after _globalSaveData is assigned, so GlobalSaveData already holds the parsed
            // file when these run.
            SettingsManager.LoadSave();
            ProgressManager.LoadSave();
        }
        else
        {
            // First-run path: defaults with villager click-follow turned on, default settings and
            // cleared player prefs; nothing is written to disk until SaveGlobal.
            _globalSaveData = new GlobalSaveData();
            _globalSaveData.SettingsSaveData.IsVillagerClickFollow = true;
            
            SettingsManager.SetDefaultValues();
            PlayerPrefsController.ResetAllPlayerPrefs();
        }
    }

    public static void SaveGlobal()
    {
        BuildGlobalSaveFile();
        
        string json = JsonUtility.ToJson(_globalSaveData);
        File.WriteAllText(GlobalSavePath, json);
    }

    private static void BuildGlobalSaveFile()
    {
        // Replaces the whole record, so any field not filled from the two managers is saved at its
        // default value.
        _globalSaveData = new GlobalSaveData() 
        {
            SettingsSaveData = SettingsManager.PrepareSaveData(),
            ProgressManagerSaveData = ProgressManager.PrepareSaveData(),
        };
    }

    public static void ResetGlobalSave()
    {
        // Unlike the first-run branch in LoadGlobalSave, this writes the default record to disk at
        // once.
        _globalSaveData = new GlobalSaveData();
        _globalSaveData.SettingsSaveData.IsVillagerClickFollow = true;
        
        string json = JsonUtility.ToJson(_globalSaveData);
        File.WriteAllText(GlobalSavePath, json);
        SettingsManager.SetDefaultValues();
        PlayerPrefsController.ResetAllPlayerPrefs();
    }
    
    public static void LoadPlayerMissionSave()
    {
        LoadPlayerSave(MissionSavePath);
    }

    private static void LoadPlayerSave(string savePath)
    {
        // A missing file only logs a warning and leaves the previous mission data and the load
        // flag as they were.
        if(File.Exists(savePath))
        {
            string fileText = File.ReadAllText(savePath);
            _missionSaveData = JsonUtility.FromJson<MissionSaveData>(fileText);
            _hasLoadedMissionSave = true;
        }
        else
        {
            Debug.LogWarning("Player Save does not exist!");
        }
    }
    
    public static void LoadDefaultMissionSave()
    {
        // Seeds the slot by serializing the current mission's default asset and writing it over
        // any existing save there. It then reads the file back, so _missionSaveData is a fresh
        // value parsed from JSON, not the asset's own data.
        string json = JsonUtility.ToJson(MissionParameters.DefaultSaveData.SaveData);
        // Each sandbox mission gets its own file; every other mission shares the single mission
        // file.
        string savePath = MissionParameters.CurrentMissionName switch
        {
            EMissionName.SandboxBuilder => SandboxBuilderSavePath,
            EMissionName.SandboxPlanner => SandboxPlannerSavePath,
            _ => MissionSavePath
        };

        File.WriteAllText(savePath, json);
        LoadPlayerSave(savePath);
    }

    public static void SaveMission()
    {
        BuildMissionSaveFile();
        
        string json = JsonUtility.ToJson(_missionSaveData);
        string savePath = MissionParameters.CurrentMissionName switch
        {
            EMissionName.SandboxBuilder => SandboxBuilderSavePath,
            EMissionName.SandboxPlanner => SandboxPlannerSavePath,
            _ => MissionSavePath
        };
        
        File.WriteAllText(savePath, json);
    }

    private static void BuildMissionSaveFile()
    {
        _missionSaveData = new MissionSaveData() 
        {
            MissionName = MissionParameters.CurrentMissionName,
            GameManagerSaveData = GameManager.PrepareSaveData(),
            MoneyManagerSaveData = MoneyManager.PrepareSaveData(),
            StreetManagerSaveData = StreetManager.PrepareSaveData(),
            ShopsManagerSaveData = ShopsManager.PrepareSaveData(),
            DailyStatsManagerSaveData = DailyStatsManager.PrepareSaveData(),
            ServicesManagerSaveData = ServicesManager.PrepareSaveData(),
            SatisfactionManagerSaveData = SatisfactionManager.PrepareSaveData(),
            ObjectivesManagerSaveData = ObjectivesManager.PrepareSaveData(),
            GameStatsManagerSaveData = GameStatsManager.PrepareSaveData(),
            DailyEventsManagerSaveData = DailyEventsManager.PrepareSaveData(),
        };
    }

    /// <summary>
    /// Only the shared mission file is deleted; the sandbox saves are kept.
    /// </summary>
    public static void DeleteMissionSave()
    {
        if (File.Exists(MissionSavePath))
        {
            File.Delete(MissionSavePath);
        }
    }

    public static bool HasSandboxBuilderSaveData()
    {
        return File.Exists(SandboxBuilderSavePath);
    }
    
    public static bool HasSandboxPlannerSaveData()
    {
        return File.Exists(SandboxPlannerSavePath);
    }

    public static void LoadPlayerSandboxBuilderSave()
    {
        LoadPlayerSave(SandboxBuilderSavePath);
    }
    
    public static void LoadPlayerSandboxPlannerSave()
    {
        LoadPlayerSave(SandboxPlannerSavePath);
    }
}
