// Issue 4: the Game scene's jobs J8 (play: the save is read, a new player gets the tutorial) and J9 (save and
// restore after a restart), played through the host's own commands on a fresh data folder, as a user types them;
// J17 (an achievement earned by play and kept); and the creature spawning that the adventure rests on (issue 3).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

public class GameJobsTests : IDisposable
{
    readonly Session s = new Session();

    public void Dispose() => s.Dispose();

    [Fact]
    public void J8_Play_ReadsTheSaveAndANewPlayerGetsTheMaestersFirstTask()
    {
        s.Play();
        string screen = s.Look();
        Assert.Contains("Canvas/GameMenu/MaesterButton [button] \"Maester | ! | Talk to the Maester\"", screen);
        Assert.Contains("Canvas/HUD/Gold: \"0\"", screen);
        Assert.DoesNotContain("CombatButton", screen);
        Assert.DoesNotContain("PartyButton", screen);

        s.Click("MaesterButton");
        Assert.Contains("DialogText: \"Welcome, traveller. I am the Maester of this village.\"", s.Look(Session.Dialog));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J9_AfterARestart_TheResourcesCottageHeroAndTasksAreAsTheyWere()
    {
        s.Play();
        s.FirstHero();
        s.Click("MaesterButton");
        s.Click("Choice0");
        s.Click("Choice0");
        s.Wait(11);

        s.Restart();
        s.Play();
        string screen = s.Look();
        Assert.Contains("Canvas/HUD/Gold: \"50\"", screen);
        Assert.Contains("Canvas/Village/Slots/VillageSlot(Clone)#3/Cottage(Clone) [button] \"Cottage\"", screen);
        Assert.Contains("Canvas/ZoneBorder/Zone: \"Zone: 1\"", screen);
        Assert.Contains("Canvas/GameMenu/CombatButton", screen);
        s.Click("PartyButton");
        string party = s.Look("PartyPanel");
        Assert.Contains("Heroes/Hero0 [button]", party);
        Assert.Contains("ItemName: \"Bow\"", party);
        s.Click("MaesterButton");
        Assert.Contains("Go out and hunt for food.", s.Look(Session.Dialog));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J17_AnAchievementIsEarnedWhenItsEventFirstFires_AndStaysEarnedAfterARestart()
    {
        s.Play();
        s.Click("AchievementsButton");
        string list = s.Look("AchievementsPanel");
        Assert.Equal(3, Regex.Matches(list, "/Name: ").Count);
        Assert.DoesNotContain("Earned", list);
        s.Click("Canvas/AchievementsPanel/CloseButton");

        // The tutorial ends with the first hero fed after a hunt.
        s.FirstHero();
        s.Click("MaesterButton");
        for (int i = 0; i < 4; i++) s.Click("Choice0");
        s.HuntAndFeed();
        s.Click("AchievementsButton");
        Assert.Contains("List/Achievement(Clone)/Earned: \"✓\"", s.Look("AchievementsPanel"));

        s.Restart();
        s.Play();
        s.Click("AchievementsButton");
        list = s.Look("AchievementsPanel");
        Assert.Contains("List/Achievement(Clone)/Earned: \"✓\"", list);
        Assert.Single(Regex.Matches(list, "/Earned"));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void Creatures_SpawnFromTheZonesPool_AndFromTheBossPoolOnTheZonesLastEncounter()
    {
        s.Play();
        s.FirstHero();
        GameManager game = Session.Game;
        FarmingState farming = ((LocationState)game.locationManager.locationStateContext.state).farmingState;
        List<CreatureSpawnData> pool = game.locationManager.GetCurrentLocationCreatures();
        List<CreatureSpawnData> bosses = game.locationManager.GetCurrentLocationBoss();
        Assert.NotEmpty(bosses);

        farming.currentEncounters = 0;
        game.creatureManager.SpawnCreatures();
        Assert.NotEmpty(game.creatureManager.currentCreatures);
        Assert.All(game.creatureManager.currentCreatureData, c => Assert.False(c.isBoss));
        Assert.Contains(pool, group => group.creatures.Count == game.creatureManager.currentCreatures.Count);

        farming.currentEncounters = farming.encountersToFinish - 1;
        game.creatureManager.SpawnCreatures();
        Assert.Contains(game.creatureManager.currentCreatureData, c => c.isBoss);
        Assert.Contains(bosses, group => group.creatures.Count == game.creatureManager.currentCreatures.Count);
        Assert.Same(game.creatureManager.currentCreatureData[0], game.uiManager.creature);

        // A fresh group made from a fort's boss group keeps the template's flags: its leader is the fort's boss.
        var fortBoss = UnityEngine.ScriptableObject.CreateInstance<CreatureSpawnData>();
        fortBoss.init(game.locationManager.ActList[0].fortData.bossPool[0]);
        Assert.True(fortBoss.creatures[0].isBoss && fortBoss.creatures[0].isFort);
        Assert.False(fortBoss.creatures[1].isBoss);
        Assert.Empty(s.Errors);
    }
}
