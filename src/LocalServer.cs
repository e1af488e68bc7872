using System;
using System.Collections.Generic;
using System.Reflection;
using ElvaRia.Api.Responses;
using GameSparks.Core;
using UnityEngine;

/// <summary>
/// The offline stand-in for the game's backend. ServerEventRequest calls the public method named after
/// each event key, with the attributes in the order they were set, and saves the game after every call;
/// the online-only events (purchases, backup, leaderboard, account name) come here through GS.Backend.
/// Every method works on the save data, so what it keeps survives a restart.
/// </summary>
public class LocalServer : MonoBehaviour
{
    // Shown by ServerMessageManager when not empty.
    public string serverMessage = string.Empty;

    // Gold given once by AddStarterCurrency, enough for the tutorial's first cottage.
    public int starterGold = 100;

    // The backpack (mule) holds this many items; a drop into a full backpack drops nothing.
    private const int MuleSize = 20;
    // Hero levels per item tier, as in ItemData's level requirement.
    private const int LevelsPerTier = 15;
    private const int MaxQuality = 10;
    private const float QualityChance = 0.3f;
    private const float QualityChancePerLuck = 0.05f;
    // The id callers send for "no item" and "no character".
    private const string EmptyId = "empty";

    private static readonly Dictionary<string, ResourceType> CurrencyCodes = new Dictionary<string, ResourceType>
    {
        { "GD", ResourceType.Gold },
        { "FD", ResourceType.Food },
        { "WD", ResourceType.Wood },
        { "OR", ResourceType.Ore },
        { "GM", ResourceType.Gem },
        { "CR", ResourceType.Crystal }
    };

    private System.Random random = new System.Random();

    private AccountSaveData SaveData
    {
        get { return ApplicationManager.instance.saveManager.saveData; }
    }

    #region Account

    /// <summary>
    /// Everything the game reads when the Game scene starts. This is the login, so it also moves the
    /// daily login streak on: a day after the last login adds one, a longer gap starts over at 1.
    /// </summary>
    public ServerEventResponse GetStartupPlayerSaveData()
    {
        AccountSaveData save = SaveData;
        ServerEventResponse response = new ServerEventResponse();

        PlayerScriptData streak = save.playerSaveData.scriptData;
        DateTime today = DateTime.Now.Date;
        if (streak.lastLogin.Date != today)
        {
            streak.daysInARow = streak.lastLogin.Date == today.AddDays(-1) ? streak.daysInARow + 1 : 1;
            streak.claimedReward = 0;
        }
        streak.lastLogin = DateTime.Now;

        response.SetScriptData("Currency", CurrencyList());
        response.SetScriptData("HighestLevelReached", save.LevelReachedCollection.level);
        response.SetScriptData("IncrementorLevels", new List<int>(save.IncrementorLevelCollection.levels));
        response.SetScriptData("EarnedAchievements", new List<int>(save.AchievementCollection.earnedAchievements));
        response.SetScriptData("Characters", new List<CharacterSaveData>(save.CharacterData));

        List<string> completedTasks = new List<string>();
        foreach (TasksSaveData task in save.Tasks)
        {
            completedTasks.Add(task.taskName);
        }
        response.SetScriptData("CompletedTasks", completedTasks);

        PlayerPrivateData privateData = save.playerSaveData.privateData;
        List<int> buildingCounts = new List<int>();
        foreach (BuildingType type in Enum.GetValues(typeof(BuildingType)))
        {
            int count;
            privateData.BuildingCounts.TryGetValue(type, out count);
            buildingCounts.Add(count);
        }
        response.SetScriptData("BuildingCounts", buildingCounts);

        // One entry per village slot up to the last one built on; -1 marks an empty slot.
        List<int> buildingLocations = new List<int>();
        foreach (KeyValuePair<int, BuildingType> building in privateData.ConstructedBuildings)
        {
            while (buildingLocations.Count <= building.Key)
            {
                buildingLocations.Add(-1);
            }
            buildingLocations[building.Key] = (int)building.Value;
        }
        response.SetScriptData("BuildingLocations", buildingLocations);

        response.SetScriptData("ServerTimers", ServerTimerList());
        response.SetScriptData("NumKeys", privateData.numKeys);

        GSData adsWatched = new GSData();
        List<int> adWatchTimes = new List<int>();
        foreach (DateTime time in save.PlayerAdsWatched.adWatchTimes)
        {
            adWatchTimes.Add((int)new DateTimeOffset(time.ToUniversalTime()).ToUnixTimeSeconds());
        }
        adsWatched.BaseData.Add("AdWatchTimes", adWatchTimes);
        adsWatched.BaseData.Add("TotalWatched", save.PlayerAdsWatched.totalWatched);
        response.SetScriptData("AdsWatched", adsWatched);

        GSData potions = new GSData();
        potions.BaseData.Add("numHealthPotions", privateData.numHealthPotions);
        potions.BaseData.Add("numManaPotions", privateData.numManaPotions);
        response.SetScriptData("Potions", potions);

        // Only a zone that was saved is sent; without one the game keeps its own starting zone.
        if (save.PlayerCurrentZone.id != null)
        {
            response.SetScriptData("CurrentZone", save.PlayerCurrentZone.zoneIndex);
        }

        response.SetScriptData("PlayerGifts", new List<PlayerGiftSaveData>(save.PlayerGifts));
        response.SetScriptData("CatchUpTime", (float)save.PlayerCatchUpTime.amount);

        GSData loginStreak = new GSData();
        loginStreak.BaseData.Add("daysInARow", streak.daysInARow);
        loginStreak.BaseData.Add("claimedReward", streak.claimedReward);
        response.SetScriptData("LoginStreak", loginStreak);

        response.SetScriptData("hasRatedApp", privateData.hasRatedApp);
        return response;
    }

    public ServerEventResponse GetServerMessage()
    {
        ServerEventResponse response = new ServerEventResponse();
        response.SetScriptData("ServerMessage", serverMessage);
        return response;
    }

    /// <summary>
    /// Options are sent only once saved, so a new player keeps the default volumes.
    /// </summary>
    public ServerEventResponse GetOptions()
    {
        AccountSaveData save = SaveData;
        ServerEventResponse response = new ServerEventResponse();

        OptionsSaveData saved = save.OptionsCollection;
        if (saved.id != null)
        {
            GSData options = new GSData();
            options.BaseData.Add("volumeMaster", saved.volumeMaster);
            options.BaseData.Add("volumeMusic", saved.volumeMusic);
            options.BaseData.Add("volumeSFX", saved.volumeSFX);
            options.BaseData.Add("fontIndex", saved.fontIndex);
            options.BaseData.Add("languageIndex", saved.languageIndex);
            options.BaseData.Add("muteMaster", saved.muteMaster);
            options.BaseData.Add("muteMusic", saved.muteMusic);
            options.BaseData.Add("muteSFX", saved.muteSFX);
            response.SetScriptData("Options", options);
        }

        if (!string.IsNullOrEmpty(save.playerSaveData.displayName))
        {
            response.SetScriptData("AccountName", save.playerSaveData.displayName);
        }
        else
        {
            response.SetScriptData("AccountNameMissing", "true");
        }
        return response;
    }

    public ServerEventResponse SaveOptions(int volumeMaster, int volumeMusic, int volumeSFX, int fontIndex, int languageIndex, int muteMaster, int muteMusic, int muteSFX)
    {
        OptionsSaveData options = SaveData.OptionsCollection;
        if (options.id == null)
        {
            options.id = NewId();
        }
        options.volumeMaster = volumeMaster;
        options.volumeMusic = volumeMusic;
        options.volumeSFX = volumeSFX;
        options.fontIndex = fontIndex;
        options.languageIndex = languageIndex;
        options.muteMaster = muteMaster;
        options.muteMusic = muteMusic;
        options.muteSFX = muteSFX;
        return new ServerEventResponse();
    }

    /// <summary>
    /// The account name, kept with the save. Reached through GS.Backend, so it saves the game itself.
    /// </summary>
    public ServerEventResponse ChangeUserDetails(string displayName)
    {
        SaveData.playerSaveData.displayName = displayName;
        ApplicationManager.instance.saveManager.SaveGame();
        return new ServerEventResponse();
    }

    public ServerEventResponse AgreeToPrivacyPolicy()
    {
        SaveData.playerSaveData.privateData.hasAgreedToPrivacyPolicy = true;
        return new ServerEventResponse();
    }

    public ServerEventResponse GetAgreeToPrivacyPolicy()
    {
        ServerEventResponse response = new ServerEventResponse();
        response.SetScriptData("hasAgreed", SaveData.playerSaveData.privateData.hasAgreedToPrivacyPolicy ? 1 : 0);
        return response;
    }

    public ServerEventResponse SaveHasRatedApp()
    {
        SaveData.playerSaveData.privateData.hasRatedApp = true;
        return new ServerEventResponse();
    }

    public ServerEventResponse ClaimedDailyLoginReward()
    {
        ServerEventResponse response = new ServerEventResponse();
        PlayerScriptData streak = SaveData.playerSaveData.scriptData;
        if (streak.claimedReward != 0)
        {
            response.SetScriptError("message", "Daily reward already claimed");
            return response;
        }
        streak.claimedReward = 1;
        return response;
    }

    /// <summary>
    /// A full reset keeps only the account: its name and its purchases. A prestige also keeps the
    /// options, privacy agreement, rating, achievements, ads watched, gifts, catch-up time and login
    /// streak, counts one more prestige, and keeps the gems plus one gem per ten levels reached.
    /// </summary>
    public ServerEventResponse ResetPlayer(int isPrestige)
    {
        AccountSaveData old = SaveData;
        AccountSaveData fresh = new AccountSaveData();

        fresh.playerSaveData.displayName = old.playerSaveData.displayName;
        fresh.PlayerPurchasesCollection = old.PlayerPurchasesCollection;

        if (isPrestige == 1)
        {
            fresh.OptionsCollection = old.OptionsCollection;
            fresh.AchievementCollection = old.AchievementCollection;
            fresh.PlayerAdsWatched = old.PlayerAdsWatched;
            fresh.PlayerGifts = old.PlayerGifts;
            fresh.PlayerCatchUpTime = old.PlayerCatchUpTime;
            fresh.playerSaveData.scriptData = old.playerSaveData.scriptData;

            PlayerPrivateData oldPrivate = old.playerSaveData.privateData;
            PlayerPrivateData newPrivate = fresh.playerSaveData.privateData;
            newPrivate.hasAgreedToPrivacyPolicy = oldPrivate.hasAgreedToPrivacyPolicy;
            newPrivate.hasRatedApp = oldPrivate.hasRatedApp;
            newPrivate.PrestigeLevel = oldPrivate.PrestigeLevel + 1;

            SetBalance(fresh.playerSaveData, ResourceType.Gem, GetBalance(old.playerSaveData, ResourceType.Gem) + old.LevelReachedCollection.level / 10);
        }

        ApplicationManager.instance.saveManager.saveData = fresh;
        return new ServerEventResponse();
    }

    #endregion

    #region Currency

    public ServerEventResponse GetCurrency()
    {
        ServerEventResponse response = new ServerEventResponse();
        response.SetScriptData("Currency", CurrencyList());
        return response;
    }

    public ServerEventResponse AddCurrency(string currencyCode, int amount)
    {
        return ChangeCurrency(currencyCode, amount);
    }

    /// <summary>
    /// The balance never goes below zero; the caller takes the balance sent back as the true one.
    /// </summary>
    public ServerEventResponse SubtractCurrency(string currencyCode, int amount)
    {
        return ChangeCurrency(currencyCode, -amount);
    }

    public ServerEventResponse AddStarterCurrency()
    {
        PlayerSaveData player = SaveData.playerSaveData;
        if (!player.privateData.hasStarterResources)
        {
            player.privateData.hasStarterResources = true;
            SetBalance(player, ResourceType.Gold, GetBalance(player, ResourceType.Gold) + starterGold);
        }
        return new ServerEventResponse();
    }

    private ServerEventResponse ChangeCurrency(string code, int amount)
    {
        ServerEventResponse response = new ServerEventResponse();
        ResourceType type;
        if (!CurrencyCodes.TryGetValue(code, out type))
        {
            response.SetScriptError("message", "Unknown currency " + code);
            return response;
        }

        PlayerSaveData player = SaveData.playerSaveData;
        int balance = Mathf.Max(0, GetBalance(player, type) + amount);
        SetBalance(player, type, balance);

        GSData data = new GSData();
        data.BaseData.Add("CurrencyCode", code);
        data.BaseData.Add("Amount", balance);
        response.SetScriptData("Balance", data);
        return response;
    }

    private List<GSData> CurrencyList()
    {
        List<GSData> currency = new List<GSData>();
        foreach (KeyValuePair<string, ResourceType> code in CurrencyCodes)
        {
            GSData data = new GSData();
            data.BaseData.Add("code", code.Key);
            data.BaseData.Add("amt", GetBalance(SaveData.playerSaveData, code.Value));
            currency.Add(data);
        }
        return currency;
    }

    // currency1..currency6 hold the balances in ResourceType order.
    private FieldInfo CurrencyField(ResourceType type)
    {
        return typeof(PlayerSaveData).GetField("currency" + ((int)type + 1));
    }

    private int GetBalance(PlayerSaveData player, ResourceType type)
    {
        return (int)CurrencyField(type).GetValue(player);
    }

    private void SetBalance(PlayerSaveData player, ResourceType type, int amount)
    {
        CurrencyField(type).SetValue(player, amount);
    }

    #endregion

    #region Characters

    /// <summary>
    /// Stores a hero. An empty characterId makes a new hero with a new id (and its birth date when sent
    /// as "new"); any other id must be a hero already here.
    /// </summary>
    public ServerEventResponse SaveCharacter(int level, string characterName, int portraitIndex, int fightIndex, int gotFreeItem, string talentLevels, string attributeLevels, string characterId, int cottageLocation, int characterClass, string birthDate, int equippedAbilityIndex, string abilityLevels, string abilityExperience, string cottageLevels)
    {
        ServerEventResponse response = new ServerEventResponse();
        AccountSaveData save = SaveData;

        CharacterSaveData character;
        if (string.IsNullOrEmpty(characterId))
        {
            character = new CharacterSaveData();
            character.characterId = NewId();
            save.CharacterData.Add(character);
            if (birthDate == "new")
            {
                birthDate = DateTime.UtcNow.ToString("o");
            }
        }
        else
        {
            character = FindCharacter(characterId);
            if (character == null)
            {
                response.SetScriptError("message", "Character not found");
                return response;
            }
        }

        character.level = level;
        character.characterName = characterName;
        character.portraitIndex = portraitIndex;
        character.fightIndex = fightIndex;
        character.gotFreeItem = gotFreeItem;
        character.cottageLocation = cottageLocation;
        character.characterClass = characterClass;
        character.birthDate = birthDate;
        character.equippedAbilityIndex = equippedAbilityIndex;
        character.talentLevels = new List<int>(ParseArray<int>(talentLevels));
        character.attributeLevels = new List<int>(ParseArray<int>(attributeLevels));
        character.abilityLevels = new List<int>(ParseArray<int>(abilityLevels));
        character.abilityExperience = new List<int>(ParseArray<int>(abilityExperience));
        character.cottageLevels = new List<int>(ParseArray<int>(cottageLevels));

        response.SetScriptData("character", character);
        return response;
    }

    /// <summary>
    /// The hero leaves for good, with the items it wears.
    /// </summary>
    public ServerEventResponse DismissCharacter(string characterId)
    {
        ServerEventResponse response = new ServerEventResponse();
        AccountSaveData save = SaveData;
        CharacterSaveData character = FindCharacter(characterId);
        if (character == null)
        {
            response.SetScriptError("message", "Character not found");
            return response;
        }
        save.CharacterData.Remove(character);
        // The heroes behind it move up a place, so the places stay 0 to count-1 after a restart.
        foreach (CharacterSaveData other in save.CharacterData)
        {
            if (other.fightIndex > character.fightIndex)
            {
                other.fightIndex--;
            }
        }
        save.MasterItemCollection.RemoveAll(item => item.characterId == characterId);
        // Its cottage comes down with it, so a restart counts only the cottages that house a hero.
        DestroyBuilding((int)BuildingType.Cottage, character.cottageLocation);
        return response;
    }

    private CharacterSaveData FindCharacter(string characterId)
    {
        return SaveData.CharacterData.Find(character => character.characterId == characterId);
    }

    #endregion

    #region Items

    public ServerEventResponse GetPlayerInventory()
    {
        ServerEventResponse response = new ServerEventResponse();
        response.SetScriptData("PlayerInventory", SaveData.MasterItemCollection.FindAll(InMule));
        return response;
    }

    public ServerEventResponse GetWarehouseInventory()
    {
        ServerEventResponse response = new ServerEventResponse();
        response.SetScriptData("WarehouseInventory", SaveData.MasterItemCollection.FindAll(item => item.warehouse));
        return response;
    }

    public ServerEventResponse GetCharacterInventory(string characterId)
    {
        ServerEventResponse response = new ServerEventResponse();
        if (FindCharacter(characterId) == null)
        {
            response.SetScriptError("message", "Character not found");
            return response;
        }
        response.SetScriptData("characterId", characterId);
        response.SetScriptData("Inventory", SaveData.MasterItemCollection.FindAll(item => item.characterId == characterId));
        return response;
    }

    /// <summary>
    /// Makes a new item. Given an itemId, that item is made as sent. Otherwise the server picks a
    /// standard item: of the asked tier, or by drop level when isRandom; in the asked slot when that
    /// tier has one, else a random slot; at a random index of that tier and slot unless one is sent;
    /// with a quality rolled from luck. It goes on the hero with characterId, or into the backpack;
    /// into a full backpack nothing drops and no "DroppedItem" is sent. Affixes are kept as sent; an
    /// empty affix list marks an item not rolled yet, which the game rolls and saves.
    /// </summary>
    public ServerEventResponse DropItem(int itemSlot, int itemTierIndex, string itemId, string affixList, string implicitList, string characterId, int isRandom, int isStatic, int dropLevel, int luck, int itemTier)
    {
        ServerEventResponse response = new ServerEventResponse();
        AccountSaveData save = SaveData;

        if (characterId == EmptyId)
        {
            characterId = string.Empty;
        }
        if (characterId.Length > 0 && FindCharacter(characterId) == null)
        {
            response.SetScriptError("message", "Character not found");
            return response;
        }
        if (characterId.Length == 0 && save.MasterItemCollection.FindAll(InMule).Count >= MuleSize)
        {
            return response;
        }

        ItemSlot slot = (ItemSlot)itemSlot;
        // Both rings share the Ring1 items.
        if (slot == ItemSlot.Ring2)
        {
            slot = ItemSlot.Ring1;
        }

        if (itemId == EmptyId)
        {
            Dictionary<int, Dictionary<ItemSlot, List<ItemData>>> tiers = ApplicationManager.instance.gameManager.itemManager.TieredItems[ItemType.Standard];
            int tier = isRandom == 1 ? 1 + dropLevel / LevelsPerTier : itemTier;
            tier = Mathf.Clamp(tier, 1, tiers.Count);

            Dictionary<ItemSlot, List<ItemData>> slots = tiers[tier];
            if (!slots.ContainsKey(slot) || slots[slot].Count == 0)
            {
                List<ItemSlot> filled = new List<ItemSlot>();
                foreach (KeyValuePair<ItemSlot, List<ItemData>> pair in slots)
                {
                    if (pair.Value.Count > 0)
                    {
                        filled.Add(pair.Key);
                    }
                }
                slot = filled[random.Next(filled.Count)];
            }

            if (itemTierIndex < 0)
            {
                itemTierIndex = random.Next(slots[slot].Count);
            }
            itemId = "T" + tier + "Q" + RollQuality(luck) + "Item";
        }

        MasterItemSaveData item = new MasterItemSaveData();
        item.itemInstanceId = NewId();
        item.id = item.itemInstanceId;
        item.itemId = itemId;
        item.characterId = characterId;
        item.itemSlot = (int)slot;
        item.itemTierIndex = itemTierIndex;
        item.affixList = ParseAffixes(affixList);
        if (item.affixList.Count == 0)
        {
            item.affixList = null;
        }
        item.implicitList = ParseAffixes(implicitList);
        save.MasterItemCollection.Add(item);

        GSData instanceId = new GSData();
        instanceId.BaseData.Add("$oid", item.itemInstanceId);
        GSData dropped = new GSData();
        dropped.BaseData.Add("_id", instanceId);
        dropped.BaseData.Add("itemId", item.itemId);
        dropped.BaseData.Add("itemSlot", item.itemSlot);
        dropped.BaseData.Add("itemTierIndex", item.itemTierIndex);
        dropped.BaseData.Add("characterId", item.characterId);
        response.SetScriptData("DroppedItem", dropped);
        return response;
    }

    /// <summary>
    /// Stores what the game rolled or changed on an item: its catalogue entry and all its affixes.
    /// </summary>
    public ServerEventResponse SaveItemAffixes(string itemInstanceId, int itemTierIndex, int itemSlot, string itemId, string affixList, string implicitList)
    {
        ServerEventResponse response = new ServerEventResponse();
        MasterItemSaveData item = FindItem(itemInstanceId);
        if (item == null)
        {
            response.SetScriptError("message", "Item not found");
            return response;
        }
        item.itemTierIndex = itemTierIndex;
        item.itemSlot = itemSlot;
        item.itemId = itemId;
        item.affixList = ParseAffixes(affixList);
        item.implicitList = ParseAffixes(implicitList);
        return response;
    }

    /// <summary>
    /// Raises the quality number before "Item" in the item's id by one, as the game does.
    /// </summary>
    public ServerEventResponse IncreaseItemQuality(string itemInstanceId)
    {
        ServerEventResponse response = new ServerEventResponse();
        MasterItemSaveData item = FindItem(itemInstanceId);
        if (item == null)
        {
            response.SetScriptError("message", "Item not found");
            return response;
        }
        int quality = int.Parse(item.itemId.Replace("Item", string.Empty).Substring(3));
        item.itemId = item.itemId.Replace(quality + "Item", (quality + 1) + "Item");
        return response;
    }

    /// <summary>
    /// Removes the items with the listed instance ids; any id not found is reported after the others
    /// are gone.
    /// </summary>
    public ServerEventResponse DestroyItems(string itemInstanceIds)
    {
        ServerEventResponse response = new ServerEventResponse();
        foreach (string itemInstanceId in ParseArray<string>(itemInstanceIds))
        {
            MasterItemSaveData item = FindItem(itemInstanceId);
            if (item == null)
            {
                response.SetScriptError("message", "Item not found");
                continue;
            }
            SaveData.MasterItemCollection.Remove(item);
        }
        return response;
    }

    /// <summary>
    /// Item moves answer WasSuccessful: false when the item is not where the move starts, or the hero
    /// is not here, and the item stays put.
    /// </summary>
    public ServerEventResponse MoveItemFromMuleToCharacter(string characterId, string itemId, string itemInstanceId, int isRing2, int isSwap)
    {
        MasterItemSaveData item = FindItem(itemInstanceId);
        bool moved = item != null && InMule(item) && FindCharacter(characterId) != null;
        if (moved)
        {
            item.characterId = characterId;
        }
        return MoveResponse(moved);
    }

    public ServerEventResponse MoveItemFromCharacterToMule(string characterId, string itemId, string itemInstanceId, int isRing2, int isSwap)
    {
        MasterItemSaveData item = FindItem(itemInstanceId);
        bool moved = item != null && item.characterId == characterId;
        if (moved)
        {
            item.characterId = string.Empty;
        }
        return MoveResponse(moved);
    }

    public ServerEventResponse MoveItemFromMuleToWarehouse(string itemInstanceId)
    {
        MasterItemSaveData item = FindItem(itemInstanceId);
        bool moved = item != null && InMule(item);
        if (moved)
        {
            item.warehouse = true;
        }
        return MoveResponse(moved);
    }

    public ServerEventResponse MoveItemFromWarehouseToMule(string itemInstanceId)
    {
        MasterItemSaveData item = FindItem(itemInstanceId);
        bool moved = item != null && item.warehouse;
        if (moved)
        {
            item.warehouse = false;
        }
        return MoveResponse(moved);
    }

    private ServerEventResponse MoveResponse(bool moved)
    {
        ServerEventResponse response = new ServerEventResponse();
        response.SetScriptData("WasSuccessful", moved);
        return response;
    }

    private MasterItemSaveData FindItem(string itemInstanceId)
    {
        return SaveData.MasterItemCollection.Find(item => item.itemInstanceId == itemInstanceId);
    }

    // The backpack holds the items on no hero and not in the warehouse.
    private bool InMule(MasterItemSaveData item)
    {
        return string.IsNullOrEmpty(item.characterId) && !item.warehouse;
    }

    // Quality 1, then each step up with a chance that grows with luck.
    private int RollQuality(int luck)
    {
        int quality = 1;
        while (quality < MaxQuality && random.NextDouble() < QualityChance + luck * QualityChancePerLuck)
        {
            quality++;
        }
        return quality;
    }

    private List<AffixSaveData> ParseAffixes(string json)
    {
        return new List<AffixSaveData>(ParseArray<AffixSaveData>(json));
    }

    /// <summary>
    /// Reads a JsonHelper array ({"array":[...]}); a bare "[]" or nothing is an empty array.
    /// </summary>
    private T[] ParseArray<T>(string json)
    {
        if (string.IsNullOrEmpty(json) || !json.TrimStart().StartsWith("{"))
        {
            return new T[0];
        }
        T[] array = JsonHelper.getJsonArray<T>(json);
        return array != null ? array : new T[0];
    }

    #endregion

    #region Village

    public ServerEventResponse ConstructBuilding(string name, int buildingType, int slotIndex)
    {
        ServerEventResponse response = new ServerEventResponse();
        PlayerPrivateData privateData = SaveData.playerSaveData.privateData;
        if (privateData.ConstructedBuildings.ContainsKey(slotIndex))
        {
            response.SetScriptError("message", "Slot already built on");
            return response;
        }

        BuildingType type = (BuildingType)buildingType;
        privateData.ConstructedBuildings.Add(slotIndex, type);
        int count;
        privateData.BuildingCounts.TryGetValue(type, out count);
        privateData.BuildingCounts[type] = count + 1;

        GSData building = new GSData();
        building.BaseData.Add("BuildingType", buildingType);
        response.SetScriptData("Building", building);
        return response;
    }

    public ServerEventResponse DestroyBuilding(int buildingType, int slotIndex)
    {
        ServerEventResponse response = new ServerEventResponse();
        PlayerPrivateData privateData = SaveData.playerSaveData.privateData;
        BuildingType type = (BuildingType)buildingType;
        BuildingType built;
        if (!privateData.ConstructedBuildings.TryGetValue(slotIndex, out built) || built != type)
        {
            response.SetScriptError("message", "Building not found");
            return response;
        }

        privateData.ConstructedBuildings.Remove(slotIndex);
        privateData.BuildingCounts[type] = Mathf.Max(0, privateData.BuildingCounts[type] - 1);
        return response;
    }

    /// <summary>
    /// Raises one village upgrade a level; levels are kept in a list indexed by UpgradeType.
    /// </summary>
    public ServerEventResponse UpgradeIncrementor(int type)
    {
        List<int> levels = SaveData.IncrementorLevelCollection.levels;
        while (levels.Count <= type)
        {
            levels.Add(0);
        }
        levels[type]++;
        return new ServerEventResponse();
    }

    #endregion

    #region Progress

    public ServerEventResponse SetHighestLevelReached(int level)
    {
        SaveData.LevelReachedCollection.level = level;
        return new ServerEventResponse();
    }

    public ServerEventResponse SaveCurrentZone(int zoneIndex)
    {
        PlayerCurrentZoneSaveData zone = SaveData.PlayerCurrentZone;
        if (zone.id == null)
        {
            zone.id = NewId();
        }
        zone.zoneIndex = zoneIndex;
        return new ServerEventResponse();
    }

    public ServerEventResponse CompleteTask(string taskName)
    {
        List<TasksSaveData> tasks = SaveData.Tasks;
        if (!tasks.Exists(task => task.taskName == taskName))
        {
            TasksSaveData task = new TasksSaveData();
            task.id = NewId();
            task.taskName = taskName;
            tasks.Add(task);
        }
        return new ServerEventResponse();
    }

    public ServerEventResponse SaveAchievements(string earnedAchievements)
    {
        SaveData.AchievementCollection.earnedAchievements = new List<int>(ParseArray<int>(earnedAchievements));
        return new ServerEventResponse();
    }

    public ServerEventResponse SaveNumKeys(int numKeys)
    {
        SaveData.playerSaveData.privateData.numKeys = numKeys;
        return new ServerEventResponse();
    }

    public ServerEventResponse SavePotions(int numHealthPotions, int numManaPotions)
    {
        PlayerPrivateData privateData = SaveData.playerSaveData.privateData;
        privateData.numHealthPotions = numHealthPotions;
        privateData.numManaPotions = numManaPotions;
        return new ServerEventResponse();
    }

    public ServerEventResponse SaveWatchedAds(int amount)
    {
        SaveData.PlayerAdsWatched.totalWatched += amount;
        return new ServerEventResponse();
    }

    public ServerEventResponse SaveCatchUpTime(int amount)
    {
        PlayerCatchUpTimeSaveData catchUp = SaveData.PlayerCatchUpTime;
        catchUp.amount = amount;
        catchUp.lastSaveTime = DateTime.UtcNow;
        return new ServerEventResponse();
    }

    public ServerEventResponse GetCatchUpTime()
    {
        ServerEventResponse response = new ServerEventResponse();
        response.SetScriptData("CatchUpTime", (float)SaveData.PlayerCatchUpTime.amount);
        return response;
    }

    #endregion

    #region Timers

    /// <summary>
    /// Starts (or starts over) the timer under timerKey from now.
    /// </summary>
    public ServerEventResponse StartServerTimer(string timerKey, int duration)
    {
        List<PlayerServerTimersSaveData> timers = SaveData.PlayerServerTimers;
        PlayerServerTimersSaveData timer = timers.Find(t => t.timerKey == timerKey);
        if (timer == null)
        {
            timer = new PlayerServerTimersSaveData();
            timer.id = NewId();
            timer.timerKey = timerKey;
            timers.Add(timer);
        }
        timer.startTime = DateTime.UtcNow;
        timer.duration = duration;
        return new ServerEventResponse();
    }

    /// <summary>
    /// A completed timer is forgotten, so it is not resumed on the next start.
    /// </summary>
    public ServerEventResponse CompleteServerTimer(string timerKey)
    {
        SaveData.PlayerServerTimers.RemoveAll(timer => timer.timerKey == timerKey);
        return new ServerEventResponse();
    }

    public ServerEventResponse GetServerTimers()
    {
        ServerEventResponse response = new ServerEventResponse();
        response.SetScriptData("ServerTimers", ServerTimerList());
        return response;
    }

    private List<GSData> ServerTimerList()
    {
        List<GSData> list = new List<GSData>();
        foreach (PlayerServerTimersSaveData timer in SaveData.PlayerServerTimers)
        {
            GSData data = new GSData();
            data.BaseData.Add("timerKey", timer.timerKey);
            data.BaseData.Add("duration", timer.duration);
            data.BaseData.Add("secondsSince", (float)(DateTime.UtcNow - timer.startTime).TotalSeconds);
            list.Add(data);
        }
        return list;
    }

    #endregion

    #region Gifts

    public ServerEventResponse AddGiftToPlayer(int type, int amount)
    {
        PlayerGiftSaveData gift = new PlayerGiftSaveData();
        gift.id = NewId();
        gift.type = (GiftType)type;
        gift.amount = amount;
        SaveData.PlayerGifts.Add(gift);

        ServerEventResponse response = new ServerEventResponse();
        response.SetScriptData("giftId", gift.id);
        return response;
    }

    public ServerEventResponse RemoveGiftFromPlayer(string giftId)
    {
        ServerEventResponse response = new ServerEventResponse();
        if (SaveData.PlayerGifts.RemoveAll(gift => gift.id == giftId) == 0)
        {
            response.SetScriptError("message", "Gift not found");
        }
        return response;
    }

    #endregion

    #region Online only

    public ServerEventResponse GetPurchases()
    {
        List<string> purchases = new List<string>();
        foreach (PlayerPurchasesSaveData purchase in SaveData.PlayerPurchasesCollection)
        {
            purchases.Add(purchase.purchaseId);
        }
        ServerEventResponse response = new ServerEventResponse();
        response.SetScriptData("Purchases", purchases);
        return response;
    }

    /// <summary>
    /// Records one purchase. Reached through GS.Backend, so it saves the game itself.
    /// </summary>
    public ServerEventResponse SavePurchase(string purchaseId)
    {
        PlayerPurchasesSaveData purchase = new PlayerPurchasesSaveData();
        purchase.id = NewId();
        purchase.purchaseId = purchaseId;
        purchase.dateTime = DateTime.UtcNow;
        SaveData.PlayerPurchasesCollection.Add(purchase);
        ApplicationManager.instance.saveManager.SaveGame();
        return new ServerEventResponse();
    }

    /// <summary>
    /// One collection of the save under "data", as {"<collectionName>": collection}.
    /// </summary>
    public ServerEventResponse DownloadPlayerBackup(string collectionName)
    {
        ServerEventResponse response = new ServerEventResponse();
        // The backup button asks for the incrementor levels under the backend's name.
        string fieldName = collectionName == "IncrementalLevelCollection" ? "IncrementorLevelCollection" : collectionName;
        FieldInfo field = typeof(AccountSaveData).GetField(fieldName);
        // Two collections live only with the backend: its messages of the day, and quests, of which it keeps none offline.
        object collection = field != null ? field.GetValue(SaveData)
            : collectionName == "ServerMessages" ? new List<string>(serverMessage.Length > 0 ? new[] { serverMessage } : new string[0])
            : collectionName == "Quests" ? new List<string>() : null;
        if (collection == null)
        {
            response.SetScriptError("message", "No collection " + collectionName);
            return response;
        }

        GSData data = new GSData();
        data.BaseData.Add(collectionName, collection);
        response.SetScriptData("data", data);
        return response;
    }

    /// <summary>
    /// The "HighestLevelReached" leaderboard: this one player, ranked first.
    /// </summary>
    public ServerEventResponse HighestLevelReached(int entryCount)
    {
        List<GSData> entries = new List<GSData>();
        if (entryCount > 0)
        {
            GSData entry = new GSData();
            entry.BaseData.Add("rank", 1);
            entry.BaseData.Add("userName", SaveData.playerSaveData.displayName ?? string.Empty);
            entry.BaseData.Add("MAX-level", SaveData.LevelReachedCollection.level);
            entries.Add(entry);
        }
        ServerEventResponse response = new ServerEventResponse();
        response.SetScriptData("data", entries);
        return response;
    }

    #endregion

    private string NewId()
    {
        return Guid.NewGuid().ToString("N");
    }
}
