// The "Game" scene (ApplicationManager.LoadGame): built in code as the scene asset would hold it.
// "GameManager" comes first (its Awake registers it before any other game-scene Awake), then "Managers" with one
// object per manager it names, the world ("World": party, creatures, backgrounds) and the UI under "Canvas", one
// area per partial file: the HUD and main menu here, the village, the party and hero creation, the Maester's
// dialog and the tutorial, the map.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static MenuScene;

public static partial class GameScene
{
    static GameManager gm;
    static UIManager ui;
    static Transform canvas, world, gameMenu;

    public static void Build()
    {
        gm = new GameObject("GameManager").AddComponent<GameManager>();
        BuildManagers();
        world = new GameObject("World").transform;
        canvas = new GameObject("Canvas").transform;
        BuildHud();
        gameMenu = gm.buildingManager.MainMenuButtonsWrap = ui.GameMenu = Child(canvas, "GameMenu").transform;
        BuildVillage();
        BuildParty();
        BuildCreation();
        BuildDialog();
        BuildMap();
        BuildAchievements();
        BuildMenu();
        BuildAdventure();
        BuildItems();
        BuildRewards();
        LeaveRuntimeFields();
        // As the inspector sets them: a job component's own Button field is the button it sits on.
        foreach (GameObject go in EngineLoop.SceneObjects)
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                System.Reflection.FieldInfo btn = mb.GetType().GetField("btn");
                if (btn != null && btn.FieldType == typeof(Button) && btn.GetValue(mb) == null) btn.SetValue(mb, go.GetComponent<Button>());
            }
    }

    static void BuildManagers()
    {
        Transform m = new GameObject("Managers").transform;
        gm.playerManager = Manager<PlayerManager>(m);
        gm.playerManager.gameObject.AddComponent<StateContext>();
        gm.uiManager = ui = Manager<UIManager>(m);
        gm.itemManager = Manager<ItemManager>(m);
        gm.creatureManager = Manager<CreatureManager>(m);
        gm.abilityManager = Manager<AbilityManager>(m);
        gm.locationManager = Manager<LocationManager>(m);
        gm.locationManager.locationStateContext = gm.locationManager.gameObject.AddComponent<StateContext>();
        gm.routeManager = Manager<RouteManager>(m);
        gm.progressManager = Manager<ProgressManager>(m);
        gm.resourceManager = Manager<ResourceManager>(m);
        gm.incrementorManager = Manager<IncrementorManager>(m);
        gm.buildingManager = Manager<BuildingManager>(m);
        gm.serverTimerManager = Manager<ServerTimerManager>(m);
        gm.catchUpTimeManager = Manager<CatchUpTimeManager>(m);
        gm.idleRewardManager = Manager<IdleRewardManager>(m);
        gm.rewardManager = Manager<RewardManager>(m);
        gm.talentManager = Manager<TalentManager>(m);
        gm.tutorialManager = Manager<TutorialManager>(m);
        gm.objectPoolManager = Manager<ObjectPoolManager>(m);
        gm.tapObjectManager = Manager<TapObjectManager>(m);
        gm.petManager = Manager<PetManager>(m);
        gm.iaPurchasingManager = Manager<IAPurchasingManager>(m);
        gm.giftManager = Manager<GiftManager>(m);
        gm.potionManager = Manager<PotionManager>(m);
        gm.eventManager = Manager<EventManager>(m);
        gm.adManager = Manager<AdManager>(m);
        gm.achievementManager = Manager<AchievementManager>(m);
        gm.keyManager = Manager<KeyManager>(m);
        gm.dailyLoginManager = Manager<DailyLoginManager>(m);

        // Content.
        ui.ClassCharacterList = GameContent.Classes();
        GameContent.Items(gm.itemManager);
        gm.itemManager.lootSound = GameContent.Sound("Loot", "0,,0.08,,0.2,0.6,,0.3,,,,,,,,,,,1,,,,,0.4");
        gm.abilityManager.AbilityList = GameContent.Abilities();
        gm.giftManager.GiftTemplates = GameContent.Gifts();
        gm.progressManager.BuildCottageTask = GameContent.BuildCottageTask();
        gm.progressManager.ResourceCollectionTasks = GameContent.ResourceTasks();
        gm.progressManager.KillCreatureTask = GameContent.KillTask();
        gm.progressManager.AttackCastleTask = GameContent.CastleTask();
        gm.potionManager.potionPrice = GameContent.Price("PotionPrice", (ResourceType.Gold, 100, 0));
        gm.tutorialManager.tutorials = new List<GameObject>();

        // Production is paid by a repeating timer the resource manager makes; the idle reward's timer is the scene's.
        var idleTimer = Child(gm.serverTimerManager.transform, "IdleTimer").AddComponent<ServerTimer>();
        idleTimer.timerKey = "idleTime";
        idleTimer.totalTime = 86400;
        gm.idleRewardManager.timer = idleTimer;
        gm.serverTimerManager.timerList = new List<ServerTimer> { idleTimer };
        gm.serverTimerManager.timerParent = gm.serverTimerManager.transform;
    }

    // The HUD: the resource totals and the zone's texts.
    static void BuildHud()
    {
        Transform hud = Child(canvas, "HUD").transform;
        ResourceManager r = gm.resourceManager;
        r.GoldText = Text(hud, "Gold");
        r.FoodText = Text(hud, "Food");
        r.WoodText = Text(hud, "Wood");
        r.OreText = Text(hud, "Ore");
        r.GemText = Text(hud, "Gem");
        r.CrystalText = Text(hud, "Crystal");
        r.ResourceValuePrefab = ResourceValuePrefab();
        AudioData coin = GameContent.Sound("Coin", "0,,0.06,0.4,0.3,0.5,,,,,,0.4,0.6,,,,,,1,,,,,0.4");
        r.GoldSound = r.FoodSound = r.WoodSound = r.OreSound = r.GemSound = r.CrystalSound = coin;
        ui.CurrentLevelText = Text(hud, "ZoneLevel");
        ui.ZoneTimerText = Text(hud, "ZoneTimer");
        ui.ZoneTimerText.gameObject.SetActive(false);
        ui.CurrentZoneProgress = Child(hud, "ZoneProgress").AddComponent<Image>();
        GameObject error = Child(canvas, "ErrorMessagePanel", false);
        ui.ErrorMessagePanel = error.transform;
        ui.ErrorMessageText = Text(error.transform, "Text");
        NewButton<HidePanelButton>(error.transform, "CloseButton", "close", b => { b.Panel = error.transform; b.deactivate = true; });
    }

    // The main menu's buttons; the tutorial hides combat, map and party until the Maester's tasks show them.
    static void BuildMenu()
    {
        ui.VillageButton = NewButton<FireEventButton>(gameMenu, "VillageButton", "village", b => b.eventName = ListenerName.ClickedVillageButton).GetComponent<Button>();
        Shows(ui.VillageButton, ui.VillagePanel);
        ui.CombatButton = NewButton<FireEventButton>(gameMenu, "CombatButton", "combat", b => b.eventName = ListenerName.ClickedCombatButton).GetComponent<Button>();
        ui.CombatButton.gameObject.AddComponent<PauseAdventureButton>();
        ui.PartyButton = NewButton<FireEventButton>(gameMenu, "PartyButton", "party", b => b.eventName = ListenerName.ClickedPartyButton).GetComponent<Button>();
        Shows(ui.PartyButton, ui.PartyPanel);
        ui.MapButton = NewButton<ShowPanelButton>(gameMenu, "MapButton", "map", b => b.Panel = mapPanel).GetComponent<Button>();
        gm.progressManager.CombatButton = ui.CombatButton.gameObject;
        gm.progressManager.PartyButton = ui.PartyButton.gameObject;
        gm.progressManager.MapButton = ui.MapButton.gameObject;
        BuildMaesterButton(gameMenu);
        Tutorial(ui.CombatButton.transform, ListenerName.ShowCombatHand, ListenerName.ClickedCombatButton, "tutorial_combat");
        Tutorial(ui.PartyButton.transform, ListenerName.UseFoodTutorial, ListenerName.FinishedFoodTutorial, "tutorial_feed");
    }

    // A prefab showing one price or reward: an icon and an amount.
    static GameObject ResourceValuePrefab()
    {
        GameObject prefab = EngineLoop.CreatePrefab("ResourceValue");
        var value = prefab.AddComponent<ResourceValue>();
        value.valueText = Text(prefab.transform, "Amount");
        value.resourceImage = Child(prefab.transform, "Icon").AddComponent<Image>();
        return prefab;
    }

    // --- helpers

    static T Manager<T>(Transform parent) where T : Component => Child(parent, typeof(T).Name).AddComponent<T>();

    // A text the code writes (not localized by key).
    static TextMeshProUGUI Text(Transform parent, string name, string text = "")
    {
        var t = Child(parent, name).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    // The button also opens panel (in front of its siblings).
    static void Shows(Component button, Transform panel)
    {
        var show = button.gameObject.AddComponent<ShowPanelButton>();
        show.Panel = panel;
    }

    static void Hides(Component button, Transform panel)
    {
        var hide = button.gameObject.AddComponent<EnablePanelButton>();
        hide.Panel = panel;
        hide.enable = false;
    }

    // A tutorial step under parent: its marker (a localized hint) shows from show until hide.
    static void Tutorial(Transform parent, ListenerName show, ListenerName hide, string hintKey)
    {
        GameObject step = Child(parent, "Tutorial", false);
        var tutorial = step.AddComponent<Tutorial>();
        tutorial.showTrigger = show;
        tutorial.hideTrigger = hide;
        tutorial.marker = Label(step.transform, "Marker", hintKey).gameObject;
        gm.tutorialManager.tutorials.Add(step);
    }

    // Public fields that only the code sets, or tests for null to make something itself.
    static void LeaveRuntimeFields()
    {
        Placeholders.Leave(ui, "creature", "selectedCreature", "selectedCreatureHighlightInstance", "currentSelectedInventoryButton",
            "lastBuiltCottage", "SelectedItemInstance", "SelectedAbilityInstance");
        Placeholders.Leave(gm.playerManager, "currentCharacterIncrementor", "currentGodHand");
        Placeholders.Leave(gm.routeManager, "partyLocationObj");
        Placeholders.Leave(gm.petManager, "petObj");
        Placeholders.Leave(gm.eventManager, "currentEvent");
        Placeholders.Leave(ui.finalizeCharacterButton, "selectedAbility", "classData");
    }
}
