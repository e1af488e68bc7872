// Issue 3: server timers counting down, completing, repeating and resuming; the listener's dispatch.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TimerAndListenerTests
{
    [Fact]
    public void ServerTimer_CountsDown_CompletesOnce_DroppingItsActions_AndTheServerForgetsIt()
    {
        // game: true gives the rig the game scene's managers, including the timers.
        using var rig = new Rig(game: true);
        ServerTimerManager timers = rig.Game.serverTimerManager;
        ServerTimer build = timers.AddNewServerTimer("build", 1f);
        int done = 0;
        build.doOnComplete.Add(() => done++);

        timers.StartServerTimer("build");
        // Starting the timer records it on the save with its whole-second duration.
        Assert.Equal(1, rig.Save.PlayerServerTimers.Single(t => t.timerKey == "build").duration);
        // Two frames of 0.25 seconds count the timer down from 1 to 0.5.
        Rig.Frames(2);
        Assert.Equal((0.5f, false, false), (build.timer, build.ready, build.complete));
        // Starting a running timer again does not restart it: it stays at 0.5.
        timers.StartServerTimer("build");
        Assert.Equal(0.5f, build.timer);

        // Two more frames reach 0. The action runs once and the saved entry is removed.
        Rig.Frames(2);
        Assert.Equal((1, true, true, 0f), (done, build.complete, build.ready, build.timer));
        Assert.DoesNotContain(rig.Save.PlayerServerTimers, t => t.timerKey == "build");
        // A new start records the timer on the save again, but the completed timer neither runs
        // nor calls anything, so done stays at 1 over four frames.
        timers.StartServerTimer("build");
        Assert.Single(rig.Save.PlayerServerTimers, t => t.timerKey == "build");
        Rig.Frames(4);
        Assert.Equal((1, true), (done, build.complete));
    }

    [Fact]
    public void RepeatingTimer_StartsOverAfterEachCompletion_KeepingItsActions()
    {
        using var rig = new Rig(game: true);
        ServerTimer tick = rig.Game.serverTimerManager.AddNewServerTimer("tick", 0.5f);
        tick.repeat = true;
        int done = 0;
        tick.doOnComplete.Add(() => done++);
        // Four frames of 0.25 seconds make one second, which is two runs of 0.5. Each run calls
        // the action and starts over, and the timer is back at 0.5.
        tick.ResetTimer();

        Rig.Frames(4);
        Assert.Equal((2, false, 0.5f), (done, tick.complete, tick.timer));
        Assert.Single(tick.doOnComplete);
    }

    [Fact]
    public void TimersReadFromTheServer_ResumeWithTheTimeLeft_OrCompleteAtOnce()
    {
        using var rig = new Rig(game: true);
        rig.Server.StartServerTimer("long", 60);
        rig.Server.StartServerTimer("short", 10);
        // Starting "short" twice keeps a single saved entry, so the save holds two timers.
        rig.Server.StartServerTimer("short", 10);
        Assert.Equal(2, rig.Save.PlayerServerTimers.Count);
        // Backdating both by 30 seconds leaves the 60-second timer 30 seconds to go and puts the
        // 10-second one 20 seconds past its end.
        foreach (PlayerServerTimersSaveData saved in rig.Save.PlayerServerTimers) saved.startTime = saved.startTime.AddSeconds(-30);

        rig.App.serverManager.OnGetServerTimers(rig.Server.GetServerTimers());
        ServerTimer resumed = rig.Game.serverTimerManager.ServerTimers["long"], finished = rig.Game.serverTimerManager.ServerTimers["short"];
        // The range allows for the moments that pass between backdating and reading.
        Assert.InRange(resumed.timer, 29f, 30f);
        Assert.Equal((true, false, false), (resumed.started, resumed.complete, resumed.ready));
        Assert.Equal((true, 0f), (finished.complete, finished.timer));
        Assert.Equal(2, rig.Save.PlayerServerTimers.Count);   // no owner has acted on the finished one yet
    }

    [Fact]
    public void Listener_CallsBothKindsOfHandlerInOrder_AndDropsThoseOfDestroyedObjects()
    {
        using var rig = new Rig();
        ListenerManager listeners = rig.App.listenerManager;
        var heard = new List<string>();
        // Handlers without an argument run first, then those taking one, each in the order they
        // were added: "a", "b", then "got Gold".
        listeners.StartListening(ListenerName.ReceivedResources, () => heard.Add("a"));
        listeners.StartListening(ListenerName.ReceivedResources, type => heard.Add("got " + type));
        listeners.StartListening(ListenerName.ReceivedResources, () => heard.Add("b"));
        listeners.StartListening(ListenerName.ReceivedKey, () => heard.Add("key"));
        ServerTimer live = new GameObject("Live").AddComponent<ServerTimer>();
        var left = new GameObject("Left");
        left.SetActive(false);
        ServerTimer gone = left.AddComponent<ServerTimer>();
        ServerMessageManager goneMessages = left.AddComponent<ServerMessageManager>();
        listeners.StartListening(ListenerName.ReceivedResources, live.ResetTimer);
        listeners.StartListening(ListenerName.ReceivedResources, gone.ResetTimer);
        listeners.StartListening(ListenerName.ReceivedResources, goneMessages.SetServerMessage);
        // Object.Destroy takes effect at the end of the frame, so one frame passes before
        // triggering.
        Object.Destroy(left);
        Rig.Frames(1);

        listeners.TriggerEvent(ListenerName.ReceivedResources, "Gold");
        Assert.Equal(new[] { "a", "b", "got Gold" }, heard);
        Assert.True(live.started);
        // Handlers on the destroyed object are not called.
        Assert.False(gone.started);
        Assert.Null(goneMessages.currentMessage);
        // ScreenTap has no handler here, so nothing is added and no error is logged.
        listeners.TriggerEvent(ListenerName.ScreenTap);
        Assert.Equal(3, heard.Count);
        Assert.Empty(rig.Errors);
    }
}
