// A player's session for the job tests: the program started on a fresh data folder (and again on the same folder
// for a restart), driven by the host's own commands as a user types them. What the code logs is kept.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

sealed class Session : IDisposable
{
    public const string Dialog = "Canvas/TaskConversationPanel";
    public const string Cottage = "Canvas/PurchaseBuildingPanel/Scroll View/Viewport/Content/List/CottageRow(Clone)/PurchaseButton";
    public readonly string Data = Path.Combine(Path.GetTempPath(), "session-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Log = new List<string>();
    public readonly List<string> Errors = new List<string>();
    public GameHost Host;

    public Session() => Restart();

    public static GameManager Game => ApplicationManager.instance.gameManager;

    // The program started (again) on the same data folder, in the Menu scene.
    public void Restart()
    {
        Host = new GameHost(Data, (type, message) => (type == LogType.Log ? Log : Errors).Add(message));
        Host.Start();
    }

    public void Click(string path) => Assert.StartsWith("clicked", Host.Click(path));

    public string Look(string path = null) => Host.Look(path);

    public void Wait(float seconds) => Host.Wait(seconds);

    public void LogIn()
    {
        Click("DeviceLoginButton");
        Wait(1);
    }

    // Logged in on this device and in the Game scene; a new player agrees to the privacy policy first.
    public void Play()
    {
        LogIn();
        if (Look().Contains("PrivacyAgreeButton"))
        {
            Click("AgreeToggle");
            Click("PrivacyAgreeButton");
        }
        Click("PlayButton");
        Wait(2);
    }

    // The tutorial's start: the Maester's starter gold, a cottage in slot 3 and a hero of that class in it.
    public void FirstHero(string heroClass = "Archer")
    {
        Click("MaesterButton");
        for (int i = 0; i < 5; i++) Click("Choice0");
        Assert.Contains("Gold: \"100\"", Look("HUD"));
        Click("Canvas/Village/Slots/VillageSlot(Clone)#3/Button");
        Click(Cottage);
        Click(heroClass);
        Click("FinalizeButton");
    }

    // The hero hunts until there is food for a level; then the hero is fed from the party screen.
    public void HuntAndFeed()
    {
        Click("CombatButton");
        for (int i = 0; i < 40 && Game.resourceManager.CurrentResources[ResourceType.Food] < 10; i++) Wait(30);
        Click("PartyButton");
        Click("LevelUpButton");
        Click("Canvas/PartyPanel/CloseButton");
        Wait(1);
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        UnityEngine.Purchasing.StandardPurchasingModule.Instance().useFakeStoreAlways = false;   // a test's payments end with it
        Directory.Delete(Data, true);
    }
}
