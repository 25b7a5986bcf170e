// Saves, progress and achievements: what one run writes and the next one reads back.
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>The save files where the game keeps them.</summary>
static class Saves
{
    /// <summary>
    /// Read and WriteMission join these names to Application.persistentDataPath, where the game
    /// keeps its saves.
    /// </summary>
    public const string Mission = "RELEASEmissionsavedata.json", Global = "RELEASEglobalsavedata.json",
        Builder = "RELEASEsandboxbuildersavedata.json", Planner = "RELEASEsandboxplannersavedata.json";

    /// <summary>
    /// JsonUtility fills a new T from the file's text. If the file is missing, File.ReadAllText
    /// throws and the test fails.
    /// </summary>
    public static T Read<T>(string file) => JsonUtility.FromJson<T>(File.ReadAllText(Path.Combine(Application.persistentDataPath, file)));

    /// <summary>The mission's default save with these people in its street, as the mission save: the objectives are
    /// checked on its first day.</summary>
    public static void WriteMission(EMissionName mission, params (EClientType Type, int People)[] people)
    {
        // The default save is looked up by the mission name plus "DefaultSave", for example
        // Mission2DefaultSave. Its people list is replaced, so the street holds exactly the groups
        // given here.
        var save = ((MissionDefaultSave)Host.Data[mission + "DefaultSave"]).SaveData;
        save.StreetManagerSaveData.People = people.Select(p => new PeopleSaveData { ClientType = p.Type, People = p.People }).ToList();
        File.WriteAllText(Path.Combine(Application.persistentDataPath, Mission), JsonUtility.ToJson(save));
    }
}

public class SaveTests : GameTest
{
    /// <summary>
    /// A failed lookup counts as not achieved; only a successful read with the flag set returns
    /// true.
    /// </summary>
    static bool Achieved(EAchievementName name) => SteamUserStats.GetAchievement(name.ToString(), out bool achieved) && achieved;

    [Fact]
    public void Saves_MissionSettingsAndSandbox()
    {
        StartMission(1);
        Click("PopupButton");
        Place();
        PlayDay();
        var mission = Saves.Read<MissionSaveData>(Saves.Mission);
        // NextDay saves on the new day. The file therefore holds day 2, the single placed building
        // and the money the running game has.
        Assert.Equal((EMissionName.Mission1, 2, 1, MoneyManager.Money), (mission.MissionName, mission.GameManagerSaveData.Day,
            mission.StreetManagerSaveData.Buildings.Count, mission.MoneyManagerSaveData.Money));
        Click("SettingsButton");
        Click("GameSettingsButton");
        Click("toggleVillagerPause");
        Click("SettingsBack");
        // Closing the settings in the game scene writes the global save as well.
        Assert.True(Saves.Read<GlobalSaveData>(Saves.Global).SettingsSaveData.IsVillagerClickPause);

        Restart();
        Assert.True(SettingsManager.IsVillagerClickPause);
        Click("ContinueButton");
        ToManagement("IntroStart");
        // Place with no arrow clicks takes the first card, a young house here. Its ten people come
        // back with the building on continue.
        Assert.Equal((2, mission.MoneyManagerSaveData.Money, 10), (GameManager.Day, MoneyManager.Money, StreetManager.TotalPeople));
        Assert.Equal(EBuildingType.HouseYoung, StreetManager.Buildings.Single().Data.BuildingType);

        Restart();
        StartSandbox("Builder");
        Place();
        Place(); // the sandbox builder places as many as it likes
        PlayDay();
        // Money is read after the day so the reload is compared with the sandbox's saved value.
        int money = MoneyManager.Money;
        Restart();
        Click("SandboxButton");
        Click("SandboxBuilderContinue");
        ToManagement("IntroSandboxStart");
        Assert.Equal((2, 2, money), (GameManager.Day, StreetManager.Buildings.Count, MoneyManager.Money));
    }

    [Fact]
    public void Achievements()
    {
        SteamUserStats.SetStat("stat_trash", 300); // from earlier plays: Steam keeps the stats
        Restart();
        StartSandbox("Builder");
        Place();
        Click("startDayButton");
        // Trash shows up during the day. One click adds 1 to stat_trash, taking it from 300 to
        // 301, past the achievement's target.
        Until(() => One<Trash>() != null);
        Assert.False(Achieved(EAchievementName.ACHIEVEMENT_TRASH));
        Click(One<Trash>());
        Assert.True(Achieved(EAchievementName.ACHIEVEMENT_TRASH));
        SteamUserStats.GetStat("stat_trash", out int trash);
        Assert.Equal(301, trash);
    }

    [Fact]
    public void Achievements_StatsPassTheirTargetAndWinsUnlockTheirOwn()
    {
        // Stats are checked when a run starts. At 100 the cats achievement stays locked; at 101 it
        // unlocks after a Restart and a few frames.
        SteamUserStats.SetStat("stat_cats", 100);
        Restart();
        Frames(5);
        Assert.False(Achieved(EAchievementName.ACHIEVEMENT_CATS)); // the target itself is not enough
        SteamUserStats.SetStat("stat_cats", 101);
        // Thirty young and five old villagers meet Mission2's main objective but not its optional
        // one, as the checks below expect.
        Saves.WriteMission(EMissionName.Mission2, (EClientType.Young, 30), (EClientType.Old, 5));
        Restart();
        Frames(5);
        Assert.True(Achieved(EAchievementName.ACHIEVEMENT_CATS));

        Click("ContinueButton");
        ToManagement("IntroStart");
        // The main win unlocks its own achievement together with ACHIEVEMENT_TANUKI and
        // ACHIEVEMENT_BIKERS. Mission 1 was never won in this folder, so its achievement stays
        // locked.
        Assert.True(Achieved(EAchievementName.ACHIEVEMENT_MISSION_2_MAIN) && Achieved(EAchievementName.ACHIEVEMENT_TANUKI) && Achieved(EAchievementName.ACHIEVEMENT_BIKERS));
        Assert.False(Achieved(EAchievementName.ACHIEVEMENT_MISSION_1_MAIN) || Achieved(EAchievementName.ACHIEVEMENT_MISSION_2_OPTIONAL));
    }

    [Fact]
    public void Progress_EachMissionUnlocksTheNextAndOptionalsStay()
    {
        ProgressManager.SetMissionProgress(EMissionName.Mission2, true, true);
        // The second call reports no optional, yet the optional checkmark below stays set, so a
        // later result without it does not clear it.
        ProgressManager.SetMissionProgress(EMissionName.Mission2, true, false); // played again without the optional
        SaveManager.SaveGlobal();
        Restart();
        Click("MissionsButton");
        // Mission2 is marked won without Mission1; this opens Mission3, while Mission4 stays
        // locked.
        Assert.True(Shown("Mission1Unlocked") && !Shown("Mission2Unlocked") && Shown("Mission3Unlocked") && !Shown("Mission4Unlocked"));
        var window = Find("Mission2").GetComponent<MissionLaunchWindow>();
        Assert.Equal(UIParameters.CheckMissionOptionalYes, Field<UnityEngine.UI.Image>(window, "_checkmarkOptional").sprite);
    }

    [Fact]
    public void Settings_LostUntilTheGlobalSaveIsWritten()
    {
        Click("SettingsButton");
        Click("MusicUp");
        Click("toggleVillagerFollow");
        Restart(); // the panel was never closed: no global save, so this run starts as a fresh install
        // A fresh install starts music at level 4, so the MusicUp was lost together with the
        // unsaved settings.
        Assert.Equal(4, PlayerPrefsController.MusicVolume);
        Assert.True(SettingsManager.IsVillagerClickFollow);
    }

    [Fact]
    public void MissingMissionSave_StartsFromTheDefaultSave()
    {
        Saves.WriteMission(EMissionName.Mission3, (EClientType.Young, 1));
        Restart();
        Assert.True(Shown("ContinueButton"));
        // With the file deleted, the next run shows Play again instead of Continue.
        File.Delete(Path.Combine(Application.persistentDataPath, Saves.Mission));
        Restart();
        Click("PlayButton");
        ToManagement("IntroStart");
        // Play starts a fresh Mission1 on day 1 with 100 money and no people. Once loaded, it is
        // written back as the mission save.
        Assert.Equal((EMissionName.Mission1, 1, 100, 0), (MissionParameters.CurrentMissionName, GameManager.Day, MoneyManager.Money, StreetManager.TotalPeople));
        Assert.Equal(EMissionName.Mission1, Saves.Read<MissionSaveData>(Saves.Mission).MissionName);
    }

    [Fact]
    public void SandboxSaves_AreSeparate()
    {
        StartMission(1);
        Restart();
        StartSandbox("Builder");
        Restart();
        StartSandbox("Planner");
        Assert.Equal(EMissionName.SandboxBuilder, Saves.Read<MissionSaveData>(Saves.Builder).MissionName);
        Assert.Equal(EMissionName.SandboxPlanner, Saves.Read<MissionSaveData>(Saves.Planner).MissionName);
        // Each mode writes its own file, so starting both sandboxes leaves the Mission1 save in
        // place.
        Assert.Equal(EMissionName.Mission1, Saves.Read<MissionSaveData>(Saves.Mission).MissionName);

        Restart();
        Click("SandboxButton");
        Click("SandboxPlannerContinue");
        ToManagement("IntroSandboxStart");
        // The planner loads as its own mode with 1000 money, unlike Mission1's 100, which shows
        // that the mission save was not read.
        Assert.Equal((EMissionName.SandboxPlanner, 1000), (MissionParameters.CurrentMissionName, MoneyManager.Money));
    }
}
