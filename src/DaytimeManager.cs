/*
 * Runs the daytime phase. StartDaytime builds the day's interaction points, spawns villagers and
 * deals those points to them, places one hidden object, and schedules bike and cat spawn times.
 * While _isDayOngoing is set, Update advances _timer, tints the camera along the sky gradient, and
 * spawns bikes and cats as their sorted times pass. The day ends once the timer has reached
 * DayDuration and no villagers remain. EndDaytime then removes leftover hidden objects and trash,
 * saves satisfaction, reports stats and moves to the daily report. All state is static, so
 * Initialize must run first to create the per-type lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Manage events during the daytime.
/// </summary>
public class DaytimeManager : Singleton<DaytimeManager>
{
    //Variables
    [Header("Sky")]
    [SerializeField]
    private Gradient _skyGradient;

    [Header("Hidden Objects")]
    [SerializeField]
    private HiddenObject _hiddenObjectPrefab;
    [SerializeField]
    private Transform _hiddenObjectsHolder;

    [Header("Trash")]
    [SerializeField]
    private Trash _trashPrefab;
    [SerializeField]
    private Transform _trashHolder;

    [Header("Bikes and Cats")]
    [SerializeField]
    private Bike[] _bikePrefabs;
    [SerializeField]
    private Cat[] _catPrefabs;

    /// <summary>
    /// Today's shuffled interaction points per client type. The keys are created by Initialize, and
    /// later methods index the dictionary directly by type.
    /// </summary>
    private static readonly Dictionary<EClientType, List<InteractionPoint>> _dailyInteractions = new();

    /// <summary>
    /// Villagers spawned today per client type. PrepareVillagers clears and refills each list.
    /// </summary>
    private static readonly Dictionary<EClientType, List<Villager>> _dailyVillagers = new();

    /// <summary>
    /// Spawn times in seconds of _timer, sorted ascending so the update methods only need to test
    /// the first entry.
    /// </summary>
    private static readonly List<float> _bikeTimes = new();
    private static readonly List<float> _catTimes = new();

    /// <summary>
    /// Seconds elapsed in the current day. It stops growing once it reaches DayDuration, but the
    /// last frame's delta can carry it slightly past.
    /// </summary>
    private static float _timer;
    private static bool _isDayOngoing;

    /// <summary>
    /// Index in StreetManager.HiddenObjectSpots of the previous hidden object; -1 means there was
    /// none.
    /// </summary>
    private static int _lastHiddenObjectSpotIndex;

    //Properties
    public static float DayProgress
    {
        // Clamped to 1 because _timer can overshoot the duration. For example, 45 s into a 90 s
        // day gives 0.5.
        get { return _timer >= GameParameters.DayDuration ? 1 : _timer / GameParameters.DayDuration; }
    }

    public static int CurrentTrashCount
    {
        // Trash is counted as the live objects parented under the holder.
        get { return _instance._trashHolder.childCount; }
    }

    public static bool IsDayOngoing
    {
        get { return _isDayOngoing; }
    }

    //Methods
    public static void Initialize()
    {
        Camera.main.backgroundColor = _instance._skyGradient.Evaluate(0);
        _timer = 0;
        _isDayOngoing = false;
        // With -1, the first day's hidden object may use any spot.
        _lastHiddenObjectSpotIndex = -1;

        _dailyInteractions.Clear();
        // One empty list per existing client type, so later lookups by type find a list.
        foreach (EClientType eClientType in GameData.ExistingClientTypes)
        {
            _dailyInteractions[eClientType] = new List<InteractionPoint>();
        }

        _dailyVillagers.Clear();
        foreach (EClientType eClientType in GameData.ExistingClientTypes)
        {
            _dailyVillagers[eClientType] = new List<Villager>();
        }
    }

    /// <summary>
    /// Only resets the clock and sky; _isDayOngoing stays as it is until StartDaytime sets it.
    /// </summary>
    public static void NewDay()
    {
        _timer = 0;
        Camera.main.backgroundColor = _instance._skyGradient.Evaluate(0);
    }

    private void Update()
    {
        //Update daytime
        if (_isDayOngoing) { UpdateDay(); }
    }

    private void UpdateDay()
    {
        //Time progression
        if (_timer < GameParameters.DayDuration)
        {
            // Time, sky and HUD clock stop advancing at DayDuration, while the rest keeps running
            // until the villagers are gone.
            _timer += Time.deltaTime;
            UpdateBackgroundColor();
            HUDManager.RefreshTime();
        }

        //Stuff that projects in canvas mode should refresh even after day is ended
        HUDManager.RefreshSatisfaction();

        //Spawn stuff at specific times
        UpdateBikes();
        // Each call spawns at most one bike and one cat, so several times passed in one frame come
        // out over successive frames.
        UpdateCats();

        //End day
        if (_timer >= GameParameters.DayDuration && VillagersManager.RemainingVillagersCount == 0)
        {
            // Villagers still in the street keep the day open after the timer is full.
            EndDaytime();
        }
    }

    public static void StartDaytime()
    {
        _timer = 0;
        _isDayOngoing = true;
        HUDManager.SetDaytimeMode(true);
        MusicManager.SetDaytimeMusic();
        ShopsManager.RefreshShopsDailyValues();

        //Prepare day
        _instance.PrepareInteractions();
        // PrepareVillagers deals out _dailyInteractions, so PrepareInteractions must run before
        // it.
        _instance.PrepareVillagers();
        _instance.PrepareHiddenObjects();
        _instance.PrepareBikes();
        _instance.PrepareCats();

        //Tutorial
        if (GameManager.Day == 1)
        {
            // The pause flag stops time through TimeManager until the dialogue closes and resets
            // it.
            DialogueManager.StartDialogue(MissionParameters.TutoDialogue, null, false, true);
        }
    }

    private void EndDaytime()
    {
        _isDayOngoing = false;
        Camera.main.backgroundColor = _skyGradient.Evaluate(1);

        //Remove uncollected hidden objects
        foreach (Transform child in _hiddenObjectsHolder)
        {
            // Each hidden object still present at day end is destroyed and recorded as a missed
            // tanuki.
            Destroy(child.gameObject);
            GameStatsManager.MissTanuki();
        }

        _instance.CleanTrash();

        //UI mode
        MusicManager.SetCalmMusic();
        HUDManager.ShowSpeedButtons(false);
        HUDManager.SetUIActive();

        //Save
        SatisfactionManager.SaveStreetSatisfaction();

        //Report
        DailyStatsManager.EndDaytime();
        GameStatsManager.EndDaytime();
        AchievementsManager.EndDayTime();
        ObjectivesManager.CheckObjectives();
        // While the win animation plays, stats and objectives are still recorded, but the switch
        // to the daily report is skipped.
        if (!WinAnimationManager.IsPlayingAnimation) GameManager.ChangeState(EGameState.DailyReport);
    }

    private void UpdateBackgroundColor()
    {
        Camera.main.backgroundColor = _skyGradient.Evaluate(DayProgress);
    }

    /// <summary>
    /// For each client type, collects every shop's daily points plus 1 + People / 2 bonus street
    /// points. Integer division means 5 people give 3 bonus points.
    /// </summary>
    private void PrepareInteractions()
    {
        //Get shop interactions
        foreach (var kvp in _dailyInteractions)
        {
            EClientType eClientType = kvp.Key;
            kvp.Value.Clear();
            foreach (Shop shop in ShopsManager.Shops)
            {
                kvp.Value.AddRange(shop.GetDailyInteractionPoints(eClientType));
            }

            //Bonus interactions depending on the people count
            int bonusCount = 1 + StreetManager.People[eClientType] / 2;
            kvp.Value.AddRange(StreetManager.GetBonusInteractionPoints(bonusCount));
        }

        //Shuffle interactions
        foreach (EClientType eClientType in _dailyInteractions.Keys.ToArray())
        {
            // Ordering by a fresh random key per element shuffles the list. The keys are copied
            // first because the loop replaces dictionary entries.
            _dailyInteractions[eClientType] = _dailyInteractions[eClientType].OrderBy(x => UnityEngine.Random.value).ToList();
        }
    }

    /// <summary>
    /// Deals points one per villager, then spreads the rest at random. Example: 3 villagers and 7
    /// points gives points 0–2 to villagers 0–2, and points 3–6 each to a random villager. With 5
    /// villagers and 3 points, the last two villagers get none and the second loop does not run.
    /// </summary>
    private void PrepareVillagers()
    {
        //Spawn villagers
        foreach (var kvp in _dailyVillagers)
        {
            EClientType eClientType = kvp.Key;
            kvp.Value.Clear();
            if (StreetManager.People[eClientType] > 0)
            {
                //Spawn villagers in their spawn spot
                for (int i = 0; i < StreetManager.People[eClientType]; i++)
                {
                    Villager villager = VillagersManager.SpawnVillager(eClientType);
                    kvp.Value.Add(villager);
                    if (_dailyInteractions[eClientType].Count > i)
                    {
                        villager.AddInteraction(_dailyInteractions[eClientType][i]);
                    }
                }

                //If there are still interactions left spread them between the different villagers
                for (int i = kvp.Value.Count; i < _dailyInteractions[eClientType].Count; i++)
                {
                    int villagerIndex = UnityEngine.Random.Range(0, kvp.Value.Count);
                    kvp.Value[villagerIndex].AddInteraction(_dailyInteractions[eClientType][i]);
                }

                //The first villager of this type every day appears at once, to help the child bring trash to new park
                bool isFirst = true;
                foreach (var villager in kvp.Value)
                {
                    villager.SetSpeedAndTimes(isFirst);
                    isFirst = false;
                }
            }
        }

        //If the player does not have residential building yet or doesn't serve young/elder
        if (StreetManager.TotalPeople == 0)
        {
            // This lone Young villager takes every Young interaction point and is passed true like
            // a first villager.
            EClientType clientType = EClientType.Young;
            Villager villager = VillagersManager.SpawnVillager(clientType);
            _dailyVillagers[clientType].Add(villager);
            for (int i = 0; i < _dailyInteractions[clientType].Count; i++)
            {
                villager.AddInteraction(_dailyInteractions[clientType][i]);
            }
            villager.SetSpeedAndTimes(true);
        }
    }

    /// <summary>
    /// Yesterday's spot is removed from a copy, and the chosen index is mapped back to the full
    /// list. Example: 5 spots, last index 2, copy [0,1,3,4]. Drawing 2 picks original spot 3, and
    /// since 2 &gt;= 2 the stored index becomes 3. Drawing 1 stores 1.
    /// </summary>
    private void PrepareHiddenObjects()
    {
        List<HiddenObjectSpot> spots = new(StreetManager.HiddenObjectSpots);

        //Prevent spawning twice at the same relative spot
        bool hasRemovedSpot = false;
        if (_lastHiddenObjectSpotIndex >= 0 && _lastHiddenObjectSpotIndex < StreetManager.HiddenObjectSpots.Count)
        {
            spots.RemoveAt(_lastHiddenObjectSpotIndex);
            hasRemovedSpot = true;
        }
        int index = UnityEngine.Random.Range(0, spots.Count);
        HiddenObjectSpot spot = spots[index];
        _lastHiddenObjectSpotIndex = index + (hasRemovedSpot && index >= _lastHiddenObjectSpotIndex ? 1 : 0);

        Instantiate(_hiddenObjectPrefab, _hiddenObjectsHolder).Initialize(spot.Point.position, spot.SpriteOrder);
    }

    private void PrepareBikes()
    {
        _bikeTimes.Clear();

        // The +1 makes the upper count reachable. Example: 10 people × 0.3 rounds to 3, so 0 to 3
        // bikes. The daily event bonus receives this base count.
        int bikeCount = MissionParameters.IsBikeActive ? UnityEngine.Random.Range(0, Mathf.RoundToInt(StreetManager.TotalPeople * GameParameters.MaxBikePerPeople) + 1) : 0;
        bikeCount += DailyEventsManager.GetBikesBonus(bikeCount);

        for (int i = 0; i < bikeCount; i++)
        {
            // Bike times fall within the first 90% of the day.
            _bikeTimes.Add(UnityEngine.Random.Range(0, GameParameters.DayDuration * 0.9f));
        }
        _bikeTimes.Sort();
    }

    private void PrepareCats()
    {
        _catTimes.Clear();

        // The cat count is not random: it is the rounded product of beauty satisfaction and the
        // per-beauty maximum, plus the event bonus.
        int catCount = MissionParameters.IsCatActive ? Mathf.RoundToInt(SatisfactionManager.SatisfactionBeauty * GameParameters.MaxCatsPerBeautySatisfaction) : 0;
        catCount += DailyEventsManager.GetCatsBonus(catCount);

        for (int i = 0; i < catCount; i++)
        {
            // Cat times end 15 s before the day's end.
            _catTimes.Add(UnityEngine.Random.Range(0, GameParameters.DayDuration - 15f));
        }
        _catTimes.Sort();
    }

    /// <summary>
    /// Parenting under the trash holder is what lets CurrentTrashCount and CleanTrash see this
    /// object.
    /// </summary>
    public static void SpawnTrash(Vector3 position)
    {
        Trash trash = Instantiate(_instance._trashPrefab, _instance._trashHolder);
        trash.transform.position = position;
        trash.Initialize();
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so these children are still counted
    /// for the rest of this frame.
    /// </summary>
    private void CleanTrash()
    {
        foreach (Transform child in _trashHolder)
        {
            Destroy(child.gameObject);
        }
    }

    private void UpdateBikes()
    {
        // Because the list is sorted, only the earliest remaining time needs checking.
        if (_bikeTimes.Count > 0 && _timer >= _bikeTimes[0])
        {
            _bikeTimes.RemoveAt(0);

            StreetPath path = StreetManager.BikePaths[UnityEngine.Random.Range(0, StreetManager.BikePaths.Length)];
            // The first prefab is used except in Mission5, where any prefab can be drawn. The bike
            // starts at Point1 and is sent toward Point2.
            Bike prefab = _bikePrefabs[0];
            if (MissionParameters.CurrentMissionName == EMissionName.Mission5)
            {
                prefab = _bikePrefabs[UnityEngine.Random.Range(0, _bikePrefabs.Length)];
            }

            Instantiate(prefab, path.Point1Transform.position, Quaternion.identity).Initialize(path.Point2Transform);
        }
    }

    private void UpdateCats()
    {
        if (_catTimes.Count > 0 && _timer >= _catTimes[0])
        {
            _catTimes.RemoveAt(0);

            // Start and end are drawn independently, so they may be the same entry. With no
            // entries, the time is consumed and no cat spawns.
            List<Transform> points = new(StreetManager.CatEntries);
            if (points.Count > 0)
            {
                Vector3 start = points[UnityEngine.Random.Range(0, points.Count)].position;
                Vector3 end = points[UnityEngine.Random.Range(0, points.Count)].position;
                Instantiate(_catPrefabs[UnityEngine.Random.Range(0, _catPrefabs.Length)], start, Quaternion.identity).Initialize(end);
            }
        }
    }
}
