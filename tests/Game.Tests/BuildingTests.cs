/*
 * Drives the game through its UI as a player would and checks the building rules: which cards the
 * sandbox offers, what placing, upgrading, hiring and demolishing do to money, people and beauty,
 * and which choices survive a saved run. StreetTest gathers the steps the tests repeat, such as
 * reading a text by object name, a field of the shown building card, hiring a service and
 * reopening the builder save. Each test starts a sandbox, clicks, then reads on-screen texts and
 * manager state. The expected amounts follow from the Builder sandbox's ¥100000 and the prices
 * shown on the cards.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>What the building and shop tests do as the player: read a text, place a building, play a day.</summary>
public abstract class StreetTest : GameTest
{
    /// <summary>
    /// Reads the TMP_Text on the object of that name, so the name must belong to an object that
    /// carries a text component.
    /// </summary>
    protected static string Text(string name) => Find(name).GetComponent<TMP_Text>().text;

    /// <summary>A text of the card shown in the building selection.</summary>
    protected static string Card(string field) => Field<TMP_Text>(One<BuildingCard>(), field).text;

    /// <summary>Sandbox builder with apartments and the service building (the last card); its window hires the service.</summary>
    protected static void HireService(EServiceName service)
    {
        StartSandbox("Builder");
        // The apartments go first, and index -1 places the last card, so the service building is
        // Buildings[1] when its manage sign is clicked.
        Place(0);
        Place(-1);
        Click(Field<Button>(StreetManager.Buildings[1], "_manageSign"));
        // The service's toggle must be picked before buyButton, because the window buys whichever
        // service it currently shows.
        Click(Field<Toggle>(Find("Service" + service).GetComponent<ServiceToggle>(), "_toggle"));
        Click("buyButton");
        Click("ServiceWindowClose");
    }

    /// <summary>The option a building shows of a customization flag (its animator's integer of that name).</summary>
    protected static float Shown(Building building, ECustomizationFlag flag) =>
        Field<Dictionary<string, float>>(Field<Animator>(building.CustomizableBuilding, "_animator"), "_parameters").GetValueOrDefault(flag.ToString());

    /// <summary>A new run of the game (its Random drawing otherwise), back in the sandbox builder from its save.</summary>
    protected static void ContinueBuilder()
    {
        Restart(seed: 2);
        // The menu's Continue reopens the builder save, so anything checked afterwards must have
        // been written by the previous run.
        Click("SandboxButton");
        Click("SandboxBuilderContinue");
        ToManagement("IntroSandboxStart");
    }
}

public class BuildingTests : StreetTest
{
    [Fact]
    public void BuildingPlacement()
    {
        StartSandbox("Builder");
        Assert.Equal("¥100000", Text("moneyText"));
        Click("newBuildingButton");
        Assert.Equal("Apartments", Card("_nameText"));
        Assert.Equal("FREE", Card("_costText"));
        var cards = new HashSet<string>();
        // Twelve right-clicks record each card, and the check after the loop shows the selection
        // wraps back to the apartments, so twelve steps make one full turn.
        for (int i = 0; i < 12; i++, Click("SelectionRight")) cards.Add(Card("_nameText"));
        Assert.Equal(System.Enum.GetValues<EBuildingType>().Length, cards.Count); // the sandbox offers every building
        Assert.Equal("Apartments", Card("_nameText"));
        Click("okButton");
        Click("CustomizationEnd");
        // The free apartments bring 10 people and no beauty.
        Assert.Equal("10", Text("peopleText"));
        Assert.Equal("0", Text("beautyText"));

        Click("newBuildingButton");
        for (int i = 0; i < 3; i++) Click("SelectionRight");
        Assert.Equal("Park", Card("_nameText"));
        Assert.Equal("¥20", Card("_costText"));
        Assert.Equal("+10 beauty", Card("_beautyText"));
        Click("okButton");
        Click("CustomizationEnd");
        // The park costs ¥20 and adds its +10 beauty: 100000 - 20 = 99980.
        Assert.Equal("¥99980", Text("moneyText"));
        Assert.Equal("10", Text("beautyText"));
        var street = StreetManager.Buildings;
        Assert.Equal(new[] { EBuildingType.HouseYoung, EBuildingType.Park }, street.Select(b => b.Data.BuildingType));
        // The new park is placed more than one unit to the left of the apartments.
        Assert.True(street[1].transform.position.x < street[0].transform.position.x - 1f);
    }

    [Fact]
    public void Customization()
    {
        StartSandbox("Builder");
        Click("newBuildingButton");
        Click("okButton");
        // One selector a part (walls colour, roof colour, roof, trees, trees colour); a click on one of its options.
        var selectors = Object.FindObjectsOfType<CustomizationOptionsSelector>();
        Assert.Equal(new[] { "Walls colour", "Roof colour", "Roof", "Trees", "Trees colour" }, selectors.Select(s => Field<TMP_Text>(s, "_nameText").text));
        // Clicks the toggle of option `option` in selector `part`; the trees colour selector (part
        // 4) is left as it is.
        void Pick(int part, int option) => Click(Field<Toggle>(Field<List<CustomizationOptionButton>>(selectors[part], "_buttons")[option], "_toggle"));
        Pick(0, 2);
        Pick(1, 1);
        Pick(2, 2);
        Pick(3, 1);
        Click("CustomizationEnd");
        PlayDay();

        // The picks are only checked after a day has been played and the save reloaded, so this
        // shows they were saved and not just displayed.
        ContinueBuilder();
        var building = StreetManager.Buildings.Single().CustomizableBuilding;
        Assert.Equal((2, 1, 2, 1), (building.GetFlag(ECustomizationFlag.ColorBase), building.GetFlag(ECustomizationFlag.ColorRoof), building.GetFlag(ECustomizationFlag.Roof), building.GetFlag(ECustomizationFlag.Trees)));
    }

    [Fact]
    public void Upgrades()
    {
        StartSandbox("Builder");
        Place(0);
        Place(3);
        // Placed in this order, the house is index 0 and the park index 1.
        var (house, park) = (StreetManager.Buildings[0], StreetManager.Buildings[1]);
        Click(Field<Button>(house, "_upgradeSign"));
        Assert.Equal(("¥30", "+5 people"), (Text("upgrade1TextPrice"), Text("upgrade1TextEffects")));
        // Moves the open upgrade window from the house to the park, whose two upgrades cost ¥20
        // and ¥40.
        Click("UpgradeWindowLeft");
        Assert.Equal(("¥20", "¥40"), (Text("upgrade1TextPrice"), Text("upgrade2TextPrice")));
        // Hovering an upgrade previews it through the park's Upgrade flag, and leaving the button
        // puts the flag back to 0.
        EngineHost.PointerEnter(Find("button2"));
        Assert.Equal(2, Shown(park, ECustomizationFlag.Upgrade));
        EngineHost.PointerExit(Find("button2"));
        Assert.Equal(0, Shown(park, ECustomizationFlag.Upgrade));
        Click("button2");
        // The ¥40 upgrade: 99980 - 40 = 99940, and beauty goes from 10 to 20.
        Assert.Equal(("¥99940", "20"), (Text("moneyText"), Text("beautyText")));
        Assert.Null(GameObject.Find("UpgradeWindow"));
        Assert.Equal(2, Shown(park, ECustomizationFlag.Upgrade));
        // Only the park was upgraded; the house keeps its first state.
        Assert.False(house.UpgradableBuilding.IsUpgraded);
    }

    [Fact]
    public void Services()
    {
        StartSandbox("Builder");
        Place(0);
        Place(-1);
        Click(Field<Button>(StreetManager.Buildings[1], "_manageSign"));
        var window = One<ServiceManagementWindow>();
        // The window opens on Recycling until another service's toggle is picked.
        Assert.Equal("Recycling", Field<TMP_Text>(window, "_nameText").text);
        Click(Field<Toggle>(Find("ServiceWaste").GetComponent<ServiceToggle>(), "_toggle"));
        Assert.Equal(("Waste collection", "¥50"), (Field<TMP_Text>(window, "_nameText").text, Field<TMP_Text>(window, "_costText").text));
        Click("buyButton");
        // The placement and the ¥50 service together take ¥80 from ¥100000.
        Assert.Equal("¥99920", Text("moneyText"));
        Assert.True(Field<GameObject>(window, "_bought").activeSelf);
        Assert.Null(GameObject.Find("buyButton")); // hired once only
        Click("ServiceWindowClose");

        // A trash dropped during the day is cleaned by the street cleaners, and pays.
        Click("startDayButton");
        // The trash may appear at any time in the day, hence the 60-second wait; it pays nothing
        // while it lies on the street.
        Until(() => One<Trash>() != null, 60f);
        Assert.Equal("¥99920", Text("moneyText"));
        Until(() => One<Trash>() == null, 5f);
        // Its cleaning adds ¥5 and counts as one trash activity of the open day.
        Assert.Equal("¥99925", Text("moneyText"));
        Assert.Equal(1, DailyStatsManager.OpenStats.Activities.Trash);
    }

    [Fact]
    public void Demolition()
    {
        HireService(EServiceName.Recycling);
        var (house, service) = (StreetManager.Buildings[0], StreetManager.Buildings[1]);
        var first = house.transform.position;
        Click(Field<Button>(house, "_demolishSign"));
        // The demolish window shows the ¥10 the house gives back.
        Assert.Equal("¥10", Text("earningsText"));
        Click("DemolitionConfirm");
        Assert.Equal(("¥99930", "0"), (Text("moneyText"), Text("peopleText")));
        Assert.Equal(new[] { service }, StreetManager.Buildings);
        // The service building moves into the place the house left.
        Assert.Equal(first, service.transform.position);
    }

    [Fact]
    public void Requirements_AndCost_GateThePlacement()
    {
        StartSandbox("Builder");
        // Changes money by the difference, so exactly ¥50 is held whatever the start: 50 - 100000
        // = -99950.
        MoneyManager.ChangeMoney(50 - MoneyManager.Money);
        Click("newBuildingButton");
        var ok = Find("okButton").GetComponent<Button>();
        bool Red(string field) => Field<TMP_Text>(One<BuildingCard>(), field).color == UIParameters.ColorNegative;
        Assert.True(ok.interactable); // apartments: free, no requirement
        Click("SelectionRight");      // old people's house: 10 people needed, none yet
        Assert.Equal(("10", true, false), (Card("_requirementPeopleText"), Red("_requirementPeopleText"), Red("_costText")));
        Assert.False(ok.interactable);
        Click("SelectionRight");
        Click("SelectionRight");
        // Cards from the apartments: old people's house, a third card, the park, then the onsen
        // four steps on.
        Click("SelectionRight");      // onsen: ¥60 for ¥50 held (its 20 people also missing)
        Assert.True(Red("_costText"));
        Assert.False(ok.interactable);
        // Clicking the disabled ok button places nothing.
        Click(ok);
        Assert.Empty(StreetManager.Buildings);
        Click("SelectionRight");      // boba shop: ¥40
        Assert.False(Red("_costText"));
        Assert.True(ok.interactable);
        Click(ok);
        Click("CustomizationEnd");
        // The boba shop's ¥40 from ¥50 leaves ¥10.
        Assert.Equal("¥10", Text("moneyText"));
        Click("ShopRecipeWindowClose"); // opened on its own for the day's new shop

        // An upgrade dearer than the money held is greyed out and shows no preview.
        Click(Field<Button>(StreetManager.Buildings[0], "_upgradeSign"));
        // With ¥10 held, the boba shop's first upgrade is dearer than the money held, so it is
        // disabled.
        Assert.False(Find("button1").GetComponent<Button>().interactable);
        EngineHost.PointerEnter(Find("button1"));
        Assert.Equal(0, Shown(StreetManager.Buildings[0], ECustomizationFlag.Upgrade));
    }

    [Fact]
    public void CustoService_RepaintsFromManagement()
    {
        HireService(EServiceName.Custo);
        var house = StreetManager.Buildings[0];
        Click(Field<Button>(house, "_customizeSign"));
        var walls = Object.FindObjectsOfType<CustomizationOptionsSelector>()[0];
        // Option 3 of the walls selector applies at once and adds one to the repaint count before
        // CustomizationEnd.
        Click(Field<Toggle>(Field<List<CustomizationOptionButton>>(walls, "_buttons")[3], "_toggle"));
        Assert.Equal((3, 1), (house.CustomizableBuilding.GetFlag(ECustomizationFlag.ColorBase), GameStatsManager.RepaintedCount));
        Click("CustomizationEnd");
        // Customizing from the management phase returns to management, with building placement
        // still available.
        Assert.Equal(EGameState.Management, GameManager.GameState);
        Assert.True(Find("newBuildingButton").GetComponent<Button>().interactable);
    }

    [Fact]
    public void ParkDiscountOfTheDay_OnTheCard_AndPaid()
    {
        StartSandbox("Planner");
        // The saved day's news is the park discount (-20%): the next run of that day keeps it.
        var path = System.IO.Path.Combine(SaveFolder, "RELEASEsandboxplannersavedata.json");
        var save = JsonUtility.FromJson<MissionSaveData>(System.IO.File.ReadAllText(path));
        // Changes only the day's event in the planner save; the restart below makes the game load
        // the edited file.
        save.DailyEventsManagerSaveData.EventName = "EventParkPriceDiscount";
        System.IO.File.WriteAllText(path, JsonUtility.ToJson(save));
        Restart();
        Click("SandboxButton");
        Click("SandboxPlannerContinue");
        ToManagement("IntroSandboxStart");
        Click("newBuildingButton");
        Assert.False(Field<GameObject>(One<BuildingCard>(), "_discountObject").activeSelf); // apartments: no change
        for (int i = 0; i < 3; i++) Click("SelectionRight");
        // The park's ¥20 with -20% off: 20 × 0.8 = 16.
        Assert.Equal(("¥16", "-20%"), (Card("_costText"), Card("_discountText")));
        Assert.True(Field<GameObject>(One<BuildingCard>(), "_discountObject").activeSelf);
        Click("okButton");
        Click("CustomizationEnd");
        // The planner save held ¥1000: 1000 - 16 = 984, so the discounted price is the amount
        // actually paid.
        Assert.Equal("¥984", Text("moneyText"));
    }
}
