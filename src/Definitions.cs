/*
 * Shared enums and plain data structs for the game, with no game logic apart from one interface
 * method signature. Most structs are marked Serializable, so Unity can show them in the inspector
 * and keep their values in scenes, assets or saved data. The save structs nest into two records.
 * MissionSaveData holds one sub-record per manager for a single mission. GlobalSaveData holds
 * settings and per-mission progress. Many structs pair an enum key with a value, such as a sprite,
 * cost or localization key, so an array of them can act as a lookup table edited in the inspector.
 */
using UnityEngine;
using UnityEngine.Serialization;

#region Enums
/// <summary>
/// Unity stores enum fields as their integer values. Inserting or reordering members in any enum
/// here shifts the meaning of values already saved in assets or save data.
/// </summary>
public enum EAchievementName
{
    ACHIEVEMENT_MISSION_1_MAIN, ACHIEVEMENT_MISSION_2_MAIN, ACHIEVEMENT_MISSION_3_MAIN, ACHIEVEMENT_MISSION_4_MAIN, ACHIEVEMENT_MISSION_5_MAIN,
    ACHIEVEMENT_MISSION_2_OPTIONAL, ACHIEVEMENT_MISSION_1_OPTIONAL, ACHIEVEMENT_MISSION_3_OPTIONAL, ACHIEVEMENT_MISSION_4_OPTIONAL, ACHIEVEMENT_MISSION_5_OPTIONAL,
    ACHIEVEMENT_CATS, ACHIEVEMENT_TRASH, ACHIEVEMENT_TANUKI, ACHIEVEMENT_BIKERS, ACHIEVEMENT_RICH, ACHIEVEMENT_PEOPLE, ACHIEVEMENT_BEAUTY, ACHIEVEMENT_SATISFACTION, ACHIEVEMENT_UPGRADES, ACHIEVEMENT_PERFECT_SHOPS
}
/// <summary>
/// None is the last member, at 18, so an unset field of this type holds Cafe (0), not None.
/// </summary>
public enum EArticleName { Cafe, CornDog, Noodles, Lemonade, Onigiri, Taiyaki, BookA, BookB, BookC, BookD, BookE, BookF, AlbumA, AlbumB, AlbumC, AlbumD, AlbumE, AlbumF, None }
public enum EBuildingType { HouseYoung, HouseOld, HouseYokai, Park, Onsen, ShopBoba, ShopRamen, ShopFlowers, ShopKonbini, ShopBookstore, ShopMusic, ServiceBuilding }
public enum EClientType { Young, Old, Yokai }
public enum EControlScheme { Mouse, Gamepad, Touch }
/// <summary>
/// None is the first member, so a field of this type that was never assigned holds None.
/// </summary>
public enum ECustomizationColor { None, Beige, Blue, Brown, Green, Grey, Light, LightBlue, LightGreen, LightGrey, Pink, Red, Yellow }
public enum ECustomizationFlag { Roof, ColorBase, ColorRoof, ColorTrees, Trees, Upgrade }
public enum EDailyEventType
{
    None, TasteChangeInShopTypeForClientType, TasteChangeInAllShopsForClientType, MoneyChange, YoungBecomesOld, ProfitShiftForClientTypeValue,
    ClientsBonusPercentage, ClientsOfClientTypeBonusPercentage, ClientsInShopTypeBonusPercentage, TrashBonusPercentage, CatsBonusPercentage, BikesBonusPercentage,
    BuildingTypePriceBonusPercentage, BuildingsPriceBonusPercentage, UpgradesPriceBonusPercentage
}
/// <summary>
/// None is 0, so a default-initialised state field holds None until a real state is assigned.
/// </summary>
public enum EGameState { None, BuildingSelection, BuildingCustomization, Management, Daytime, DailyReport }
public enum EIngredientName { Noodle, Pork, Egg, Shrimp, Tea, Sugar, Tapioca, Cream, Rose, Acacia, Daisy, Tulip }
public enum EMissionName { None, Mission1, Mission2, Mission3, Mission4, Mission5, SandboxBuilder, SandboxPlanner }
public enum EMusicName { MusicBase, MusicMid, MusicExcited, AmbianceCrowd }
public enum EObjectiveType
{
    BikersClickedMoreThan, CatsDailyMoreThan, CatsPetTotalMoreThan, ClientTypeMoreThan, DailyMoneyMoreThan, NoMissedTrashForDaysMoreThan, PeopleMoreThan,
    PercentYoungMoreThan, PerfectShopTypeRecipeMoreThan, RepaintMoreThan, SatisfactionMoreThan, ShopTypeCountMoreThan, TrashClickedMoreThan,
    BuildingsLessThan, DaysLessThan, PeopleLessThan, TotalMoney, FakeSandbox, HasServiceRecipe, AllBuildings
}
public enum EServiceName { Waste, Recipe, Custo, Recycling }
public enum ESoundName
{
    None, ClicLow, ClicHigh, ClicMid, MenuOpen, MenuClose, Building, Upgrade, Trash, HiddenObject, ShopBooster, VillagerHello, BikeDring, Rooster,
    Money, CatMeow, CatPurr, Recycle, Unlock, ServiceHire, VillagerHelloOld, VillagerHelloYokai, WinMission, Dialogue
}
public enum EStreeDecorationType { Bushes, BushesAndOther, OtherOnly }
public enum EStreetElectricPoleType { Normal, Festival }
public enum EStreetPavementColor { Grey, Brown, Light, Rose }
public enum EStreetTreeColor { LightGreen, DarkGreen, Yellow, Pink }
public enum ETanukiEmotion { Excited, Neutral, Sad, Thinking, Waving }
public enum EThoughtPreviewTheme { None, Happy, Mid, Sad, Beauty, Price, Ramen, Boba, Florist, Konbini, Bookstore, Karaoke }
public enum EVillagerInteractionAnimTrigger { Extra, Ramen, Boba, BookStore, Konbini, Florist, Karaoke, Sit, Onsen, SitBook }
public enum EVillagerState { Invisible, Moving, Interacting, Discussing }
/// <summary>
/// Paused is 0, so a default value of this type means paused.
/// </summary>
public enum EdaytimeSpeedName { Paused, Normal, Fast, VeryFast }
#endregion

#region UnityDefinitions

[System.Serializable]
public struct IngredientDisplayName
{
    public EIngredientName Ingredient;
    /// <summary>
    /// FormerlySerializedAs makes Unity load data stored under the field name DisplayName into
    /// DisplayNameKey. Removing it would leave existing serialized values unread.
    /// </summary>
    [FormerlySerializedAs("DisplayName")] public string DisplayNameKey;
}
[System.Serializable]
public struct ArticleDisplayName
{
    public EArticleName Article;
    [FormerlySerializedAs("DisplayName")] public string DisplayNameKey;
}
[System.Serializable]
public struct IngredientData
{
    public EIngredientName Name;
    public int Cost;
    public int StartingQuantity;
    public bool UnlockedAtStart;
}
[System.Serializable]
public struct ArticleData
{
    public EArticleName Name;
    public Sprite Sprite;
    public int Cost;
    public bool UnlockedAtStart;
}
[System.Serializable]
public struct RecipeIngredientData
{
    public EIngredientName Name;
    public int PerfectMin;
    /// <summary>
    /// PerfectMin and PerfectMax bound a quantity for the named ingredient. Nothing in this struct
    /// checks that Min does not exceed Max.
    /// </summary>
    public int PerfectMax;
}
[System.Serializable]
public struct DailyEventsFixedDayData
{
    public int Day;
    /// <summary>
    /// Each entry ties a day number to its own array of events, so several events can share one
    /// day.
    /// </summary>
    public DailyEventData[] DailyEvents;
}
[System.Serializable]
public struct DailyEventsManagerSaveData
{
    /// <summary>
    /// Only the event's name is saved, as a string. Renaming an event changes which saved value
    /// refers to it.
    /// </summary>
    public string EventName;
}

#endregion

#region All             

/// <summary>
/// An ingredient/amount pair, used inside recipe save lists rather than on its own.
/// </summary>
[System.Serializable] public struct IngredientQuantitySaveData { public EIngredientName IngredientName; public int Quantity; }
/// <summary>
/// Copying this struct copies the reference to Articles, not the list itself. Two copies therefore
/// share and mutate the same list.
/// </summary>
[System.Serializable] public struct PerfectSelectionSaveData { public EBuildingType BuildingType; public EClientType ClientType; public System.Collections.Generic.List<EArticleName> Articles; }
/// <summary>
/// As with PerfectSelectionSaveData, copies of this struct share one IngredientsQuantity list.
/// </summary>
[System.Serializable] public struct PerfectRecipeSaveData { public EBuildingType BuildingType; public EClientType ClientType; public System.Collections.Generic.List<IngredientQuantitySaveData> IngredientsQuantity; }
[System.Serializable] public struct ArticlePriceSaveData { public EArticleName Article; public int Price; }
[System.Serializable] public struct ServiceStatusSaveData { public EServiceName Service; public bool Status; }
/// <summary>
/// Settings and mission progress sit outside MissionSaveData, so they are kept apart from any one
/// mission's saved state.
/// </summary>
[System.Serializable] public struct GlobalSaveData { public SettingsSaveData SettingsSaveData; public ProgressManagerSaveData ProgressManagerSaveData; }
[System.Serializable] public struct GameManagerSaveData { public int Day; public bool HasPlacedBuildingToday; public bool HasPlayedAlready; }
[System.Serializable] public struct MoneyManagerSaveData {  public int Money; public int TotalEarnedMoney; }
[System.Serializable] public struct SatisfactionManagerSaveData { public float PreviousSatisfaction; }
[System.Serializable] public struct ServicesManagerSaveData { public System.Collections.Generic.List<ServiceStatusSaveData> ServicesStatus; }

#endregion

#region BuildingSelection
/// <summary>
/// Holds three values of the same DailyStats type side by side under the names OpenStats,
/// CompletedStats and PreviousStats.
/// </summary>
[System.Serializable] public struct DailyStatsManagerSaveData {  public DailyStats OpenStats; public DailyStats CompletedStats; public DailyStats PreviousStats; }
#endregion

#region BuildingCustomization
[System.Serializable] public struct CustomizableBuildingSaveData { public System.Collections.Generic.List<CustomizationFlagSaveData> Flags; }
#endregion

#region Management
//ShopsManager
[System.Serializable] public struct ShopsManagerSaveData { public System.Collections.Generic.List<PerfectRecipeSaveData> PerfectRecipes; public System.Collections.Generic.List<PerfectSelectionSaveData> PerfectSelections; }
/// <summary>
/// The ingredient list is held by reference, so copies of this struct share it. ProductProfit is
/// stored as an int alongside the recipe.
/// </summary>
[System.Serializable] public struct ShopRecipeSaveData { public int EfficiencyLevel; public string DisplayName; public string UniqueId; public System.Collections.Generic.List<IngredientQuantitySaveData> IngredientsQuantity; public int ProductProfit; }
/// <summary>
/// Holds both the chosen articles and a separate price list keyed by article. The two lists are
/// independent, and nothing here keeps them the same length.
/// </summary>
[System.Serializable] public struct ShopSelectionSaveData { public int EfficiencyLevel; public string DisplayName; public string UniqueId; public System.Collections.Generic.List<EArticleName> SelectedArticles; public System.Collections.Generic.List<ArticlePriceSaveData> ArticlePrices; }
[System.Serializable] public struct UpgradableBuildingSaveData { public int SelectedUpgradeIndex; }
#endregion

#region Daytime
/// <summary>
/// Click counters and two missed-event flags are grouped here, so they are saved as one unit per
/// mission.
/// </summary>
[System.Serializable] public struct GameStatsManagerSaveData { public int BikesClicked; public int CatsClicked; public int TrashClicked; public int DaysWithoutMissingTrash; public int RepaintedCount; public bool HasMissedTanuki; public bool HasMissedBike; }
#endregion

#region DailyReport
[System.Serializable] public struct ObjectivesManagerSaveData { public bool HasCompletedObjectives; public bool HasCompletedOptionals; public int CompletionDay; }
#endregion 

#region ProgressManager
[System.Serializable] public struct MissionProgressSaveData { public EMissionName MissionName; public bool CompletedMain; public bool CompletedOptional; }           
[System.Serializable] public struct ProgressManagerSaveData { public System.Collections.Generic.List<MissionProgressSaveData> MissionsProgress; }
#endregion 

#region OpenWorldManager
/// <summary>
/// Aggregates one sub-record per manager, so saving or loading a mission reads and writes all of
/// them together. Because every member is a struct, copying this value copies the sub-records too,
/// though any lists inside them are still shared by reference.
/// </summary>
[System.Serializable] public struct MissionSaveData { public EMissionName MissionName; public GameManagerSaveData GameManagerSaveData; public StreetManagerSaveData StreetManagerSaveData; public MoneyManagerSaveData MoneyManagerSaveData; public ShopsManagerSaveData ShopsManagerSaveData; public DailyStatsManagerSaveData DailyStatsManagerSaveData; public ServicesManagerSaveData ServicesManagerSaveData; public SatisfactionManagerSaveData SatisfactionManagerSaveData; public ObjectivesManagerSaveData ObjectivesManagerSaveData; public GameStatsManagerSaveData GameStatsManagerSaveData; public DailyEventsManagerSaveData DailyEventsManagerSaveData; }
/// <summary>
/// Unity's serializer does not handle Dictionary fields, so a mission-to-data mapping kept in the
/// inspector takes the form of an array or list of pairs like this.
/// </summary>
[System.Serializable] public struct NamedMissionData  { public EMissionName Name; public MissionData Data; }
#endregion

#region UIDataManager

#region Management
/// <summary>
/// Carries two groups of fields, one with an ingredient name and quantity and one with an article
/// name and a liked flag, next to the IsRecipe flag.
/// </summary>
[System.Serializable] public struct ShopHintData { public EBuildingType ShopType; public EClientType ClientType; public bool IsRecipe; public string IngredientDisplayName;  public int PerfectQuantity; public string ArticleDisplayName; public bool IsArticleLiked; }
#endregion

#region Daytime
[System.Serializable] public struct PeopleSaveData { public EClientType ClientType; public int People; }
/// <summary>
/// Several counters come as a value and a matching Total field, for example Cats and CatsTotal,
/// while Tanuki has only a single count.
/// </summary>
[System.Serializable] public struct ActivitiesStats { public int Cats; public int CatsTotal; public int Bikes; public int BikesTotal; public int Tanuki; public int Trash; public int TrashTotal; }
[System.Serializable] public struct ClientTypeStats { public EClientType ClientType; public int Value; }
#endregion

#endregion

#region Localization

[System.Serializable]
public struct LocaleKey
{
    public string LocaleName;
    public string LocalizationKey;
}

#endregion

/// <summary>
/// Internal limits this type to its own assembly. Unity still serializes fields of it because it is
/// marked Serializable.
/// </summary>
[System.Serializable] internal struct SkinReference { public GameObject[] SkinObjects;}

[System.Serializable] 
public struct DialogueInfo 
{
    public ETanukiEmotion Emotion;
    /// <summary>
    /// TextArea shows this string as a multi-line box in the inspector, between 1 and 2 lines tall
    /// before it scrolls.
    /// </summary>
    [TextArea(1, 2)]
    [FormerlySerializedAs("Text")] public string LocalizationKey;
}


#region System
[System.Serializable] public struct StreetPath { public Transform Point1Transform; public Transform Point2Transform; }
[System.Serializable]
public struct StreetElementRegular
{
    public int FirstPosition; 
    public int Frequency;
    /// <summary>
    /// Each element carries a flag for tree, decoration and electric pole, each paired with its own
    /// variant enum. The struct itself does not stop more than one flag being true at once.
    /// </summary>
    public bool IsTree; public EStreetTreeColor TreeColor;
    public bool IsDecoration; public EStreeDecorationType DecorationType;
    public bool IsElectricPole; public EStreetElectricPoleType ElectricPoleType;
    public GameObject[] Prefabs;
}
[System.Serializable]
public struct StreetElementRandom
{
    /// <summary>
    /// The first position and the frequency are each given as a min/max pair rather than fixed
    /// values, unlike StreetElementRegular.
    /// </summary>
    public int MinFirstPosition;
    public int MaxFirstPosition;
    public int MinFrequency;
    public int MaxFrequency;
    public GameObject[] Prefabs;

    /// <summary>
    /// NextPosition is mutable state inside a struct. Changing it on a copy taken from an array
    /// element's value, or from a list, leaves the stored element unchanged.
    /// </summary>
    public int NextPosition;
}
[System.Serializable]
public struct StreetPavementGroup { public EStreetPavementColor Color; public Sprite SpriteStart; public Sprite SpriteEnd; public SpriteRenderer[] _possibleParts; }
[System.Serializable]
public struct daytimeSpeed { public EdaytimeSpeedName Name; public float Speed; }
[System.Serializable] public struct ThoughtPreviewIcon { public EThoughtPreviewTheme Theme; public Sprite Icon; }
[System.Serializable] public struct TanukiEmotionSprite { public ETanukiEmotion Emotion; public Sprite Sprite; }
[System.Serializable] public struct HiddenObjectSpot { public Transform Point; public int SpriteOrder; }

#endregion

#region IHM

[System.Serializable]
public struct GameStateDescription
{
    public EGameState State;
    /// <summary>
    /// As with DialogueInfo, the inspector shows this key as a text box of 1 to 3 lines.
    /// </summary>
    [TextArea(1, 3)]
    [FormerlySerializedAs("Description")] public string DescriptionKey;
}

#region Bars
[System.Serializable]
public struct SatisfactionLevel
{
    public float Threshold;
    public Sprite Icon;
    public Sprite BigIcon;
}
#endregion

#region Customization

[System.Serializable] public struct CustomizationFlagIndex { public ECustomizationFlag Flag; public int Index; }
/// <summary>
/// Same layout as CustomizationFlagIndex, but a distinct type, so values must be copied field by
/// field between the two.
/// </summary>
[System.Serializable] public struct CustomizationFlagSaveData { public ECustomizationFlag Flag; public int Index; }

[System.Serializable]
public struct CustomizationPart
{
    [FormerlySerializedAs("Name")] public string NameKey;
    public ECustomizationFlag Flag;
    /// <summary>
    /// A list reference, so copies of a CustomizationPart share the same colour options.
    /// </summary>
    public System.Collections.Generic.List<ECustomizationColor> OptionColors;
    
}

[System.Serializable]
public struct CustomizationButtonColor
{
    public ECustomizationColor Color;
    public Sprite SpriteMain;
    public Sprite SpriteClicked;
}
#endregion

#region ClosableIHM
/// <summary>
/// Implementers expose a single parameterless close action, so a panel can be closed without
/// knowing its concrete type.
/// </summary>
public interface IClosablePanel
{
    public void CloseClosablePanel();
}
#endregion

#region SettingsPopup
[System.Serializable]
public struct SettingsSaveData
{
    public bool IsVillagerClickZoom;
    public bool IsVillagerClickPause;
    public bool IsVillagerClickFollow;
    public bool IsBigCursor;
}
#endregion

#region Gamepad
[System.Serializable]
public struct GamepadShortcutIcon
{
    public EUIShortcut Shortcut ;
    public Sprite Icon ;
    public Color IconColor;
}
[System.Serializable]
public struct GamepadShortcutIconList
{
    /// <summary>
    /// One entry per gamepad type, each carrying its own array of shortcut icons.
    /// </summary>
    public EGamepadType GamepadType;
    public GamepadShortcutIcon[] ShortcutIcons;
}

#endregion

#region Shortcuts
/// <summary>
/// None is 0, so a default shortcut field means no shortcut.
/// </summary>
public enum EUIShortcut { None, Cancel, X, Y, L, R, A, B, Start, Select,ZL,ZR }
public enum EGamepadType { None, XBox, Playstation, SteamDeck, Switch}
#endregion

#endregion

#region Optimization

/// <summary>
/// This struct is not marked Serializable, so Unity neither shows it in the inspector nor saves it.
/// It carries preformatted value and total text along with a float progression.
/// </summary>
public struct ObjectiveProgression
{
    public bool HasProgression;
    public string ValueText;
    public string TotalText;
    public float Progression;
    public bool IsLessThan;
}
#endregion
