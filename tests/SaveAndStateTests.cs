// Issue 2: the JSON arrays sent to the server, the save file, and the state machines the adventure runs on.
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests work on a Rig or on bare engine objects, without playing the scene.
/// </summary>
public class SaveAndStateTests
{
    /// <summary>
    /// System.Text.Json skips fields unless IncludeFields is set, so this compares two saves by
    /// their whole field contents.
    /// </summary>
    static string Dump(AccountSaveData save) => JsonSerializer.Serialize(save, new JsonSerializerOptions { IncludeFields = true });

    [Fact]
    public void JsonHelper_ArraysRoundTripThroughJsonUtility()
    {
        // Order and zero elements survive the round trip, and an empty array comes back empty.
        Assert.Equal(new[] { 3, 0, 7 }, JsonHelper.getJsonArray<int>(JsonHelper.arrayToJson(new[] { 3, 0, 7 })));
        Assert.Equal(new[] { "a1", "b2" }, JsonHelper.getJsonArray<string>(JsonHelper.arrayToJson(new[] { "a1", "b2" })));
        Assert.Empty(JsonHelper.getJsonArray<int>(JsonHelper.arrayToJson(new int[0])));

        var affix = new AffixSaveData { affixStat = AffixStat.fireDmg, affixIndex = 2, prefixSuffix = PrefixOrSuffix.suffix, maxRoll = 12 };
        // Single also checks that exactly one element came back.
        AffixSaveData back = JsonHelper.getJsonArray<AffixSaveData>(JsonHelper.arrayToJson(new[] { affix })).Single();
        Assert.Equal((AffixStat.fireDmg, 2, PrefixOrSuffix.suffix, 12f), (back.affixStat, back.affixIndex, back.prefixSuffix, back.maxRoll));
    }

    [Fact]
    public void SaveManager_WritesTheAccountAndReadsItBack()
    {
        using var rig = new Rig();
        LocalServer server = rig.Server;
        server.AddCurrency("GM", 7);
        server.SaveCharacter(4, "Ayla", 1, 0, 1, JsonHelper.arrayToJson(new[] { 1, 2 }), JsonHelper.arrayToJson(new[] { 5, 0 }), "", 0, 2, "new", -1, "", "", "");
        var affix = new AffixSaveData { affixStat = AffixStat.health, maxRoll = 9 };
        server.DropItem(1, 0, "T2Q3Item", JsonHelper.arrayToJson(new[] { affix }), "", "empty", 0, 0, 0, 0, 0);
        server.ConstructBuilding("Alchemist", (int)BuildingType.Alchemist, 3);
        server.StartServerTimer("build", 90);
        server.AddGiftToPlayer((int)GiftType.Food, 5);
        server.SaveCatchUpTime(40);
        AccountSaveData written = rig.Save;
        rig.App.saveManager.SaveGame();

        // ReadSaveFile returns a new object and installs it as the live save, so the earlier
        // object is no longer the one the rig holds.
        AccountSaveData read = rig.App.saveManager.ReadSaveFile();
        Assert.NotSame(written, read);
        Assert.Same(read, rig.Save);
        Assert.Equal(Dump(written), Dump(read));
        // The building is kept under slot 3, the slot it was constructed in.
        Assert.Equal(BuildingType.Alchemist, read.playerSaveData.privateData.ConstructedBuildings[3]);

        // Every offline event saves the game: what the server was told is in the file.
        rig.Give(ResourceType.Gold, 30);
        Assert.Equal(30, rig.App.saveManager.ReadSaveFile().playerSaveData.currency1);
        Assert.Empty(rig.Errors);
    }

    [Fact]
    public void SaveManager_StartsFreshWithoutAFile_AndOnAnUnreadableOne()
    {
        using var rig = new Rig();
        SaveManager saves = rig.App.saveManager;
        // Without a file, ReadSaveFile gives a new empty save, and the 5 set only in memory is
        // lost.
        Assert.False(File.Exists(saves.FullFileName));
        rig.Save.playerSaveData.currency1 = 5;
        Assert.Equal(0, saves.ReadSaveFile().playerSaveData.currency1);

        // An unreadable file gives an empty save and exactly one logged error.
        File.WriteAllText(saves.FullFileName, "not a save");
        Assert.Empty(saves.ReadSaveFile().CharacterData);
        Assert.Equal(new[] { "Error reading save data." }, rig.Errors);
    }

    [Fact]
    public void SaveManager_KeepsAnUnreadableSave_WhichTheNextSaveWouldWriteOver()
    {
        using var rig = new Rig();
        SaveManager saves = rig.App.saveManager;
        // After reading an unreadable file, the next save copies it to FullFileName + ".bak"
        // before writing over it.
        File.WriteAllText(saves.FullFileName, "not a save");
        saves.ReadSaveFile();
        saves.SaveGame();
        Assert.Equal("not a save", File.ReadAllText(saves.FullFileName + ".bak"));
    }

    // A StateContext on an object drives its state once a frame, as PlayerManager's does.
    static StateContext Drive(State state)
    {
        EngineLoop.Reset();
        StateContext context = new GameObject("Context").AddComponent<StateContext>();
        context.SetState(state);
        return context;
    }

    [Fact]
    public void TimedState_CompletesOnTheFrameAfterItsTime_AndTheContextStopsWhenComplete()
    {
        // One frame advances these timers by 0.25 seconds, as the traces below show: 0.5 seconds
        // is reached after two frames.
        var timed = new TimedState(0.5f);
        StateContext context = Drive(timed);
        // After two frames the timer has reached its time (progress 1), but isComplete is only set
        // on the third frame.
        Rig.Frames(2);
        Assert.False(timed.isComplete);
        Assert.Equal(1f, context.GetCurrentStateProgress());
        Rig.Frames(1);
        Assert.True(timed.isComplete);

        timed.Reset();
        Assert.Equal((false, 0f), (timed.isComplete, timed.timer));
        // Once the context is marked complete it stops driving its state, so three more frames
        // leave the reset timer at 0.
        context.isComplete = true;
        Rig.Frames(3);
        Assert.Equal(0f, timed.timer);
    }

    [Fact]
    public void StateLoop_RunsItsChildrenInTurnForever_ResettingEachAsItFinishes()
    {
        TimedState first = new TimedState(0.25f), second = new TimedState(0.5f);
        var loop = new StateLoop();
        loop.stateList.Add(first);
        loop.stateList.Add(second);
        Drive(loop);

        // Frame 1 brings the first timer to 0.25. Frame 2 completes it, resets it and moves to
        // index 1. Frames 3 to 5 run the second timer to 0.5 and on to completion, when it is
        // reset and the index wraps to 0.
        Rig.Frames(2);
        Assert.Equal((1, 0f), (loop.currentIndex, first.timer));
        Rig.Frames(1);
        Assert.Equal(0f, first.timer);
        Rig.Frames(2);
        Assert.Equal((0, 0f, false), (loop.currentIndex, second.timer, second.isComplete));
        Rig.Frames(2);
        Assert.Equal(1, loop.currentIndex);
        Assert.False(loop.isComplete);
    }

    [Fact]
    public void StateGroup_RunsAllChildrenEachFrame_AndResetsThemOnceMarkedComplete()
    {
        TimedState quick = new TimedState(0.25f), slow = new TimedState(1f);
        var group = new StateGroup();
        group.stateList.Add(quick);
        group.stateList.Add(slow);
        Drive(group);

        // Both children run every frame. After two frames the quick one has completed, the slow
        // one is at 0.5, and the group is still incomplete.
        Rig.Frames(2);
        Assert.Equal((true, false), (quick.isComplete, slow.isComplete));
        Assert.Equal(0.5f, slow.timer);
        Assert.False(group.isComplete);

        // A group marked complete spends its next frame resetting itself and every child rather
        // than advancing them.
        group.isComplete = true;
        Rig.Frames(1);
        Assert.Equal((false, false, 0f, 0f), (group.isComplete, quick.isComplete, quick.timer, slow.timer));
    }

    [Fact]
    public void StateList_RunsChildrenOnceInOrder_AndCompletesTheFrameAfterTheLast()
    {
        TimedState first = new TimedState(0.25f), second = new TimedState(0.25f);
        var list = new StateList();
        list.stateList.Add(first);
        list.stateList.Add(second);
        Drive(list);

        // The first child completes on frame 2 while the second is still untouched, and the second
        // completes on frame 4. Each leaves stateList as it ends, and the list itself completes on
        // frame 5.
        Rig.Frames(2);
        Assert.Equal((true, 0f), (first.isComplete, second.timer));
        Rig.Frames(2);
        Assert.True(second.isComplete);
        Assert.Empty(list.stateList);
        Assert.False(list.isComplete);
        Rig.Frames(1);
        Assert.True(list.isComplete);
        Rig.Frames(1);
        Assert.Equal(0.5f, second.timer);
    }
}
