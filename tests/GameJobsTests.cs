// Issue 4: the Game scene's jobs J8 (play: the save is read, a new player gets the tutorial) and J9 (save and
// restore after a restart), played through the host's own commands on a fresh data folder, as a user types them;
// and the creature spawning that the adventure rests on (issue 3).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class GameJobsTests : IDisposable
{
    const string Dialog = "Canvas/TaskConversationPanel";
    const string Cottage = "Canvas/PurchaseBuildingPanel/Scroll View/Viewport/Content/List/CottageRow(Clone)/PurchaseButton";
    readonly string data = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
    readonly List<string> errors = new List<string>();
    GameHost host;

    // The program started (again) on the same data folder, logged in on this device, and in the Game scene.
    void Play()
    {
        host = new GameHost(data, (type, message) => { if (type != LogType.Log) errors.Add(message); });
        host.Start();
        Click("DeviceLoginButton");
        host.Wait(1);
        Click("PlayButton");
        host.Wait(2);
    }

    void Click(string path) => Assert.StartsWith("clicked", host.Click(path));

    // The tutorial's start: the Maester's starter gold, a cottage in slot 3 and an archer in it.
    void FirstHero()
    {
        Click("MaesterButton");
        for (int i = 0; i < 5; i++) Click("Choice0");
        Assert.Contains("Gold: \"100\"", host.Look("HUD"));
        Click("Canvas/Village/Slots/VillageSlot(Clone)#3/Button");
        Click(Cottage);
        Click("Archer");
        Click("FinalizeButton");
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Directory.Delete(data, true);
    }

    [Fact]
    public void J8_Play_ReadsTheSaveAndANewPlayerGetsTheMaestersFirstTask()
    {
        Play();
        string screen = host.Look();
        Assert.Contains("Canvas/GameMenu/MaesterButton [button] \"Maester | ! | Talk to the Maester\"", screen);
        Assert.Contains("Canvas/HUD/Gold: \"0\"", screen);
        Assert.DoesNotContain("CombatButton", screen);
        Assert.DoesNotContain("PartyButton", screen);

        Click("MaesterButton");
        Assert.Contains("DialogText: \"Welcome, traveller. I am the Maester of this village.\"", host.Look(Dialog));
        Assert.Empty(errors);
    }

    [Fact]
    public void J9_AfterARestart_TheResourcesCottageHeroAndTasksAreAsTheyWere()
    {
        Play();
        FirstHero();
        Click("MaesterButton");
        Click("Choice0");
        Click("Choice0");
        host.Wait(11);

        Play();
        string screen = host.Look();
        Assert.Contains("Canvas/HUD/Gold: \"50\"", screen);
        Assert.Contains("Canvas/Village/Slots/VillageSlot(Clone)#3/Cottage(Clone) [button] \"Cottage\"", screen);
        Assert.Contains("Canvas/ZoneBorder/Zone: \"Zone: 1\"", screen);
        Assert.Contains("Canvas/GameMenu/CombatButton", screen);
        Click("PartyButton");
        string party = host.Look("PartyPanel");
        Assert.Contains("Heroes/Hero0 [button]", party);
        Assert.Contains("ItemName: \"Bow\"", party);
        Click("MaesterButton");
        Assert.Contains("Go out and hunt for food.", host.Look(Dialog));
        Assert.Empty(errors);
    }

    [Fact]
    public void Creatures_SpawnFromTheZonesPool_AndFromTheBossPoolOnTheZonesLastEncounter()
    {
        Play();
        FirstHero();
        GameManager game = ApplicationManager.instance.gameManager;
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
        Assert.Empty(errors);
    }
}
