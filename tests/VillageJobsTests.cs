// The village and economy (J43-J48), played through the Game scene as the host builds it: buildings in the
// village slots, upgrades and research, the market and catch-up time, the resource cheats and prestige.
using System;
using System.Text.RegularExpressions;
using Xunit;

public class VillageJobsTests : IDisposable
{
    const string List = "Canvas/PurchaseBuildingPanel/Scroll View/Viewport/Content/List";
    const string BuyAlchemist = List + "/AlchemistRow(Clone)/PurchaseButton";
    const string Alchemist = "Canvas/Village/Slots/VillageSlot(Clone)#5/Alchemist(Clone)";
    const string Food = "Canvas/UpgradesPanel/FoodProduction/Upgrade/UpgradeButton";
    const string Ore = "Canvas/UpgradesPanel/OreProduction";
    readonly Session s = new Session();

    public void Dispose() => s.Dispose();

    /// <summary>
    /// The "#n" picks the n-th village slot instance.
    /// </summary>
    static string Slot(int n) => $"Canvas/Village/Slots/VillageSlot(Clone)#{n}/Button";

    /// <summary>
    /// Reads plain-digit amounts only, the same way as in the reward tests; J47 reads the resource
    /// manager directly because the HUD shows "1k".
    /// </summary>
    int Hud(string resource) => int.Parse(Regex.Match(s.Look("Canvas/HUD/" + resource), "\"(\\d+)\"").Groups[1].Value);

    /// <summary>
    /// The two cheats fund the Alchemist, which is then built in slot 5.
    /// </summary>
    void BuildAlchemist()
    {
        s.Click("CheatGold");
        s.Click("CheatWood");
        s.Click(Slot(5));
        s.Click(BuyAlchemist);
    }

    [Fact]
    public void J43_ABuildingStandsInTheChosenSlotForItsPrice_NotWhenUnaffordableOrAtItsLimit()
    {
        s.Play();
        s.Click(Slot(5));
        Assert.Contains(BuyAlchemist + " [button, disabled]", s.Look(List));
        s.Click("CheatGold");
        s.Click("CheatWood");
        s.Click(BuyAlchemist);
        Assert.Contains(Alchemist + " [button] \"Alchemist\"", s.Look("Canvas/Village"));
        // The cheats give 1000 each, so the Alchemist took 200 gold and 50 wood.
        Assert.Equal(800, Hud("Gold"));
        Assert.Equal(950, Hud("Wood"));
        // Once an Alchemist stands, another slot's list no longer offers it.
        s.Click(Slot(2));
        Assert.DoesNotContain("AlchemistRow", s.Look(List));

        s.Restart();
        s.Play();
        Assert.Contains(Alchemist + " [button] \"Alchemist\"", s.Look("Canvas/Village"));
        // A Pet house closes the list too, so nothing more is bought for its slot.
        s.Click(Slot(9));
        // Buying the Pet house closes the panel.
        s.Click(List + "/PetHouseRow(Clone)/PurchaseButton");
        Assert.DoesNotContain("PurchaseBuildingPanel", s.Look());
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J44_SalvagingABuilding_FreesItsSlot()
    {
        s.Play();
        BuildAlchemist();
        s.Click(Alchemist);
        s.Click("SalvageSubmit");
        // Salvaging returns the slot to "Build". After a restart it is still free and the
        // Alchemist can be bought again.
        Assert.Contains(Slot(5) + " [button] \"Build\"", s.Look("Canvas/Village"));

        s.Restart();
        s.Play();
        Assert.Contains(Slot(5) + " [button] \"Build\"", s.Look("Canvas/Village"));
        s.Click(Slot(5));
        Assert.Contains(BuyAlchemist + " [button] \"Buy\"", s.Look(List));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J44_ABuildingOfATypeNoLongerOffered_IsSalvagedAndItsSlotFreed()
    {
        s.Play();
        BuildAlchemist();
        s.Restart();
        // The game scene of this start no longer offers the Alchemist for sale.
        Action fill = UnityEngine.EngineLoop.AfterSceneBuilt;
        UnityEngine.EngineLoop.AfterSceneBuilt = () =>
        {
            fill();
            foreach (UnityEngine.GameObject go in UnityEngine.EngineLoop.SceneObjects)
                go.GetComponent<BuildingManager>()?.CannotConstructBuildings.Add(BuildingType.Alchemist);
        };
        s.Play();
        s.Click(Alchemist);
        s.Click("SalvageSubmit");
        Assert.Contains(Slot(5) + " [button] \"Build\"", s.Look("Canvas/Village"));
        Assert.Empty(s.Errors);

        s.Restart();
        s.Play();
        Assert.Contains(Slot(5) + " [button] \"Build\"", s.Look("Canvas/Village"));
    }

    [Fact]
    public void J45_UpgradesRiseAtOnceOrWhenTheResearchEnds_OrSoonerForGold_AndProductionPaysEachMinute()
    {
        s.Play();
        s.Click("UpgradesButton");
        Assert.Contains(Food + " [button, disabled] \"Upgrade\"", s.Look("UpgradesPanel"));
        s.Click("CheatGold");
        s.Click("CheatWood");
        // Three upgrades cost 50, 100 and 150 gold and take food production to its maximum.
        for (int i = 0; i < 3; i++) s.Click(Food);
        Assert.Contains(Food + " [button, disabled] \"Max\"", s.Look("UpgradesPanel"));
        Assert.Equal(1000 - 50 - 100 - 150, Hud("Gold"));
        // The ore upgrade starts research instead of rising at once. It took 100 gold (700 to
        // 600), and finishing now would cost 50.
        s.Click(Ore + "/Upgrade/UpgradeButton");
        Assert.Contains(Ore + "/Progress/FinishButton [button] \"Finish now | 50\"", s.Look(Ore));
        Assert.Equal(600, Hud("Gold"));

        s.Restart();
        s.Play();
        s.Click("UpgradesButton");
        Assert.Contains(Ore + "/Progress/Time", s.Look(Ore));
        // 120 seconds end the research, leaving ore at level 1.
        s.Wait(120);
        Assert.Contains(Ore + "/Level: \"Level 1\"", s.Look(Ore));
        s.Click(Ore + "/Upgrade/UpgradeButton");
        // This upgrade costs 200 and is finished at once for 100, so 600 - 200 - 100 leaves 300.
        s.Click("FinishButton");
        Assert.Contains(Ore + "/Level: \"Level 2\"", s.Look(Ore));
        Assert.Equal(600 - 200 - 100, Hud("Gold"));

        int food = Hud("Food"), ore = Hud("Ore");
        s.Wait(60);
        // A minute's production at these levels adds 3 food and 2 ore.
        Assert.Equal(food + 3, Hud("Food"));
        Assert.Equal(ore + 2, Hud("Ore"));

        // Research that ends in a session where its row is never shown is applied once, when the row starts.
        s.Click(Ore + "/Upgrade/UpgradeButton");
        // Backdating oreResearch by 120 seconds makes it end at the next start. That session never
        // opens Upgrades, so the row is never shown.
        ApplicationManager.instance.saveManager.saveData.PlayerServerTimers.Find(t => t.timerKey == "oreResearch").startTime = DateTime.UtcNow.AddSeconds(-120);
        ApplicationManager.instance.saveManager.SaveGame();
        s.Restart();
        s.Play();
        // Two further starts both show level 3, so the ended research was applied once and not
        // again.
        for (int start = 0; start < 2; start++)
        {
            s.Restart();
            s.Play();
            s.Click("UpgradesButton");
            Assert.Contains(Ore + "/Level: \"Level 3\"", s.Look(Ore));
        }
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J46_GoldBuysResourcesAndCatchUpTime_WhichRunsTheGameFaster()
    {
        s.Play();
        s.FirstHero();
        s.Click("MarketButton");
        Assert.Contains("Canvas/MarketPanel/BuyFood [button, disabled]", s.Look("MarketPanel"));
        BuildAlchemist();
        s.Click("BuyFood");
        Assert.Equal(100, Hud("Food"));
        // Starting from 1050, the Alchemist took 200 and 100 food cost 100.
        Assert.Equal(1050 - 200 - 100, Hud("Gold"));

        s.Click("PurchaseTimeButton");

        s.Restart();   // before the minute's save: the time bought is kept with the gold paid for it
        s.Play();
        // Still 650 after the restart, so the time purchase and its gold were both saved.
        Assert.Equal(650, Hud("Gold"));
        Assert.Contains("PurchaseTimeButton [button, disabled]", s.Look("TimeAbility"));
        s.Click("CatchUpButton");
        s.Wait(1);
        CatchUpTimeManager catchUp = Session.Game.catchUpTimeManager;
        // Catch-up runs the game at time scale 100 and draws down its stored time as it runs.
        Assert.Equal(100, UnityEngine.Time.timeScale);
        Assert.InRange(catchUp.catchUpTime, 29890, 29910);
        s.Click("CatchUpButton");
        s.Wait(61);
        // The second click ends catch-up, and the time scale is back to 1.
        Assert.Equal(1, UnityEngine.Time.timeScale);

        s.Restart();
        s.Play();
        Assert.Contains("PurchaseTimeButton [button, disabled]", s.Look("TimeAbility"));
        // The stored time left is kept across the restart, and it cannot be bought again.
        Assert.InRange(Session.Game.catchUpTimeManager.catchUpTime, 29890, 29910);
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J47_TheCheatAddsResources()
    {
        s.Play();
        s.Click("CheatOre");
        Assert.Equal(1000, Session.Game.resourceManager.CurrentResources[ResourceType.Ore]);

        s.Restart();
        s.Play();
        // The HUD shortens 1000 to "1k".
        Assert.Contains("Canvas/HUD/Ore: \"1k\"", s.Look("HUD"));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J48_Prestige_ResetsTheVillageAndPartyForGems()
    {
        s.Play();
        s.FirstHero();
        // The highest level reached is saved before the restart, so the prestige after it pays
        // out.
        ApplicationManager.instance.serverManager.SetHighestLevelReached(25);   // as the party reaching zone 25 does

        s.Restart();
        s.Play();
        s.Click("UpgradesButton");
        s.Click("PrestigeButton");
        s.Wait(2);
        string screen = s.Look();
        Assert.Contains("Canvas/HUD/Gem: \"2\"", screen);
        // Prestige frees the village slots, gives the Maester a new task to show ("!") and removes
        // every character, and it pays 2 gems.
        Assert.Contains(Slot(3) + " [button] \"Build\"", screen);
        Assert.Contains("Canvas/GameMenu/MaesterButton [button] \"Maester | ! | Talk to the Maester\"", screen);
        Assert.Empty(Session.Game.playerManager.GetCharacters());

        s.Restart();
        s.Play();
        Assert.Contains("Canvas/HUD/Gem: \"2\"", s.Look("HUD"));
        Assert.Contains(Slot(3) + " [button] \"Build\"", s.Look("Canvas/Village"));
        Assert.Empty(s.Errors);
    }
}
