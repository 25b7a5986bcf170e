/*
 * Builds and shows a villager's thought bubble. RefreshThought fills a pool of candidate thoughts,
 * either from the shop the villager just left or from its next destination and the global game
 * state. It picks one thought uniformly, may show a preview icon, may save the thought to daily
 * stats, and refreshes the bubble text. StartThought and StopThought show and hide the bubble and
 * add or remove the camera-zoom handler that rescales it. RefreshThought must run before
 * StartThought, because the bubble UI reads the chosen thought.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VillagerThinker : MonoBehaviour
{
    /// <summary>
    /// Sets how strongly camera zoom enlarges the bubble; a value of 0 keeps the bubble at scale 1
    /// at any zoom.
    /// </summary>
    [Header("Thoughts")][SerializeField] private float _thoughtCameraZoomForce = 0.7f;

    [SerializeField] private GameObject _thoughtBubble;

    [SerializeField] private Image _clientTypeIcon;

    [SerializeField] private TooltipOnHover _clientTypeTooltip;

    [SerializeField] private TMP_Text _nameText;

    [SerializeField] private TMP_Text _thoughtText;

    [SerializeField] private ThoughtSaveButton _saveButton;

    [Header("Preview")][SerializeField] private GameObject _thoughtPreview;

    [SerializeField] private Image _thoughtPreviewIcon;

    [Header("Inner References")][SerializeField] private Villager _villager;

    /// <summary>
    /// Each RefreshThought rebuilds this pool and picks one entry uniformly, so a key added twice
    /// is twice as likely.
    /// </summary>
    private readonly List<Thought> _possibleThoughts = new();

    /// <summary>
    /// Drawn in FirstTimeInitialize and copied into every Thought this villager creates;
    /// DailyInitialize leaves it untouched.
    /// </summary>
    private string _name;

    /// <summary>
    /// Holds the last chosen thought, which the bubble text, the save button and the preview icon
    /// all read.
    /// </summary>
    private Thought _thought;


    // Initializations

    public void FirstTimeInitialize()
    {
        // The random name, client-type icon and tooltip are set here and are not changed by the
        // daily reset.
        var clientTypeData = _villager.ClientTypeData;
        _name = clientTypeData.GetRandomName();
        _nameText.text = _name;
        _clientTypeIcon.sprite = clientTypeData.Icon;
        _clientTypeTooltip.Refresh(clientTypeData.IconTooltipKey);
    }

    public void DailyInitialize()
    {
        // Hides the bubble and preview for a new day but keeps the chosen thought and the name.
        _thoughtBubble.SetActive(false);
        // Removes any handler left from a bubble still open at day end; removing a handler that is
        // not attached has no effect.
        CameraMover.CameraZoomChangedEvent -= OnCameraZoomChanged;
        _thoughtPreview.SetActive(false);
    }

    private void OnDisable()
    {
        // Drops the zoom handler so a disabled villager no longer rescales its bubble.
        CameraMover.CameraZoomChangedEvent -= OnCameraZoomChanged;
    }


    // Camera zoom

    private void OnCameraZoomChanged()
    {
        RefreshThoughtScale();
    }

    private void RefreshThoughtScale()
    {
        // Scale grows linearly with zoom above 1 and never falls below 1. For example,
        // ZoomMultiplier 2 with force 0.7 gives 1.7, while 0.5 would give 0.65 and is clamped to
        // 1.
        _thoughtBubble.transform.localScale = Mathf.Max(1.0f, (CameraMover.ZoomMultiplier - 1.0f) * _thoughtCameraZoomForce + 1.0f) * Vector2.one;
    }


    // Thought

    public void StartThought()
    {
        // The bubble and the preview are not shown together, and StartPreview also does nothing
        // while the bubble is active.
        StopPreview();
        _thoughtBubble.SetActive(true);
        // The handler stays attached until StopThought, DailyInitialize or OnDisable removes it.
        CameraMover.CameraZoomChangedEvent += OnCameraZoomChanged;
        RefreshThoughtUI();
    }

    private void RefreshThoughtUI()
    {
        _saveButton.Refresh(_thought);
        _thoughtText.text = LocalizationManager.GetLocalizedThoughtString(_thought);
        // Rescaling here applies the current zoom at once instead of waiting for the next zoom
        // change.
        RefreshThoughtScale();
    }

    public void StopThought()
    {
        _thoughtBubble.SetActive(false);
        CameraMover.CameraZoomChangedEvent -= OnCameraZoomChanged;
    }


    private void AddPossibleThought(string key, List<string> argNames = null, List<string> argValues = null, EThoughtPreviewTheme theme = EThoughtPreviewTheme.None, string shopId = "")
    {
        // Every thought carries this villager's name and client type. shopId stays empty for
        // thoughts not tied to a shop, and RefreshThought never saves those.
        _possibleThoughts.Add(new Thought(
            key,
            argNames,
            argValues,
            theme,
            _name,
            _villager.ClientType,
            shopId));
    }

    public void RefreshThought()
    {
        // Starting from an empty pool lets the later count checks mean "nothing was added in this
        // call".
        _possibleThoughts.Clear();

        // After a shop visit, only thoughts about that shop enter the pool. The world-state
        // thoughts below apply only when the previous point was not a shop.
        if (_villager.PreviousInteractionPoint is ShopPoint shopPoint)
        {
            var shop = shopPoint.Shop;
            if (shop is ShopRecipe shopRecipe)
            {
                // Ingredient
                if (_villager.ClientType == EClientType.Yokai)
                {
                    // Yokai never judge the ingredients: two generic shop thoughts stand in for them.
                    AddPossibleThought("THOUGHT_YOKAI_SHOP1", new() { "Shop" }, new() { shop.DisplayName }, shopRecipe.Data.ThoughtRecipeTheme, shopRecipe.UniqueId);
                    AddPossibleThought("THOUGHT_YOKAI_SHOP2", new() { "Shop" }, new() { shop.DisplayName }, shopRecipe.Data.ThoughtRecipeTheme, shopRecipe.UniqueId);
                }
                else
                {
                    var ingredientsQuantity = shopRecipe.IngredientsQuantity;

                    foreach (var pair in ingredientsQuantity)
                    {
                        var playerQuantity = pair.Value;
                        // The expected amount depends on the client type, so the same recipe can
                        // be right for one villager and wrong for another.
                        var expectedQuantity = shopRecipe.GetRecipeIngredientCorrectAmount(_villager.ClientType, pair.Key);

                        if (playerQuantity != expectedQuantity)
                        {
                            // The key names what the villager wants: too little of an ingredient
                            // gives the "more" thought, and too much gives the "less" thought. For
                            // example, 1 unit where 2 are expected gives THOUGHT_MORE_INGREDIENT.
                            var ingredientKey = playerQuantity < expectedQuantity ? "THOUGHT_MORE_INGREDIENT" : "THOUGHT_LESS_INGREDIENT";
                            AddPossibleThought(
                                ingredientKey,
                                new() { "Shop", "Ingredient", "Product" },
                                new() { shop.DisplayName, GameData.GetIngredientThoughtName(pair.Key), LocalizationManager.GetLocalizedString(shopRecipe.Data.ProductNameKey) },
                                shopRecipe.Data.ThoughtRecipeTheme, shopRecipe.UniqueId);
                        }
                    }

                    // Perfect recipe
                    if (_possibleThoughts.Count == 0)
                        AddPossibleThought("THOUGHT_PERFECT_RECIPE", new() { "Product", "Shop" }, new() { LocalizationManager.GetLocalizedString(shopRecipe.Data.ProductNameKey), shop.DisplayName }, shopRecipe.Data.ThoughtRecipeTheme, shopRecipe.UniqueId);
                }

                // Price
                string priceKey;
                string priceReaction;

                // Cheap is checked first, so a profit inside both ranges counts as low. A profit
                // exactly at either threshold falls on the cheap or expensive side, not the mid
                // one.
                if (shopRecipe.ProductProfit <= _villager.ClientTypeData.RecipeProfitCheapMax)
                {
                    priceKey = "THOUGHT_RECIPE_PRICE_LOW";
                    priceReaction = LocalizationManager.GetLocalizedString(_villager.ClientTypeData.CheapThoughtKey);
                }
                else if (shopRecipe.ProductProfit >= _villager.ClientTypeData.RecipeProfitExpensiveMin)
                {
                    priceKey = "THOUGHT_RECIPE_PRICE_HIGH";
                    priceReaction = LocalizationManager.GetLocalizedString(_villager.ClientTypeData.ExpensiveThoughtKey);
                }
                else
                {
                    priceKey = "THOUGHT_RECIPE_PRICE_MID";
                    priceReaction = LocalizationManager.GetLocalizedString(_villager.ClientTypeData.FairThoughtKey);
                }

                var priceArgNames = new List<string>() { "Product", "Shop", "PriceReaction" };
                var priceArgValues = new List<string>() { LocalizationManager.GetLocalizedString(shopRecipe.Data.ProductNameKey), shop.DisplayName, priceReaction };

                // The price thought joins the pool only about 45% of the time, so more often than
                // not the ingredient or yokai thoughts decide alone.
                if (Random.value <= 0.45f)
                    AddPossibleThought(priceKey, priceArgNames, priceArgValues, EThoughtPreviewTheme.Price, shopRecipe.UniqueId);
            }
            else if (shop is ShopSelection shopSelection)
            {
                // Article selection
                if (_villager.ClientType == EClientType.Yokai)
                {
                    AddPossibleThought("THOUGHT_YOKAI_SHOP1", new() { "Shop" }, new() { shop.DisplayName }, shopSelection.Data.ThoughtRecipeTheme, shopSelection.UniqueId);
                    AddPossibleThought("THOUGHT_YOKAI_SHOP2", new() { "Shop" }, new() { shop.DisplayName }, shopSelection.Data.ThoughtRecipeTheme, shopSelection.UniqueId);
                }
                else
                {
                    string key;
                    var argNames = new List<string>() { "Shop" };
                    var argValues = new List<string>() { shop.DisplayName };

                    var likedCount = shopSelection.ComputeLikedCount(_villager.ClientTypeData.Name);
                    // Liked counts map to keys as follows: 0 is nothing, 1 is single, 3 is
                    // perfect, and any other count, such as 2 or more than 3, uses the numbered
                    // form. Only the nothing case adds no Number argument.
                    switch (likedCount)
                    {
                        case 0:
                            key = "THOUGHT_SELECTION_NOTHING";
                            break;
                        case 3:
                            key = "THOUGHT_SELECTION_PERFECT";
                            argNames.Add("Number");
                            argValues.Add(likedCount.ToString());
                            break;
                        case 1:
                            key = "THOUGHT_SELECTION_SINGLE";
                            argNames.Add("Number");
                            argValues.Add(likedCount.ToString());
                            break;
                        default:
                            key = "THOUGHT_SELECTION_NUMBER";
                            argNames.Add("Number");
                            argValues.Add(likedCount.ToString());
                            break;
                    }
                    AddPossibleThought(key, argNames, argValues, shopSelection.Data.ThoughtRecipeTheme, shopSelection.UniqueId);
                }

                // When this yields EArticleName.None, no article price thought is added.
                var article = shopSelection.GetRandomBoughtArticle(_villager.ClientTypeData.Name);
                if (article != EArticleName.None)
                {
                    var articleArgNames = new List<string>() { "Article", "Shop", "PriceReaction" };
                    // Only two values are set here; each branch below appends the price reaction,
                    // so the three names and three values line up.
                    var articleArgValues = new List<string>() { GameData.GetArticleThoughtName(shopSelection.Data.GetArticleData(article).Name), shop.DisplayName };
                    string key;
                    if (shopSelection.GetArticleProfit(article) <= _villager.ClientTypeData.ArticleProfitCheapMax)
                    {
                        key = "THOUGHT_ARTICLE_PRICE_LOW";
                        articleArgValues.Add(LocalizationManager.GetLocalizedString(_villager.ClientTypeData.CheapThoughtKey));
                    }
                    else if (shopSelection.GetArticleProfit(article) >= _villager.ClientTypeData.ArticleProfitExpensiveMin)
                    {
                        key = "THOUGHT_ARTICLE_PRICE_HIGH";
                        articleArgValues.Add(LocalizationManager.GetLocalizedString(_villager.ClientTypeData.ExpensiveThoughtKey));
                    }
                    else
                    {
                        key = "THOUGHT_ARTICLE_PRICE_MID";
                        articleArgValues.Add(LocalizationManager.GetLocalizedString(_villager.ClientTypeData.FairThoughtKey));
                    }
                    AddPossibleThought(key, articleArgNames, articleArgValues, shopSelection.Data.ThoughtRecipeTheme, shopSelection.UniqueId);
                }
            }
        }
        else
        {
            // Destination thoughts carry no theme and no shop id, so they never trigger a preview
            // or a save.
            if (_villager.NextInteractionPoint is ShopPoint nextShopPoint)
                AddPossibleThought("THOUGHT_GOING_TO_SHOP", new() { "Shop" }, new() { nextShopPoint.Shop.DisplayName });

            if (_villager.NextInteractionPoint is ExitPoint)
                AddPossibleThought("THOUGHT_GO_HOME");

            // Beauty
            if (SatisfactionManager.SatisfactionBeautyPerClient <= GameParameters.MaxSatisfactionBeautyPerClient * 0.3f)
                AddPossibleThought("THOUGHT_BEAUTY_RATIO_LOW", theme: EThoughtPreviewTheme.Beauty);

            // Beauty is low at or below 30% of the combined raw and per-client maximum, mid at or
            // below 80%, and high above that. For example, with a combined maximum of 100, beauty
            // 25 is low, 50 is mid and 90 is high. The if/else chain always adds exactly one of
            // the three.
            if (SatisfactionManager.SatisfactionBeauty <= (GameParameters.MaxSatisfactionBeautyRaw + GameParameters.MaxSatisfactionBeautyPerClient) * 0.3f)
                AddPossibleThought("THOUGHT_BEAUTY_LOW", theme: EThoughtPreviewTheme.Beauty);
            else if (SatisfactionManager.SatisfactionBeauty <= (GameParameters.MaxSatisfactionBeautyRaw + GameParameters.MaxSatisfactionBeautyPerClient) * 0.8f)
                AddPossibleThought("THOUGHT_BEAUTY_MID", theme: EThoughtPreviewTheme.Beauty);
            else
                AddPossibleThought("THOUGHT_BEAUTY_HIGH", theme: EThoughtPreviewTheme.Beauty);

            // Satisfaction
            if (SatisfactionManager.ClampedSatisfaction <= 20)
                AddPossibleThought("THOUGHT_SATISFACTION_LOW", theme: EThoughtPreviewTheme.Sad);
            else if (SatisfactionManager.ClampedSatisfaction <= 40)
            {
                // Above 20 each band adds two keys, while the band at or below 20 adds one, so the
                // low band carries half the weight in the pool.
                AddPossibleThought("THOUGHT_SATISFACTION_MID_LOW1", theme: EThoughtPreviewTheme.Mid);
                AddPossibleThought("THOUGHT_SATISFACTION_MID_LOW2", theme: EThoughtPreviewTheme.Mid);
            }
            else if (SatisfactionManager.ClampedSatisfaction <= 60)
            {
                AddPossibleThought("THOUGHT_SATISFACTION_MID1", theme: EThoughtPreviewTheme.Mid);
                AddPossibleThought("THOUGHT_SATISFACTION_MID2", theme: EThoughtPreviewTheme.Mid);
            }
            else if (SatisfactionManager.ClampedSatisfaction <= 80)
            {
                AddPossibleThought("THOUGHT_SATISFACTION_MID_HIGH1", theme: EThoughtPreviewTheme.Happy);
                AddPossibleThought("THOUGHT_SATISFACTION_MID_HIGH2", theme: EThoughtPreviewTheme.Happy);
            }
            else
            {
                AddPossibleThought("THOUGHT_SATISFACTION_HIGH1", theme: EThoughtPreviewTheme.Happy);
                AddPossibleThought("THOUGHT_SATISFACTION_HIGH2", theme: EThoughtPreviewTheme.Happy);
            }

            // Trash
            if (DaytimeManager.CurrentTrashCount >= 3)
                AddPossibleThought("THOUGHT_TRASH", theme: EThoughtPreviewTheme.Sad);

            // Shop diversity
            if (SatisfactionManager.SatisfactionShopDiversity <= GameParameters.MaxSatisfactionShopDiversity * 0.5f)
                AddPossibleThought("THOUGHT_SHOP_DIVERSITY_LOW", theme: EThoughtPreviewTheme.Mid);

            // Tanuki
            if (DailyStatsManager.OpenStats.Activities.Tanuki == 0)
                AddPossibleThought("THOUGHT_TANUKI");

            // Cat
            if (MissionParameters.IsCatActive)
            {
                AddPossibleThought("THOUGHT_CAT1");
                AddPossibleThought("THOUGHT_CAT2");
                // Uses a 50% threshold, between the low and mid beauty cutoffs above.
                if (SatisfactionManager.SatisfactionBeauty <= (GameParameters.MaxSatisfactionBeautyPerClient + GameParameters.MaxSatisfactionBeautyRaw) * 0.5f)
                    AddPossibleThought("THOUGHT_CAT_BEAUTY_LOW", theme: EThoughtPreviewTheme.Beauty);
            }

            // Bikes
            if (MissionParameters.IsBikeActive)
                AddPossibleThought("THOUGHT_CYCLERS");

            // Yokai
            if (_villager.ClientType == EClientType.Yokai)
            {
                AddPossibleThought("THOUGHT_YOKAI1");
                AddPossibleThought("THOUGHT_YOKAI2");
                AddPossibleThought("THOUGHT_YOKAI3");
            }

            // Mission
            if (MissionParameters.CurrentMissionName != EMissionName.Mission1)
                AddPossibleThought("THOUGHT_MISSION1");
            // Mission5 matches this group and the next one, so together with THOUGHT_MISSION1 it
            // adds four mission entries.
            if (MissionParameters.CurrentMissionName == EMissionName.Mission3 || MissionParameters.CurrentMissionName == EMissionName.Mission5)
            {
                AddPossibleThought("THOUGHT_MISSION351");
                AddPossibleThought("THOUGHT_MISSION352");
            }
            if (MissionParameters.CurrentMissionName == EMissionName.Mission1 || MissionParameters.CurrentMissionName == EMissionName.Mission4 || MissionParameters.CurrentMissionName == EMissionName.Mission5)
                AddPossibleThought("THOUGHT_MISSION145");

            // Random
            if (Random.value <= 0.6f)
            {
                // When this 60% roll passes, 25 random entries join the pool and usually outweigh
                // the situational thoughts. For example, with 8 other entries a random thought is
                // picked 25 times in 33.
                AddPossibleThought("THOUGHT_RANDOM1");
                AddPossibleThought("THOUGHT_RANDOM2");
                AddPossibleThought("THOUGHT_RANDOM3");
                AddPossibleThought("THOUGHT_RANDOM4");
                AddPossibleThought("THOUGHT_RANDOM5");
                AddPossibleThought("THOUGHT_RANDOM6");
                AddPossibleThought("THOUGHT_RANDOM7");
                AddPossibleThought("THOUGHT_RANDOM8");
                AddPossibleThought("THOUGHT_RANDOM9", theme: EThoughtPreviewTheme.Sad);
                AddPossibleThought("THOUGHT_RANDOM10");
                AddPossibleThought("THOUGHT_RANDOM11");
                AddPossibleThought("THOUGHT_RANDOM12");
                AddPossibleThought("THOUGHT_RANDOM13");
                AddPossibleThought("THOUGHT_RANDOM14");
                AddPossibleThought("THOUGHT_RANDOM15");
                AddPossibleThought("THOUGHT_RANDOM16");
                AddPossibleThought("THOUGHT_RANDOM17");
                AddPossibleThought("THOUGHT_RANDOM18");
                AddPossibleThought("THOUGHT_RANDOM19");
                AddPossibleThought("THOUGHT_RANDOM20", theme: EThoughtPreviewTheme.Mid);
                AddPossibleThought("THOUGHT_RANDOM21");
                AddPossibleThought("THOUGHT_RANDOM22");
                AddPossibleThought("THOUGHT_RANDOM23");
                AddPossibleThought("THOUGHT_RANDOM24");
                AddPossibleThought("THOUGHT_RANDOM25");

                // The froggy thought can appear only inside the random roll, so its overall chance
                // of joining is 0.6 × 0.7 = 42%.
                if (Random.value <= 0.7f)
                    AddPossibleThought("THOUGHT_RANDOM_FROGGY");
            }
        }

        // Default
        if (_possibleThoughts.Count == 0)
            AddPossibleThought("THOUGHT_DEFAULT");

        // The default entry above keeps the pool non-empty, so this integer Random.Range, whose
        // upper bound is exclusive, always yields a valid index.
        _thought = _possibleThoughts[Random.Range(0, _possibleThoughts.Count)];

        // A preview is started only for the price and shop themes. Mood, beauty and untyped
        // thoughts never show one, and StartPreview does nothing while the bubble is open.
        if (_thought.Theme == EThoughtPreviewTheme.Price
            || _thought.Theme == EThoughtPreviewTheme.Ramen
            || _thought.Theme == EThoughtPreviewTheme.Boba
            || _thought.Theme == EThoughtPreviewTheme.Florist
            || _thought.Theme == EThoughtPreviewTheme.Konbini
            || _thought.Theme == EThoughtPreviewTheme.Bookstore
            || _thought.Theme == EThoughtPreviewTheme.Karaoke)
            StartPreview();

        // Save if the recipe service is active, and ignore if already saved
        if (ServicesManager.IsServiceActive(EServiceName.Recipe) && !string.IsNullOrEmpty(_thought.ShopId) && !DailyStatsManager.IsThoughtSaved(_thought))
            DailyStatsManager.SaveThought(_thought);

        // Updates the bubble text and save button now; StartThought refreshes them again when it
        // shows the bubble.
        RefreshThoughtUI();
    }


    // Preview thought

    public void StartPreview()
    {
        // Checks activeInHierarchy, so a bubble hidden only by an inactive parent does not block
        // the preview.
        if (!_thoughtBubble.activeInHierarchy)
        {
            _thoughtPreview.SetActive(true);
            RefreshPreviewUI();
        }
    }

    public void StopPreview()
    {
        _thoughtPreview.SetActive(false);
    }

    public void RefreshPreviewUI()
    {
        // The icon comes from the chosen thought's theme, so RefreshThought must have picked a
        // thought first.
        _thoughtPreviewIcon.sprite = UIParameters.GetThoughtPreviewIcon(_thought.Theme);
    }
}
