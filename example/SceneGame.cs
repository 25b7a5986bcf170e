// The game scene: the street and its constructor, every manager the game loop starts, the HUD, the management
// windows, the daily report, the intro/outro and transition screens, and the prefabs the managers spawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// Host.Start registers Build as the builder for SceneTransitionManager.SCENE_GAME. Build reads
/// Host.Data, so the data must be loaded before the scene is opened. It also writes the prefabs it
/// makes into the shared data assets, so each rebuild replaces the previous ones.
/// </summary>
static class SceneGame
{
    /// <summary>One unit along the street, which runs down-left from the first building at the origin.</summary>
    static readonly Vector3 Along = new Vector3(1f, 1f / GameParameters.XY_RATIO, 0f);
    /// <summary>
    /// Fixed offset off the street line toward the walkers' side. Shop points, the exit point,
    /// trash spots and the first bike lane sit one Front out; the second bike lane sits two Fronts
    /// out, so the two lanes never overlap.
    /// </summary>
    static readonly Vector3 Front = new Vector3(0.3f, -0.5f, 0f);

    /// <summary>
    /// Makes a GameObject named after T's type name and adds T to it, so M&lt;StreetManager&gt;()
    /// yields an object called "StreetManager" holding that one component.
    /// </summary>
    static T M<T>() where T : Component => Add<T>(Go(typeof(T).Name));

    /// <summary>
    /// The order is chosen so things exist before the fields that refer to them are set. Camera,
    /// parameters and data prefabs come first, then the street and the managers, and the canvas
    /// with all UI last.
    /// </summary>
    public static void Build()
    {
        // camera is false because this scene makes its own camera just below, as a child of
        // CameraRig.
        Basics(camera: false);
        var rig = Go("CameraRig");
        var camera = Go("Main Camera", rig).AddComponent<Camera>();
        // Unity's Camera.main looks for a camera with the "MainCamera" tag, so without the tag
        // that lookup would not find this camera.
        camera.tag = "MainCamera";
        camera.orthographicSize = 5f;
        // A linear curve from (0,0) to (1,1): the curve's output equals its input, so at input 0.5
        // it returns 0.5.
        Set(Add<CameraMover>(rig), "_camera", camera, "_autoMoveCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));

        // Runs before the prefab steps so that GameParameters and GameData exist before anything
        // else in the scene is made.
        Parameters();
        // Each ClientTypeData asset in Host.Data gets a new villager prefab in its _prefab field;
        // the next loop does the same for every BuildingData.
        foreach (var data in Host.Data.Values.OfType<ClientTypeData>()) Set(data, "_prefab", VillagerPrefab(data));
        foreach (var data in Host.Data.Values.OfType<BuildingData>()) Set(data, "_prefab", BuildingPrefab(data));
        // Builds the street objects, their managers and the street-stuff prefabs.
        Street();
        // Each of these eleven manager types gets its own GameObject named after the type, and the
        // added component is passed to Fill.
        foreach (var t in new[] { typeof(GameManager), typeof(MoneyManager), typeof(ShopsManager), typeof(DailyStatsManager), typeof(GameStatsManager),
            typeof(DailyEventsManager), typeof(ObjectivesManager), typeof(ServicesManager), typeof(SatisfactionManager), typeof(MenuCloserManager), typeof(MusicManager) })
            Fill(Go(t.Name).AddComponent(t));

        // One canvas holds all the UI below; each helper hangs its own subtree off it.
        var canvas = Go("Canvas");
        canvas.AddComponent<Canvas>();
        Hud(canvas);
        Management(canvas);
        Selection(canvas);
        Customization(canvas);
        Report(canvas);
        IntroOutro(canvas);
        // Anim returns the Animator it set up. UnscaledTime makes that Animator ignore
        // Time.timeScale, so the day transition still plays at pause or any game speed.
        Anim(Add<DayTransitionManager>(canvas, "DayTransition").gameObject, "Start", 1f, nameof(DayTransitionManager.AnimatorTriggerNewDay))
            .updateMode = AnimatorUpdateMode.UnscaledTime;
        Anim(Add<WinAnimationManager>(canvas, "WinAnimation").gameObject, "Win", 2f, nameof(WinAnimationManager.OnAnimatorAnimationEnd));
        Dialogue(canvas);
        Add<TooltipManager>(canvas, "Tooltip");
        var popup = Add<PopupManager>(canvas, "Popup");
        // The panel is a child of the popup object and goes to the popup's _popupPanel field. Its
        // button reports to OnPopupButtonClicked and is bound to the A shortcut.
        var popupPanel = Go("PopupPanel", popup.gameObject);
        Btn(popupPanel, "PopupButton", popup.OnPopupButtonClicked).Pad(EUIShortcut.A);
        Set(popup, "_popupPanel", popupPanel);
        // Both FX prefabs are passed through Fleeting before they are stored on the FXManager.
        Set(Add<FXManager>(canvas, "FX"), "_moneyFXPrefab", Fleeting(Prefab("MoneyFX")), "_recycleFXPrefab", Fleeting(Prefab("RecycleFX")));
    }

    #region Parameters and data
    static void Parameters()
    {
        // Five levels at thresholds 0, 20, 40, 60 and 80. Each gets a placeholder icon pair named
        // from its threshold, e.g. the 40 level gets "Satisfaction40" and "SatisfactionBig40".
        Set(M<GameParameters>(), "_satisfactionLevels", new[] { 0f, 20f, 40f, 60f, 80f }
            .Select(t => new SatisfactionLevel { Threshold = t, Icon = new Sprite { name = "Satisfaction" + t }, BigIcon = new Sprite { name = "SatisfactionBig" + t } }).ToArray());
        // Names and thought names of articles and ingredients: ARTICLE_CAFE, ARTICLE_CAFE_THOUGHT...
        Set(M<GameData>(),
            "_articleDisplayNames", Articles(""), "_articleThoughtNames", Articles("_THOUGHT"),
            "_ingredientDisplayNames", Ingredients(""), "_ingredientThoughtNames", Ingredients("_THOUGHT"));
    }

    /// <summary>
    /// Skips EArticleName.None. The key is "ARTICLE_", then the upper-cased enum name, then the
    /// suffix; an empty suffix gives the display key and "_THOUGHT" gives the thought key.
    /// </summary>
    static ArticleDisplayName[] Articles(string suffix) => Enum.GetValues<EArticleName>().Where(a => a != EArticleName.None)
        .Select(a => new ArticleDisplayName { Article = a, DisplayNameKey = "ARTICLE_" + a.ToString().ToUpper() + suffix }).ToArray();

    /// <summary>
    /// Unlike Articles, no value is filtered out: every EIngredientName value gets a key, built the
    /// same way with the "INGREDIENT_" prefix.
    /// </summary>
    static IngredientDisplayName[] Ingredients(string suffix) => Enum.GetValues<EIngredientName>()
        .Select(i => new IngredientDisplayName { Ingredient = i, DisplayNameKey = "INGREDIENT_" + i.ToString().ToUpper() + suffix }).ToArray();
    #endregion

    #region Street
    /// <summary>
    /// Builds the street constructor and the street managers (villagers, birds, clouds, daytime),
    /// and makes the prefabs they spawn: birds, clouds, hidden objects, trash, bikes, cats.
    /// </summary>
    static void Street()
    {
        var street = Go("Street");
        var constructor = Add<StreetConstructor>(street);
        // This single pavement part is shared by every pavement group as its only possible part.
        var part = Prefab("PavementPart").AddComponent<SpriteRenderer>();
        var catEntry = Prefab("CatEntry");
        // The cat entry prefab sits one Front off the origin.
        catEntry.transform.position = Front;
        // Regular elements per kind: trees have FirstPosition 1 and Frequency 3, decorations 2 and
        // 3, poles 3 and 4. Each enum value gets its own element with one prefab. The one random
        // element, a bench, draws its first position from 2 to 4 and its frequency from 3 to 5.
        Set(constructor, "_pavementEnd", Go("PavementEnd", street, -Along), "_catEntryPrefab", catEntry,
            "_streetPavementGroups", Enum.GetValues<EStreetPavementColor>().Select(c => new StreetPavementGroup
                { Color = c, SpriteStart = new Sprite { name = c + "Start" }, SpriteEnd = new Sprite { name = c + "End" }, _possibleParts = new[] { part } }).ToArray(),
            "_initialBirdPoints", new[] { Go("BirdPoint1", street, new Vector3(1f, 2f)).transform, Go("BirdPoint2", street, new Vector3(-2f, 1f)).transform },
            "_elementsRegular", Enum.GetValues<EStreetTreeColor>().Select(c => new StreetElementRegular { FirstPosition = 1, Frequency = 3, IsTree = true, TreeColor = c, Prefabs = new[] { Element("Tree" + c, true) } })
                .Concat(Enum.GetValues<EStreeDecorationType>().Select(d => new StreetElementRegular { FirstPosition = 2, Frequency = 3, IsDecoration = true, DecorationType = d, Prefabs = new[] { Element("Decoration" + d) } }))
                .Concat(Enum.GetValues<EStreetElectricPoleType>().Select(p => new StreetElementRegular { FirstPosition = 3, Frequency = 4, IsElectricPole = true, ElectricPoleType = p, Prefabs = new[] { Element("Pole" + p) } })).ToArray(),
            "_elementsRandom", new[] { new StreetElementRandom { MinFirstPosition = 2, MaxFirstPosition = 4, MinFrequency = 3, MaxFrequency = 5, Prefabs = new[] { Element("Bench") } } });

        // Two bike paths. The first runs from 3 units along to -40 units along at one Front out;
        // the second runs the other way, -40 to 3, at two Fronts out. Each spans 43 units of
        // Along.
        Set(M<StreetManager>(), "_streetConstructor", constructor, "_bikePaths", new[]
        {
            new StreetPath { Point1Transform = Go("BikeStart", street, 3f * Along + Front).transform, Point2Transform = Go("BikeEnd", street, -40f * Along + Front).transform },
            new StreetPath { Point1Transform = Go("BikeStart2", street, -40f * Along + 2f * Front).transform, Point2Transform = Go("BikeEnd2", street, 3f * Along + 2f * Front).transform },
        });
        // The exit point stands 2 units along on the positive Along side of the origin, one Front
        // out.
        Set(M<VillagersManager>(), "_exitPoint", Add<ExitPoint>(Go("ExitPoint", street, 2f * Along + Front)));

        var bird = Prefab("Bird");
        Anim(bird);
        Set(M<BirdsManager>(), "_birdPrefabs", new[] { Add<Bird>(bird) });
        var cloud = Prefab("Cloud");
        cloud.AddComponent<SpriteRenderer>();
        Set(M<CloudsManager>(), "_cloudPrefabs", new[] { Add<Cloud>(cloud) });

        // The 1-second "Pop" clip names SelfDestroyer.DestroySelf. Unity sends animation events to
        // components on the same GameObject, so the SelfDestroyer added below is what receives it;
        // trash works the same way with its 0.5-second "Clean" clip.
        var hidden = Prefab("HiddenObject");
        Anim(hidden, "Pop", 1f, nameof(SelfDestroyer.DestroySelf));
        hidden.AddComponent<SelfDestroyer>();
        hidden.AddComponent<SpritesOrderer>();
        var trash = Prefab("Trash");
        Anim(trash, "Clean", 0.5f, nameof(SelfDestroyer.DestroySelf));
        trash.AddComponent<SelfDestroyer>();
        var bike = Prefab("Bike");
        Anim(bike);
        Add<StreetStuffSpriteOrderer>(bike);
        var cat = Prefab("Cat");
        Anim(cat);
        // The cat's orderer gets the cat's one SpriteRenderer as its only renderer.
        Set(Add<CatsSpritesOrderer>(cat), "_spriteRenderers", new[] { cat.AddComponent<SpriteRenderer>() });
        // Hidden objects and trash each get three sprites from Sprites(3). Trash also gets its own
        // orderer and a tanuki-worker prefab made Fleeting with 2 seconds. Bikes and cats each
        // have one prefab.
        Set(M<DaytimeManager>(), "_skyGradient", Sky(),
            "_hiddenObjectPrefab", Set(Add<HiddenObject>(hidden), "_objectSprites", Sprites(3)),
            "_trashPrefab", Set(Add<Trash>(trash), "_objectSprites", Sprites(3), "_spriteOrderer", Add<StreetStuffSpriteOrderer>(trash),
                "_tanukiWorkerPrefab", Add<StreetStuffSpriteOrderer>(Fleeting(Prefab("TanukiWorker"), 2f))),
            "_bikePrefabs", new[] { Add<Bike>(bike) }, "_catPrefabs", new[] { Add<Cat>(cat) });
    }

    /// <summary>
    /// Sky colour over the day, blended linearly from light blue at 0 to orange at 1, fully opaque
    /// throughout. At 0.5, for example, Evaluate gives (0.8, 0.7, 0.7).
    /// </summary>
    static Gradient Sky()
    {
        var sky = new Gradient();
        sky.SetKeys(new[] { new GradientColorKey(new Color(0.6f, 0.8f, 1f), 0f), new GradientColorKey(new Color(1f, 0.6f, 0.4f), 1f) },
            new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
        return sky;
    }

    /// <summary>A street element (tree, decoration, pole, bench) with a perch for birds; trees drop leaves.</summary>
    static GameObject Element(string name, bool leaves = false)
    {
        var go = Prefab(name);
        var sprite = go.AddComponent<SpriteRenderer>();
        // The perch sits 1.5 units above the element's origin and is its only bird point.
        Set(Add<StreetElement>(go), "_birdPoints", new[] { Go(name + "Perch", go, new Vector3(0f, 1.5f)).transform });
        // The element's own renderer and transform are its only sprite and base for ordering.
        Set(Add<StreetElementSpritesOrderer>(go), "_spriteRenderers", new[] { sprite }, "_spriteBases", new[] { go.transform });
        // Only trees, called with leaves set, get a "Leaves" spawner, whose leaf prefab is made
        // Fleeting with 3 seconds.
        if (leaves)
        {
            var leaf = Fleeting(Prefab("Leaf"), 3f);
            leaf.AddComponent<SpriteRenderer>();
            Set(Add<LeavesSpanwner>(go, "Leaves"), "_leafPrefab", leaf);
        }
        return go;
    }
    #endregion

    #region Buildings and villagers
    /// <summary>A building of that data: signs, two hidden-object spots, upgrades (the data's &lt;Type&gt;Upgrade1/2),
    /// customization parts, an activity point, and for shops the shop with two points in front.</summary>
    static Building BuildingPrefab(BuildingData data)
    {
        var type = data.BuildingType;
        var go = Prefab("Building" + type);
        Anim(go);
        // Middle of the building's footprint. With Width 4, center is -2 × Along, and every point
        // below is placed relative to it.
        var center = -data.Width / 2f * Along;
        // Two hidden-object spots, half a unit either side of the center and half a Front out,
        // both with sprite order 5.
        var building = Set(Add<Building>(go), "_data", data,
            "_hiddenObjectSpots", new[] { -0.5f, 0.5f }.Select(x => new HiddenObjectSpot { Point = Go("HiddenObjectSpot", go, center + x * Along + 0.5f * Front).transform, SpriteOrder = 5 }).ToArray());
        // Shops get "TOOLTIP_SHOP" on the manage sign; other buildings get "TOOLTIP_SERVICES". The
        // other three signs always get the same keys.
        foreach (var (sign, key) in new[] { ("_upgradeSign", "UPGRADE"), ("_manageSign", data is ShopData ? "SHOP" : "SERVICES"), ("_customizeSign", "CUSTOMIZE"), ("_demolishSign", "DEMOLISH") })
            Get<Button>(building, sign).Tip("TOOLTIP_" + key);
        // Looks up "<type>Upgrade1" and "<type>Upgrade2" in Host.Data. GetValueOrDefault yields
        // null for a missing name, and OfType<UpgradeData> drops nulls and other asset types, so a
        // type with no upgrades gets an empty array.
        Set(Add<UpgradableBuilding>(go), "_upgrades", new[] { 1, 2 }.Select(i => Host.Data.GetValueOrDefault($"{type}Upgrade{i}")).OfType<UpgradeData>().ToArray());
        // Every building gets the same five parts. The option lists have 4, 3, 3, 2 and 3 entries;
        // in the roof and trees parts every entry is None.
        var parts = new[]
        {
            new CustomizationPart { NameKey = "CUSTO_COLOR_BASE", Flag = ECustomizationFlag.ColorBase, OptionColors = new() { ECustomizationColor.Beige, ECustomizationColor.Blue, ECustomizationColor.Pink, ECustomizationColor.Green } },
            new CustomizationPart { NameKey = "CUSTO_COLOR_ROOF", Flag = ECustomizationFlag.ColorRoof, OptionColors = new() { ECustomizationColor.Red, ECustomizationColor.Brown, ECustomizationColor.Grey } },
            new CustomizationPart { NameKey = "CUSTO_ROOF", Flag = ECustomizationFlag.Roof, OptionColors = new() { ECustomizationColor.None, ECustomizationColor.None, ECustomizationColor.None } },
            new CustomizationPart { NameKey = "CUSTO_TREES", Flag = ECustomizationFlag.Trees, OptionColors = new() { ECustomizationColor.None, ECustomizationColor.None } },
            new CustomizationPart { NameKey = "CUSTO_COLOR_TREES", Flag = ECustomizationFlag.ColorTrees, OptionColors = new() { ECustomizationColor.Green, ECustomizationColor.Yellow, ECustomizationColor.Red } },
        };
        Set(Add<CustomizableBuilding>(go), "_customizationParts", parts);
        Add<ExtraActivityPoint>(Go("ActivityPoint", go, center + 2f * Front));
        var pusher = Go("TrashPusher", go, center + Front); // trash dropped at the door is moved aside
        (pusher.layer, pusher.AddComponent<CircleCollider2D>().radius) = (LayerMask.NameToLayer("Ignore Raycast"), 0.3f);
        // Two fallback spots, 0.8 units either side of the door point.
        Set(Add<TrashPusher>(pusher), "_fallbackPositions", new[] { -0.8f, 0.8f }.Select(x => Go("TrashSpot", go, center + Front + x * Along).transform).ToArray());
        if (data is ShopData shop)
        {
            // ShopRecipeData is checked first, so recipe shops get ShopRecipe and every other shop
            // gets ShopSelection; both receive the same shop data.
            Set(data is ShopRecipeData ? (Shop)Add<ShopRecipe>(go) : Add<ShopSelection>(go), "_data", shop);
            // Two shop points, 0.4 units either side of the door point.
            foreach (var offset in new[] { -0.4f, 0.4f }) Add<ShopPoint>(Go("ShopPoint", go, center + Front + offset * Along));
            // The recipe visual is stored on the data asset itself, not on the building prefab.
            if (data is ShopRecipeData recipe) Set(recipe, "_recipeVisual", RecipeVisualPrefab(recipe));
        }
        return building;
    }

    /// <summary>The product picture: one piece per ingredient and quantity from 1 to 3.</summary>
    static RecipeVisual RecipeVisualPrefab(ShopRecipeData data)
    {
        var go = Prefab("RecipeVisual" + data.BuildingType);
        // One piece per ingredient and quantity. A recipe with 2 ingredients gets 6 pieces, named
        // "<ingredient>1" to "<ingredient>3" for each, with Index holding the quantity.
        return Set(go.AddComponent<RecipeVisual>(), "_ingredientVisuals", data.Ingredients.SelectMany(i => new[] { 1, 2, 3 }.Select(n =>
        {
            var piece = Go($"{i.Name}{n}", go).AddComponent<RecipeIngredientVisual>();
            piece.Ingredient = i.Name;
            piece.Index = n;
            return piece;
        })).ToArray());
    }

    /// <summary>A villager of that client type: walker, thinker (bubble with save and close buttons, preview), skins,
    /// sorting, and a trigger collider to meet others; a discussion ends when its clip does.</summary>
    static Villager VillagerPrefab(ClientTypeData data)
    {
        var go = Prefab("Villager" + data.Name);
        // The 3-second "Discussion" clip names Villager.AnimatorEndDiscussion, and the Villager
        // added below on the same object receives that event.
        Anim(go, "Discussion", 3f, nameof(Villager.AnimatorEndDiscussion));
        var collider = go.AddComponent<CircleCollider2D>();
        // A trigger collider reports overlaps without pushing villagers apart; its radius is 0.3.
        collider.isTrigger = true;
        collider.radius = 0.3f;
        var villager = Set(Add<Villager>(go), "_clientTypeData", data);
        Add<VillagerSpritesOrderer>(go);
        Add<VillagerSkinner>(go);
        // The thought bubble starts inactive.
        var bubble = Go("ThoughtBubble", go, false);
        var thinker = Add<VillagerThinker>(go, under: bubble);
        var save = Add<ThoughtSaveButton>(bubble, "ThoughtSave");
        Anim(save.gameObject);
        // The save object gets a plain Button whose click calls the save component's
        // OnPointerClick.
        save.gameObject.AddComponent<Button>().On(save.OnPointerClick);
        Btn(bubble, "ThoughtQuit", villager.OnThoughtQuitButtonClicked);
        var preview = Go("ThoughtPreview", go, false);
        Set(Add<ThoughtBubbleAnimationListener>(preview), "_villagerThinker", thinker);
        // The preview starts inactive. Its 2-second clip names OnAnimatorEventCloseThoughtPreview,
        // and the listener on the same object forwards that to the thinker it was given.
        Anim(preview, "", 2f, nameof(ThoughtBubbleAnimationListener.OnAnimatorEventCloseThoughtPreview));
        // Links the thinker to its bubble, save button, preview and owning villager.
        Set(thinker, "_thoughtBubble", bubble, "_saveButton", save, "_thoughtPreview", preview, "_villager", villager);
        return villager;
    }
    #endregion

    #region HUD
    static void Hud(GameObject canvas)
    {
        var hud = Add<HUDManager>(canvas, "HUD");
        Anim(hud.gameObject);
        var speed = Go("SpeedButtons", hud.gameObject);
        var speedButtons = Add<SpeedButtonsController>(speed);
        // Each toggle's bool argument is ignored: switching a toggle calls its speed method either
        // way. Only the pause toggle gets a tooltip.
        Get<Toggle>(speedButtons, "_togglePause").On(_ => speedButtons.OnSpeedButtonPauseClicked()).Tip("TOOLTIP_PAUSE");
        Get<Toggle>(speedButtons, "_toggleSpeed1").On(_ => speedButtons.OnSpeedButtonNormalClicked());
        Get<Toggle>(speedButtons, "_toggleSpeed2").On(_ => speedButtons.OnSpeedButtonFastClicked());
        Get<Toggle>(speedButtons, "_toggleSpeed3").On(_ => speedButtons.OnSpeedButtonVeryFastClicked());

        var inline = Prefab("ClientTypeInlineSmall");
        Anim(inline);
        var details = Set(Add<ClientTypeDetailsHUDDisplay>(hud.gameObject, "ClientTypeDetails"), "_clientTypeDisplayPrefab", Add<ClientTypeInlineSmall>(inline));

        var news = Add<DailyNewsPanel>(Go("DailyNewsPanel", hud.gameObject, false));
        Btn(news.gameObject, "DailyNewsConfirm", news.OnDailyNewsConfirmButtonClicked).Pad(EUIShortcut.A);

        var mini = Add<MiniMenuPanel>(Go("MiniMenu", hud.gameObject, false));
        Anim(mini.gameObject);
        var controls = Go("Controls", mini.gameObject, false);
        Btn(controls, "ControlsClose", mini.OnKeyboardShortcutsCloseClicked).Pad(EUIShortcut.Cancel);
        Btn(mini.gameObject, "GameSettingsButton", mini.OnGameSettingsButtonClicked);
        Btn(mini.gameObject, "ControlsButton", mini.OnKeyboardShortcutsButtonClicked);
        Btn(mini.gameObject, "BackToMenuButton", mini.OnBackToMenuClicked);
        Btn(mini.gameObject, "QuitGameButton", mini.OnQuitGameClicked);
        Set(mini, "_gameSettingsPanel", Settings(mini.gameObject, false, s => mini.OnGameSettingsCloseClicked), "_controlsPanel", controls,
            "_nextMissionButton", Btn(mini.gameObject, "NextMissionButton", mini.OnNextMissionClicked).gameObject);
        // Five control layouts, each a child of the controls panel, set on fields named
        // "_controls" plus the layout name.
        foreach (var n in new[] { "Keyboard", "Xbox", "Playstation", "Switch", "SteamDeck" }) Set(mini, "_controls" + n, Go("Controls" + n, controls));

        // Skips the first EGameState value. The regex puts an underscore before each capital
        // letter except the first, so a value named "ManageBuildings" would get the key
        // "GAME_STATE_MANAGE_BUILDINGS".
        Set(hud, "_canvas", canvas, "_speedButtons", speed, "_speedButtonsController", speedButtons, "_clientTypeDetailsHUDDisplay", details,
            "_gameStateDescriptions", Enum.GetValues<EGameState>().Skip(1).Select(s => new GameStateDescription
                { State = s, DescriptionKey = "GAME_STATE_" + Regex.Replace(s.ToString(), "(?<!^)([A-Z])", "_$1").ToUpper() }).ToArray(),
            "_reportButton", Btn(hud.gameObject, "ReportButton", hud.OnReportButtonClicked).Tip("TOOLTIP_REPORT").gameObject,
            "_objectivesButton", Btn(hud.gameObject, "ObjectivesButton", hud.OnMissionButtonClicked).Tip("TOOLTIP_OBJECTIVES").gameObject,
            "_dailyNewsButton", Btn(hud.gameObject, "DailyNewsButton", hud.OnDailyNewsButtonClicked).gameObject,
            "_objectivesPanel", Objectives(hud.gameObject, "ObjectivesPanel"), "_dailyNewsPanel", news, "_miniMenuPanel", mini);
        Btn(hud.gameObject, "SettingsButton", hud.OnSettingsButtonClicked).Pad(EUIShortcut.Start).Tip("TOOLTIP_SETTINGS");
        foreach (var (field, key) in new[] { ("_moneyText", "MONEY"), ("_peopleText", "PEOPLE"), ("_beautyText", "BEAUTY"), ("_dayText", "DAY"), ("_timeText", "TIME"), ("_speedText", "SPEED") })
            Get<TMP_Text>(hud, field).Tip("TOOLTIP_" + key);
        Get<SatisfactionDisplay>(hud, "_satisfactionDisplay").Tip("TOOLTIP_SATISFACTION");
    }

    static ObjectivesPanel Objectives(GameObject parent, string name)
    {
        // Each call builds a new row prefab, so the HUD panel and the report panel do not share
        // one; its bar background is 300 × 20.
        var row = Add<ObjectiveDisplay>(Prefab("ObjectiveDisplay"));
        Get<RectTransform>(row, "_barBackgroundTransform").sizeDelta = new Vector2(300f, 20f);
        var panel = Add<ObjectivesPanel>(parent, name);
        Anim(panel.gameObject);
        return Set(panel, "_objectiveDisplayPrefab", row);
    }
    #endregion

    #region Management
    static void Management(GameObject canvas)
    {
        var go = Go("Management", canvas);
        var screen = Go("ManagementScreen", go);
        Anim(go);
        // The management screen is its own child object, handed to the manager as _UIScreen.
        var management = Add<ManagementManager>(go, under: screen);
        Get<Button>(management, "_newBuildingButton").On(management.OnNewBuildingButtonClicked).Pad(EUIShortcut.Y).Tip("TOOLTIP_NEW_BUILDING");
        Get<Button>(management, "_startDayButton").On(management.OnStartDayButtonClicked).Pad(EUIShortcut.X);
        // One close action, OnStopManagingBuildingClicked, is shared by the close buttons of the
        // upgrade, recipe, selection and service windows.
        UnityEngine.Events.UnityAction close = management.OnStopManagingBuildingClicked;

        var upgrade = Add<UpgradeWindow>(go, "UpgradeWindow");
        Get<Button>(upgrade, "_button1").On(upgrade.OnButton1Clicked)
            .When(EventTriggerType.PointerEnter, upgrade.OnButton1PointerEnter).When(EventTriggerType.PointerExit, upgrade.OnButtonPointerExit);
        Get<Button>(upgrade, "_button2").On(upgrade.OnButton2Clicked)
            .When(EventTriggerType.PointerEnter, upgrade.OnButton2PointerEnter).When(EventTriggerType.PointerExit, upgrade.OnButtonPointerExit);
        Set(upgrade, "_button2GameObjects", new[] { Get<Button>(upgrade, "_button2").gameObject });

        var recipe = Add<ShopRecipeManagementWindow>(go, "ShopRecipeWindow");
        // Four ingredient selectors, each with its own perfect-indicator prefab. The selection
        // window below gets six article selectors and three slots, the slots also with their own
        // indicators.
        Set(recipe, "_ingredientSelectors", Enumerable.Range(1, 4)
            .Select(i => Set(Add<IngredientSelector>(recipe.gameObject, "Ingredient" + i), "_perfectIndicatorPrefab", Indicator())).ToArray());
        var selection = Add<ShopSelectionManagementWindow>(go, "ShopSelectionWindow");
        Set(selection, "_articleSelectors", Enumerable.Range(1, 6).Select(i => Add<ArticleSelector>(selection.gameObject, "Article" + i)).ToArray(),
            "_articleSlots", Enumerable.Range(1, 3).Select(i => Set(Add<ArticleSlot>(selection.gameObject, "ArticleSlot" + i), "_perfectIndicatorPrefab", Indicator())).ToArray());

        var services = Add<ServiceManagementWindow>(go, "ServiceWindow");
        Get<Button>(services, "_buyButton").On(services.OnHireButtonClicked).Pad(EUIShortcut.A);
        var notBought = Go("notBought", services.gameObject); // the price and hire button show until the service is hired
        Set(services, "_notBought", notBought);
        // Passing false to SetParent keeps the local position rather than the world one, so both
        // controls keep their layout inside notBought.
        foreach (var field in new[] { "_buyButton", "_costText" }) Get<Component>(services, field).transform.SetParent(notBought.transform, false);
        // One toggle per EServiceName value; each knows its service and the window it belongs to.
        Set(services, "_toggles", Enum.GetValues<EServiceName>().Select(s =>
        {
            var toggle = Set(Add<ServiceToggle>(services.gameObject, "Service" + s), "_service", s, "_window", services);
            Anim(toggle.gameObject);
            Get<Toggle>(toggle, "_toggle").On(toggle.OnToggleClicked);
            return toggle;
        }).ToArray());

        var demolition = Add<DemolitionWindow>(go, "DemolitionWindow");
        Btn(demolition.gameObject, "DemolitionConfirm", demolition.OnConfirmDemolition).Pad(EUIShortcut.A);
        Btn(demolition.gameObject, "DemolitionCancel", demolition.OnCancelDemolition).Pad(EUIShortcut.Cancel);

        // Button names come from the window's GameObject name, e.g. "UpgradeWindowLeft" and
        // "UpgradeWindowRight", bound to the L and R shortcuts.
        foreach (MonoBehaviour window in new MonoBehaviour[] { upgrade, recipe, selection })
            Set(window, "_leftBuildingButton", Btn(window.gameObject, window.name + "Left", Act(window, "OnLeftBuildingButtonClicked")).Pad(EUIShortcut.L).gameObject,
                "_rightBuildingButton", Btn(window.gameObject, window.name + "Right", Act(window, "OnRightBuildingButtonClicked")).Pad(EUIShortcut.R).gameObject);
        // Only the two shop windows get a name display, a hint-and-thoughts display and a
        // satisfaction report.
        foreach (MonoBehaviour window in new MonoBehaviour[] { recipe, selection })
        {
            var name = Add<ShopNameDisplay>(window.gameObject, "ShopName");
            Get<TMP_InputField>(name, "_inputField").onEndEdit.AddListener(name.OnEndEdit);
            Btn(name.gameObject, "ShopNameEdit", name.OnEditButtonClicked);
            var hints = Add<HintAndThoughtsDisplay>(window.gameObject, "HintAndThoughts");
            Get<Button>(hints, "_buttonLeft").On(hints.OnButtonLeftClicked);
            Get<Button>(hints, "_buttonRight").On(hints.OnButtonRightClicked);
            Set(window, "_shopNameDisplay", name, "_hintAndThoughtDisplay", hints,
                "_satisfactionReport", Set(Add<ShopManagementSatisfactionReport>(window.gameObject, "SatisfactionReport"), "_clientTypeShopReportPrefab", ShopReportRow()));
        }
        foreach (MonoBehaviour window in new MonoBehaviour[] { upgrade, recipe, selection, services })
            Btn(window.gameObject, window.name + "Close", close).Pad(EUIShortcut.Cancel);

        Set(management, "_UIScreen", screen, "_upgradeWindow", upgrade, "_shopRecipeManagementWindow", recipe,
            "_shopSelectionManagementWindow", selection, "_serviceManagementWindow", services, "_demolitionWindow", demolition);
    }

    /// <summary>
    /// Each call makes a new PerfectIndicator prefab, so no two selectors share one.
    /// </summary>
    static PerfectIndicator Indicator() => Add<PerfectIndicator>(Prefab("PerfectIndicator"));

    /// <summary>
    /// Each call makes a new row prefab, so each report gets its own.
    /// </summary>
    static ClientTypeShopReport ShopReportRow() => Add<ClientTypeShopReport>(Prefab("ClientTypeShopReport"));

    static void Selection(GameObject canvas)
    {
        var go = Go("BuildingSelection", canvas);
        var screen = Go("SelectionScreen", go);
        var selection = Add<BuildingSelectionManager>(go, under: screen);
        Get<Button>(selection, "_okButton").On(selection.OnChooseCardClicked).Pad(EUIShortcut.A);
        Btn(screen, "SelectionLeft", selection.OnSelectCardLeftClicked).Pad(EUIShortcut.L);
        Btn(screen, "SelectionRight", selection.OnSelectCardRightClicked).Pad(EUIShortcut.R);
        // The back button calls BuildingSelectionManager.OnBackButtonClicked, which is static, so
        // no instance is bound to it.
        Btn(screen, "SelectionBack", BuildingSelectionManager.OnBackButtonClicked).Pad(EUIShortcut.Cancel);
        var card = Add<BuildingCard>(Prefab("BuildingCard"));
        Anim(card.gameObject);
        Btn(card.gameObject, "CardClose", card.OnCloseButtonClicked);
        Set(selection, "_UIScreen", screen, "_cardPrefab", card);
    }

    static void Customization(GameObject canvas)
    {
        var go = Go("BuildingCustomization", canvas);
        var screen = Go("CustomizationScreen", go);
        var customization = Add<BuildingCustomizationManager>(go, under: screen);
        Btn(screen, "CustomizationEnd", customization.OnEndButtonClicked).Pad(EUIShortcut.A);
        var selector = Prefab("CustomizationSelector");
        selector.AddComponent<ToggleGroup>();
        // The selector prefab carries a ToggleGroup, and its option buttons come from a separate
        // button prefab.
        Set(customization, "_UIScreen", screen, "_selectorPrefab",
            Set(Add<CustomizationOptionsSelector>(selector), "_buttonPrefab", Add<CustomizationOptionButton>(Prefab("CustomizationOptionButton"))));
    }
    #endregion

    #region Report, intro and outro
    static void Report(GameObject canvas)
    {
        var go = Go("Report", canvas);
        var screen = Go("ReportScreen", go);
        var report = Add<ReportManager>(go, under: screen);
        // All three tab toggles join one ToggleGroup on the screen, so turning one on turns the
        // others off.
        var tabs = screen.AddComponent<ToggleGroup>();
        Get<Toggle>(report, "_toggleOverall").On(report.OnOverallButtonClicked).group = tabs;
        Get<Toggle>(report, "_toggleShops").On(report.OnShopsButtonClicked).group = tabs;
        Get<Toggle>(report, "_toggleSatisfaction").On(report.OnSatisfactionButtonClicked).group = tabs;
        Btn(screen, "ReportEnd", report.OnEndButtonClicked).Pad(EUIShortcut.A);

        var overall = Add<OverallReportPanel>(screen, "OverallPanel");
        var counts = Prefab("ClientTypeCount");
        Set(overall, "_objectivesPanel", Objectives(overall.gameObject, "ReportObjectives"), "_activitiesReport", Add<ActivitiesReport>(overall.gameObject, "Activities"),
            "_mainInfoReport", Set(Add<MainInfoReport>(overall.gameObject, "MainInfo"), "_clientTypesCountPrefab", Add<ClientTypeCountDisplay>(counts)));
        var shops = Add<ShopsReportPanel>(screen, "ShopsPanel");
        Get<Button>(shops, "_buttonUp").On(shops.OnUpButtonClicked);
        Get<Button>(shops, "_buttonDown").On(shops.OnDownButtonClicked);
        // Both shop report slots get their own row prefab and a new ShopNameDisplay child.
        foreach (var field in new[] { "_shopReport1", "_shopReport2" })
            Set(Get<ShopReport>(shops, field), "_clientTypeShopReportPrefab", ShopReportRow(), "_shopNameDisplay", Add<ShopNameDisplay>(Get<ShopReport>(shops, field).gameObject, "ShopName"));
        var satisfaction = Add<SatisfactionReportPanel>(screen, "SatisfactionPanel");
        Set(report, "_UIScreen", screen, "_panelOverall", overall.gameObject, "_overallReportPanel", overall, "_panelShops", shops.gameObject, "_shopsReportPanel", shops,
            "_panelSatisfaction", satisfaction.gameObject, "_satisfactionReportPanel", satisfaction);
    }

    static void IntroOutro(GameObject canvas)
    {
        var io = Add<IntroOutroManager>(canvas, "IntroOutro");
        // This local function hides UnityEngine.Screen inside IntroOutro. It reads buttons[0], so
        // it needs at least one button; the first button gets the A shortcut and the rest get
        // none.
        GameObject Screen(string name, params (string button, UnityEngine.Events.UnityAction action)[] buttons)
        {
            var panel = Go(name, io.gameObject);
            Btn(panel, buttons[0].button, buttons[0].action).Pad(EUIShortcut.A);
            foreach (var (button, action) in buttons.Skip(1)) Btn(panel, button, action);
            return panel;
        }
        // The normal and sandbox intros both start through OnStartButtonClicked. The win outro
        // offers next mission, continue and menu; the lose outro offers restart and menu.
        Set(io, "_introPanel", Screen("IntroPanel", ("IntroStart", io.OnStartButtonClicked)),
            "_introSandboxPanel", Screen("IntroSandboxPanel", ("IntroSandboxStart", io.OnStartButtonClicked)),
            "_outroWinPanel", Screen("OutroWinPanel", ("OutroNextMission", io.OnNextMissionButtonClicked), ("OutroContinue", io.OnContinueButtonClicked), ("OutroWinMenu", io.OnMenuButtonClicked)),
            "_outroLosePanel", Screen("OutroLosePanel", ("OutroRestart", io.OnRestartButtonClicked), ("OutroLoseMenu", io.OnMenuButtonClicked)));
    }
    #endregion
}
