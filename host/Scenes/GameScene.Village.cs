// The Game scene's village: nine building slots (BuildingManager makes them from VillageSlotPrefab), the list of
// buildings to buy (one row per BuildingData, in BuildingType order) and the panels of the buildings put up; the
// upgrades panel (production, research, prestige), the market (resources for gold), the catch-up time that the
// alchemist brings, and the resource cheats.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static MenuScene;

public static partial class GameScene
{
    static void BuildVillage()
    {
        BuildingManager b = gm.buildingManager;
        GameObject village = Child(canvas, "Village");
        ui.VillagePanel = b.MainVillagePanel = village.transform;
        b.VillageSlotParent = Child(village.transform, "Slots").transform;
        b.VillagePanelParent = Child(village.transform, "Buildings").transform;
        Tutorial(village.transform, ListenerName.TalkedToMaesterInitially, ListenerName.BuiltStructure, "tutorial_build_cottage");

        GameObject purchase = Child(canvas, "PurchaseBuildingPanel", false);
        b.PurchaseBuildingPanel = purchase.transform;
        Child(Child(Child(Child(purchase.transform, "Scroll View").transform, "Viewport").transform, "Content").transform, "List");
        var close = NewButton<HidePanelButton>(purchase.transform, "CloseButton", "close", h => { h.Panel = purchase.transform; h.deactivate = true; });
        close.gameObject.AddComponent<EnablePanelButton>().Panel = gameMenu;
        // The list closes once a building is put up.
        var closeOnBuild = village.AddComponent<EnablePanelOnTrigger>();
        closeOnBuild.trigger = ListenerName.BuiltStructure;
        closeOnBuild.panel = purchase;
        closeOnBuild.repeat = true;
        closeOnBuild.enablePanel = false;

        // A slot's button opens the list of buildings, hiding the main menu meanwhile.
        GameObject slot = EngineLoop.CreatePrefab("VillageSlot");
        var slotButton = NewButton<TogglePanelButton>(slot.transform, "Button", "build");
        Hides(slotButton, gameMenu);

        b.BuildingData = new List<BuildingData>();
        foreach (BuildingType type in System.Enum.GetValues(typeof(BuildingType)))
            b.BuildingData.Add(Building(type, GameContent.BuildingPrice(type), GameContent.BuildingLimit(type), type == BuildingType.Cottage));
        b.VillageSlotPrefab = slot;
        // No BuiltStructure is fired for a Pet house, so its buy button closes the list itself.
        var petHouseClose = b.BuildingData[(int)BuildingType.PetHouse].incrementorPrefab.transform.Find("PurchaseButton").gameObject.AddComponent<HidePanelButton>();
        petHouseClose.Panel = purchase.transform;
        petHouseClose.deactivate = true;

        BuildUpgrades(village.transform);
        BuildMarket(village.transform);
        BuildCatchUp();
        BuildCheats();
    }

    // A building: what stands in its slot (a button opening its panel), its panel (salvaged from there, but for a
    // cottage, where a hero lives), and its row in the list of buildings to buy, whose button levels the row's
    // incrementor (a cottage's charges when the hero is made).
    static BuildingData Building(BuildingType type, PriceData price, int limit, bool isCottage)
    {
        string key = type.ToString().ToLower();
        var data = ScriptableObject.CreateInstance<BuildingData>();
        data.name = type.ToString();
        data.limit = limit;
        data.incrementor = GameContent.Incrementor(key, price);

        data.prefab = EngineLoop.CreatePrefab(type.ToString());
        data.prefab.AddComponent<Button>();
        data.prefab.AddComponent<TogglePanelButton>();
        Hides(data.prefab.transform, gameMenu);
        Label(data.prefab.transform, "Label", key);

        data.panelPrefab = EngineLoop.CreatePrefab(type + "Panel");
        data.panelPrefab.SetActive(false);
        data.panelPrefab.AddComponent<BuildingReference>();
        Transform content = Child(data.panelPrefab.transform, "Content").transform;
        Transform main = Child(content, "Main").transform;
        Label(main, "Title", key);
        NewButton<HidePanelButton>(Child(main, "Buttons").transform, "Exit Building", "exit", h => { h.Panel = data.panelPrefab.transform; h.deactivate = true; });
        if (!isCottage)
            NewButton<SalvageBuildingButton>(Child(Child(main, "Salvage").transform, "Buttons").transform, "SalvageSubmit", "salvage",
                s => s.MainBuildingPanel = data.panelPrefab.transform);

        data.incrementorPrefab = EngineLoop.CreatePrefab(type + "Row");
        Incrementor row = isCottage ? data.incrementorPrefab.AddComponent<CottageIncrementor>() : data.incrementorPrefab.AddComponent<Incrementor>();
        row.isUpgrade = false;
        row.TitleText = Text(data.incrementorPrefab.transform, "Title");
        Text(data.incrementorPrefab.transform, "Limit");
        Child(data.incrementorPrefab.transform, "Price");
        GameObject buy = Child(data.incrementorPrefab.transform, "PurchaseButton");
        buy.AddComponent<Button>();
        buy.AddComponent<ShowPanelButton>();
        buy.AddComponent<PurchaseBuildingButton>();
        buy.AddComponent<EnablePanelButton>();
        row.incrementorButton = buy.AddComponent<IncrementorButton>();
        row.incrementorButton.ChargePrice = !isCottage;
        row.incrementorButton.btnText = Label(buy.transform, "Label", "buy");
        Placeholders.Leave(row, "data", "serverTimer");
        return data;
    }

    // The village upgrades: food and wood production rise at once, ore production is researched (its timer runs on
    // the server, and gold finishes it early). Prestige starts the village and the party over for gems.
    static void BuildUpgrades(Transform village)
    {
        GameObject panel = Child(canvas, "UpgradesPanel", false);
        NewButton<ShowPanelButton>(village, "UpgradesButton", "upgrades", s => s.Panel = panel.transform);
        Production(panel.transform, ResourceType.Food, UpgradeType.FoodProduction);
        Production(panel.transform, ResourceType.Wood, UpgradeType.WoodProduction);

        Incrementor ore = UpgradeRow<Incrementor>(panel.transform, "OreProduction", GameContent.OreResearch(), UpgradeType.OreProduction);
        ore.isUpgrade = true;
        ore.LevelText = Text(ore.transform, "Level");
        ore.researchDuration = GameContent.OreResearchSeconds;
        ore.timerKey = "oreResearch";
        ore.progressRow = Child(ore.transform, "Progress", false);
        ore.ResearchTimeText = Text(ore.progressRow.transform, "Time");
        ore.progressImage = Child(ore.progressRow.transform, "Bar").AddComponent<Image>();
        NewButton<FinishTimerButton>(ore.progressRow.transform, "FinishButton", "finish", f =>
        {
            f.incrementor = ore;
            f.finishPriceDisplay = Value(f.transform, "Price");
        });

        NewButton<PrestigeButton>(panel.transform, "PrestigeButton", "prestige", p => p.reward = Value(p.transform, "Reward"));
        NewButton<HidePanelButton>(panel.transform, "CloseButton", "close", h => { h.Panel = panel.transform; h.deactivate = true; });
    }

    // A production row shows no level: ResourceProductionIncrementor writes its Description over the level text; the
    // rising price tells the level.
    static void Production(Transform panel, ResourceType resource, UpgradeType type)
    {
        var row = UpgradeRow<ResourceProductionIncrementor>(panel, type.ToString(), GameContent.ProductionUpgrade(resource), type);
        row.resourceType = resource;
        Placeholders.Leave(row, "LevelText");
    }

    // An upgrade's row: title, description and, in its upgrade part, the next level's price and the button buying it.
    static T UpgradeRow<T>(Transform panel, string name, IncrementorData data, UpgradeType type) where T : Incrementor
    {
        var row = Child(panel, name).AddComponent<T>();
        row.baseData = data;
        row.upgradeType = type;
        row.offset = 1;
        row.TitleText = Text(row.transform, "Title");
        row.DescriptionText = Text(row.transform, "Description");
        row.upgradeRow = Child(row.transform, "Upgrade");
        row.PriceContainer = Child(row.upgradeRow.transform, "Price").transform;
        row.incrementorButton = NewButton<IncrementorButton>(row.upgradeRow.transform, "UpgradeButton", null, i =>
        {
            i.incrementor = row;
            // The button locks once the level passes its maxLevel.
            i.maxLevel = data.maxLevel - 1;
            i.btnText = Label(i.transform, "Label", "upgrade");
        });
        Placeholders.Leave(row, "data", "serverTimer");
        return row;
    }

    // The market: 100 gold buys a hundred food, wood or ore.
    static void BuildMarket(Transform village)
    {
        GameObject panel = Child(canvas, "MarketPanel", false);
        NewButton<ShowPanelButton>(village, "MarketButton", "market", s => s.Panel = panel.transform);
        foreach (ResourceType r in new[] { ResourceType.Food, ResourceType.Wood, ResourceType.Ore })
            NewButton<PurchaseResourceButton>(panel.transform, "Buy" + r, r.ToString().ToLower(), p =>
            {
                p.type = r;
                p.amount = 100;
                p.resourceValue = Value(p.transform, "Price");
                p.purchaseSound = gm.resourceManager.GoldSound;
            });
        NewButton<HidePanelButton>(panel.transform, "CloseButton", "close", h => { h.Panel = panel.transform; h.deactivate = true; });
    }

    // Catch-up time, shown once the alchemist stands: bought with gold when none is left, switched on and off by the
    // button whose persistent listener toggles it.
    static void BuildCatchUp()
    {
        GameObject time = Child(canvas, "TimeAbility", false);
        ui.TimeAbility = time.transform;
        GameObject toggle = Child(time.transform, "CatchUpButton");
        toggle.AddComponent<Button>().onClick.AddListener(gm.catchUpTimeManager.ToggleActive);
        Label(toggle.transform, "Label", "catch_up");
        NewButton<PurchaseTimeButton>(time.transform, "PurchaseTimeButton", "buy_time");
    }

    // The debug cheats: a thousand of a resource, free.
    static void BuildCheats()
    {
        Transform cheats = Child(canvas, "Cheats").transform;
        foreach (ResourceType r in System.Enum.GetValues(typeof(ResourceType)))
            NewButton<ResourceCheatButton>(cheats, "Cheat" + r, null, c => { c.type = r; c.amount = 1000; });
    }

    // A price or reward shown in place (also used by the other areas): an icon and an amount, named for what it shows.
    static ResourceValue Value(Transform parent, string name)
    {
        GameObject value = Object.Instantiate(gm.resourceManager.ResourceValuePrefab, parent);
        value.name = name;
        return value.GetComponent<ResourceValue>();
    }
}
