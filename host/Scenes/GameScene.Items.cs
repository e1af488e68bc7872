// The Game scene's items: the blacksmith, a village building where items are crafted (its level opens the higher
// tiers) and modified and the warehouse is kept, and the "+N items" notice of item drops. The backpack and the worn
// items are in the party's equipment tab (GameScene.Party.cs).
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static MenuScene;

public static partial class GameScene
{
    const int InventorySize = 20;   // PlayerManager's backpack and warehouse hold 20 items
    static GameObject affixPrefab, slotHighlightPrefab;
    static Transform equipmentTab;

    static void BuildItems()
    {
        ItemManager items = gm.itemManager;
        items.FailColor = Color.red;

        // "+N items": a drop shows it; a tap on it opens the party's backpack and starts the count again.
        var found = NewButton<FireEventButton>(canvas.Find("HUD"), "ItemsFound", null, b => b.eventName = ListenerName.ClickedPartyButton);
        found.GetComponent<Button>().onClick.AddListener(items.ResetNewItemCount);
        Shows(found, ui.PartyPanel);
        Hides(found, found.transform);
        items.ItemsFoundCallToAction = found.gameObject;
        items.ItemsFoundCallToActionText = Text(found.transform, "Text");
        found.gameObject.SetActive(false);

        // The blacksmith's panel, as the village makes it for each building type.
        Transform content = gm.buildingManager.BuildingData[(int)BuildingType.Blacksmith].panelPrefab.transform.Find("Content");
        BuildCrafting(Child(content, "Craft").transform);
        Transform buttons = content.Find("Main/Buttons");
        Transform modify = Child(content, "Modify", false).transform;
        BuildModify(modify);
        NewButton<ShowPanelButton>(buttons, "ModifyButton", "modify", b => b.Panel = modify);

        // The warehouse shows the party's backpack (the mule) beside it; the party screen takes it back.
        Transform warehouse = Child(content, "Warehouse", false).transform;
        ItemList(warehouse, InventoryEquipmentPanel.InventorySource.Warehouse);
        NewButton<HidePanelButton>(warehouse, "CloseButton", "close", h => { h.Panel = warehouse; h.deactivate = true; });
        var open = NewButton<ShowPanelButton>(buttons, "WarehouseButton", "warehouse", b => b.Panel = warehouse);
        open.gameObject.AddComponent<MoveMulePanel>().destination = Child(warehouse, "Inventory").transform;
        foreach (Component partyButton in new Component[] { ui.PartyButton, found })
        {
            partyButton.gameObject.AddComponent<MoveInventoryPanel>().destination = equipmentTab;
            partyButton.gameObject.AddComponent<MoveMulePanel>().destination = ui.MuleTransform.parent;
        }
    }

    // Crafting: a tier (as many as the blacksmith's level opens) and a slot (in ItemSlot order), the button and its
    // message, and the upgrade that opens the next tier, up to tier 4.
    static void BuildCrafting(Transform craft)
    {
        var tier = Child(craft, "Tier").AddComponent<TMP_Dropdown>();
        var slot = Child(craft, "Slot").AddComponent<TMP_Dropdown>();
        slot.AddOptions(new List<string> { "Weapon", "Helm", "Chest", "Ring" });
        NewButton<CraftItemButton>(craft, "CraftButton", "craft", b => { b.CraftTier = tier; b.CraftSlot = slot; b.CraftMessage = Text(craft, "Message"); });

        GameObject upgrade = Child(craft, "Upgrade");
        var level = upgrade.AddComponent<BlacksmithCraftingIncrementor>();
        level.CraftingTier = tier;
        level.upgradeType = UpgradeType.BlacksmithCrafting;
        level.baseData = GameContent.Incrementor("blacksmith_tiers", GameContent.Price("BlacksmithTierPrice", (ResourceType.Gold, 100, 100)));
        level.TitleText = Text(upgrade.transform, "Title");
        level.PriceContainer = Child(upgrade.transform, "Price").transform;
        level.incrementorButton = NewButton<IncrementorButton>(upgrade.transform, "UpgradeButton", null, b => { b.incrementor = level; b.maxLevel = 2; });
        level.incrementorButton.btnText = Label(level.incrementorButton.transform, "Label", "upgrade");
        Placeholders.Leave(level, "data", "serverTimer");
    }

    // Modifying an item of the backpack: pick it, choose it, and the actions price it; each spends its price.
    // Salvaging the whole backpack here closes the view, which lists the backpack afresh when opened again.
    static void BuildModify(Transform view)
    {
        InventoryEquipmentPanel list = ItemList(view, InventoryEquipmentPanel.InventorySource.Backpack);
        Transform actions = Child(view, "Actions", false).transform;
        list.SelectItemButton = NewButton<ShowPanelButton>(view, "SelectItemButton", "modify", b => b.Panel = actions).GetComponent<Button>();
        HeroItemLists(view, list);   // the heroes' worn items too (GameScene.Party.cs)
        var pick = view.gameObject.AddComponent<EnablePanelOnTrigger>();
        pick.trigger = ListenerName.SelectedEquipmentItem;
        pick.panel = actions.gameObject;
        pick.repeat = true;
        pick.enablePanel = false;

        ItemSlotDisplay slot = list.itemSlotDisplay;
        ItemDisplay display = list.itemDisplay;
        NewButton<AddPropertyToItemButton>(actions, "AddPropertyButton", "add_property", b =>
        {
            b.slot = slot;
            b.display = display;
            b.orePriceData = GameContent.Price("AddPropertyOrePrice", (ResourceType.Ore, 20, 10));
            b.gemPriceData = GameContent.Price("AddPropertyGemPrice", (ResourceType.Gem, 5, 5));
            b.resourceDisplay = Value(b.transform, "Price");
        });
        NewButton<ImproveItemQualityButton>(actions, "ImproveQualityButton", "improve_quality", b =>
        {
            b.slot = slot;
            b.display = display;
            b.priceData = GameContent.Price("ImproveQualityPrice", (ResourceType.Gold, 100, 100));
            b.resourceDisplay = Value(b.transform, "Price");
        });
        NewButton<RemovePropertyFromItemButton>(actions, "RemovePropertyButton", "remove_property", b =>
        {
            b.slot = slot;
            b.display = display;
            b.priceData = GameContent.Price("RemovePropertyPrice", (ResourceType.Ore, 20, 20));
            b.resourceDisplay = Value(b.transform, "Price");
        });
        NewButton<RemoveAllPropertiesFromItemButton>(actions, "RemoveAllPropertiesButton", "remove_all_properties", b =>
        {
            b.slot = slot;
            b.display = display;
            b.priceData = GameContent.Price("RemoveAllPropertiesPrice", (ResourceType.Ore, 30, 30));
            b.resourceDisplay = Value(b.transform, "Price");
        });
        NewButton<RandomizeItemButton>(actions, "RerollButton", "reroll", b =>
        {
            b.slot = slot;
            b.display = display;
            b.priceData = GameContent.Price("RerollPrice", (ResourceType.Ore, 50, 50));
            b.resourceDisplay = Value(b.transform, "Price");
        });

        var salvage = NewButton<RefreshItemSelectionButton>(view, "SalvageAllButton", "salvage_all");
        Hides(salvage, actions);
        Hides(salvage, view);
        NewButton<HidePanelButton>(view, "CloseButton", "close", h => { h.Panel = view; h.deactivate = true; });
    }

    // The items of the backpack or the warehouse, a slot each; the picked one is shown in the view's own slot and
    // display.
    static InventoryEquipmentPanel ItemList(Transform view, InventoryEquipmentPanel.InventorySource source)
    {
        var list = Child(view, "Items").AddComponent<InventoryEquipmentPanel>();
        list.source = source;
        list.slotHighlightPrefab = slotHighlightPrefab;
        list.slots = new List<InventoryItemButton>();
        for (int i = 0; i < InventorySize; i++)
        {
            InventoryItemButton slot = ItemSlotButton(list.transform, "Slot" + i, affixPrefab);
            slot.ItemPanel = InventoryItemPanel.ModifyItem;
            slot.equipmentPanel = list;
            list.slots.Add(slot);
        }

        Transform selected = Child(view, "Selected").transform;
        GameObject shown = Child(selected, "Slot");
        shown.AddComponent<Button>();
        var slotDisplay = list.itemSlotDisplay = shown.AddComponent<ItemSlotDisplay>();
        slotDisplay.ItemQualityBackground = Child(shown.transform, "itemQualityBackground").AddComponent<RawImage>();
        slotDisplay.ItemIcon = Child(shown.transform, "ItemIcon").AddComponent<Image>();
        var display = list.itemDisplay = Child(selected, "Item").AddComponent<ItemDisplay>();
        display.ItemNameText = Text(display.transform, "Name");
        display.ImplicitText = Text(display.transform, "Stats");
        display.AffixListTransform = Child(display.transform, "Affixes").transform;
        display.AffixPrefab = display.AffixImplicitPrefab = affixPrefab;
        Placeholders.Leave(list, "SelectItemButton", "selectedItem", "selectedSlot");
        Placeholders.Leave(slotDisplay, "itemData");
        return list;
    }
}
