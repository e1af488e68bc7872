// Issue 4: the local server's bookkeeping on the save, its methods called as ServerEventRequest calls them.
using System;
using System.Collections.Generic;
using System.Linq;
using ElvaRia.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using Xunit;

public class LocalServerTests
{
    /// <summary>
    /// Reads the server's error message from the response's error JSON, giving null when the
    /// response carries no errors, so a test can assert either a specific refusal or success with
    /// Assert.Null.
    /// </summary>
    static string Error(ServerEventResponse response) => response.HasErrors ? response.Errors.JSON["message"] : null;

    /// <summary>
    /// Creates a hero, or updates one when characterId names an existing hero, and returns its id.
    /// On a refused save it returns the error message in place of the id, so one string serves both
    /// cases.
    /// </summary>
    static string NewHero(LocalServer server, string name = "A", string characterId = "", int level = 1)
    {
        // Only level, name and characterId vary here; every other argument is a fixed placeholder.
        ServerEventResponse response = server.SaveCharacter(level, name, 0, 0, 0, "", "", characterId, 0, 0, "new", -1, "", "", "");
        return response.HasErrors ? Error(response) : ((CharacterSaveData)response.ScriptData.BaseData["character"]).characterId;
    }

    // The new item's instance id, or null when nothing dropped.
    static string Drop(LocalServer server, string characterId = "empty", string itemId = "T1Q1Item")
    {
        // The "empty" character id sends the drop to the player's backpack, while a hero's id puts
        // it straight into that hero's inventory. A refused drop has no DroppedItem entry, so
        // GetGSData gives null and the null-conditional passes it through as the result.
        GSData dropped = server.DropItem(0, 0, itemId, "", "", characterId, 0, 0, 0, 0, 0).ScriptData.GetGSData("DroppedItem");
        return dropped?.GetGSData("_id").GetString("$oid");
    }

    /// <summary>
    /// Lists the instance ids in the MasterItemSaveData list stored under key, which differs by
    /// inventory: PlayerInventory, WarehouseInventory or Inventory.
    /// </summary>
    static IEnumerable<string> Items(ServerEventResponse response, string key) =>
        ((List<MasterItemSaveData>)response.ScriptData.BaseData[key]).Select(item => item.itemInstanceId);

    /// <summary>
    /// Every move call reports success through the WasSuccessful flag. A refused move sets it to
    /// false rather than raising an error.
    /// </summary>
    static bool Moved(ServerEventResponse response) => response.ScriptData.GetBoolean("WasSuccessful").Value;

    [Fact]
    public void Currencies_ChangeByCode_NeverBelowZero_AndAnUnknownCodeIsRefused()
    {
        using var rig = new Rig();
        LocalServer server = rig.Server;
        // The balance comes back in the response itself as CurrencyCode and Amount, so the test
        // needs no separate currency query.
        GSData balance = server.AddCurrency("WD", 50).ScriptData.GetGSData("Balance");
        Assert.Equal(("WD", 50), (balance.GetString("CurrencyCode"), balance.GetInt("Amount").Value));
        Assert.Equal(20, server.SubtractCurrency("WD", 30).ScriptData.GetGSData("Balance").GetInt("Amount"));
        // From 20, subtracting 99 stops at 0 instead of going to -79.
        Assert.Equal(0, server.SubtractCurrency("WD", 99).ScriptData.GetGSData("Balance").GetInt("Amount"));
        // An unrecognised code gets an error naming it, rather than a new entry in the currency
        // list.
        Assert.Equal("Unknown currency XX", Error(server.AddCurrency("XX", 5)));

        server.AddCurrency("CR", 3);
        server.AddStarterCurrency();
        server.AddStarterCurrency();
        // GetCurrency reports every known code, including those at 0, as code/amt pairs.
        Dictionary<string, int> currency = server.GetCurrency().ScriptData.GetGSDataList("Currency").ToDictionary(c => c.GetString("code"), c => c.GetInt("amt").Value);
        // AddStarterCurrency ran twice, yet GD is 100 rather than 200, so a repeat does not grant
        // the starter amount again. WD stays at the 0 it was floored to, and CR keeps its 3.
        Assert.Equal(new Dictionary<string, int> { { "GD", 100 }, { "FD", 0 }, { "WD", 0 }, { "OR", 0 }, { "GM", 0 }, { "CR", 3 } }, currency);
        // The save mirrors the codes in fixed fields: GD lands in currency1 and CR in currency6.
        Assert.Equal((100, 3), (rig.Save.playerSaveData.currency1, rig.Save.playerSaveData.currency6));
    }

    [Fact]
    public void NewHeroesItemsAndGifts_GetIdsOfTheirOwn_AndUnknownIdsAreRefused()
    {
        using var rig = new Rig();
        LocalServer server = rig.Server;
        // Two heroes created with no id must each get a new, distinct id.
        string first = NewHero(server), second = NewHero(server, "B");
        Assert.NotEqual(first, second);
        // Passing the first hero's id updates that hero in place. Its name changes to A2 and its
        // level to 7, and the character count stays 2.
        Assert.Equal(first, NewHero(server, "A2", first, 7));
        Assert.Equal(2, rig.Save.CharacterData.Count);
        CharacterSaveData updated = rig.Save.CharacterData[0];
        Assert.Equal(("A2", 7), (updated.characterName, updated.level));
        // DateTime.Parse throws on an unparseable value, so this line fails the test unless a new
        // hero gets a readable birth date.
        DateTime.Parse(rig.Save.CharacterData[1].birthDate);
        // An id that matches no hero is refused rather than creating one under that id.
        Assert.Equal("Character not found", NewHero(server, "C", "nobody"));

        // Two identical backpack drops must still get two different instance ids.
        Assert.Equal(2, new[] { Drop(server), Drop(server) }.Distinct().Count());
        // Each gift receives its own id, which RemoveGiftFromPlayer later uses as the key.
        string gift1 = server.AddGiftToPlayer((int)GiftType.Food, 5).ScriptData.GetString("giftId");
        string gift2 = server.AddGiftToPlayer((int)GiftType.Gold, 9).ScriptData.GetString("giftId");
        Assert.NotEqual(gift1, gift2);
        Assert.Null(Error(server.RemoveGiftFromPlayer(gift1)));
        // Removing the same gift twice fails the second time, so a removal cannot succeed twice.
        Assert.Equal("Gift not found", Error(server.RemoveGiftFromPlayer(gift1)));
        // Only the second gift is left in the save after the first is removed.
        Assert.Equal(gift2, rig.Save.PlayerGifts.Single().id);
    }

    [Fact]
    public void Items_MoveBetweenMuleWarehouseAndHero_OnlyFromWhereTheyAre()
    {
        using var rig = new Rig();
        LocalServer server = rig.Server;
        string hero = NewHero(server);
        // The worn item goes straight to the hero, so the backpack lists only the loose one.
        string loose = Drop(server), worn = Drop(server, hero);
        Assert.Equal(new[] { loose }, Items(server.GetPlayerInventory(), "PlayerInventory"));

        Assert.True(Moved(server.MoveItemFromMuleToWarehouse(loose)));
        // The item is already in the warehouse, so a second move from the backpack finds nothing
        // and fails.
        Assert.False(Moved(server.MoveItemFromMuleToWarehouse(loose)));
        // A move from the backpack to a hero also fails while the item sits in the warehouse.
        Assert.False(Moved(server.MoveItemFromMuleToCharacter(hero, "T1Q1Item", loose, 0, 0)));
        Assert.Empty(Items(server.GetPlayerInventory(), "PlayerInventory"));
        Assert.Equal(new[] { loose }, Items(server.GetWarehouseInventory(), "WarehouseInventory"));

        Assert.True(Moved(server.MoveItemFromWarehouseToMule(loose)));
        Assert.False(Moved(server.MoveItemFromWarehouseToMule(loose)));
        // An unknown hero id refuses the move, and the item stays in the backpack for the next
        // line.
        Assert.False(Moved(server.MoveItemFromMuleToCharacter("nobody", "T1Q1Item", loose, 0, 0)));
        Assert.True(Moved(server.MoveItemFromMuleToCharacter(hero, "T1Q1Item", loose, 0, 0)));
        // Both items are now on the hero. Both sides are sorted because the returned order is not
        // fixed.
        Assert.Equal(new[] { loose, worn }.OrderBy(id => id), Items(server.GetCharacterInventory(hero), "Inventory").OrderBy(id => id));
        Assert.False(Moved(server.MoveItemFromCharacterToMule("nobody", "T1Q1Item", worn, 0, 0)));
        Assert.True(Moved(server.MoveItemFromCharacterToMule(hero, "T1Q1Item", worn, 0, 0)));
        Assert.Equal(new[] { worn }, Items(server.GetPlayerInventory(), "PlayerInventory"));

        // A dismissed hero takes what it wears; the backpack keeps the rest.
        Assert.Null(Error(server.DismissCharacter(hero)));
        // The loose item was on the hero when it was dismissed and disappears with it. The worn
        // item had been moved back to the backpack and survives.
        Assert.Equal(new[] { worn }, rig.Save.MasterItemCollection.Select(item => item.itemInstanceId));
        Assert.Equal("Character not found", Error(server.DismissCharacter(hero)));
        // Once the hero is dismissed, its inventory can no longer be read.
        Assert.Equal("Character not found", Error(server.GetCharacterInventory(hero)));
    }

    [Fact]
    public void AFullBackpack_TakesNoDrop_ButAHeroStillDoes()
    {
        using var rig = new Rig();
        LocalServer server = rig.Server;
        string hero = NewHero(server);
        // Twenty backpack drops all succeed, which fills the backpack.
        for (int i = 0; i < 20; i++) Assert.NotNull(Drop(server));
        // The twenty-first backpack drop is refused, so Drop returns null.
        Assert.Null(Drop(server));
        Assert.NotNull(Drop(server, hero));
        // The count is the 20 backpack items plus the hero's one. The refused drop added nothing.
        Assert.Equal(21, rig.Save.MasterItemCollection.Count);
    }

    [Fact]
    public void ItemRequests_ForItemsNotThere_AreRefused_AndQualityRisesInTheId()
    {
        using var rig = new Rig();
        LocalServer server = rig.Server;
        string kept = Drop(server, itemId: "T2Q3Item"), destroyed = Drop(server);

        // One id exists and one does not, and the request reports Item not found.
        Assert.Equal("Item not found", Error(server.DestroyItems(JsonHelper.arrayToJson(new[] { destroyed, "nothing" }))));
        // The existing id was destroyed anyway, leaving only kept, so the error does not roll back
        // the item that was found.
        Assert.Equal(new[] { kept }, rig.Save.MasterItemCollection.Select(item => item.itemInstanceId));
        Assert.Equal("Item not found", Error(server.SaveItemAffixes("nothing", 0, 0, "T1Q1Item", "", "")));
        Assert.Equal("Item not found", Error(server.IncreaseItemQuality("nothing")));

        Assert.Null(Error(server.IncreaseItemQuality(kept)));
        // Raising the quality rewrites the item id, taking T2Q3Item to T2Q4Item: the tier stays
        // the same and the Q number rises by one.
        Assert.Equal("T2Q4Item", rig.Save.MasterItemCollection.Single().itemId);
    }

    [Fact]
    public void ADroppedItem_IsRolledOnceByTheGame_AndRebuiltFromTheSaveWithTheSameRolls()
    {
        // Two affix templates, one a prefix and one a suffix, each with a base roll range that the
        // item tier later scales.
        AffixStatData prefix = ScriptableObject.CreateInstance<AffixStatData>(), suffix = ScriptableObject.CreateInstance<AffixStatData>();
        (prefix.affixStat, prefix.prefixSuffix, prefix.minRoll, prefix.maxRoll) = (AffixStat.incHealth, PrefixOrSuffix.prefix, 2, 4);
        (suffix.affixStat, suffix.prefixSuffix, suffix.minRoll, suffix.maxRoll) = (AffixStat.fireResist, PrefixOrSuffix.suffix, 1, 3);
        // Only the chest template is made tier 3 and given these affixes. That lets the random
        // drop below be steered to the chest.
        ItemData helm = Rig.Template(ItemSlot.Helm), chest = Rig.Template(ItemSlot.Chest, tier: 3, defense: 2);
        chest.possiblePrefixes.Add(prefix);
        chest.possibleSuffixes.Add(suffix);
        using var rig = new Rig(true, helm, chest);

        // Random drops: the tier by drop level (15 levels a tier), a slot that tier has, a quality from 1 to 10.
        GSData random = rig.Server.DropItem((int)ItemSlot.Helm, -1, "empty", "", "", "empty", 1, 0, 31, 0, 0).ScriptData.GetGSData("DroppedItem");
        // A helm was asked for, but drop level 31 gives tier 3, and only the chest exists at tier
        // 3, so the slot switches to chest.
        Assert.Equal((int)ItemSlot.Chest, random.GetInt("itemSlot"));
        Assert.Matches("^T3Q([1-9]|10)Item$", random.GetString("itemId"));
        // With a drop level of 0, the requested helm slot is kept.
        Assert.Equal((int)ItemSlot.Helm, rig.Server.DropItem((int)ItemSlot.Helm, -1, "empty", "", "", "empty", 0, 0, 0, 0, 1).ScriptData.GetGSData("DroppedItem").GetInt("itemSlot"));

        // Quality 5 rolls three prefixes and a suffix; the prefix repeats, so two affixes, in the tier-3 ranges.
        ServerEventResponse drop = rig.Server.DropItem((int)ItemSlot.Chest, 0, "T3Q5Item", "", "", "empty", 0, 0, 0, 0, 0);
        string id = drop.ScriptData.GetGSData("DroppedItem").GetGSData("_id").GetString("$oid");
        // The save holds no affixes right after the drop, so the rolls happen on the game side and
        // not in the server.
        Assert.Null(rig.Save.MasterItemCollection.Single(item => item.itemInstanceId == id).affixList);
        // Reading the response is the step that rolls the affixes for this item.
        ItemData rolled = rig.Game.itemManager.ReadItemResponse(drop);
        Assert.Equal((5, 3), (rolled.Quality, rolled.itemTier));
        // The prefix base range of 2 to 4, times tier 3, gives 6 to 12.
        Assert.InRange(rolled.affixes[AffixStat.incHealth].rolledMaxValue, 6, 12);
        // The suffix base range of 1 to 3, times tier 3, gives 3 to 9.
        Assert.InRange(rolled.affixes[AffixStat.fireResist].rolledMaxValue, 3, 9);

        MasterItemSaveData saved = rig.Save.MasterItemCollection.Single(item => item.itemInstanceId == id);
        // After the game read the drop, its two rolled affixes were written back to the saved
        // item.
        Assert.Equal(2, saved.affixList.Count);
        ItemData rebuilt = rig.Game.itemManager.GetItemDataFromMasterItemSaveData(saved);
        Assert.Equal((id, 5, 3), (rebuilt.itemInstanceId, rebuilt.Quality, rebuilt.itemTier));
        // The rebuilt item carries the same stats and rolled values in the same order, so a reload
        // does not reroll.
        Assert.Equal(rolled.affixList.Select(a => (a.affixStat, a.rolledMaxValue)), rebuilt.affixList.Select(a => (a.affixStat, a.rolledMaxValue)));
    }

    [Fact]
    public void Buildings_TakeAFreeSlot_CountByType_AndAreReportedAtStartup()
    {
        using var rig = new Rig();
        LocalServer server = rig.Server;
        // The response echoes the built type. Alchemist reads as 1 here, matching its position in
        // BuildingCounts.
        Assert.Equal(1, server.ConstructBuilding("Alchemist", (int)BuildingType.Alchemist, 2).ScriptData.GetGSData("Building").GetInt("BuildingType"));
        // Slot 2 is taken, so a second building there is refused whatever its type.
        Assert.Equal("Slot already built on", Error(server.ConstructBuilding("Cottage", (int)BuildingType.Cottage, 2)));
        server.ConstructBuilding("Cottage", (int)BuildingType.Cottage, 0);
        GSData startup = server.GetStartupPlayerSaveData().ScriptData;
        // Each slot holds the type built there or -1 when empty: slot 0 holds the cottage (0),
        // slot 1 is empty, and slot 2 holds the alchemist (1).
        Assert.Equal(new[] { 0, -1, 1 }, startup.GetIntList("BuildingLocations"));
        // Counts are indexed by building type, so one cottage and one alchemist give 1, 1, 0, 0.
        Assert.Equal(new[] { 1, 1, 0, 0 }, startup.GetIntList("BuildingCounts"));
        // No zone has been saved yet, so the startup data leaves the key out instead of sending a
        // default.
        Assert.False(startup.ContainsKey("CurrentZone"));

        // A destroy must name the type that stands in the slot, and slot 2 holds the alchemist,
        // not a cottage.
        Assert.Equal("Building not found", Error(server.DestroyBuilding((int)BuildingType.Cottage, 2)));
        server.DestroyBuilding((int)BuildingType.Alchemist, 2);
        server.SaveCurrentZone(7);
        startup = server.GetStartupPlayerSaveData().ScriptData;
        // After slot 2 is cleared, the list ends at the last built slot instead of keeping
        // trailing -1 entries.
        Assert.Equal(new[] { 0 }, startup.GetIntList("BuildingLocations"));
        Assert.Equal(new[] { 1, 0, 0, 0 }, startup.GetIntList("BuildingCounts"));
        Assert.Equal(7, startup.GetInt("CurrentZone"));
    }

    [Fact]
    public void LoginStreak_GrowsOnTheNextDay_StartsOverAfterAGap_AndTheRewardIsClaimedOnce()
    {
        using var rig = new Rig();
        LocalServer server = rig.Server;
        PlayerScriptData streak = rig.Save.playerSaveData.scriptData;
        (streak.lastLogin, streak.daysInARow, streak.claimedReward) = (DateTime.Now.AddDays(-1), 3, 1);
        (int, int) Login()
        {
            // Each startup read is treated as a login, which is what updates the streak.
            GSData data = server.GetStartupPlayerSaveData().ScriptData.GetGSData("LoginStreak");
            return (data.GetInt("daysInARow").Value, data.GetInt("claimedReward").Value);
        }

        // The last login was yesterday, so 3 days grow to 4 and the claim flag resets to 0 for the
        // new day.
        Assert.Equal((4, 0), Login());
        Assert.Null(Error(server.ClaimedDailyLoginReward()));
        // A second claim on the same day is refused.
        Assert.Equal("Daily reward already claimed", Error(server.ClaimedDailyLoginReward()));
        // Another startup on the same day neither grows the streak nor clears the claim.
        Assert.Equal((4, 1), Login());
        streak.lastLogin = DateTime.Now.AddDays(-3);
        // A three-day gap starts the streak over at 1 with nothing claimed.
        Assert.Equal((1, 0), Login());
    }

    [Fact]
    public void Prestige_KeepsTheAccountAndItsRewards_AReset_OnlyNameAndPurchases()
    {
        using var rig = new Rig();
        LocalServer server = rig.Server;
        server.ChangeUserDetails("Ayla");
        server.SavePurchase("gems_small");
        server.SaveOptions(5, 4, 3, 1, 0, 0, 1, 0);
        server.SaveAchievements(JsonHelper.arrayToJson(new[] { 2, 5 }));
        server.AgreeToPrivacyPolicy();
        server.AddGiftToPlayer((int)GiftType.Wood, 3);
        server.SaveCatchUpTime(40);
        server.SaveWatchedAds(2);
        server.AddCurrency("GM", 4);
        server.AddCurrency("GD", 500);
        server.SetHighestLevelReached(25);
        Drop(server, NewHero(server));
        server.ConstructBuilding("Cottage", 0, 0);
        server.UpgradeIncrementor(1);
        server.SaveNumKeys(3);
        server.SavePotions(2, 1);
        server.SaveCurrentZone(7);
        server.CompleteTask("firstTask");
        server.StartServerTimer("build", 60);

        // Everything above sets some account state before the prestige reset, so each assert can
        // check whether that state survives.
        server.ResetPlayer(1);
        AccountSaveData save = rig.Save;
        Assert.Equal(("Ayla", "gems_small", 5, 2, 1), (save.playerSaveData.displayName, save.PlayerPurchasesCollection.Single().purchaseId,
            save.OptionsCollection.volumeMaster, save.AchievementCollection.earnedAchievements.Count, save.PlayerGifts.Count));
        Assert.Equal((40, 2, true), (save.PlayerCatchUpTime.amount, save.PlayerAdsWatched.totalWatched, save.playerSaveData.privateData.hasAgreedToPrivacyPolicy));
        Assert.Equal((1, 6, 0), (save.playerSaveData.privateData.PrestigeLevel, save.playerSaveData.currency5, save.playerSaveData.currency1));  // 4 gems + 25 / 10
        // Heroes, items, buildings, incrementor levels, tasks and timers are all cleared by
        // prestige.
        Assert.Equal((0, 0, 0, 0, 0, 0), (save.CharacterData.Count, save.MasterItemCollection.Count, save.playerSaveData.privateData.ConstructedBuildings.Count,
            save.IncrementorLevelCollection.levels.Count, save.Tasks.Count, save.PlayerServerTimers.Count));
        // Keys, potions, the highest level, the zone and the building counts are cleared too.
        Assert.Equal((0, 0, 0, (string)null, 0), (save.playerSaveData.privateData.numKeys, save.playerSaveData.privateData.numHealthPotions,
            save.LevelReachedCollection.level, save.PlayerCurrentZone.id, save.playerSaveData.privateData.BuildingCounts.Count));

        // A plain reset clears even what prestige kept, except the display name and the purchases.
        server.ResetPlayer(0);
        save = rig.Save;
        Assert.Equal(("Ayla", 1), (save.playerSaveData.displayName, save.PlayerPurchasesCollection.Count));
        Assert.Equal(((string)null, 0, 0, 0, 0), (save.OptionsCollection.id, save.PlayerGifts.Count, save.playerSaveData.privateData.PrestigeLevel,
            save.playerSaveData.currency5, save.AchievementCollection.earnedAchievements.Count));
        Assert.False(save.playerSaveData.privateData.hasAgreedToPrivacyPolicy);
    }
}
