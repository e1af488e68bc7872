// The items (J27-J34), played through the Game scene as the host builds it: the backpack and the worn items
// in the party's equipment tab, the blacksmith (crafting, modifying items, the warehouse) and item drops.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ItemJobsTests : IDisposable
{
    /// <summary>
    /// Scene paths for the blacksmith's craft and modify views and for the party's equipment tab;
    /// Shown is the item the equipment tab shows in full.
    /// </summary>
    const string Smith = "Canvas/Village/Buildings/BlacksmithPanel(Clone)/Content";
    const string Craft = Smith + "/Craft";
    const string Modify = Smith + "/Modify";
    const string Actions = Modify + "/Actions";
    const string Equipment = "Canvas/PartyPanel/CharacterDetailWindow/Equipment";
    const string Mule = Equipment + "/InventoryPanel/Content/Mule";
    const string Shown = Mule + "/Item Display/Item";
    /// <summary>
    /// xUnit builds a new instance, and with it a new session, for every test and disposes it
    /// afterward.
    /// </summary>
    readonly Session s = new Session();

    public void Dispose() => s.Dispose();

    /// <summary>
    /// Slot i of the backpack list in the party's equipment tab, counted from 0.
    /// </summary>
    static string Bag(int i) => Mule + "/Backpack/ItemList/Slot" + i;

    // The first hero (an archer) and the Maester's talks that show the party button.
    void Play()
    {
        s.Play();
        s.FirstHero();
        for (int talk = 0; talk < 2; talk++)
        {
            s.Click("MaesterButton");
            s.Click("Choice0");
            s.Click("Choice0");
        }
    }

    // The cheats' resources (1000 each) and a blacksmith (200 gold, 100 wood) in village slot 5, opened.
    void OpenBlacksmith(params string[] cheats)
    {
        Play();
        // Each name becomes a cheat button, "Gold" becoming "CheatGold"; a name given twice clicks
        // its cheat twice.
        foreach (string cheat in cheats) s.Click("Cheat" + cheat);
        s.Click("Canvas/Village/Slots/VillageSlot(Clone)#5/Button");
        s.Click("Canvas/PurchaseBuildingPanel/Scroll View/Viewport/Content/List/BlacksmithRow(Clone)/PurchaseButton");
        // The purchase turns slot 5 into the building, and clicking it opens its panel.
        s.Click("Blacksmith(Clone)");
    }

    // An item of that tier (1-4) and slot (ItemSlot order).
    void CraftItem(int tier, int slot)
    {
        // The dropdown takes a 0-based index, so tier 1 is 0; each Choose returns text that must
        // contain " = ".
        Assert.Contains(" = ", s.Host.Choose(Craft + "/Tier", tier - 1));
        Assert.Contains(" = ", s.Host.Choose(Craft + "/Slot", slot));
        s.Click(Craft + "/CraftButton");
    }

    // The item in the modify view's place i, chosen: the actions open and price it.
    void Pick(int i)
    {
        s.Click(Modify + "/Items/Slot" + i);
        // Clicking the slot only shows the item; SelectItemButton makes it the one the actions
        // work on.
        s.Click(Modify + "/SelectItemButton");
    }

    // The exact amount (the HUD shows "1.2k" from a thousand on).
    int Hud(string resource) => Session.Game.resourceManager.CurrentResources[(ResourceType)Enum.Parse(typeof(ResourceType), resource)];

    /// <summary>
    /// The number after "| " in the button's label, as in "Add property | 5", which gives 5. A
    /// label with no number, such as "Max", makes int.Parse throw.
    /// </summary>
    int Price(string button) => int.Parse(Regex.Match(s.Look(Actions), button + " \\[button[^\\]]*\\] \"[^|]*\\| (\\d+)\"").Groups[1].Value);

    /// <summary>
    /// The number of properties on the selected item, one "Affix(Clone)" per property.
    /// </summary>
    int Affixes() => Regex.Matches(s.Look(Modify + "/Selected"), "Affix\\(Clone\\)").Count;

    /// <summary>
    /// The single word in quotes after ItemName or Item/Name, as in ItemName: "Bow", which gives
    /// Bow. Names of more words, such as "Nothing Here", don't match, and the result is an empty
    /// string.
    /// </summary>
    string Name(string look) => Regex.Match(look, "(ItemName|Item/Name): \"\\s*(\\w+)\"").Groups[2].Value;

    // What the hero's helm place in the blacksmith's list of worn items shows, picked; then back to the party screen.
    string BlacksmithHelm()
    {
        // The party panel is closed first, then the blacksmith's modify view is opened to read the
        // helm place. The helper ends back on the party screen, where its callers go on.
        s.Click("Canvas/PartyPanel/CloseButton");
        s.Click("Blacksmith(Clone)");
        s.Click("ModifyButton");
        s.Click(Modify + "/Heroes/Hero0/Hero/Helm");
        string picked = s.Look(Modify + "/Selected");
        s.Click("Exit Building");
        s.Click("PartyButton");
        return picked;
    }

    [Fact]
    public void J27_AnItemMovesBetweenBackpackAndHero_AWornOneSwapsBack_NotOneTheHeroCannotUse()
    {
        OpenBlacksmith("Gold", "Wood", "Ore");
        // Tier 1 and slot 1 make a helm; the upgrade unlocks tier 2 for the second helm, and slot
        // 2 makes a chest.
        CraftItem(1, 1);
        s.Click(Craft + "/Upgrade/UpgradeButton");
        CraftItem(2, 1);
        CraftItem(1, 2);
        s.Click("Exit Building");
        s.Click("PartyButton");

        // The tier 2 helm needs level 15, so it shows its requirement and no equip button.
        s.Click(Bag(1));
        string tier2 = s.Look(Shown);
        Assert.Contains("ItemRequirementPanel/Text: \"Required: Level 15\"", tier2);
        Assert.DoesNotContain("EquipButton", tier2);
        s.Click(Bag(0));
        string helm = Name(s.Look(Shown));
        // Equipping swaps the worn Hood back into the backpack. That leaves the tier 2 helm in
        // slot 0, the chest in slot 1 and the Hood in slot 2.
        s.Click("EquipButton");
        s.Click(Equipment + "/Slots/Helm");
        Assert.Equal(helm, Name(s.Look(Shown)));
        s.Click(Bag(2));
        Assert.Contains("ItemName: \"Hood\"", s.Look(Shown));
        // The blacksmith's list of worn items shows the same helm the hero wears.
        Assert.Equal(helm, Name(BlacksmithHelm()));

        s.Click(Equipment + "/Slots/Helm");
        // Taking off the helm leaves its place showing "Nothing Here".
        s.Click("RemoveButton");
        Assert.Contains("ItemName: \"Nothing Here\"", s.Look(Shown));
        // Another item put on (the chest): the blacksmith's list of worn items shows the helm's place empty.
        s.Click(Bag(1));
        s.Click("EquipButton");
        Assert.Contains("Item/Name: \"Select an Item\"", BlacksmithHelm());
        // After the restart the helm place is still empty, and the first four backpack slots hold
        // both the crafted helm and the Hood.
        s.Restart();
        s.Play();
        s.Click("PartyButton");
        s.Click(Equipment + "/Slots/Helm");
        Assert.Contains("ItemName: \"Nothing Here\"", s.Look(Shown));
        string[] backpack = Enumerable.Range(0, 4).Select(i => { s.Click(Bag(i)); return Name(s.Look(Shown)); }).ToArray();
        Assert.Contains(helm, backpack);
        Assert.Contains("Hood", backpack);
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J28_TheBackpackAndTheWarehouseAreBrowsedAndInspected_TheWarehouseShowsTheBackpackBesideIt()
    {
        OpenBlacksmith("Gold", "Wood", "Ore");
        // Two chests (slot 2) are crafted, so the backpack holds two items.
        CraftItem(1, 2);
        CraftItem(1, 2);
        s.Click("WarehouseButton");
        string warehouse = s.Look(Smith + "/Warehouse");
        // The warehouse view lists its own items, with the backpack beside it under Inventory.
        Assert.Contains("Warehouse/Items/Slot0 [button]", warehouse);
        Assert.Contains("Warehouse/Inventory/Mule/Backpack/ItemList/Slot0 [button]", warehouse);
        s.Click(Smith + "/Warehouse/Inventory/Mule/Backpack/ItemList/Slot1");
        string chest = Name(s.Look(Smith + "/Warehouse/Inventory"));
        Assert.Contains(chest, new[] { "Plate", "Vest", "Robe" });

        // A save holding that item in the warehouse (the server keeps it so; nothing in the game moves one there).
        ItemData second = Session.Game.playerManager.InventoryItems[1];
        ApplicationManager.instance.localServer.MoveItemFromMuleToWarehouse(second.itemInstanceId);
        // Time passes before the restart, so the move is in the save the restart reads.
        s.Wait(11);
        s.Restart();
        s.Play();
        s.Click("Blacksmith(Clone)");
        s.Click("WarehouseButton");
        Assert.DoesNotContain("Button Row", s.Look(Smith + "/Warehouse/Inventory"));   // no item picked, no item buttons
        s.Click(Smith + "/Warehouse/Items/Slot0");
        // The moved chest, the one in the backpack's second slot, is now the warehouse's first
        // item.
        Assert.Equal(chest, Name(s.Look(Smith + "/Warehouse/Selected")));
        s.Click(Smith + "/Warehouse/CloseButton");
        s.Click("Exit Building");
        s.Click("PartyButton");
        s.Click(Bag(1));
        // The backpack's second slot is empty now.
        Assert.Contains("ItemName: \"Nothing Here\"", s.Look(Shown));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J29_CraftingSpendsOreForAnItemOfThatTierAndSlot_NotWithoutTheOreNorIntoAFullBackpack()
    {
        OpenBlacksmith("Gold", "Wood", "Ore");
        // At first only tier 1 can be chosen.
        Assert.Contains("Tier [dropdown] 0 \"Tier 1\" of (0 Tier 1)", s.Look(Craft));
        for (int i = 0; i < 20; i++) CraftItem(1, 2);
        // Twenty chests at 10 ore each take 200 of the 1000 ore.
        Assert.Equal(800, Hud("Ore"));
        CraftItem(1, 2);
        Assert.Contains("Message: \"You don't have enough room.\"", s.Look(Craft));
        // The backpack holds twenty items, so the twenty-first craft is refused and costs no ore.
        Assert.Equal(800, Hud("Ore"));
        // Three upgrades unlock tiers 2 to 4, and then the upgrade button is disabled at "Max".
        for (int level = 1; level <= 3; level++) s.Click(Craft + "/Upgrade/UpgradeButton");
        Assert.Contains("UpgradeButton [button, disabled] \"Max\"", s.Look(Craft));
        CraftItem(3, 0);
        // The tier 3 weapon is refused with the resources message, although the backpack is full
        // as well.
        Assert.Contains("Message: \"You don't have enough resources.\"", s.Look(Craft));

        s.Click("ModifyButton");
        s.Click(Modify + "/Items/Slot19");
        // The twentieth item, in slot 19, is a chest like all the rest.
        Assert.Contains(Name(s.Look(Modify + "/Selected")), new[] { "Plate", "Vest", "Robe" });
        s.Restart();
        s.Play();
        s.Click("Blacksmith(Clone)");
        // The unlocked tiers come back after the restart.
        Assert.Contains("Tier [dropdown] 0 \"Tier 1\" of (0 Tier 1, 1 Tier 2, 2 Tier 3, 3 Tier 4)", s.Look(Craft));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J30_APropertyIsAddedForOreThenGems_NotWhenUnaffordableNorAtTheCap()
    {
        // Gold is given twice, for the quality steps below.
        OpenBlacksmith("Gold", "Gold", "Wood", "Ore");
        CraftItem(1, 0);
        s.Click("ModifyButton");
        Pick(0);
        // The crafted weapon's own properties are removed first, so the count starts at zero.
        s.Click("RemoveAllPropertiesButton");
        int ore = Hud("Ore");
        s.Click("AddPropertyButton");
        Assert.Equal(1, Affixes());
        // The first property costs 20 ore.
        Assert.Equal(ore - 20, Hud("Ore"));
        s.Click("AddPropertyButton");
        s.Click("AddPropertyButton");
        Assert.Equal(3, Affixes());
        if (Price("ImproveQualityButton") < 500)   // below quality 5 three properties are the cap
            Assert.Contains("AddPropertyButton [button, disabled] \"Add property | 5\"", s.Look(Actions));
        while (Price("ImproveQualityButton") < 500) s.Click("ImproveQualityButton");
        // At quality 5 or above, with the properties still on the item, adding one more by ore is
        // refused.
        Assert.Contains("AddPropertyButton [button, disabled] \"Add property | 5\"", s.Look(Actions));

        // After the gem cheat the item is picked again so the actions are priced anew.
        s.Click("CheatGem");
        Pick(0);
        for (int i = 0; i < 3; i++) s.Click("AddPropertyButton");
        Assert.Equal(6, Affixes());
        // Three more properties, now paid in gems, bring the count to six and the gems from 1000
        // to 970, and then the cap disables adding.
        Assert.Equal(970, Hud("Gem"));
        Assert.Contains("AddPropertyButton [button, disabled]", s.Look(Actions));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J31_QualityRisesForGold_NotWhenUnaffordableNorPastTen()
    {
        OpenBlacksmith("Gold", "Wood", "Ore");
        CraftItem(1, 3);
        s.Click("ModifyButton");
        Pick(0);
        int gold = Hud("Gold");
        // The quality price is read from the button before it is clicked; the gold drops by
        // exactly that, and the next price is 100 more.
        int price = Price("ImproveQualityButton");
        s.Click("ImproveQualityButton");
        Assert.Equal(gold - price, Hud("Gold"));
        Assert.Equal(price + 100, Price("ImproveQualityButton"));
        while (s.Look(Actions).Contains("ImproveQualityButton [button]")) s.Click("ImproveQualityButton");
        // The loop stops when the button is disabled, here because the gold is short.
        Assert.True(Hud("Gold") < Price("ImproveQualityButton"));

        // After 5000 more gold the item is picked again, and the loop runs on to the top quality,
        // where the button is disabled at 1000.
        for (int i = 0; i < 5; i++) s.Click("CheatGold");
        Pick(0);
        while (s.Look(Actions).Contains("ImproveQualityButton [button]")) s.Click("ImproveQualityButton");
        Assert.Contains("ImproveQualityButton [button, disabled] \"Improve quality | 1000\"", s.Look(Actions));
        s.Restart();
        s.Play();
        s.Click("Blacksmith(Clone)");
        s.Click("ModifyButton");
        Pick(0);
        // The quality is kept in the save, so after the restart the button is still at its top
        // price and disabled.
        Assert.Contains("ImproveQualityButton [button, disabled] \"Improve quality | 1000\"", s.Look(Actions));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J32_PropertiesAreRemovedOneOrAllOrRerolled_NotWhenUnaffordableNorWithNothingToRemove()
    {
        OpenBlacksmith("Gold", "Gold", "Wood", "Ore");
        // Two upgrades unlock tier 3, whose helm takes all 1000 ore.
        s.Click(Craft + "/Upgrade/UpgradeButton");
        s.Click(Craft + "/Upgrade/UpgradeButton");
        CraftItem(3, 1);
        Assert.Equal(0, Hud("Ore"));
        s.Click("ModifyButton");
        Pick(0);
        string actions = s.Look(Actions);
        // With no ore, the three actions are disabled at their prices: 60, 90 and 150.
        Assert.Contains("RemovePropertyButton [button, disabled] \"Remove property | 60\"", actions);
        Assert.Contains("RemoveAllPropertiesButton [button, disabled] \"Remove all properties | 90\"", actions);
        Assert.Contains("RerollButton [button, disabled] \"Reroll | 150\"", actions);

        s.Click("CheatOre");
        // The item is picked again after the ore cheat so the actions are priced anew.
        Pick(0);
        // Removing everything first and adding two properties gives a known count of two.
        s.Click("RemoveAllPropertiesButton");
        s.Click("AddPropertyButton");
        s.Click("AddPropertyButton");
        int ore = Hud("Ore");
        s.Click("RemovePropertyButton");
        Assert.Equal(1, Affixes());
        // Removing one property costs 60; removing the one left costs 90, making 150 in all.
        Assert.Equal(ore - 60, Hud("Ore"));
        s.Click("RemoveAllPropertiesButton");
        Assert.Equal(0, Affixes());
        Assert.Equal(ore - 150, Hud("Ore"));
        // With no property left, both removes do nothing and take no ore.
        s.Click("RemovePropertyButton");
        s.Click("RemoveAllPropertiesButton");
        Assert.Equal(ore - 150, Hud("Ore"));
        // Quality is paid in gold, so the ore is unchanged until the reroll takes 150 more; the
        // reroll leaves at least one property.
        for (int i = 0; i < 2; i++) s.Click("ImproveQualityButton");
        s.Click("RerollButton");
        Assert.Equal(ore - 300, Hud("Ore"));
        Assert.True(Affixes() >= 1);
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J33_SalvagingOneItemOrTheWholeBackpackPaysOre_AndTheItemsAreGone()
    {
        OpenBlacksmith("Gold", "Wood", "Ore");
        // Three weapons are crafted, so the backpack holds three items to salvage.
        for (int i = 0; i < 3; i++) CraftItem(1, 0);
        s.Click("Exit Building");
        s.Click("PartyButton");
        int ore = Hud("Ore");
        // The salvage-all label gives what the whole backpack would pay.
        int all = int.Parse(Regex.Match(s.Look(Mule + "/Backpack/SalvageAllButton"), "\\| (\\d+)").Groups[1].Value);
        s.Click(Bag(0));
        s.Click("SalvageButton");
        // One item's ore is read from the HUD, and the label then shows what the other two would
        // pay.
        int one = Hud("Ore") - ore;
        Assert.True(one >= 1);
        Assert.Contains("Salvage all | " + (all - one), s.Look(Mule + "/Backpack"));
        s.Click("SalvageAllButton");
        // Salvage all pays the rest, so the total matches the first label, and the backpack is
        // then empty.
        Assert.Equal(ore + all, Hud("Ore"));
        Assert.Contains("Salvage all | 0", s.Look(Mule + "/Backpack"));
        s.Click(Bag(0));
        Assert.Contains("ItemName: \"Nothing Here\"", s.Look(Shown));

        // The blacksmith's own salvage-all, the party screen not yet shown this session, closes its view; opened
        // again it lists the empty backpack.
        s.Restart();
        s.Play();
        s.Click("Blacksmith(Clone)");
        CraftItem(1, 0);
        s.Click("ModifyButton");
        ore = Hud("Ore");
        // The view closes after the blacksmith's own salvage-all, and opened again its first slot
        // has no item.
        s.Click(Modify + "/SalvageAllButton");
        Assert.True(Hud("Ore") > ore);
        Assert.Equal("(nothing to show)", s.Look(Modify));
        s.Click("ModifyButton");
        s.Click(Modify + "/Items/Slot0");
        Assert.Contains("Name: \"Select an Item\"", s.Look(Modify + "/Selected"));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J34_ADroppedItemIsTappedIntoTheBackpackWithItsNotice_NotIntoAFullBackpack()
    {
        Play();
        // Zone 1's kills, as the hunt makes them, drop an item now and then (no boss there).
        s.Click("CombatButton");
        TapObjectManager taps = Session.Game.tapObjectManager;
        for (int t = 0; t < 1500 && !taps.CurrentSpawnedObjects.Any(o => o.GetComponent<TappableObject>().data == taps.itemTapObjectData); t += 5) s.Wait(5);
        // Pausing stops further drops before the item is tapped.
        s.Click("PauseButton");
        Assert.Contains("Zone Level: 1", s.Look("HUD"));
        TapItem();
        // Tapping the item puts it in the backpack and shows a "+1 items" notice, which disappears
        // once it is clicked.
        Assert.Contains("Canvas/HUD/ItemsFound [button] \"+1 items\"", s.Look("Canvas/HUD"));
        s.Click("ItemsFound");
        Assert.DoesNotContain("ItemsFound", s.Look("Canvas/HUD"));
        s.Click(Bag(0));
        Assert.DoesNotContain("Nothing Here", s.Look(Shown));

        // Nineteen more items make twenty, a full backpack. The notice is cleared, and the
        // twenty-first loot is then refused with "Full", leaving the count at twenty.
        for (int i = 1; i < 20; i++) Loot();
        s.Click("ItemsFound");
        Loot();
        Assert.Contains("ItemsFound [button] \"Full\"", s.Look("Canvas/HUD"));
        Assert.Equal(20, Session.Game.playerManager.InventoryItems.Count);
        Assert.Empty(s.Errors);
    }

    // A creature's item loot, as a kill queues it, tapped where it falls (the pointer's part: no pointer here).
    void Loot()
    {
        TapObjectManager taps = Session.Game.tapObjectManager;
        taps.QueueSpecificLoot(taps.itemTapObjectData, Vector2.zero);
        // The queued loot is given time to spawn before it is tapped.
        s.Wait(0.5f);
        TapItem();
    }

    void TapItem()
    {
        TapObjectManager taps = Session.Game.tapObjectManager;
        // Single throws unless exactly one item tap object is out, so each item has to be tapped
        // before the next is queued.
        TappableObject loot = taps.CurrentSpawnedObjects.Select(o => o.GetComponent<TappableObject>()).Single(t => t.data == taps.itemTapObjectData);
        loot.Clicked();
        // The tap is given time to take effect before the test reads the result.
        s.Wait(0.1f);
    }
}
