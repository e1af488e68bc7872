// Issue 4: the Menu and Admin scenes' jobs (J1–J7, J10–J14), played through the host's own commands on a fresh
// data folder, as a user types them.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuJobsTests : IDisposable
{
    /// <summary>
    /// Each test object gets its own temporary folder, so saves never leak between tests. Dispose
    /// deletes the folder.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), "menu-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Messages logged as LogType.Log are collected here; every other type goes to errors, which
    /// most tests require to stay empty.
    /// </summary>
    readonly List<string> log = new List<string>();
    readonly List<string> errors = new List<string>();
    /// <summary>
    /// The host is replaced on each Restart, while the data folder stays the same, so saved state
    /// carries over.
    /// </summary>
    GameHost host;

    /// <summary>
    /// xUnit builds a new test object for each test, so every test starts the program on an empty
    /// folder.
    /// </summary>
    public MenuJobsTests() => Restart();

    // The program started (again) on the same data folder.
    void Restart()
    {
        // The callback sorts each engine message into log or errors by its type.
        host = new GameHost(data, (type, message) => (type == LogType.Log ? log : errors).Add(message));
        host.Start();
    }

    void LogIn()
    {
        // Click answers with text that starts with clicked when the button took the press. A
        // blocked press answers not interactable, as J4 and J5 check.
        Assert.StartsWith("clicked", host.Click("DeviceLoginButton"));
        // The login completes after a second of simulated time.
        host.Wait(1);
    }

    void Agree()
    {
        // The toggle comes first, because the agree button stays not interactable until it is on.
        host.Click("AgreeToggle");
        host.Click("PrivacyAgreeButton");
    }

    public void Dispose()
    {
        // The shared engine loop is reset so the next test's host starts without this test's
        // objects. The folder is then removed with all its contents.
        EngineLoop.Reset();
        Directory.Delete(data, true);
    }

    [Fact]
    public void J1_Start_ShowsTheLoginButtonsLoadingAndTheServerMessage_NoPlayBeforeLogin()
    {
        string screen = host.Look();
        Assert.Contains("Canvas/LoginPanel/DeviceLoginButton [button]", screen);
        Assert.Contains("Canvas/LoginPanel/FacebookLoginButton [button]", screen);
        Assert.Contains("Canvas/LoginPanel/GoogleLoginButton [button]", screen);
        Assert.Contains("Canvas/PlayButton [button] \"Loading...\"", screen);
        // Play is pressed before any login and must leave the program in the Menu scene.
        host.Click("PlayButton");
        host.Wait(2);
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        screen = host.Look();
        Assert.DoesNotContain("OptionsButton", screen);
        Assert.DoesNotContain("ServerMessagePanel", screen);

        // The message of the day, asked for as ServerMessageManager does at start.
        ApplicationManager.instance.localServer.serverMessage = "Double gold this weekend";
        ApplicationManager.instance.serverManager.GetServerMessage();
        Assert.Contains("MessageText: \"Double gold this weekend\"", host.Look("ServerMessagePanel"));
        Assert.Empty(errors);
    }

    [Fact]
    public void J2_DeviceLogin_ReadsTheOptionsAndShowsPlayAndOptions()
    {
        LogIn();
        Agree();
        string screen = host.Look();
        Assert.True(ApplicationManager.instance.isAuthenticated);
        Assert.Contains("Canvas/PlayButton [button] \"Play\"", screen);
        Assert.Contains("ApplicationManager/Canvas/OptionsButton [button] \"Options\"", screen);
        Assert.Contains("Canvas/AccountNamePanel", screen);
        Assert.Empty(errors);
    }

    [Fact]
    public void J3_FacebookLogin_LocksTheLoginButtonsUntilItReturns()
    {
        host.Click("FacebookLoginButton");
        // While the login is running, the device button is shown as disabled.
        Assert.Contains("DeviceLoginButton [button, disabled]", host.Look("LoginPanel"));
        host.Wait(1);
        Assert.Contains("DeviceLoginButton [button]", host.Look("LoginPanel"));
        Agree();
        Assert.Contains("\"Play\"", host.Look("PlayButton"));
    }

    [Fact]
    public void J4_GoogleLogin_SignsInAfterTheAuthCodeDelay()
    {
        host.Click("GoogleLoginButton");
        host.Wait(1);
        // A second into the login, the device button still refuses clicks and Play still says
        // Loading.
        Assert.Contains("not interactable", host.Click("DeviceLoginButton"));
        Assert.Contains("\"Loading...\"", host.Look("PlayButton"));
        // The login only finishes after the longer wait.
        host.Wait(5);
        Agree();
        Assert.Contains("\"Play\"", host.Look("PlayButton"));
        Assert.Contains("GoogleLoginButton [button]", host.Look("LoginPanel"));
    }

    [Fact]
    public void J5_PrivacyPolicy_IsAgreedOnceAndNotShownAgain()
    {
        LogIn();
        // Before the toggle is set, the agree button refuses the click.
        Assert.Contains("not interactable", host.Click("PrivacyAgreeButton"));
        host.Click("PlayButton");   // covered by the panel
        host.Wait(2);
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Agree();
        Assert.DoesNotContain("PrivacyPanel", host.Look());
        Assert.Contains("Canvas/PlayButton [button] \"Play\"", host.Look());

        // After a restart on the same folder, the stored agreement keeps the panel hidden.
        Restart();
        LogIn();
        Assert.DoesNotContain("PrivacyPanel", host.Look());
        Assert.Contains("Canvas/PlayButton [button] \"Play\"", host.Look());
    }

    [Fact]
    public void J6_AccountName_RefusesAShortOneAndKeepsAGoodOne()
    {
        LogIn();
        host.Click("SaveAccountNameButton");
        // An empty name is refused with the length rule of 3 to 16 characters.
        Assert.Contains("ErrorText: \"Your account name must be 3 to 16 characters long\"", host.Look("AccountNamePanel"));
        host.Execute("set AccountNameInput ab");
        host.Click("SaveAccountNameButton");
        // A two-character name is still refused.
        Assert.Contains("ErrorText", host.Look("AccountNamePanel"));

        host.Execute("set AccountNameInput Aldric");
        host.Click("SaveAccountNameButton");
        // A six-character name is accepted, the panel closes, and the name shows on the canvas.
        Assert.DoesNotContain("AccountNamePanel", host.Look());
        Assert.Contains("Canvas/AccountName: \"Aldric\"", host.Look());

        // The name survives a restart, so the panel is not asked for again.
        Restart();
        LogIn();
        Assert.Contains("Canvas/AccountName: \"Aldric\"", host.Look());
        Assert.DoesNotContain("AccountNamePanel", host.Look());
    }

    [Fact]
    public void J7_Options_AreSavedAndRestoredAtTheNextLogin()
    {
        LogIn();
        host.Click("OptionsButton");
        host.Set("MasterVolume", "0.8");
        host.Set("MusicVolume", "0.3");
        host.Set("SfxVolume", "0.6");
        host.Choose("FontDropdown", 1);
        // Closing the panel is the step that saves these values.
        host.Click("CloseOptionsButton");

        Restart();
        LogIn();
        host.Click("OptionsButton");
        string options = host.Look("OptionsPanel");
        Assert.Contains("MasterVolume [slider] 0.8", options);
        Assert.Contains("MusicVolume [slider] 0.3", options);
        Assert.Contains("SfxVolume [slider] 0.6", options);
        // Font index 1 is shown with the label Plain.
        Assert.Contains("FontDropdown [dropdown] 1 \"Plain\"", options);
        Assert.Empty(errors);
    }

    [Fact]
    public void J10_DeleteSave_ReturnsToTheMenuWithAFreshAccount()
    {
        LogIn();
        host.Click("AgreeToggle");
        host.Click("PrivacyAgreeButton");
        host.Click("OptionsButton");
        host.Click("DeleteSave");
        host.Click("DeleteSaveButton");
        // The scene reload after the delete needs half a second of simulated time.
        host.Wait(0.5f);

        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.DoesNotContain("DeleteSaveConfirm", host.Look());
        Assert.Contains("Canvas/PlayButton", host.Look());
        // Fresh: the privacy policy is asked for again.
        LogIn();
        Assert.Contains("Canvas/PrivacyPanel", host.Look());
        Assert.Empty(errors);
    }

    [Fact]
    public void J11_AdminScreen_BacksUpEachCollectionAsJson()
    {
        host.Click("AdminButton");
        host.Click("BackupDataButton");
        host.Wait(1);
        string[] files = Directory.GetFiles(Path.Combine(data, "SaveData"), "*.json");
        // The backup writes one JSON file for each collection, fifteen in all. Each file is named
        // after its collection and wraps the data under that name.
        Assert.Equal(15, files.Length);
        Assert.StartsWith("{\"OptionsCollection\":", File.ReadAllText(Path.Combine(data, "SaveData", "OptionsCollection.json")));
        // Timestamps are written in year-month-day form followed by T.
        Assert.Matches("\"lastSaveTime\":\"\\d{4}-\\d\\d-\\d\\dT", File.ReadAllText(Path.Combine(data, "SaveData", "PlayerCatchUpTime.json")));

        host.Click("BackButton");
        Assert.Contains("Canvas/LoginPanel", host.Look());
        Assert.Empty(errors);
    }

    [Fact]
    public void J12_Leaderboard_ShowsTheHighestLevelReached()
    {
        LogIn();
        host.Execute("set AccountNameInput Aldric");
        host.Click("SaveAccountNameButton");
        // The level is set directly on the local server, then the board is opened to read it back.
        ApplicationManager.instance.localServer.SetHighestLevelReached(7);
        host.Click("LeaderboardButton");
        host.Wait(0.5f);
        // Each entry reads as rank, account name, then level.
        Assert.Contains("1. Aldric - Level 7", host.Look("LeaderboardPanel"));
    }

    [Fact]
    public void J13_Quit_EndsTheProgram()
    {
        host.Click("QuitButton");
        Assert.True(host.QuitRequested);
    }

    [Fact]
    public void J14_PushTokenIsRegisteredAndForwardedToAnalytics()
    {
        // Firebase's dependency check finishes on another thread; its token then comes on a frame.
        for (int i = 0; i < 100 && !log.Exists(l => l.StartsWith("GameSparks: push id")); i++)
        {
            // The real sleep gives the background check time on its own thread, while Wait runs
            // the frames that deliver the token. The loop gives up after 100 tries.
            System.Threading.Thread.Sleep(10);
            host.Wait(0.1f);
        }
        // The push id must be registered and then forwarded, and both steps show up as log lines.
        Assert.Contains(log, l => l.StartsWith("GameSparks: push id") && l.Contains("(FCM) registered as"));
        Assert.Contains(log, l => l.StartsWith("AppsFlyer: uninstall token"));
    }

    [Fact]
    public void AnAndroidPanel_KeepsItsDefaultOnAnotherPlatform()
    {
        var panel = new GameObject("AndroidPanel").AddComponent<PlatformEnablePanel>();
        // The panel targets Android with shouldEnableOnPlatform false. The host is not Android, so
        // the panel must stay active as it was created.
        panel.platform = RuntimePlatform.Android;
        panel.shouldEnableOnPlatform = false;
        host.Wait(0.1f);
        Assert.True(panel.gameObject.activeSelf);
    }

    [Fact]
    public void SlideClose_StartsWhereThePanelRests_ThoughThePanelWokeAfterIt()
    {
        var panel = new GameObject("SlidePanel");
        panel.SetActive(false);
        // This is the panel's rest position. The slide-in curve runs from 1 down to 0, so it ends
        // here.
        panel.transform.localPosition = new Vector3(40f, 30f, 0f);
        var slideIn = panel.AddComponent<SlideOnEnable>();
        slideIn.timeToRun = 1f;
        slideIn.xMovement = slideIn.yMovement = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
        var button = new GameObject("SlideCloseButton");
        // The button wakes before the panel, because the button is activated first.
        button.SetActive(false);
        button.AddComponent<Button>();
        var slideOut = button.AddComponent<SlideClose>();
        slideOut.Panel = panel.transform;
        slideOut.timeToRun = 1f;
        slideOut.xMovement = slideOut.yMovement = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        button.SetActive(true);
        panel.SetActive(true);
        // Two seconds cover the one-second slide-in, so the panel is back at its rest position.
        host.Wait(2);
        host.Click("SlideCloseButton");   // and a frame of the slide out
        // The slide-out curve starts at 0, so one frame in, the panel must still be within a unit
        // of 40, 30. A start taken before the slide-in finished would put it outside this range.
        Assert.InRange(panel.transform.localPosition.x, 39f, 40f);
        Assert.InRange(panel.transform.localPosition.y, 29f, 30f);
    }

    [Fact]
    public void J8_AFadeThatStaysShown_CompletesOnce()
    {
        var curtain = new GameObject("Curtain");
        curtain.AddComponent<RawImage>();
        var fade = curtain.AddComponent<FadeOnEvent>();
        fade.timeToRun = 0.5f;
        // The fade ends at half a second. Because the object stays shown, the callback may run
        // only once even after two seconds of frames.
        fade.fadeCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f));
        fade.disableOnComplete = false;
        int completed = 0;
        fade.Trigger(() => completed++);
        host.Wait(2);
        Assert.Equal(1, completed);
    }
}
