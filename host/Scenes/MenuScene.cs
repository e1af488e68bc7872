// The "Menu" scene, the first one: built in code as the scene asset would hold it.
// The root "ApplicationManager" holds the services that live across scenes, with their own canvas (the options and
// the server message), so the scene's copy of it, made again each time the menu loads, finds the first one and goes.
// "Canvas" holds the menu itself: sign-in, play, privacy, account name, leaderboard, admin and quit.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class MenuScene
{
    public static void Build()
    {
        var root = new GameObject("ApplicationManager");
        var am = root.AddComponent<ApplicationManager>();
        am.listenerManager = root.AddComponent<ListenerManager>();
        // Before any server call: each one saves the game, which must have been read first.
        am.saveManager = root.AddComponent<SaveManager>();
        am.serverManager = root.AddComponent<ServerManager>();
        am.serverManager.isOffline = true;
        am.localServer = root.AddComponent<LocalServer>();
        am.audioManager = root.AddComponent<AudioManager>();
        am.localizationManager = root.AddComponent<LocalizationManager>();
        am.fontManager = root.AddComponent<FontManager>();
        am.serverMessageManager = root.AddComponent<ServerMessageManager>();
        root.AddComponent<PushNotificationManager>();
        root.AddComponent<AppsflyerManager>();
        Placeholders.Leave(am, "gameManager");
        Placeholders.Leave(am.saveManager, "SelectedSaveDropDown");   // never read: no stray dropdown on screen
        BuildAudio(am.audioManager);

        Transform overlay = Child(root.transform, "Canvas").transform;
        GameObject options = Child(overlay, "OptionsPanel", false);
        am.serverManager.OptionsButton = NewButton<ShowPanelButton>(overlay, "OptionsButton", "options", b => b.Panel = options.transform).gameObject;
        Label(options.transform, "Title", "options");
        am.audioManager.masterVolumeSlider = Slider(options.transform, "MasterVolume", "master_volume");
        am.audioManager.musicVolumeSlider = Slider(options.transform, "MusicVolume", "music_volume");
        am.audioManager.sfxVolumeSlider = Slider(options.transform, "SfxVolume", "sfx_volume");
        am.localizationManager.LanguageDropdown = Dropdown(options.transform, "LanguageDropdown", "language", "English");
        am.fontManager.FontSelectionDropDown = Dropdown(options.transform, "FontDropdown", "font", "Classic", "Plain");
        am.fontManager.Fonts = new List<FontData> { Font("Classic", 0), Font("Plain", 2) };
        GameObject confirm = Child(options.transform, "DeleteSaveConfirm", false);
        NewButton<ShowPanelButton>(options.transform, "DeleteSave", "delete_save", b => b.Panel = confirm.transform);
        Label(confirm.transform, "Text", "delete_save_confirm");
        NewButton<DeleteSaveButton>(confirm.transform, "DeleteSaveButton", "delete", b => b.confirmPanel = confirm.transform);
        NewButton<HidePanelButton>(confirm.transform, "CancelButton", "cancel", b => { b.Panel = confirm.transform; b.deactivate = true; });
        // The options are kept when the panel closes, as the inspector wires it.
        NewButton<HidePanelButton>(options.transform, "CloseOptionsButton", "close", b => { b.Panel = options.transform; b.deactivate = true; })
            .GetComponent<Button>().onClick.AddListener(am.serverManager.SaveOptions);

        GameObject message = Child(overlay, "ServerMessagePanel", false);
        am.serverMessageManager.messagePanel = message;
        am.serverMessageManager.messageText = Child(message.transform, "MessageText").AddComponent<TextMeshProUGUI>();
        NewButton<HidePanelButton>(message.transform, "CloseMessageButton", "close", b => { b.Panel = message.transform; b.deactivate = true; });

        BuildMenu();
    }

    static void BuildMenu()
    {
        var canvas = new GameObject("Canvas");
        Transform c = canvas.transform;
        Label(c, "Title", "title");
        GameObject accountName = Child(c, "AccountName");
        accountName.AddComponent<TextMeshProUGUI>();
        accountName.AddComponent<AccountNameText>();

        Transform login = Child(c, "LoginPanel").transform;
        NewButton<DeviceLoginButton>(login, "DeviceLoginButton", "login_device");
        NewButton<FacebookLoginButton>(login, "FacebookLoginButton", "login_facebook");
        NewButton<GoogleLoginButton>(login, "GoogleLoginButton", "login_google");

        var fade = Child(c, "Fade").AddComponent<FadeOnEvent>();
        fade.gameObject.AddComponent<RawImage>().color = new Color(0f, 0f, 0f, 0f);
        fade.timeToRun = 1f;
        fade.fadeCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        var playButton = NewButton<StartGameBtn>(c, "PlayButton", null, b => b.fade = fade);
        playButton.playText = Child(playButton.transform, "Text").AddComponent<TextMeshProUGUI>();

        // Shown after a login until the player agrees; hidden again by the agreement. Meanwhile it covers the play
        // button: a login hides the button (heard before PrivacyPolicyPanel, whose offline answer comes at once) and
        // the agreement, or the server's word that it was given, shows it again.
        GameObject privacy = Child(c, "PrivacyPanel", false);
        OnTrigger(canvas, ListenerName.LoginSuccess, playButton.gameObject, false);
        canvas.AddComponent<PrivacyPolicyPanel>().PrivacyPanel = privacy;
        OnTrigger(canvas, ListenerName.AgreedToPrivacyPolicy, privacy, false);
        OnTrigger(canvas, ListenerName.AgreedToPrivacyPolicy, playButton.gameObject, true);
        Label(privacy.transform, "Text", "privacy_policy_text");
        Toggle checkbox = Child(privacy.transform, "AgreeToggle").AddComponent<Toggle>();
        Label(checkbox.transform, "Label", "privacy_checkbox");
        var agree = NewButton<PrivacyAgreeButton>(privacy.transform, "PrivacyAgreeButton", "agree", b =>
        {
            b.checkbox = checkbox;
            b.MainPlayButton = playButton.GetComponent<Button>();
        });
        agree.GetComponent<Button>().interactable = false;
        checkbox.onValueChanged.AddListener(_ => agree.Toggled());

        // Shown when the server has no name for the account.
        GameObject register = Child(c, "AccountNamePanel", false);
        OnTrigger(canvas, ListenerName.ShowAccountRegistration, register, true);
        Label(register.transform, "Text", "account_name_prompt");
        Transform field = Child(register.transform, "NameField").transform;
        Label(field, "Placeholder", "account_name_placeholder");
        var input = Child(field, "AccountNameInput").AddComponent<TextMeshProUGUI>();
        var error = Child(register.transform, "ErrorText").AddComponent<TextMeshProUGUI>();
        NewButton<SaveAccountNameButton>(register.transform, "SaveAccountNameButton", "save", b =>
        {
            b.accountRegistrationWindow = register;
            b.accountNameInput = input;
            b.errorText = error;
        });

        GameObject board = Child(c, "LeaderboardPanel", false);
        NewButton<ShowPanelButton>(c, "LeaderboardButton", "leaderboard", b => b.Panel = board.transform);
        Label(board.transform, "Title", "leaderboard");
        board.AddComponent<LeaderboardPanel>().text = Child(board.transform, "Text").AddComponent<TextMeshProUGUI>();
        NewButton<HidePanelButton>(board.transform, "CloseLeaderboardButton", "close", b => { b.Panel = board.transform; b.deactivate = true; });

        NewButton<LoadAdminScreenButton>(c, "AdminButton", "admin");
        NewButton<ExitGameButton>(c, "QuitButton", "quit");
    }

    static void BuildAudio(AudioManager audio)
    {
        audio.MusicTracks = new List<AudioClip>();
        foreach (string track in System.Enum.GetNames(typeof(MusicType))) audio.MusicTracks.Add(new AudioClip { name = track });
        // usfxr settings strings; the synthesizer stand-in only keeps them.
        audio.selectItemBlipAudioData = Sound("SelectItemBlip", "0,,0.05,,0.12,0.5,,,,,,,,,,,,,1,,,0.1,,0.4");
        audio.meleeHitAudioData = Sound("MeleeHit", "3,,0.08,,0.2,0.15,,-0.4,,,,,,,,,,,1,,,,,0.5");
        audio.swordHitAudioData = Sound("SwordHit", "3,,0.05,0.3,0.25,0.2,,-0.3,,,,,,,,,,,1,,,,,0.5");
        audio.arrowShootAudioData = Sound("ArrowShoot", "0,,0.2,,0.15,0.6,0.2,-0.3,,,,,,0.5,,,,,1,,,0.2,,0.4");
        audio.arrowHitAudioData = Sound("ArrowHit", "3,,0.04,,0.12,0.4,,-0.5,,,,,,,,,,,1,,,,,0.4");
        audio.fireballShootAudioData = Sound("FireballShoot", "3,,0.3,0.4,0.4,0.1,,0.2,,,,,,,,,,,1,,,,,0.5");
        audio.fireballHitAudioData = Sound("FireballHit", "3,,0.35,0.5,0.45,0.08,,-0.2,,,,,,,,,,,1,,,,,0.5");
        audio.levelUpSound = Sound("LevelUp", "0,,0.3,,0.4,0.35,,0.2,,,,,,0.3,,0.5,,,1,,,,,0.5");
    }

    static AudioData Sound(string name, string settings)
    {
        var data = ScriptableObject.CreateInstance<AudioData>();
        data.name = name;
        data.sound = settings;
        return data;
    }

    static FontData Font(string name, int sizeMod)
    {
        var data = ScriptableObject.CreateInstance<FontData>();
        data.name = name;
        data.MainAsset = ScriptableObject.CreateInstance<TMP_FontAsset>();
        data.PlainAsset = ScriptableObject.CreateInstance<TMP_FontAsset>();
        data.sizeMod = sizeMod;
        return data;
    }

    static void OnTrigger(GameObject on, ListenerName trigger, GameObject panel, bool show)
    {
        var t = on.AddComponent<EnablePanelOnTrigger>();
        t.trigger = trigger;
        t.panel = panel;
        t.enablePanel = show;
        t.repeat = true;
    }

    static Slider Slider(Transform parent, string name, string labelKey)
    {
        var slider = Child(parent, name).AddComponent<Slider>();
        Label(slider.transform, "Label", labelKey);
        return slider;
    }

    static TMP_Dropdown Dropdown(Transform parent, string name, string labelKey, params string[] options)
    {
        var dropdown = Child(parent, name).AddComponent<TMP_Dropdown>();
        dropdown.AddOptions(new List<string>(options));
        Label(dropdown.transform, "Label", labelKey);
        return dropdown;
    }

    // --- shared with the other builders

    public static GameObject Child(Transform parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    // A text that shows the localized text of key in the current font.
    public static TextMeshProUGUI Label(Transform parent, string name, string key)
    {
        GameObject go = Child(parent, name);
        var text = go.AddComponent<TextMeshProUGUI>();
        go.AddComponent<LocalizedText>().key = key;
        var setter = go.AddComponent<FontSetter>();
        setter.textField = text;
        setter.widthObject = go;
        return text;
    }

    // A button carrying the job's component T, labelled with the localized text of labelKey (none when null).
    public static T NewButton<T>(Transform parent, string name, string labelKey, System.Action<T> wire = null) where T : MonoBehaviour
    {
        GameObject go = Child(parent, name);
        var button = go.AddComponent<Button>();
        var job = go.AddComponent<T>();
        // The panel buttons' own public Button field, as the inspector would set it.
        switch (job)
        {
            case ShowPanelButton s: s.btn = button; break;
            case HidePanelButton h: h.btn = button; break;
        }
        if (labelKey != null) Label(go.transform, "Label", labelKey);
        wire?.Invoke(job);
        return job;
    }
}
