// The Game scene's party: the party panel (a portrait tab per hero, the party's order and dismissal, the hero's detail
// window with its equipment, talents and stats), the known abilities, the heroes in the world and their ability
// icons in combat, the rooms of a hero's cottage, and the hero creation screen.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static MenuScene;

public static partial class GameScene
{
    const int PartySize = 5;

    static void BuildParty()
    {
        PlayerManager p = gm.playerManager;
        p.playerContainer = Child(world, "Party").transform;
        p.CharacterPrefab = CharacterPrefab();

        GameObject party = Child(canvas, "PartyPanel", false);
        ui.PartyPanel = party.transform;
        NewButton<HidePanelButton>(party.transform, "CloseButton", "close", h => { h.Panel = party.transform; h.deactivate = true; });

        // A tab per place in the party, shown once a hero takes it.
        var tabs = Child(party.transform, "Heroes").AddComponent<TabHighlight>();
        tabs.Tabs = new List<GameObject>();
        for (int i = 0; i < PartySize; i++)
        {
            GameObject tab = NewButton<CharacterDetailButton>(tabs.transform, "Hero" + i, null).gameObject;
            tab.SetActive(false);
            tabs.Tabs.Add(tab);
        }
        ui.CharacterPortraitTabs = tabs;
        BuildPartyOrder(party.transform);

        // The detail window's pages in the order the code reads them (equipment, talents, stats), a tab button each.
        Transform pageTabs = Child(party.transform, "Tabs").transform;
        Transform detail = Child(party.transform, "CharacterDetailWindow").transform;
        ui.CharacterDetailWindow = detail.gameObject;
        Transform[] pages = { Child(detail, "Equipment").transform, Child(detail, "Talents", false).transform, Child(detail, "Stats", false).transform };
        foreach (Transform page in pages)
        {
            var tab = NewButton<EnablePanelButton>(pageTabs, page.name + "Tab", page.name.ToLower(), b => b.Panel = page);
            foreach (Transform other in pages)
                if (other != page) Hides(tab, other);
        }
        BuildEquipment(pages[0]);
        BuildTalents(pages[1]);
        BuildStats(pages[2]);
        BuildAbilities(Child(canvas, "Abilities").transform);

        // The heroes' ability icons in combat, one per place in the party: a click toggles the hero's auto-cast.
        Transform icons = Child(canvas, "AbilityIcons").transform;
        GameObject autoCast = EngineLoop.CreatePrefab("AutoCast");
        Label(autoCast.transform, "Label", "auto");
        for (int i = 0; i < PartySize; i++)
        {
            Image icon = Child(icons, "AbilityButton" + i).AddComponent<Image>();
            icon.gameObject.AddComponent<Button>();
            var button = icon.gameObject.AddComponent<AbilityButton>();
            button.characterIndex = i;
            button.icon = icon;
            button.OnPrefab = autoCast;
        }
        ui.AbilityIconParentTransform = p.AbilityButtonParent = icons;
        BuildCottageRooms();
    }

    // The party's order: the hero shown moves up or down (the buttons show from two heroes on); and its dismissal,
    // confirmed first (the leader's button is disabled).
    static void BuildPartyOrder(Transform party)
    {
        PlayerManager p = gm.playerManager;
        ui.PromotionButtons = Child(party, "PromotionButtons", false).transform;
        NewButton<PromoteDemoteButton>(ui.PromotionButtons, "PromoteButton", "promote").GetComponent<Button>().onClick.AddListener(() => p.PromoteCharacter());
        NewButton<PromoteDemoteButton>(ui.PromotionButtons, "DemoteButton", "demote").GetComponent<Button>().onClick.AddListener(() => p.DemoteCharacter());

        GameObject confirm = Child(party, "DismissConfirm", false);
        NewButton<DismissCharacterButton>(party, "DismissButton", "dismiss", d => d.ConfirmWindow = confirm);
        Label(confirm.transform, "Text", "dismiss_confirm");
        NewButton<HidePanelButton>(confirm.transform, "ConfirmButton", "dismiss", h => { h.Panel = confirm.transform; h.deactivate = true; })
            .GetComponent<Button>().onClick.AddListener(() => p.DismissCharacter());
        NewButton<HidePanelButton>(confirm.transform, "CancelButton", "cancel", h => { h.Panel = confirm.transform; h.deactivate = true; });
    }

    // The heroes' worn items beside an item list (the blacksmith's): a panel per place in the party, shown while a hero
    // holds it, with the hero's name and slots; a worn item picked shows in the list's slot and display, and the
    // list's button chooses it.
    static void HeroItemLists(Transform view, InventoryEquipmentPanel list)
    {
        Transform heroes = Child(view, "Heroes").transform;
        for (int i = 0; i < PartySize; i++)
        {
            var panel = Child(heroes, "Hero" + i).AddComponent<CharacterEquipmentPanel>();
            panel.characterIndex = i;
            panel.itemDisplay = list.itemDisplay;
            panel.itemSlotDisplay = list.itemSlotDisplay;
            panel.SelectItemButton = list.SelectItemButton;
            panel.slotHighlightPrefab = list.slotHighlightPrefab;
            Transform hero = Child(panel.transform, "Hero").transform;
            panel.nameText = Text(hero, "Name");
            panel.slots = new List<CharacterEquipmentSlotButton>();
            foreach (ItemSlot s in new[] { ItemSlot.Weapon, ItemSlot.Helm, ItemSlot.Chest, ItemSlot.Ring1, ItemSlot.Ring2 })
            {
                GameObject go = Child(hero, s.ToString());
                go.AddComponent<Button>();
                Child(go.transform, "SlotBG").AddComponent<Image>();
                Child(go.transform, "itemQualityBackground").AddComponent<RawImage>();
                Child(go.transform, "ItemIcon").AddComponent<Image>();
                var slot = go.AddComponent<CharacterEquipmentSlotButton>();
                slot.equippedSlot = s;
                slot.equipmentPanel = panel;
                Placeholders.Leave(slot, "itemData", "character");
                panel.slots.Add(slot);
            }
            Placeholders.Leave(panel, "character", "selectedItem");
        }
    }

    // The stats page: the hero's stats (Character.ShowDetailInfo writes them) and a button per attribute to spend a
    // point on it.
    static void BuildStats(Transform stats)
    {
        Text(stats, "StatsText");
        Transform attributes = Child(stats, "Attributes").transform;
        AudioData click = GameContent.Sound("Attribute", "0,,0.05,,0.15,0.5,,,,,,,,,,,,,1,,,0.1,,0.4");
        foreach (CharacterAttribute a in System.Enum.GetValues(typeof(CharacterAttribute)))
            NewButton<AttributeButton>(attributes, a.ToString(), a.ToString().ToLower(), b => { b.attribute = a; b.sound = click; });
    }

    // A hero's rooms in its cottage's panel: kitchen, study and bed, each levelled for gold; the bed raises the hero's
    // level cap. The rows find the hero through the panel's BuildingReference.
    static void BuildCottageRooms()
    {
        GameObject panel = gm.buildingManager.BuildingData[(int)BuildingType.Cottage].panelPrefab;
        Transform rooms = Child(panel.transform.Find("Content"), "Rooms").transform;
        foreach (CottageCharacterIncrementor.CottageIncrementorType type in System.Enum.GetValues(typeof(CottageCharacterIncrementor.CottageIncrementorType)))
        {
            string key = type.ToString().ToLower();
            var room = Child(rooms, type.ToString()).AddComponent<CottageCharacterIncrementor>();
            room.cottageIncrementorType = type;
            room.buildingReference = panel.GetComponent<BuildingReference>();
            room.baseData = GameContent.Incrementor(key, GameContent.Price(type + "Price", (ResourceType.Gold, 50, 50)));
            room.offset = 1;
            room.TitleText = Text(room.transform, "Title");
            room.DescriptionText = Text(room.transform, "Description");
            room.LevelText = Text(room.transform, "Level");
            room.PriceContainer = Child(room.transform, "Price").transform;
            room.incrementorButton = NewButton<IncrementorButton>(room.transform, "UpgradeButton", "upgrade", b => b.incrementor = room);
            Placeholders.Leave(room, "data", "serverTimer");
        }
    }

    // The talents tab: the hero's points of each type, a button per talent (in Talent order), the picked one, and the
    // reset (its price is the button's own).
    static void BuildTalents(Transform talents)
    {
        TalentManager t = gm.talentManager;
        t.StrPointsText = Text(talents, "StrengthPoints");
        t.DexPointsText = Text(talents, "DexterityPoints");
        t.IntPointsText = Text(talents, "IntelligencePoints");
        Transform list = Child(talents, "List").transform;
        AudioData click = GameContent.Sound("Talent", "0,,0.05,,0.15,0.45,,,,,,,,,,,,,1,,,0.1,,0.4");
        t.talentSelectButtons = new List<TalentSelectButton>();
        foreach (TalentData data in GameContent.Talents())
        {
            var select = NewButton<TalentSelectButton>(list, data.talent.ToString(), data.TalentNameKey, b => { b.talentData = data; b.sound = click; });
            select.talentCount = Text(select.transform, "Count");
            t.talentSelectButtons.Add(select);
        }
        Transform picked = Child(talents, "Selected").transform;
        t.talentName = Text(picked, "Name");
        t.talentDescription = Text(picked, "Description");
        t.talentIcon = Child(picked, "Icon").AddComponent<Image>();
        t.talentTypeColor = Child(picked, "TypeColor").AddComponent<Image>();
        t.talentTierCost = Text(picked, "TierCost");
        t.talentTierCostDescription = Text(picked, "TierCostDescription");
        t.talentChooseButton = NewButton<TalentButton>(picked, "UpgradeButton", "upgrade", b => b.sound = click);
        t.talentChooseButton.GetComponent<Button>().interactable = false;   // until a talent is picked
        Placeholders.Leave(t.talentChooseButton, "talentData");
        ui.mainTalentButton = t.talentChooseButton;
        NewButton<TalentResetButton>(talents, "ResetButton", "reset_talents");
    }

    static GameObject CharacterPrefab()
    {
        GameObject prefab = EngineLoop.CreatePrefab("Character");
        var c = prefab.AddComponent<Character>();
        GameObject sprite = Child(prefab.transform, "Sprite");
        c.CharacterSprite = sprite.AddComponent<SpriteRenderer>();
        c.CharacterSpriteTransform = sprite.transform;
        sprite.AddComponent<Wiggle>();
        c.CharacterTrail = Child(prefab.transform, "Trail", false).AddComponent<TrailRenderer>();
        Placeholders.Leave(c, "inventoryItemHold", "equippedItemHold", "currentAbility", "CharacterListItem", "AbilitySlot", "CurrentAbilitySprite");
        return prefab;
    }

    // The equipment tab: the hero's slots, the selected item's display with its buttons, the backpack, level up.
    static void BuildEquipment(Transform equipment)
    {
        equipmentTab = equipment;
        Transform slots = Child(equipment, "Slots").transform;
        GameObject affix = affixPrefab = EngineLoop.CreatePrefab("Affix");
        affix.AddComponent<TextMeshProUGUI>();
        slotHighlightPrefab = EngineLoop.CreatePrefab("SlotHighlight");
        foreach (ItemSlot s in new[] { ItemSlot.Weapon, ItemSlot.Helm, ItemSlot.Chest, ItemSlot.Ring1, ItemSlot.Ring2 })
        {
            InventoryItemButton slot = ItemSlotButton(slots, s.ToString(), affix);
            slot.IsAnEquippedSlot = true;
            slot.equippedSlot = s;
        }
        ui.SlotsPanel = slots;
        ui.SelectedItemPrefab = EngineLoop.CreatePrefab("SelectedItem");
        ui.SelectedAbilityPrefab = EngineLoop.CreatePrefab("SelectedAbility");

        GameObject inventory = ui.InventoryPanel = Child(equipment, "InventoryPanel");
        Transform mule = ui.MuleTransform = Child(Child(inventory.transform, "Content").transform, "Mule").transform;
        Transform item = Child(Child(mule, "Item Display").transform, "Item").transform;
        ui.ItemDisplay = item.parent;
        Transform header = Child(item, "Header").transform;
        Text(header, "ItemName");
        Text(Child(header, "Implicit").transform, "Text");
        Transform body = Child(item, "Body").transform;
        Child(body, "AffixList");
        Transform row = Child(body, "Button Row").transform;
        var remove = NewButton<UnequipItemButton>(row, "RemoveButton", "unequip");
        var equip = NewButton<EquipItemButton>(row, "EquipButton", "equip");
        var salvage = NewButton<SalvageItemButton>(row, "SalvageButton", "salvage");
        Placeholders.Leave(remove, "itemData", "selectedButton");
        Placeholders.Leave(equip, "itemData", "selectedButton");
        Placeholders.Leave(salvage, "itemData", "selectedButton", "character");
        // Hidden while no item is picked: UIManager.SetSelectedItemSlot shows the ones that fit the item.
        foreach (Component button in new Component[] { remove, equip, salvage }) button.gameObject.SetActive(false);
        GameObject requirement = Child(body, "ItemRequirementPanel", false);
        ui.ItemRequirementPanel = requirement;
        ui.ItemRequirementText = Text(requirement.transform, "Text");

        // The backpack: a slot per place; a picked item shows in the display above. Salvaging it all pays its price.
        GameObject backpack = Child(mule, "Backpack");
        Transform list = Child(backpack.transform, "ItemList").transform;
        ui.BackpackPanel = backpack;
        var bag = backpack.AddComponent<InventoryEquipmentPanel>();
        bag.slotHighlightPrefab = slotHighlightPrefab;
        bag.slots = new List<InventoryItemButton>();
        for (int i = 0; i < InventorySize; i++) bag.slots.Add(ItemSlotButton(list, "Slot" + i, affix));
        Placeholders.Leave(bag, "SelectItemButton", "selectedItem", "selectedSlot", "itemDisplay", "itemSlotDisplay");
        var salvageAll = NewButton<SalvageAllButton>(backpack.transform, "SalvageAllButton", "salvage_all");
        salvageAll.gameObject.AddComponent<SalvagePrice>().resourceValue = Value(salvageAll.transform, "Price");

        ui.levelUpButton = NewButton<LevelUpButton>(equipment, "LevelUpButton", "level_up");
        ui.levelUpButton.PriceText = Text(ui.levelUpButton.transform, "Price");
        ui.levelUpButton.sound = GameContent.Sound("LevelUp", "0,,0.3,,0.4,0.35,,0.2,,,,,,0.3,,0.5,,,1,,,,,0.5");
    }

    // An item slot as InventoryItemButton finds its parts: the icon, the quality background and the slot's frame.
    static InventoryItemButton ItemSlotButton(Transform parent, string name, GameObject affixPrefab)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<Button>();
        Image frame = Child(go.transform, "SlotBG").AddComponent<Image>();
        Child(go.transform, "itemQualityBackground").AddComponent<RawImage>();
        Child(go.transform, "ItemIcon").AddComponent<Image>();
        var slot = go.AddComponent<InventoryItemButton>();
        slot.AffixPrefab = affixPrefab;
        slot.SlotImage = frame;
        Placeholders.Leave(slot, "itemData", "equipmentPanel");
        return slot;
    }

    // The abilities the party knows, as a strip that stays shown (abilities are added to it while the party panel is
    // closed), and the panel showing the one selected: equipped on the hero shown, or upgraded for gold.
    static void BuildAbilities(Transform abilities)
    {
        AbilityManager a = gm.abilityManager;
        gm.playerManager.KnownSpellsItemList = Child(abilities, "KnownAbilities").transform;
        GameObject panel = Child(abilities, "SelectedAbilityPanel", false);
        a.SelectedAbilityPanel = panel.transform;
        AbilityItemButton display = AbilityDisplay(panel.transform);
        display.equipButton = NewButton<EquipAbilityButton>(panel.transform, "EquipButton", "equip");
        display.openSpellUpgradeButton = Child(panel.transform, "UpgradeButton").AddComponent<Button>();
        Label(display.openSpellUpgradeButton.transform, "Label", "upgrade");
        a.upgradeAbilityButton = display.openSpellUpgradeButton.gameObject.AddComponent<UpgradeAbilityButton>();
        a.upgradeAbilityButton.priceData = GameContent.Price("AbilityUpgradePrice", (ResourceType.Gold, 50, 50));
        a.upgradeAbilityButton.resourceDisplay = Child(display.openSpellUpgradeButton.transform, "Price").AddComponent<ResourceValue>();
        a.upgradeAbilityButton.resourceDisplay.valueText = Text(a.upgradeAbilityButton.resourceDisplay.transform, "Amount");
        a.upgradeAbilityButton.resourceDisplay.resourceImage = Child(a.upgradeAbilityButton.resourceDisplay.transform, "Icon").AddComponent<Image>();
        ui.AbilityUpgradeInfoText = Text(panel.transform, "UpgradeInfo");
        NewButton<HidePanelButton>(panel.transform, "CloseButton", "close", h => { h.Panel = panel.transform; h.deactivate = true; });
        a.SelectedAbilityItemButton = display.gameObject;
        Placeholders.Leave(display.equipButton, "character", "abilityData", "selectedButton");
        Placeholders.Leave(a.upgradeAbilityButton, "abilityData", "selectedButton");

        GameObject slot = EngineLoop.CreatePrefab("AbilitySlot");
        AbilitySlot(slot);
        slot.AddComponent<EnablePanelButton>();
        gm.playerManager.AbilitySlotPrefab = slot;

        // What a bow or a staff shoots: it strikes where it lands.
        var shot = ScriptableObject.CreateInstance<AbilityObjectData>();
        shot.name = "Shot";
        GameObject projectile = EngineLoop.CreatePrefab("Shot");
        Placeholders.Leave(projectile.AddComponent<WeaponHitAction>(), "character", "creature");
        a.weaponProjectileData = shot;
        a.ProjectileDataList = new List<AbilityObjectData> { shot };
        a.ProjectilePrefabs = new List<GameObject> { projectile };
    }

    // The display a selected ability slot fills: the ability's icon, name and description.
    static AbilityItemButton AbilityDisplay(Transform parent)
    {
        GameObject go = Child(parent, "Display");
        go.AddComponent<Button>();
        var display = go.AddComponent<AbilityItemButton>();
        display.displayIcon = Child(go.transform, "Icon").AddComponent<Image>();
        display.AbilityNameText = Text(parent, "Name");
        display.AbilityDescriptionText = Text(parent, "Description");
        Placeholders.Leave(display, "AbilityDisplay", "abilityData", "finalizeCharacterButton", "AbilityIcon", "equipButton", "openSpellUpgradeButton");
        return display;
    }

    // An ability slot: its icon; the display it fills comes from init (or from AbilityDisplay, set in the scene).
    static AbilityItemButton AbilitySlot(GameObject go)
    {
        go.AddComponent<Button>();
        var button = go.AddComponent<AbilityItemButton>();
        button.AbilityIcon = Child(go.transform, "Icon").AddComponent<Image>();
        Placeholders.Leave(button, "AbilityDisplay", "abilityData", "finalizeCharacterButton", "equipButton", "openSpellUpgradeButton",
            "AbilityNameText", "AbilityDescriptionText", "displayIcon");
        return button;
    }

    // Hero creation: a portrait per class (the tabs the new hero's class is read from), the picked class's
    // details, and the button that builds the cottage and makes the hero.
    static void BuildCreation()
    {
        GameObject screen = Child(canvas, "CreateCharacterScreen", false);
        gm.CreateCharacterScreen = screen;
        Transform creation = Child(screen.transform, "CharacterCreation").transform;
        ui.CharacterCreationTransform = creation;
        Label(creation, "Title", "create_hero");
        ui.SelectedPortraitDisplayImage = Child(creation, "Portrait").AddComponent<Image>();
        ui.CharacterNameText = Text(creation, "ClassName");
        TextMeshProUGUI name = Text(creation, "Name");
        TextMeshProUGUI attribute = Text(creation, "Attribute");
        TextMeshProUGUI description = Text(creation, "Description");

        var finalize = NewButton<FinalizeCharacterButton>(creation, "FinalizeButton", "create");
        finalize.CharacterName = name;
        Hides(finalize, screen.transform);
        ui.finalizeCharacterButton = finalize;
        // No way back: opening the screen raised the cottage row's level, which only making the hero pays for.

        var portraits = Child(creation, "Portraits").AddComponent<TabHighlight>();
        portraits.Tabs = new List<GameObject>();
        foreach (ClassCharacter c in ui.ClassCharacterList)
        {
            var portrait = NewButton<SelectPortraitButton>(portraits.transform, c.Name, null, b =>
            {
                b.classData = c;
                b.TargetDisplayImage = ui.SelectedPortraitDisplayImage;
                b.targetDisplayText = ui.CharacterNameText;
                b.NameText = name;
                b.AttributeText = attribute;
                b.DescriptionText = description;
                b.finalizeButton = finalize;
            });
            portrait.gameObject.AddComponent<Image>();
            Label(portrait.transform, "Label", c.characterClass.ToString().ToLower());
            portraits.Tabs.Add(portrait.gameObject);
        }
        ui.PortraitParent = portraits.transform;
        gm.playerManager.SelectedClass = portraits;

        // The hero's ability, picked from the list (none picked: its class's first).
        AbilityItemButton shown = AbilityDisplay(Child(creation, "Ability").transform);
        Transform abilities = Child(creation, "Abilities").transform;
        foreach (AbilityData data in gm.abilityManager.AbilityList)
        {
            AbilityItemButton choice = AbilitySlot(Child(abilities, data.name));
            choice.abilityData = data;
            choice.AbilityDisplay = shown;
            choice.finalizeCharacterButton = finalize;
            Label(choice.transform, "Label", data.nameKey);
        }
    }
}
