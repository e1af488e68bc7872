// The adventure's jobs J35-J42 played through the Game scene as a user types them: the combat screen, the
// map and its route, the retreat screen, taps, abilities in combat, potions, the map's events, forts and castles.
// Where a job needs whole zones won, the creature manager's god mode (the developer's switch in its inspector) makes
// every hit a kill; where it needs a zone far on, the party starts where a returning player's save put it.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class AdventureJobsTests : IDisposable
{
    const string Tap = "Canvas/Adventure/TapArea";
    const string Checkpoint = "Canvas/RetreatPanel/Checkpoints/RetreatButton(Clone)";
    readonly Session s = new Session();

    public void Dispose() => s.Dispose();

    static GameManager Game => Session.Game;

    static LocationManager Map => Game.locationManager;

    // A new player's first hero, the Maester's words on hunting, and the combat button.
    void Adventure(string heroClass = "Archer")
    {
        s.Play();
        s.FirstHero(heroClass);
        s.Click("MaesterButton");
        for (int i = 0; i < 4; i++) s.Click("Choice0");
        s.Click("CombatButton");
    }

    // A returning player whose save holds the party in the zone at index with keys: the program started again, the
    // adventure resumed and sped up.
    void ReturnAt(int zoneIndex, int keys)
    {
        LocalServer save = ApplicationManager.instance.localServer;
        save.SaveCurrentZone(zoneIndex);
        save.SaveNumKeys(keys);
        ApplicationManager.instance.saveManager.SaveGame();
        s.Restart();
        s.Play();
        s.Click("CombatButton");
        Game.creatureManager.godMode = true;
    }

    void WaitUntil(Func<bool> done, float seconds = 300)
    {
        for (float t = 0; t < seconds && !done(); t += 0.5f) s.Wait(0.5f);
        Assert.True(done());
    }

    int Hud(string resource) => int.Parse(Regex.Match(s.Look("HUD"), resource + ": \"(\\d+)\"").Groups[1].Value);

    static Character Hero(int i = 0) => Game.playerManager.GetCharacters()[i];

    // The known ability in Ability order picked, and a button of the panel that shows it.
    void SelectAbility(int ability, string button)
    {
        s.Click("Canvas/Abilities/KnownAbilities/AbilitySlot(Clone)" + (ability == 0 ? "" : "#" + (ability + 1)));
        s.Click("Canvas/Abilities/SelectedAbilityPanel/" + button);
    }

    // The archer (the second hero) equips the ability from the party panel.
    void EquipArcher(Ability ability)
    {
        s.Click("PartyButton");
        s.Click("Canvas/PartyPanel/Heroes/Hero1");
        SelectAbility((int)ability, "EquipButton");
        s.Click("Canvas/PartyPanel/CloseButton");
    }

    static string TilePath(int index) => GameHost.PathOf(Map.LocationTiles[index]);

    [Fact]
    public void J35_TheParty_FightsAndKills_PausesAndResumes_FinishesTheZoneAndGoesOn()
    {
        Adventure();
        Assert.Contains("Canvas/Adventure/PauseButton [button] \"Pause\"", s.Look());
        WaitUntil(() => s.Look("CreatureHealth").Contains(" / 30 ("));
        // A hit rises over the creature as digits.
        WaitUntil(() => Game.uiManager.damageNumberParent.Cast<Transform>().Any(n => n.gameObject.activeSelf));
        Assert.All(Game.uiManager.damageNumberParent.Cast<Transform>(), n => Assert.StartsWith("Number", n.GetComponent<SpriteRenderer>().sprite.name));

        s.Click("PauseButton");
        string paused = s.Look("CreatureHealth");
        s.Wait(20);
        Assert.Equal(paused, s.Look("CreatureHealth"));
        s.Click("CombatButton");
        WaitUntil(() => s.Look("CreatureHealth").Contains("Dead level"));
        Assert.Equal(1, Hud("Food"));

        Game.creatureManager.godMode = true;
        WaitUntil(() => s.Look("HUD").Contains("Zone Level: 2"));
        WaitUntil(() => s.Look("CreatureHealth").Contains(" / 35 ("));
        Assert.Empty(s.Errors);

        s.Restart();
        s.Play();
        Assert.Contains("Zone Level: 2", s.Look("HUD"));
        s.Click("CombatButton");
        WaitUntil(() => s.Look("CreatureHealth").Contains(" / 35 ("));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J36_ATileAddedToTheRoute_IsWhereThePartyGoesNext_AndShowsItsReward()
    {
        Adventure();
        Game.creatureManager.godMode = true;
        WaitUntil(() => s.Look("HUD").Contains("Zone Level: 2"));
        s.Click("MapButton");
        Image marker = GameHost.Resolve("Canvas/GameMenu/MapButton/Marker", out _).GetComponent<Image>();
        Assert.Equal(Color.magenta, marker.color);

        int next = Map.currentLocationIndex + Map.NumColumns + 1;
        string tile = TilePath(next);
        Assert.Contains(tile + " [button] \"Go\"", s.Look("MapPanel"));
        s.Click(tile);
        string type = Map.Locations[next].data.baseLocationData.type.ToString().ToLower();
        Assert.Contains($"ZoneRewardLabel: \"{type}\"", s.Look("MapPanel"));
        Assert.Contains(tile + " [button] \"Route\"", s.Look("MapPanel"));
        s.Wait(0.1f);
        Assert.Equal(0, marker.color.a);
        s.Click(tile);
        Assert.Contains(tile + " [button] \"Go\"", s.Look("MapPanel"));
        s.Click(tile);
        s.Click("Canvas/MapPanel/CloseButton");

        WaitUntil(() => Map.currentLevel == 3);
        Assert.Equal(next, Map.currentLocationIndex);
        s.Click("MapButton");
        Assert.Contains(TilePath(next) + " [button] \"Party\"", s.Look("MapPanel"));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J37_RetreatOnDemandOrWhenBeaten_BackToACheckpoint()
    {
        Adventure();
        Game.creatureManager.godMode = true;
        WaitUntil(() => s.Look("HUD").Contains("Zone Level: 2"));
        // On demand, from the combat screen.
        s.Click("Canvas/Adventure/RetreatButton");
        Assert.Contains("Zone Level: 1", s.Look("HUD"));
        WaitUntil(() => s.Look("HUD").Contains("Zone Level: 2"));
        Game.creatureManager.godMode = false;
        // Read once the countdown has shown (it is written from the panel's first frame).
        WaitUntil(() => s.Look().Contains("RetreatPanel/Timer: \""), 600);
        string screen = s.Look("RetreatPanel");
        Assert.Contains("Header: \"Your party is beaten.\"", screen);
        Assert.Contains(Checkpoint + " [button] \"level 1\"", screen);
        Assert.Contains("ReviveRow/Label", screen);
        Assert.DoesNotContain("GameMenu", s.Look());

        s.Click(Checkpoint);
        Assert.DoesNotContain("RetreatPanel", s.Look());
        Assert.Contains("Zone Level: 1", s.Look("HUD"));
        Assert.Equal(Hero().characterData.TotalHealth, Hero().characterData.Health);
        WaitUntil(() => s.Look("CreatureHealth").Contains(" / 30 (100%)"));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J38_Taps_HealRestoreManaChargeDamageCastThePayload_PickUpLoot_AndMine()
    {
        Adventure();
        // The swipe hand, bought (paid by the test's own call), makes each tap count twice.
        StandardPurchasingModule.Instance().useFakeStoreAlways = true;
        s.Click("StoreButton");
        s.Click("Canvas/StorePanel/Products/hand_swipe/PurchaseButton");
        s.Click("ConfirmButton");
        s.Wait(1);
        s.Click("Canvas/StorePanel/CloseButton");
        s.Click("Canvas/AbilityIcons/AbilityButton0");   // auto-cast: the hero's ability spends mana
        CharacterData hero = Hero().characterData;
        WaitUntil(() => hero.Health < hero.TotalHealth && hero.Mana <= hero.TotalMana - 5 && !Hero().resting && !Game.locationManager.IsWalking);
        s.Wait(0.3f);
        float mana = hero.Mana;
        s.Click(Tap);
        // What the tap gives flies to the hero: health, mana and tap damage; mana twice 1 + the hero's per tap.
        Assert.Equal(new[] { "DamageParticle(Clone)", "HealthParticle(Clone)", "ManaParticle(Clone)" },
            GameHost.Resolve("World/TapEffects", out _).transform.Cast<Transform>().Where(p => p.gameObject.activeSelf).Select(p => p.name).Distinct().OrderBy(n => n));
        Assert.Equal(mana + 2 * (1 + hero.ManaPerTap), hero.Mana);
        Assert.True(hero.CurrentTapDamage > 0);

        s.Click("Canvas/Adventure/Payloads/FireArrow");
        Creature target = Game.creatureManager.currentCreatures.First(c => c.creatureData.Health > 0);
        s.Wait(0.3f);
        s.Click(Tap);
        Assert.True(target.creatureData.AilmentStacks[ElementType.Fire] > 0);

        WaitUntil(() => s.Look("World").Contains("Tappable(Clone) [button] \"Loot\""));
        GameObject loot = Game.tapObjectManager.CurrentSpawnedObjects[0];
        TappableObjectData data = loot.GetComponent<TappableObject>().data;
        int had = data == Game.tapObjectManager.itemTapObjectData ? Game.playerManager.InventoryItems.Count : Hud(data.resourceType.ToString());
        s.Click(GameHost.PathOf(loot));
        s.Wait(0.1f);
        Assert.Equal(had + Math.Max(data.rewardAmt, 1), data == Game.tapObjectManager.itemTapObjectData ? Game.playerManager.InventoryItems.Count : Hud(data.resourceType.ToString()));
        Assert.False(loot.activeSelf);

        int ore = Hud("Ore") + Hud("Gem");
        for (int i = 0; i < 10; i++) s.Click("MineStone");
        Assert.Equal(ore + 1, Hud("Ore") + Hud("Gem"));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J39_EachClassesAbilities_CastAndHit()
    {
        s.Play();
        s.FirstHero("Warrior");
        s.Click("MaesterButton");
        for (int i = 0; i < 4; i++) s.Click("Choice0");
        s.Click("CheatGold");
        foreach ((string slot, string heroClass) in new[] { ("#4", "Archer"), ("#5", "Mage") })
        {
            s.Click("Canvas/Village/Slots/VillageSlot(Clone)" + slot + "/Button");
            s.Click(Session.Cottage);
            s.Click(heroClass);
            s.Click("FinalizeButton");
        }
        s.Click("CombatButton");
        for (int i = 0; i < 3; i++) s.Click("Canvas/AbilityIcons/AbilityButton" + i);

        // Multiple Shot, the bow's fourth: cast at the first of two living creatures, it also strikes the second, where
        // nothing else aims; the strike is read with the fight paused, once the shots have landed.
        EquipArcher(Ability.MultipleShot);
        var creatures = Game.creatureManager.currentCreatures;
        CharacterData archer = Hero(1).characterData;
        float before = archer.Mana;
        for (int frame = 0; frame < 9000 && !(archer.Mana < before && creatures.Count == 2 && creatures.All(c => c.creatureData.Health > 0)); frame++)
        {
            before = archer.Mana;
            s.Wait(GameHost.Step);
        }
        float second = creatures[1].creatureData.Health;
        s.Click("PauseButton");
        s.Wait(2);
        Assert.True(creatures[1].creatureData.Health < second);
        s.Click("CombatButton");
        EquipArcher(Ability.PoisonTips);

        // Round r: each hero's r-th ability of its weapon (the first is the one it starts with); what the round's casts
        // leave on the creatures and allies.
        ElementType?[] strikes = { null, ElementType.Fire, ElementType.Toxic };
        CharacterStatus?[] buffs = { CharacterStatus.PoisonedWeapons, null, CharacterStatus.ThermalWeapons };
        for (int round = 0; round < 3; round++)
        {
            s.Click("PartyButton");
            for (int h = 0; h < 3 && round > 0; h++)
            {
                s.Click("Canvas/PartyPanel/Heroes/Hero" + h);
                // The third needs the first at level 2.
                if (round == 2) SelectAbility(h * 3, "UpgradeButton");
                SelectAbility(h * 3 + round, "EquipButton");
                Assert.Equal((Ability)(h * 3 + round), Hero(h).currentAbility.ability);
            }
            s.Click("Canvas/PartyPanel/CloseButton");
            float[] mana = Enumerable.Range(0, 3).Select(h => Hero(h).characterData.Mana).ToArray();
            bool struck = strikes[round] == null, buffed = buffs[round] == null;
            WaitUntil(() =>
            {
                struck |= Game.creatureManager.currentCreatures.Any(c => c.creatureData.AilmentStacks[strikes[round] ?? 0] > 0);
                buffed |= Game.playerManager.GetCharacters().Any(c => c.characterData.stateModifiers.Any(m => m.buff == buffs[round]));
                return struck && buffed && Enumerable.Range(0, 3).All(h => Hero(h).currentAbility.castType == CastType.Trigger || Hero(h).characterData.Mana < mana[h]);
            });
        }
        Assert.Empty(s.Errors);

        // A save from before Multiple Shot (each hero one ability short) loads, and its heroes are saved again.
        foreach (CharacterSaveData c in ApplicationManager.instance.saveManager.saveData.CharacterData)
        {
            c.abilityLevels.RemoveAt((int)Ability.MultipleShot);
            c.abilityExperience.RemoveAt((int)Ability.MultipleShot);
        }
        ApplicationManager.instance.saveManager.SaveGame();
        s.Restart();
        s.Play();
        EquipArcher(Ability.MultipleShot);
        Assert.Equal(Ability.MultipleShot, Hero(1).currentAbility.ability);
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J40_APotion_HealsOrRestoresMana_MoreAreBoughtWithGold()
    {
        Adventure();
        s.Click("CheatGold");
        s.Click("CheatWood");
        s.Click("Canvas/Village/Slots/VillageSlot(Clone)#4/Button");
        s.Click("Canvas/PurchaseBuildingPanel/Scroll View/Viewport/Content/List/AlchemistRow(Clone)/PurchaseButton");
        Assert.Contains("Canvas/HealthPotionAbility/PotionButton [button, disabled] \"Health potion | 0\"", s.Look());
        int gold = Hud("Gold");
        s.Click("Canvas/HealthPotionAbility/BuyButton");
        s.Click("Canvas/ManaPotionAbility/BuyButton");
        Assert.Equal(gold - 200, Hud("Gold"));
        Assert.Contains("Canvas/HealthPotionAbility/PotionButton [button] \"Health potion | 1\"", s.Look());

        s.Click("Canvas/AbilityIcons/AbilityButton0");
        CharacterData hero = Hero().characterData;
        WaitUntil(() => hero.Health < hero.TotalHealth && hero.Mana < hero.TotalMana && !Hero().resting);
        // Paused, so that no blow lands between drinking and reading.
        s.Click("PauseButton");
        Assert.True(hero.Health < hero.TotalHealth && hero.Mana < hero.TotalMana);
        s.Click("Canvas/HealthPotionAbility/PotionButton");
        s.Click("Canvas/ManaPotionAbility/PotionButton");
        Assert.Equal(hero.TotalHealth, hero.Health);
        Assert.Equal(hero.TotalMana, hero.Mana);
        Assert.Contains("Canvas/ManaPotionAbility/PotionButton [button, disabled] \"Mana potion | 0\"", s.Look());
        Assert.StartsWith("cannot click", s.Host.Click("Canvas/ManaPotionAbility/PotionButton"));

        while (Hud("Gold") >= 100) s.Click("Canvas/HealthPotionAbility/BuyButton");
        Assert.Contains("Canvas/HealthPotionAbility/BuyButton [button, disabled] \"Buy\"", s.Look());
        int potions = Game.potionManager.potionCounts[PotionType.Health];
        s.Wait(11);
        s.Restart();
        s.Play();
        Assert.Contains($"Canvas/HealthPotionAbility/PotionButton [button] \"Health potion | {potions}\"", s.Look());
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J41_MapEvents_PayResources_SkipEncounters_OrShowTheHireScreen()
    {
        Adventure();
        // The event tiles the map shows ahead, one of each kind.
        int Tile<T>() where T : EventSpawnData => Map.Locations.Keys.First(i => Map.Locations[i].data.hasEvent && Map.Locations[i].data.baseLocationData.eventPool.FirstOrDefault() is T);
        int chest = Tile<Event_TreasureChest>(), shortcut = Tile<Event_ShortCut>(), villager = Tile<Event_Villager>();

        ReturnAt(chest, 0);
        int resources = Hud("Gold") + Hud("Wood") + Hud("Ore") + Hud("Gem"), gems = Hud("Gem");
        // A chest whose asset gives no chance of gold, wood or ore pays gems.
        var treasure = (Event_TreasureChest)Map.Locations[chest].data.baseLocationData.eventPool[0];
        treasure.GoldChance = treasure.WoodChance = treasure.OreChance = 0;
        WaitUntil(() => Game.eventManager.hasEvent);
        WaitUntil(() => !Game.eventManager.hasEvent);
        Assert.True(Hud("Gold") + Hud("Wood") + Hud("Ore") + Hud("Gem") > resources);
        Assert.Equal(gems + treasure.GemAmt, Hud("Gem"));

        ReturnAt(shortcut, 0);
        FarmingState farming = ((LocationState)Map.locationStateContext.state).farmingState;
        WaitUntil(() => Game.eventManager.hasEvent);
        int done = farming.currentEncounters;
        WaitUntil(() => !Game.eventManager.hasEvent);
        Assert.Equal(done + 3, farming.currentEncounters);

        ReturnAt(villager, 0);
        Assert.DoesNotContain("PurchaseBuildingPanel", s.Look());
        WaitUntil(() => s.Look().Contains("PurchaseBuildingPanel"));
        Assert.IsType<Event_Villager>(Game.eventManager.currentEvent);
        Assert.Contains("CottageRow(Clone)/Title: \"Cottage\"", s.Look("PurchaseBuildingPanel"));
        // The hero hired lives in the first free slot, not in the last slot built on.
        s.Click("CheatGold");
        s.Click(Session.Cottage);
        s.Click("Mage");
        s.Click("FinalizeButton");
        Assert.Contains("Slots/VillageSlot(Clone)/Cottage(Clone)", s.Look("Canvas/Village"));
        Assert.Equal(2, Game.playerManager.GetCharacters().Count);
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J42_AFortGivesAKey_ACastleOpensWithThree()
    {
        Adventure();
        int fort = Game.progressManager.CampNameToLocation["Act1Fort1"], castle = Game.progressManager.CampNameToLocation["Act1Castle"];

        // Before the castle with two keys: the way is locked, the party goes back to a checkpoint.
        ReturnAt(castle - Map.NumColumns, 2);
        WaitUntil(() => s.Look().Contains("RetreatPanel"));
        Assert.Contains("Header: \"The way is locked: you need three keys.\"", s.Look("RetreatPanel"));
        Assert.DoesNotContain("ReviveRow", s.Look("RetreatPanel"));
        Assert.Equal(28, Map.currentLevel);
        s.Click(Checkpoint + "#3");
        Assert.Contains("Zone Level: 20", s.Look("HUD"));

        // The fort won gives the third key.
        ReturnAt(fort - Map.NumColumns, 2);
        // Its task marker, placed again on its tile in view (as a load of the tasks does), goes with the fort won.
        Map.AddObjectToMapTile(fort, Game.progressManager.TaskMarkerPrefab);
        Transform fortTile = Map.LocationTiles[fort].transform;
        WaitUntil(() => Map.currentLevel == 9);
        Assert.Equal(3, ApplicationManager.instance.saveManager.saveData.playerSaveData.privateData.numKeys);
        Assert.Null(fortTile.Find("TaskMarker(Clone)"));

        ReturnAt(castle - Map.NumColumns, 3);
        WaitUntil(() => Map.currentLevel == 29);
        Assert.Equal(castle, Map.currentLocationIndex);
        Assert.Equal(0, Game.keyManager.numKeys);
        Assert.DoesNotContain("RetreatPanel", s.Look());
        Assert.Empty(s.Errors);
    }
}
