// The Game scene's jobs J15 (the new player's tutorial, the Maester's first tasks) and J16 (his later tasks), played
// through the host's own commands on a fresh data folder, as a user types them.
using System;
using System.Linq;
using Xunit;

public class TaskJobsTests : IDisposable
{
    readonly Session s = new Session();

    public void Dispose() => s.Dispose();

    /// <summary>
    /// Clicking the Maester opens the dialog and returns its text, so each call also leaves the
    /// dialog open for the clicks that follow.
    /// </summary>
    string Maester()
    {
        s.Click("MaesterButton");
        return s.Look(Session.Dialog);
    }

    [Fact]
    public void J15_Tutorial_RunsFromTheCottageThroughTheFoodTaskToItsEnd_AndStaysDoneAfterARestart()
    {
        s.Play();
        s.FirstHero();
        Assert.Contains("Have you built the cottage yet?", Maester());
        // Two answers settle the cottage question and reach the food task, and two more take it.
        s.Click("Choice0");
        s.Click("Choice0");
        Assert.Contains("Go out and hunt for food.", s.Look(Session.Dialog));
        s.Click("Choice0");
        s.Click("Choice0");
        string menu = s.Look("Canvas/GameMenu");
        // Combat and Party open during the tutorial, while Map stays hidden until the hero reaches
        // level 2.
        Assert.Contains("CombatButton [button] \"Combat | Set out to hunt\"", menu);
        Assert.Contains("PartyButton", menu);
        Assert.DoesNotContain("MapButton", menu);

        // Not yet level 2: only "Ok", and the Maester asks again.
        string dialog = Maester();
        Assert.Contains("Has your hero reached level 2?", dialog);
        Assert.DoesNotContain("Yes, level 2!", dialog);
        s.Click("Choice3");
        Assert.Contains("Has your hero reached level 2?", s.Look(Session.Dialog));
        s.Click(Session.Dialog + "/CloseButton");

        // Once HuntAndFeed has run, the tutorial counts as complete even before the Maester is
        // answered.
        s.HuntAndFeed();
        Assert.True(Session.Game.progressManager.TutorialComplete);
        Assert.Contains("Yes, level 2!", Maester());
        s.Click("Choice0");
        Assert.Contains("The village needs wood to grow.", s.Look(Session.Dialog));
        Assert.Contains("MapButton [button]", s.Look("Canvas/GameMenu"));
        s.Wait(11);

        s.Restart();
        s.Play();
        // After a restart all three menu buttons and the wood task are back, so the finished
        // tutorial was saved.
        menu = s.Look("Canvas/GameMenu");
        Assert.Contains("CombatButton", menu);
        Assert.Contains("PartyButton", menu);
        Assert.Contains("MapButton", menu);
        Assert.Contains("The village needs wood to grow.", Maester());
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J16_MaesterTasks_AreTakenCountedPaidAndKeptDone()
    {
        s.Play();
        s.FirstHero();
        Maester();
        // Four answers run the tutorial to the food task; one food cheat and one level-up then
        // reach level 2.
        for (int i = 0; i < 4; i++) s.Click("Choice0");
        s.Click("CheatFood");
        s.Click("PartyButton");
        s.Click("LevelUpButton");
        s.Click("Canvas/PartyPanel/CloseButton");
        s.Wait(1);
        Maester();
        // Three more answers end the level step and take the wood task, whose count below starts
        // at 0.
        for (int i = 0; i < 3; i++) s.Click("Choice0");

        // Not enough wood yet: the Maester sends the hero back out.
        string dialog = Maester();
        Assert.Contains("You have 0 of 50 wood.", dialog);
        Assert.DoesNotContain("Here they are.", dialog);
        s.Click("Choice0");
        s.Click("CheatWood");
        Assert.Contains("You have 50 of 50 wood.", Maester());
        // With 50 wood held, Choice1 hands them over.
        s.Click("Choice1");
        Assert.Contains("Thank you! Here is a reward.", s.Look(Session.Dialog));
        s.Click("Choice0");
        s.Click("GiftsButton");
        // The task's reward goes to the gift box as 100 rather than being paid at once.
        Assert.Contains("Gift(Clone)/Amount: \"100\"", s.Look("Canvas/GiftPanel"));
        s.Wait(11);

        // Wood is done for good; the kill task counts the kills of its creature from when it is taken, fought where it
        // lives: the party starts again on the nearest tile of the first creature in the task order.
        string target = Session.Game.progressManager.CreatureList[0].GetName;
        LocationManager map = Session.Game.locationManager;
        // Picks the lowest location index at or after the current one whose first pool creature is
        // the target, and saves it as the current zone. First throws if no such location exists.
        ApplicationManager.instance.localServer.SaveCurrentZone(map.Locations.Keys.Where(i => i >= map.currentLocationIndex).OrderBy(i => i)
            .First(i => map.Locations[i].data.baseLocationData.creaturePool[0].creatures[0].GetName == target));
        // Saved and restarted, so the party starts on that tile.
        ApplicationManager.instance.saveManager.SaveGame();
        s.Restart();
        s.Play();
        dialog = Maester();
        Assert.Contains("Choice0 [button] \"Collect Ore\"", dialog);
        Assert.DoesNotContain("Collect Wood", dialog);
        // Wood is no longer offered, Ore is now Choice0, and a kill task is Choice1.
        Assert.Contains("Choice1 [button] \"Kill ", dialog);
        s.Click("Choice1");
        s.Click("Choice0");
        s.Click(Session.Dialog + "/CloseButton");
        var kills = new System.Collections.Generic.List<string>();
        // Records the name of every killed creature from before combat starts, so the count
        // matches kills made after the task was taken.
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.KilledCreature, kills.Add);
        s.Click("CombatButton");
        Session.Game.creatureManager.godMode = true;
        // Waits at most 120 seconds, stopping once the target has died at least once.
        for (int t = 0; t < 120 && !kills.Contains(target); t++) s.Wait(1);
        Maester();
        s.Click("Choice1");
        int slain = kills.FindAll(k => k == target).Count;
        Assert.True(slain > 0);
        // The task caps its count at 10, so 12 kills would read "10 of 10".
        Assert.Contains($"You have slain {Math.Min(10, slain)} of 10", s.Look(Session.Dialog));
        Assert.Empty(s.Errors);
    }

    [Fact]
    public void J16_ARequirementWithNoCheck_CountsAsMet()
    {
        // With a null check and nothing else required, CanComplete returns true.
        var statement = new NPCStatement(null, () => "");
        statement.requirements.Add(new DialogRequirement(null));
        Assert.True(statement.CanComplete());
    }

    [Fact]
    public void J16_WithEveryKillTaskDone_TheMaestersOtherTasksStillLoad()
    {
        s.Play();
        s.FirstHero();
        LocalServer server = ApplicationManager.instance.localServer;
        // Tasks are completed straight on the server by name. The kill tasks are named "Kill "
        // plus each creature's plural name.
        foreach (string task in new[] { "TutorialBuildCottage", "TutorialLevelUp", "Collect Wood" }) server.CompleteTask(task);
        foreach (CreatureData creature in Session.Game.progressManager.CreatureList) server.CompleteTask("Kill " + creature.GetPluralName);
        ApplicationManager.instance.saveManager.SaveGame();
        s.Restart();
        s.Play();
        string dialog = Maester();
        Assert.Contains("Choice0 [button] \"Collect Ore\"", dialog);
        // No kill task is left, yet a Choice1 still exists, so the other tasks still fill the
        // list.
        Assert.DoesNotContain("\"Kill ", dialog);
        Assert.Contains("Choice1 [button]", dialog);
        Assert.Empty(s.Errors);
    }
}
