// The Game scene's village: nine building slots (BuildingManager makes them from VillageSlotPrefab), the list of
// buildings to buy (one row per BuildingData, in BuildingType order) and the panels of the buildings put up.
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

        b.BuildingData = new List<BuildingData>
        {
            Building(BuildingType.Cottage, GameContent.Price("CottagePrice", (ResourceType.Gold, 50, 100)), 0, true),
            Building(BuildingType.Alchemist, GameContent.Price("AlchemistPrice", (ResourceType.Gold, 200, 0), (ResourceType.Wood, 50, 0)), 1, false),
            Building(BuildingType.PetHouse, GameContent.Price("PetHousePrice", (ResourceType.Gold, 300, 0), (ResourceType.Wood, 100, 0)), 1, false),
        };
        b.VillageSlotPrefab = slot;
    }

    // A building: what stands in its slot (a button opening its panel), its panel, and its row in the list of
    // buildings to buy, whose button levels the row's incrementor (a cottage's charges when the hero is made).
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
}
