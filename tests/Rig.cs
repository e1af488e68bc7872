// The tiny engine scene the rule tests run in: the program's root with its services, offline, on a fresh data
// folder; with game, also the game managers the rules read, awake but held still (no Start, no Update).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

sealed class Rig : IDisposable
{
    public const float Step = 0.25f;

    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Errors = new List<string>();
    public readonly ApplicationManager App;
    public readonly LocalServer Server;
    public GameManager Game;

    public AccountSaveData Save => App.saveManager.saveData;

    public Rig(bool game = false, params ItemData[] catalogue)
    {
        EngineLoop.Reset();
        Directory.CreateDirectory(DataPath);
        EngineLoop.PersistentDataPath = DataPath;
        EngineLoop.LogSink = (type, message) => { if (type != LogType.Log) Errors.Add(message); };

        var root = new GameObject("App");
        App = root.AddComponent<ApplicationManager>();
        App.serverManager = root.AddComponent<ServerManager>();
        App.serverManager.isOffline = true;
        App.serverManager.OptionsButton = new GameObject("OptionsButton");
        App.saveManager = root.AddComponent<SaveManager>();
        App.listenerManager = root.AddComponent<ListenerManager>();
        App.localServer = Server = root.AddComponent<LocalServer>();
        // Text lookups answer the missing-text string: the language file belongs to the Menu scene.
        var texts = new GameObject("Localization");
        texts.SetActive(false);
        App.localizationManager = texts.AddComponent<LocalizationManager>();
        if (game) BuildGame(catalogue);
        EngineLoop.Tick(Step);
    }

    void BuildGame(ItemData[] catalogue)
    {
        var go = new GameObject("Game");
        go.SetActive(false);
        Game = go.AddComponent<GameManager>();
        Game.serverTimerManager = go.AddComponent<ServerTimerManager>();
        Game.itemManager = go.AddComponent<ItemManager>();
        Game.itemManager.ItemList = new List<ItemData>(catalogue);
        Game.itemManager.prefixList = new List<AffixStatData>();
        Game.itemManager.suffixList = new List<AffixStatData>();
        Game.itemManager.implixitList = new List<AffixStatData>();
        foreach (ItemData item in catalogue)
        {
            Game.itemManager.prefixList.AddRange(item.possiblePrefixes);
            Game.itemManager.suffixList.AddRange(item.possibleSuffixes);
        }
        Game.resourceManager = go.AddComponent<ResourceManager>();
        Game.adManager = go.AddComponent<AdManager>();
        Game.creatureManager = go.AddComponent<CreatureManager>();
        Game.uiManager = go.AddComponent<UIManager>();
        Game.uiManager.BackpackPanel = new GameObject("BackpackPanel");
        Game.catchUpTimeManager = go.AddComponent<CatchUpTimeManager>();
        go.SetActive(true);
        go.SetActive(false);
        // The party's state is made in PlayerManager.Start, on the first frame.
        Game.playerManager = new GameObject("Party").AddComponent<PlayerManager>();
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) EngineLoop.Tick(Step);
    }

    // Balances as the game gets them: added through the server, read back from its answer.
    public void Give(ResourceType type, int amount) => App.serverManager.AddResources(type, amount);

    // A new hero as PlayerManager makes one: sent to the server and loaded from its answer.
    public Character Hero(int level = 1, CharacterClass heroClass = CharacterClass.Warrior, params (CharacterAttribute, int)[] attributes)
    {
        var save = new CharacterSaveData { level = level, characterClass = (int)heroClass, birthDate = "new", equippedAbilityIndex = -1 };
        save.talentLevels = new List<int>(new int[Enum.GetValues(typeof(Talent)).Length]);
        save.attributeLevels = new List<int>(new int[Enum.GetValues(typeof(CharacterAttribute)).Length]);
        foreach ((CharacterAttribute attribute, int points) in attributes) save.attributeLevels[(int)attribute] = points;
        save.abilityLevels = new List<int>(new int[Enum.GetValues(typeof(Ability)).Length]);
        save.abilityExperience = new List<int>(save.abilityLevels);
        save.cottageLevels = new List<int>(new int[Enum.GetValues(typeof(UpgradeType)).Length]);

        var data = new CharacterData();
        App.serverManager.SaveCharacter(save, response => data.LoadSaveData((CharacterSaveData)response.ScriptData.BaseData["character"]));
        Character hero = new GameObject("Hero").AddComponent<Character>();
        hero.characterData = data;
        hero.EquippedItems = data.equippedBySlot;
        data.CalculateStats();
        return hero;
    }

    // A catalogue entry (an item template).
    public static ItemData Template(ItemSlot slot, int tier = 1, int damage = 0, int defense = 0, WeaponType weapon = WeaponType.None, int strRequirement = 0)
    {
        var template = ScriptableObject.CreateInstance<ItemData>();
        template.slot = slot;
        template.itemTier = tier;
        template.BaseDamage = damage;
        template.BaseDefense = defense;
        template.weaponType = weapon;
        template.STR_Requirement = strRequirement;
        return template;
    }

    // An item as ItemManager makes one from its catalogue entry: the entry's copy, a quality, affixes at saved rolls.
    public static ItemData Item(ItemData template, int quality = 1, params (AffixStat, int)[] affixes)
    {
        var item = ScriptableObject.CreateInstance<ItemData>();
        item.init(template);
        item.Quality = quality;
        foreach ((AffixStat stat, int roll) in affixes)
        {
            var affix = ScriptableObject.CreateInstance<AffixData>();
            affix.statData = ScriptableObject.CreateInstance<AffixStatData>();
            affix.statData.affixStat = stat;
            affix.init(item.itemTier, roll);
            item.affixes.Add(stat, affix);
            item.affixList.Add(affix);
        }
        return item;
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Directory.Delete(DataPath, true);
    }
}
