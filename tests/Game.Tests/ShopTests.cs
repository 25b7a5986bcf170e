/*
 * Tests the two kinds of shop, one built from a recipe and one from a selection of articles, along
 * with the street satisfaction they feed. Each test sets up a street with StartSandbox or
 * HireService and places building cards with Place. It then drives the shop either through its
 * management window, opened from the building's "_manageSign" button, or directly through the shop
 * and manager APIs. Window parts are reached by field name through Field and Text. PlayDay runs a
 * day, and ContinueBuilder is followed by reopening the window to check that names, quantities,
 * prices and tastes carry over.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : StreetTest
{
    /// <summary>The text of a window part's text field.</summary>
    [Fact]
    public void RecipeShop()
    {
        HireService(EServiceName.Recipe);
        Place(5);
        var shop = (ShopRecipe)StreetManager.Buildings[2].Shop;
        Click(Field<Button>(shop.Building, "_manageSign"));
        var window = One<ShopRecipeManagementWindow>();
        Assert.Equal("Customize your bubble tea", Text(window, "_productNameText"));
        // The asserted figures keep profit equal to price minus cost: 9 − 4 = 5.
        Assert.Equal(("¥4", "¥9", "¥5"), (Text(window, "_costText"), Text(window, "_priceText"), Text(window, "_profitText")));
        var rows = Object.FindObjectsOfType<IngredientSelector>();
        // The first two ingredient rows and the window's price each get one plus; row 0 then reads
        // "2", so it started at 1.
        Click(Field<Button>(rows[0], "_plusButton"));
        Click(Field<Button>(rows[1], "_plusButton"));
        Click(Field<Button>(window, "_plusButton"));
        // Cost rises by 2 to ¥6 and price ends at ¥12, leaving 12 − 6 = ¥6 profit.
        Assert.Equal(("2", "¥6", "¥12", "¥6"), (Text(rows[0], "_valueText"), Text(window, "_costText"), Text(window, "_priceText"), Text(window, "_profitText")));
        Click("ShopNameEdit");
        var input = Field<TMP_InputField>(One<ShopNameDisplay>(), "_inputField");
        input.text = "Tea Time";
        input.onEndEdit.Invoke(input.text);
        Click("ShopRecipeWindowClose");
        PlayDay();

        // The day's clients mark the ingredients at their perfect quantity for their client type.
        Click(Field<Button>(shop.Building, "_manageSign"));
        var stats = DailyStatsManager.CompletedStats.Shops.ShopStats.Single().ClientTypeStats;
        Assert.True(stats.Sum(s => s.ClientsCount) > 0);
        // This pairs the selector rows with the shop's ingredients by position. For each
        // ingredient, the expected indicator count is the number of client types that had clients
        // and whose perfect quantity equals the shop's current quantity.
        foreach (var (row, ingredient) in rows.Zip(shop.Data.Ingredients))
            Assert.Equal(stats.Count(s => s.ClientsCount > 0 && ShopsManager.GetPerfectRecipe(EBuildingType.ShopBoba, s.ClientType)[ingredient.Name] == shop.IngredientsQuantity[ingredient.Name]),
                Field<Transform>(row, "_perfectIndicatorsHolder").childCount);
        // At least one indicator must exist, so the per-row loop cannot pass with every count at
        // zero.
        Assert.True(rows.Sum(r => Field<Transform>(r, "_perfectIndicatorsHolder").childCount) > 0);
        // With the recipe service the clients' thoughts about this shop are kept and shown.
        var thoughts = Find("HintAndThoughts").GetComponent<HintAndThoughtsDisplay>();
        // The displayed villager must be one of those whose thoughts were saved under this shop's
        // UniqueId.
        Assert.Contains(Text(thoughts, "_nameText"), DailyStatsManager.CompletedStats.GetSavedThoughts(shop.UniqueId).Select(t => t.VillagerName));
        Assert.NotEmpty(Text(thoughts, "_thoughtText"));

        ContinueBuilder();
        Click(Field<Button>(StreetManager.Buildings[2], "_manageSign"));
        (window, rows) = (One<ShopRecipeManagementWindow>(), Object.FindObjectsOfType<IngredientSelector>());
        Assert.Equal("Tea Time", Field<TMP_InputField>(One<ShopNameDisplay>(), "_inputField").text);
        // The quantities set before the day (2, 2, 1) and the ¥12 price are expected back
        // unchanged after ContinueBuilder.
        Assert.Equal(("2", "2", "1"), (Text(rows[0], "_valueText"), Text(rows[1], "_valueText"), Text(rows[2], "_valueText")));
        Assert.Equal(("¥12", "¥6"), (Text(window, "_priceText"), Text(window, "_profitText")));
    }

    [Fact]
    public void SelectionShop()
    {
        StartSandbox("Builder");
        Place(0);
        Place(8);
        Place(5);
        var konbini = (ShopSelection)StreetManager.Buildings[1].Shop;
        Click(Field<Button>(konbini.Building, "_manageSign"));
        ArticleSelector[] rows = Object.FindObjectsOfType<ArticleSelector>();
        ArticleSlot[] slots = Object.FindObjectsOfType<ArticleSlot>();
        // Each slot shows name plus price when its "_filled" object is active, and "-" when it is
        // empty. This makes the slot order easy to compare as one string.
        string Slots() => string.Join(",", slots.Select(s => Field<GameObject>(s, "_filled").activeSelf ? Text(s, "_nameText") + Text(s, "_priceText") : "-"));
        Assert.Equal("Coffee¥4,Corn dog¥4,Cup noodles¥4", Slots());
        // Three articles at most: the fourth's plus is greyed out until one is unselected.
        Assert.False(Field<Button>(rows[4], "_buttonPlus").interactable);
        Click(Field<Button>(rows[0], "_buttonMinus"));
        // Removing Coffee shifts the remaining articles left and empties the last slot.
        Assert.Equal("Corn dog¥4,Cup noodles¥4,-", Slots());
        Click(Field<Button>(rows[4], "_buttonPlus"));
        Click(Field<Button>(slots[2], "_plusButton"));
        // Clicking the slot's plus raises Onigiri's price, and the profit text below reflects that
        // change.
        Assert.Equal("Corn dog¥4,Cup noodles¥4,Onigiri¥5", Slots());
        Assert.Equal("¥3", Text(slots[2], "_profitText"));
        Click("ShopSelectionWindowClose");

        // The day's sales at both shops: money per client type, in the shops' money and the player's.
        int money = MoneyManager.Money;
        PlayDay();
        var day = DailyStatsManager.CompletedStats;
        Assert.All(day.Shops.ShopStats, s => Assert.True(s.ClientTypeStats.Sum(c => c.ClientsCount) > 0));
        // The shops' income for the day is the sum, over every shop and client type, of clients
        // count times profit per client.
        Assert.Equal(day.Shops.ShopStats.SelectMany(s => s.ClientTypeStats).Sum(c => c.ClientsCount * c.ProfitPerClient), day.Money.Shops);
        Assert.True(day.Money.Shops > 0);
        // The player's money grows by exactly the shops' income, so this day has no other gain or
        // cost.
        Assert.Equal(money + day.Money.Shops, MoneyManager.Money);

        ContinueBuilder();
        Click(Field<Button>(StreetManager.Buildings[1], "_manageSign"));
        slots = Object.FindObjectsOfType<ArticleSlot>();
        // The selection and prices chosen before the day are restored after ContinueBuilder.
        Assert.Equal("Corn dog¥4,Cup noodles¥4,Onigiri¥5", Slots());
    }

    [Fact]
    public void Satisfaction()
    {
        StartSandbox("Builder");
        foreach (int card in new[] { 0, 3, 5, 8 }) Place(card); // apartments, park, boba shop, konbini
        var hud = Field<TMP_Text>(Field<SatisfactionDisplay>(One<HUDManager>(), "_satisfactionDisplay"), "_text");
        // The HUD shows 0% before any day has been played.
        Assert.Equal("0%", hud.text);
        Click("startDayButton");
        Click("toggleSpeed3");
        Until(() => One<Cat>() != null, 60f);
        Click(One<Cat>());
        Until(() => GameManager.GameState == EGameState.DailyReport, 120f);

        Click("toggleSatisfaction");
        var panel = One<SatisfactionReportPanel>();
        // Parses a stat's percent text as an integer, for example "35%" becomes 35.
        int Value(StatDisplay display) => int.Parse(Field<TMP_Text>(display, "_valueText").text.TrimEnd('%'));
        int beauty = Value(Field<StatDisplay>(panel, "_beautyValue")), street = Value(Field<StatDisplay>(panel, "_streetValue"));
        // Beauty 14 for 10 people: 14 of 50 raw, and 30 × (14 / 10.1) / 2 a client; diversity: 2 shop types of 6 → 3 of 10.
        Assert.Equal(35, beauty);
        Assert.Equal(30, Value(Field<StatDisplay>(Field<SatisfactionBar>(panel, "_shopDiversityBar"), "_statDisplay")));
        Assert.Equal(1, Value(Field<StatDisplay>(panel, "_catValue")));
        Assert.True(street > 3);
        int total = Value(Field<StatDisplay>(panel, "_overralValue"));
        // The total may differ from beauty + street + cat by up to 2, which allows for rounding in
        // the displayed parts.
        Assert.InRange(total - (beauty + street + 1), -2, 2);
        Assert.Equal(total + "%", hud.text);
    }

    [Fact]
    public void RecipeGrades_Prices_AndProfitCap()
    {
        StartSandbox("Builder");
        Place(0);
        Place(5);
        var shop = (ShopRecipe)StreetManager.Buildings[1].Shop;
        var perfect = ShopsManager.GetPerfectRecipe(EBuildingType.ShopBoba, EClientType.Young);
        Assert.All(perfect.Values, q => Assert.InRange(q, 1, 3));
        // Each ingredient is moved by the difference between its perfect and current quantity, so
        // the recipe matches the young client's taste exactly.
        foreach (var (ingredient, quantity) in perfect) shop.ChangeIngredientQuantity(ingredient, quantity - shop.IngredientsQuantity[ingredient], false);
        Assert.Equal((10, 30f), (shop.GetGrade(EClientType.Young), shop.GetGradeSatisfaction(EClientType.Young)));
        Assert.Equal(perfect.Keys, shop.GetPerfectIngredients(EClientType.Young));
        var first = perfect.Keys.First();
        shop.ChangeIngredientQuantity(first, 2, false);
        // Two units over the perfect quantity drop the grade from 10 to 8.
        Assert.Equal(8, shop.GetGrade(EClientType.Young));
        shop.ChangeIngredientQuantity(first, 20, false);
        // Twenty more units push the grade down to 0, with no negative value.
        Assert.Equal(0, shop.GetGrade(EClientType.Young));
        Assert.Equal(10, shop.GetGrade(EClientType.Yokai)); // yokai like everything

        // Price satisfaction: full up to a profit of 5, none at the cap; the price's plus stops at the cap.
        Assert.Equal(10f, shop.GetPriceSatisfaction(EClientType.Young));
        Click(Field<Button>(shop.Building, "_manageSign"));
        var plus = Field<Button>(One<ShopRecipeManagementWindow>(), "_plusButton");
        for (int i = 0; i < 20; i++) Click(plus);
        // Twenty clicks stop at a profit of 19, the cap, and the button turns non-interactable.
        Assert.Equal(19, shop.ProductProfit);
        Assert.False(plus.interactable);
        shop.ChangeProductPrice(3);
        // Changing the price directly is also held at the cap.
        Assert.Equal(19, shop.ProductProfit);
        Assert.Equal(0f, shop.GetPriceSatisfaction(EClientType.Young));
    }

    [Fact]
    public void SelectionGrades_LikedArticles_AndMaximum()
    {
        StartSandbox("Builder");
        Place(0);
        Place(8);
        var shop = (ShopSelection)StreetManager.Buildings[1].Shop;
        var liked = ShopsManager.GetPerfectSelection(EBuildingType.ShopKonbini, EClientType.Young);
        var other = shop.Data.Articles.Select(a => a.Name).Except(liked).ToList();
        // Three liked and three other names mean the konbini has six articles.
        Assert.Equal((3, 3), (liked.Distinct().Count(), other.Count));
        // The list is copied with ToList before unselecting, because UnselectArticle changes
        // SelectedArticles.
        foreach (var article in shop.SelectedArticles.ToList()) shop.UnselectArticle(article);
        liked.ForEach(shop.SelectArticle);
        Assert.Equal((3, 10), (shop.ComputeLikedCount(EClientType.Young), shop.GetGrade(EClientType.Young)));
        shop.SelectArticle(other[0]); // a fourth is refused
        // The refused fourth article leaves the selection equal to the liked list, in the same
        // order.
        Assert.Equal(liked, shop.SelectedArticles);

        shop.UnselectArticle(liked[2]);
        shop.SelectArticle(other[0]);
        // With two of three liked articles selected, the grade falls from 10 to 7.
        Assert.Equal((2, 7), (shop.ComputeLikedCount(EClientType.Young), shop.GetGrade(EClientType.Young)));
        Assert.Contains(shop.GetRandomBoughtArticle(EClientType.Young), liked.Take(2));
        // A client pays the mean profit of the liked articles it buys: (5 + 2) / 2 rounded.
        shop.ChangeArticlePrice(liked[0], 3);
        // RefreshShopsDailyValues recomputes CurrentMoneyPerClient after the price change. Here
        // 3.5 is expected to become 4.
        ShopsManager.RefreshShopsDailyValues();
        Assert.Equal(4, shop.CurrentMoneyPerClient[EClientType.Young]);
        shop.UnselectArticle(liked[0]);
        shop.UnselectArticle(liked[1]);
        // Without liked articles, a young client buys nothing and the grade is 0.
        Assert.Equal((EArticleName.None, 0), (shop.GetRandomBoughtArticle(EClientType.Young), shop.GetGrade(EClientType.Young)));

        // An article's price goes up until its profit reaches the cap.
        Click(Field<Button>(shop.Building, "_manageSign"));
        var slot = Object.FindObjectsOfType<ArticleSlot>()[0];
        for (int i = 0; i < 20; i++) Click(Field<Button>(slot, "_plusButton"));
        // After twenty clicks the profit stops at ¥19, the same cap as for recipes, with the price
        // at ¥21.
        Assert.Equal(("¥21", "¥19"), (Text(slot, "_priceText"), Text(slot, "_profitText")));
    }

    [Fact]
    public void PerfectRecipes_KeptInTheSave_RedrawnByTasteChanges()
    {
        StartSandbox("Builder");
        Place(0);
        Place(5);
        Place(8);
        // Builds a string of every existing client type's perfect boba quantities and konbini
        // articles, so any redraw shows as a change.
        string Tastes() => string.Join(";", GameData.ExistingClientTypes.Select(t =>
            string.Join(",", ShopsManager.GetPerfectRecipe(EBuildingType.ShopBoba, t).Values) + "/" + string.Join(",", ShopsManager.GetPerfectSelection(EBuildingType.ShopKonbini, t))));
        PlayDay();
        string tastes = Tastes();
        ContinueBuilder();
        // Tastes drawn during the day are restored identically after ContinueBuilder.
        Assert.Equal(tastes, Tastes());
        Assert.True(ShopsManager.HasPerfectRecipes(EBuildingType.ShopBoba) && !ShopsManager.HasPerfectRecipes(EBuildingType.ShopKonbini));
        Assert.True(ShopsManager.HasPerfectSelections(EBuildingType.ShopKonbini) && !ShopsManager.HasPerfectSelections(EBuildingType.Park));

        // A taste change of the old redraws theirs only (within their bounds), in recipes and selections.
        var young = ShopsManager.GetPerfectRecipe(EBuildingType.ShopBoba, EClientType.Young);
        var youngSelection = ShopsManager.GetPerfectSelection(EBuildingType.ShopKonbini, EClientType.Young);
        // A redraw can come out the same by chance, so up to ten attempts are made until the
        // tastes string differs.
        Assert.Contains(Enumerable.Range(0, 10), _ =>
        {
            ShopsManager.RefreshRecipes(EClientType.Old);
            ShopsManager.RefreshSelections(EClientType.Old);
            return Tastes() != tastes;
        });
        // The young client's recipe and selection must remain exactly as before the old client's
        // redraws.
        Assert.Equal((young, youngSelection), (ShopsManager.GetPerfectRecipe(EBuildingType.ShopBoba, EClientType.Young), ShopsManager.GetPerfectSelection(EBuildingType.ShopKonbini, EClientType.Young)));
        Assert.All(ShopsManager.GetPerfectRecipe(EBuildingType.ShopBoba, EClientType.Old).Values, q => Assert.InRange(q, 0, 2));
    }

    [Fact]
    public void SatisfactionFormula()
    {
        StartSandbox("Builder");
        Place(5);
        // A shop and no one living here: beauty 2 → 2 of 50 raw + the per-client half capped (30); no shop counted.
        Assert.Equal((32f, 0f, 0f), (SatisfactionManager.SatisfactionBeauty, SatisfactionManager.SatisfactionShopsGrade, SatisfactionManager.SatisfactionShopsPrice));
        // One shop type gives 10/6, which is about 1.667.
        Assert.Equal(10f / 6f, SatisfactionManager.SatisfactionShopDiversity, 3);
        Place(5);
        Assert.Equal(10f / 6f, SatisfactionManager.SatisfactionShopDiversity, 3); // the same type again adds nothing
        Place(0);
        Place(8);
        // Adding the konbini brings the count to two distinct types, so diversity becomes 20/6.
        Assert.Equal(20f / 6f, SatisfactionManager.SatisfactionShopDiversity, 3);
        Assert.Equal(6f + 6f / 10.1f / 2f * 30f, SatisfactionManager.SatisfactionBeauty, 3);
        // Grade and price: the mean over each shop and each client type living here.
        var counted = GameData.ExistingClientTypes.Where(t => StreetManager.People[t] > 0).SelectMany(t => ShopsManager.Shops.Select(s => (s, t))).ToList();
        Assert.NotEmpty(counted);
        Assert.Equal(counted.Average(c => c.s.GetGradeSatisfaction(c.t)), SatisfactionManager.SatisfactionShopsGrade, 3);
        Assert.Equal(counted.Average(c => c.s.GetPriceSatisfaction(c.t)), SatisfactionManager.SatisfactionShopsPrice, 3);
        float street = SatisfactionManager.TrueSatisfaction;
        SatisfactionManager.AddCatSatisfaction();
        // AddCatSatisfaction adds exactly 1 to TrueSatisfaction.
        Assert.Equal(street + 1f, SatisfactionManager.TrueSatisfaction, 3);
    }
}
