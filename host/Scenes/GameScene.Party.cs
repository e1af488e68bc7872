// The Game scene's party: the party panel (a portrait tab per hero, the hero's detail window with its equipment,
// talents, stats and abilities), the heroes in the world, and the hero creation screen.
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
        ui.PromotionButtons = Child(party.transform, "PromotionButtons", false).transform;

        Transform detail = Child(party.transform, "CharacterDetailWindow").transform;
        ui.CharacterDetailWindow = detail.gameObject;
        BuildEquipment(Child(detail, "Equipment").transform);
        BuildTalents(Child(detail, "Talents", false).transform);
        Text(Child(detail, "Stats", false).transform, "StatsText");
        BuildAbilities(Child(detail, "Abilities", false).transform);

        // The heroes' ability icons in combat, one per place in the party.
        Transform icons = Child(canvas, "AbilityIcons").transform;
        for (int i = 0; i < PartySize; i++) Child(icons, "AbilityButton" + i).AddComponent<Image>();
        ui.AbilityIconParentTransform = p.AbilityButtonParent = icons;
    }

    // The talents tab: the hero's points of each type, a button per talent (in Talent order), the picked one.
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
        Placeholders.Leave(t.talentChooseButton, "talentData");
        ui.mainTalentButton = t.talentChooseButton;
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
        Transform slots = Child(equipment, "Slots").transform;
        GameObject affix = EngineLoop.CreatePrefab("Affix");
        affix.AddComponent<TextMeshProUGUI>();
        foreach (ItemSlot s in new[] { ItemSlot.Weapon, ItemSlot.Helm, ItemSlot.Chest, ItemSlot.Ring1, ItemSlot.Ring2 })
        {
            InventoryItemButton slot = ItemSlotButton(slots, s.ToString(), affix);
            slot.IsAnEquippedSlot = true;
            slot.equippedSlot = s;
        }
        ui.SlotsPanel = slots;
        ui.SelectedItemPrefab = EngineLoop.CreatePrefab("SelectedItem");
        ui.SelectedAbilityPrefab = EngineLoop.CreatePrefab("SelectedAbility");

        Transform mule = Child(Child(Child(equipment, "InventoryPanel").transform, "Content").transform, "Mule").transform;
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
        GameObject requirement = Child(body, "ItemRequirementPanel", false);
        ui.ItemRequirementPanel = requirement;
        ui.ItemRequirementText = Text(requirement.transform, "Text");

        GameObject backpack = Child(mule, "Backpack");
        Child(backpack.transform, "ItemList");
        ui.BackpackPanel = backpack;

        ui.levelUpButton = NewButton<LevelUpButton>(equipment, "LevelUpButton", "level_up");
        ui.levelUpButton.PriceText = Text(ui.levelUpButton.transform, "Price");
        ui.levelUpButton.sound = GameContent.Sound("LevelUp", "0,,0.3,,0.4,0.35,,0.2,,,,,,0.3,,0.5,,,1,,,,,0.5");
    }

    // An item slot as InventoryItemButton finds its parts: the icon, the quality background and the slot's frame.
    static InventoryItemButton ItemSlotButton(Transform parent, string name, GameObject affixPrefab)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<Button>();
        Child(go.transform, "SlotBG").AddComponent<Image>();
        Child(go.transform, "itemQualityBackground").AddComponent<RawImage>();
        Child(go.transform, "ItemIcon").AddComponent<Image>();
        var slot = go.AddComponent<InventoryItemButton>();
        slot.AffixPrefab = affixPrefab;
        Placeholders.Leave(slot, "itemData", "equipmentPanel");
        return slot;
    }

    // The abilities tab: the abilities the party knows, and the panel showing the one selected.
    static void BuildAbilities(Transform abilities)
    {
        AbilityManager a = gm.abilityManager;
        gm.playerManager.KnownSpellsItemList = Child(abilities, "KnownAbilities").transform;
        GameObject panel = Child(abilities, "SelectedAbilityPanel", false);
        a.SelectedAbilityPanel = panel.transform;
        var display = Child(panel.transform, "Display").AddComponent<AbilityItemButton>();
        display.displayIcon = Child(display.transform, "Icon").AddComponent<Image>();
        display.AbilityNameText = Text(panel.transform, "Name");
        display.AbilityDescriptionText = Text(panel.transform, "Description");
        display.equipButton = NewButton<EquipAbilityButton>(panel.transform, "EquipButton", "equip");
        display.openSpellUpgradeButton = NewButton<ShowPanelButton>(panel.transform, "UpgradeButton", "upgrade", b => b.Panel = panel.transform).GetComponent<Button>();
        a.upgradeAbilityButton = display.openSpellUpgradeButton.gameObject.AddComponent<UpgradeAbilityButton>();
        a.upgradeAbilityButton.priceData = GameContent.Price("AbilityUpgradePrice", (ResourceType.Gold, 50, 50));
        ui.AbilityUpgradeInfoText = Text(panel.transform, "UpgradeInfo");
        a.SelectedAbilityItemButton = display.gameObject;
        Placeholders.Leave(display, "AbilityDisplay", "abilityData", "finalizeCharacterButton", "AbilityIcon");
        Placeholders.Leave(display.equipButton, "character", "abilityData", "selectedButton");
        Placeholders.Leave(a.upgradeAbilityButton, "abilityData", "selectedButton");

        GameObject slot = EngineLoop.CreatePrefab("AbilitySlot");
        slot.AddComponent<Button>();
        var button = slot.AddComponent<AbilityItemButton>();
        button.AbilityIcon = Child(slot.transform, "Icon").AddComponent<Image>();
        slot.AddComponent<EnablePanelButton>();
        Placeholders.Leave(button, "AbilityDisplay", "abilityData", "finalizeCharacterButton", "equipButton", "openSpellUpgradeButton",
            "AbilityNameText", "AbilityDescriptionText", "displayIcon");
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
        NewButton<EnablePanelButton>(creation, "BackButton", "back", b => { b.Panel = screen.transform; b.enable = false; });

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
    }
}
