/*
 * Runs the quest and tutorial flow of a single Maester NPC. It builds NPCTask objects whose dialog
 * chains take their text from TaskData assets, tracks which tasks are active and which task keys
 * are complete, and drives the conversation panel. Awake registers the Maester, the task display
 * names and a seeded layout of forts, trade posts and castles for each act, and Start subscribes
 * to game events such as cleared zones and finished tutorials. LoadCompletedTasks takes the saved
 * keys, queues creatures for kill tasks, marks forts on the map and picks the tasks to activate.
 * After that, dialog statements add follow-up tasks and call CompleteTask, which reports each new
 * key to the server once. ShowNPCDialog fills DialogDelegates with button actions, and
 * SelectedDialogChoice runs them or passes the index to the current statement.
 */
using System;
using TMPro;
using GameSparks.Core;
using ElvaRia.Api;
using ElvaRia.Api.Responses;
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class ProgressManager : MonoBehaviour
{
    public string dialogHintColor;
    public GameObject PartyButton;
    public GameObject CombatButton;
    public GameObject MapButton;
    /// <summary>
    /// Labels of the choice buttons, each under a parent object that is shown or hidden. The
    /// multi-task menu fills at most Count-1 of them and then always shows the last one; the
    /// no-task case uses only entry 0.
    /// </summary>
    public List<TextMeshProUGUI> DialogTexts;
    public GameObject TaskMarkerPrefab;
    public GameObject SurrenderedPrefab;
    public TaskData BuildCottageTask;
    public KillCreatureTaskData KillCreatureTask;
    public TaskData AttackCastleTask;

    /// <summary>
    /// Building types the player has put up, read by HasBuiltBuilding for the cottage requirement;
    /// Prestige empties it.
    /// </summary>
    public List<BuildingType> built = new List<BuildingType>();

    public List<int> UnlockedCastles = new List<int>();

    /// <summary>
    /// Awake adds only the Maester, so any lookup with another NPCType throws KeyNotFoundException
    /// unless something else adds it.
    /// </summary>
    public Dictionary<NPCType, NPC> NPCs = new Dictionary<NPCType, NPC>();
    public List<NextStatementButton> ConversationButtons = new List<NextStatementButton>();

    /// <summary>
    /// Position in CreatureList of the creature the next kill task targets. A finished kill task
    /// advances it, and BuildKillCreatureTask wraps it back to 0.
    /// </summary>
    private int killCreatureIndex = 0;

    /// <summary>
    /// Starts at 1 because entry 0 of ResourceCollectionTasks is the one BuildCollectFoodTask uses.
    /// Each finished resource task moves it forward, and BuildCollectResourcesTask returns null
    /// once it passes the end.
    /// </summary>
    private int resourceCollectionIndex = 1;

    /// <summary>
    /// Resource task templates in order. LoadCompletedTasks replaces this list with a filtered one,
    /// which shifts which entry the index above points at.
    /// </summary>
    public List<ResourceCollectionTaskData> ResourceCollectionTasks = new List<ResourceCollectionTaskData>();

    /// <summary>
    /// Creature queue for kill tasks, appended by LoadCompletedTasks one act at a time. A repeated
    /// load appends only creatures not already in it.
    /// </summary>
    public List<CreatureData> CreatureList = new List<CreatureData>();

    /// <summary>
    /// Tasks the Maester can offer. In AddNewTask, the first task added to an empty list also
    /// becomes the Maester's current task.
    /// </summary>
    public List<NPCTask> ActiveTasks = new List<NPCTask>();
    /// <summary>
    /// Keys of finished tasks. CompleteTask appends to it, and LoadCompletedTasks stores the
    /// caller's list object itself, so later additions land in that same list.
    /// </summary>
    public List<string> CompletedTasks = new List<string>();

    /// <summary>
    /// Maps a location index to a place name such as Act1Fort2, Act1TradePost1 or Act1Castle, with
    /// CampNameToLocation as the reverse. Both are filled in GenerateCampLocations, and
    /// Dictionary.Add throws if two places get the same index or name.
    /// </summary>
    public Dictionary<int, string> LocationToCampName = new Dictionary<int, string>();
    public Dictionary<string, int> CampNameToLocation = new Dictionary<string, int>();
    /// <summary>
    /// Display names keyed by task key. The cottage, food, castle and resource task builders index
    /// this directly, so a missing key throws; kill tasks use their key as their name instead.
    /// </summary>
    public Dictionary<string, string> TaskKeysToNames = new Dictionary<string, string>();

    public bool TutorialComplete = false;
    /// <summary>
    /// Set by the first KilledZoneBoss event so that OnCompletedFirstZone acts only once.
    /// </summary>
    public bool CompletedFirstZone;

    private delegate void DialogDelegate();

    /// <summary>
    /// Actions for the choice buttons, by button index. ShowNPCDialog builds them for its menus and
    /// SelectedDialogChoice runs them; an index with no entry goes to the current statement
    /// instead.
    /// </summary>
    private List<DialogDelegate> DialogDelegates = new List<DialogDelegate>();

    /// <summary>
    /// LoadCompletedTasks looks up the fort names that GenerateCampLocations records here, and
    /// GenerateCampLocations already reaches ApplicationManager.instance and its locationManager at
    /// this point.
    /// </summary>
    private void Awake()
    {
        var maester = new NPC(NPCType.Maester);
        NPCs.Add(NPCType.Maester, maester);
        
        TaskKeysToNames.Add("TutorialBuildCottage", "Build a Cottage");
        TaskKeysToNames.Add("TutorialLevelUp", "Hunt for Food");
        TaskKeysToNames.Add("TutorialMap", "Navigate with the Map");

        TaskKeysToNames.Add("Act1Castle", "Attack the Castle");
        // Keys come from GetCollectResourceTaskName; for example, ResourceType.Wood gives "Collect
        // Wood", the same key BuildCollectResourcesTask looks up and LoadCompletedTasks tests.
        TaskKeysToNames.Add(GetCollectResourceTaskName(ResourceType.Wood), "Collect Wood");
        TaskKeysToNames.Add(GetCollectResourceTaskName(ResourceType.Ore), "Collect Ore");
        TaskKeysToNames.Add(GetCollectResourceTaskName(ResourceType.Gem), "Collect Gems");
        
        GenerateCampLocations();
    }

    // Start is called before the first frame update
    public void Start()
    {
        // UnlockedCastle and CompletedZone receive a string argument; the other handlers take
        // none.
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.UnlockedCastle, UnlockedCastle);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.CompletedZone, CompletedZone);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.TutorialComplete, TutorialCompleted);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.FinishedFoodTutorial, FoodTutorialComplete);

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.KilledZoneBoss, OnCompletedFirstZone);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.HideIdlePanel, OnIdlePanelHidden);
    }

    /// <summary>
    /// Runs on the HideIdlePanel event and reopens the task conversation panel on the Maester's
    /// dialog.
    /// </summary>
    private void OnIdlePanelHidden()
    {
        ApplicationManager.instance.gameManager.uiManager.taskConversationPanel.gameObject.SetActive(true);
        ShowNPCDialog(NPCType.Maester);

        ApplicationManager.instance.gameManager.progressManager.SetConversationWindowNPCType(NPCType.Maester);
    }

    /// <summary>
    /// Picks one of five displays. An explicit dialogIndex shows that active task's statement.
    /// Otherwise, a current task whose CanComplete is true is shown; a single active task is made
    /// current and shown; several active tasks produce a menu; and no tasks produce a Bye button.
    /// The portrait is always the Maester's, whatever npcType is.
    /// </summary>
    public void ShowNPCDialog(NPCType npcType, int dialogIndex = -1)
    {
        var npc = ApplicationManager.instance.gameManager.progressManager.NPCs[npcType];
        ApplicationManager.instance.gameManager.uiManager.NPCPortraitImage.sprite = ApplicationManager.instance.gameManager.uiManager.MaesterPortrait;

        // A menu button passes the task's position in ActiveTasks, and that task becomes the NPC's
        // current task.
        if (dialogIndex >= 0)
        {
            npc.SetTask(ApplicationManager.instance.gameManager.progressManager.ActiveTasks[dialogIndex]);
            var statement = GetNPCCurrentStatement(npcType);
            statement.ShowStatement();
            ApplicationManager.instance.gameManager.uiManager.NPCDialogText.text = statement.text;
        }
        else if (npc.currentTask != null && npc.currentTask.CanComplete())
        {
            // Emptied so that the choice buttons reach this statement's Complete through
            // SelectedDialogChoice rather than an older menu action.
            DialogDelegates.Clear();
            var statement = GetNPCCurrentStatement(npcType);
            statement.ShowStatement();
            ApplicationManager.instance.gameManager.uiManager.NPCDialogText.text = statement.text;
        }
        else if (ApplicationManager.instance.gameManager.progressManager.ActiveTasks.Count == 1)
        {
            npc.SetTask(ApplicationManager.instance.gameManager.progressManager.ActiveTasks[0]);
           
            var statement = GetNPCCurrentStatement(npcType);
            statement.ShowStatement();
            ApplicationManager.instance.gameManager.uiManager.NPCDialogText.text = statement.text;
        }
        else if(ApplicationManager.instance.gameManager.progressManager.ActiveTasks.Count > 1)
        {
            var textIndex = 0;
            DialogDelegates.Clear();
            ApplicationManager.instance.gameManager.uiManager.NPCDialogText.text = "We've got work to do.";
            // Every button is hidden first so that buttons from a longer earlier menu don't stay
            // visible.
            foreach (var text in DialogTexts)
            {
                text.transform.parent.gameObject.SetActive(false);
            }

            foreach (var activeTask in ActiveTasks)
            {
                // The lambda captures the variable, not its value, so capturing textIndex directly
                // would make every button use its final count; each iteration therefore gets its
                // own copy.
                var currIndex = textIndex;
                DialogDelegates.Add(() => { ShowNPCDialog(npcType, currIndex); });
                DialogTexts[textIndex].text = activeTask.taskName;
                DialogTexts[textIndex].transform.parent.gameObject.SetActive(true);

                textIndex++;
                // Stops after Count-1 task buttons. With four labels, at most three tasks are
                // listed, in entries 0 to 2, and the fourth is kept for the last button.
                if (textIndex > DialogTexts.Count - 2)
                    break;
            }
            // The last button has no delegate, since the list holds at most Count-1 entries. If
            // its button passes index Count-1, SelectedDialogChoice sends that index to the
            // current statement's Complete.
            DialogTexts[DialogTexts.Count - 1].transform.parent.gameObject.SetActive(true);
        }
        else
        {
            DialogDelegates.Clear();
            ApplicationManager.instance.gameManager.uiManager.NPCDialogText.text = "That's all for now.";
            foreach (var text in DialogTexts)
            {
                text.transform.parent.gameObject.SetActive(false);
            }
            // With no task left, the only choice is a Bye button at entry 0, which closes the
            // dialog.
            DialogDelegates.Add(() => { ApplicationManager.instance.gameManager.uiManager.HideNPCDialog(); });
            DialogTexts[0].text = "Bye";
            DialogTexts[0].transform.parent.gameObject.SetActive(true);
            DialogTexts[0].transform.parent.gameObject.SetActive(true);
        }

        ApplicationManager.instance.gameManager.progressManager.SetConversationWindowNPCType(npcType);
    }

    /// <summary>
    /// The index runs a delegate when ShowNPCDialog built a menu. Otherwise it goes to the
    /// Maester's current statement, whatever NPC type the window was set to.
    /// </summary>
    public void SelectedDialogChoice(int choiceIndex)
    {
        if (DialogDelegates.Count > choiceIndex && DialogDelegates[choiceIndex] != null)
        {
            DialogDelegates[choiceIndex]();
            // Emptied after the chosen action returns, so the list is empty afterwards and the
            // next selection at any index reaches the current statement.
            DialogDelegates.Clear();
        }
        else
        {
            var statement = ApplicationManager.instance.gameManager.progressManager.GetNPCCurrentStatement(NPCType.Maester);
            statement?.Complete(choiceIndex);
        }
    }
    
    public void Reset()
    {
        Prestige();
    }

    private void TutorialCompleted()
    {
        TutorialComplete = true;
    }

    /// <summary>
    /// Runs on FinishedFoodTutorial and queues the first gathering task.
    /// </summary>
    private void FoodTutorialComplete()
    {
        AddNewTask(BuildCollectResourcesTask());
    }

    /// <summary>
    /// Resets the Maester and the built list, then calls BuildMaesterCottageTask without adding its
    /// result to ActiveTasks. The visible effect is that method's button changes or, when the
    /// cottage key is done, its queuing of the food task. ActiveTasks and CompletedTasks are left
    /// as they are.
    /// </summary>
    public void Prestige()
    {
        NPCs[NPCType.Maester].Reset();
        built.Clear();
        BuildMaesterCottageTask();
    }

    /// <summary>
    /// Turns a castle level into a task key; for example, "3" becomes "CastleUnlock3".
    /// </summary>
    private void UnlockedCastle(string sLevel)
    {
        CompleteTask("CastleUnlock" + sLevel);
    }

    /// <summary>
    /// Records each key at most once, and a repeated key does nothing. The server call is made
    /// before the key is added locally.
    /// </summary>
    public void CompleteTask(string taskName)
    {
        if (!CompletedTasks.Contains(taskName))
        {
            ApplicationManager.instance.serverManager.CompleteTask(taskName);
            CompletedTasks.Add(taskName);
        }
    }

    /// <summary>
    /// Rebuilds state from saved keys. For each act in ActList, it queues unfought creatures and
    /// puts a task or surrendered marker on that act's three forts. It then drops finished resource
    /// tasks, activates the tasks for the first unfinished tutorial step, and finally raises
    /// LoadedCompletedTasks.
    /// </summary>
    public void LoadCompletedTasks(List<string> completed)
    {
        CompletedTasks = completed;
        Debug.Log("LoadCompletedTasks " + completed.Count);
        // Counts acts from 0, so act 0's forts are named Act1Fort1 to Act1Fort3, as in
        // GenerateCampLocations.
        var locationBase = 0;
        foreach (var act in ApplicationManager.instance.gameManager.locationManager.ActList)
        {
            var unfoughtCreatures = new List<CreatureData>();
            foreach (var locationData in act.baseLocationDataList)
            {
                foreach (var creature in locationData.creaturePool)
                {
                    var creatureName = creature.creatures[0].GetPluralName;
                    // Only the first creature of each pool is used; creatures already queued, from
                    // this act or an earlier one, or whose kill task is done are skipped, so neither
                    // two pools nor reloading add duplicates.
                    if (!CreatureList.Contains(creature.creatures[0]) && !unfoughtCreatures.Contains(creature.creatures[0]) && (!CompletedTasks.Contains(GetKillTaskName(creatureName))))
                    {
                        unfoughtCreatures.Add(creature.creatures[0]);
                    }
                }
            }

            // Each act's creatures are passed through Shuffle separately, so creatures from
            // earlier acts stay ahead of later acts in the kill-task order.
            unfoughtCreatures.Shuffle();
            CreatureList.AddRange(unfoughtCreatures);
            
            // Only forts get markers here; trade posts and castles get none. The
            // CampNameToLocation lookup throws for a fort name that wasn't generated, so ActList
            // needs the same acts it had in Awake.
            for (var campIndex = 0; campIndex < 3; campIndex++ )
            {
                var placeName = string.Format("Act{0}Fort{1}", locationBase + 1, campIndex + 1);
                
                if (!CompletedTasks.Contains(placeName))
                {
                    ApplicationManager.instance.gameManager.locationManager.AddObjectToMapTile(
                        CampNameToLocation[placeName], TaskMarkerPrefab);
                }
                else
                {
                    ApplicationManager.instance.gameManager.locationManager.AddObjectToMapTile(
                        CampNameToLocation[placeName], SurrenderedPrefab);
                }
            }
            locationBase++;
        }
        
        // Keeps each template whose "Collect" key isn't done, and always keeps Gem. For example,
        // entries Food, Wood, Ore, Gem with "Collect Wood" done become Food, Ore, Gem, and
        // resourceCollectionIndex 1 then points at Ore.
        var tempTasks = new List<ResourceCollectionTaskData>();
        foreach (var task in ResourceCollectionTasks)
        {
            if (!CompletedTasks.Contains("Collect " + task.resourceType) ||
                task.resourceType == ResourceType.Gem)
            {
                tempTasks.Add(task);
            }                
        }
        
        ResourceCollectionTasks = tempTasks;

        // The first missing tutorial key decides what starts: the cottage, then food, then a
        // resource task. Once "Collect Wood" is done, the current resource task and a kill task
        // are added, plus the castle task until Act1Castle is done.
        if (!CompletedTasks.Contains("TutorialBuildCottage"))
        {
            AddNewTask(BuildMaesterCottageTask());
        }
        else if (!CompletedTasks.Contains("TutorialLevelUp"))
        {
            Debug.Log("BuildCollectFoodTask 3");
            AddNewTask(BuildCollectFoodTask());
        }
        else if (!CompletedTasks.Contains(GetCollectResourceTaskName(ResourceType.Wood)))
        {
            AddNewTask(BuildCollectResourcesTask());
        }
        else
        {
            AddNewTask(BuildCollectResourcesTask());
            AddNewTask(BuildKillCreatureTask());
            if (!CompletedTasks.Contains("Act1Castle"))
            {
                AddNewTask(BuildFortTask());
            }
        }
        
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoadedCompletedTasks, null);
    }    

    /// <summary>
    /// Ignores null, finished non-repeatable tasks and tasks already active. The first task added
    /// to an empty list becomes the Maester's current task, so the dialog has something to show.
    /// </summary>
    private void AddNewTask(NPCTask task)
    {
        if (task != null)
        {
            if (!CompletedTasks.Contains(task.taskKey) || task.repeatable)
            {
                if (!ActiveTasks.Contains(task))
                {
                    if (ActiveTasks.Count == 0)
                        NPCs[NPCType.Maester].SetTask(task);
                    ActiveTasks.Add(task);
                }
            }
        }
    }

    /// <summary>
    /// Places three forts, two trade posts and a castle for every act, on location levels offset by
    /// 30 per act: forts at 8, 15 and 22, trade posts at 18 and 25, and the castle at 29. Forts and
    /// trade posts take a column from a seeded random value and are retried on terrain index 0; the
    /// castle takes the centre column.
    /// </summary>
    private void GenerateCampLocations()
    {
        for(var locationBase = 0; locationBase < ApplicationManager.instance.gameManager.locationManager.ActList.Count; locationBase++)
        {
            var placementAttempts = 0;
                
            for(var campIndex = 0; campIndex < 3; campIndex++)
            {
                placementAttempts++;
                // Seeding from the act and the attempt count gives the same placement for the same
                // map each run. The counter is shared by all three forts of an act, so each retry
                // and each fort gets a new seed.
                UnityEngine.Random.InitState(locationBase * 1000 + placementAttempts + 1);
                // For example, act 1's second fort is at level 8 + 7*1 + 30*1 = 45.
                var currLocation = 8 + (7 * campIndex) + (locationBase * 30);
                // Column offset from the start of the row; with NumColumns 10 and a value of 0.5
                // it is (int)(0.5*8) + 1 = 5.
                var xMod = (int)(UnityEngine.Random.value * (ApplicationManager.instance.gameManager.locationManager.NumColumns - 2)) + 1;
                var finalLocation = ApplicationManager.instance.gameManager.locationManager
                                        .LocationIndexFromLocationLevel(currLocation) +
                                    xMod;
                var terrainIndex =
                    ApplicationManager.instance.gameManager.locationManager.GetTerrainIndexByLocationIndex(
                        finalLocation);
                // Terrain index 0 retries the same camp with the next seed. Once the act's shared
                // counter reaches 100, the spot is accepted whatever its terrain, and so is every
                // later fort of that act.
                if (terrainIndex == 0 && placementAttempts < 100)
                {
                    campIndex--;
                    continue;
                }
                
                var campName = string.Format("Act{0}Fort{1}", locationBase + 1, campIndex + 1);
                LocationToCampName.Add(finalLocation, campName);
                CampNameToLocation.Add(campName, finalLocation);
            }
            // Trade posts restart the counter and use a seed base of 2000 per act; otherwise they
            // are placed the same way as forts.
            placementAttempts = 0;
            for(var campIndex = 0; campIndex < 2; campIndex++)
            {
                placementAttempts++;
                UnityEngine.Random.InitState(locationBase * 2000 + placementAttempts + 1);
                var currLocation = 18 + (7 * campIndex) + (locationBase * 30);
                var xMod = (int)(UnityEngine.Random.value * (ApplicationManager.instance.gameManager.locationManager.NumColumns - 2)) + 1;
                var finalLocation = ApplicationManager.instance.gameManager.locationManager
                                        .LocationIndexFromLocationLevel(currLocation) +
                                    xMod;
                var terrainIndex =
                    ApplicationManager.instance.gameManager.locationManager.GetTerrainIndexByLocationIndex(
                        finalLocation);
                if (terrainIndex == 0 && placementAttempts < 100)
                {
                    campIndex--;
                    continue;
                }
                var tradePostName = string.Format("Act{0}TradePost{1}", locationBase + 1, campIndex + 1);
                LocationToCampName.Add(finalLocation, tradePostName);
                CampNameToLocation.Add(tradePostName, finalLocation);
            }

            var castleLocation = 29 + (locationBase * 30);
            // Castles skip the terrain check and use offset NumColumns / 2, for example 5 of 10,
            // at level 29 plus 30 times the act index.
            var centerXMod = ApplicationManager.instance.gameManager.locationManager.NumColumns / 2;
            var castleFinalLocation = ApplicationManager.instance.gameManager.locationManager
                                        .LocationIndexFromLocationLevel(castleLocation) +
                                    centerXMod;
            var castleName = string.Format("Act{0}Castle", locationBase + 1);
            LocationToCampName.Add(castleFinalLocation, castleName);
            CampNameToLocation.Add(castleName, castleFinalLocation);
        }
    }


    /// <summary>
    /// Returns the first tutorial task, or null when its key is done. In that case it queues the
    /// food task if that step is unfinished, or else re-enables the combat and party buttons. The
    /// task has a five-statement intro chain and a two-statement chain that waits for a cottage,
    /// and building it hides the combat, map and party buttons.
    /// </summary>
    public NPCTask BuildMaesterCottageTask()
    {
        var taskKey = "TutorialBuildCottage";

        var task = new NPCTask(NPCs[NPCType.Maester], TaskType.Cottage, taskKey);
        task.taskName = TaskKeysToNames[taskKey];
        task.showNPCWindowOnComplete = true;
        // Statement and response text come from a new TaskData initialised from the
        // BuildCottageTask asset, read at indexes 0 to 6.
        var taskData = ScriptableObject.CreateInstance<TaskData>();
        taskData.init(BuildCottageTask);

        var coinsDialog = new NPCDialogChain(task);
        
        if (CompletedTasks.Contains("TutorialBuildCottage"))
        {
            if (!CompletedTasks.Contains("TutorialLevelUp"))
            {
                Debug.Log("BuildCollectFoodTask 2");
                AddNewTask(BuildCollectFoodTask());
            }
            else
            {
                CombatButton.SetActive(true);
                PartyButton.SetActive(true);
            }
            return null;
        }        

        var responses = new List<DialogChoice>();
        var choice = new DialogChoice(taskData.Response(0));
        responses.Add(choice);
        var statement1 = new NPCStatement(coinsDialog, () => { return taskData.Statement(0); }, responses);
        responses = new List<DialogChoice>();
        choice = new DialogChoice(taskData.Response(1));
        responses.Add(choice);
        var statement2 = new NPCStatement(coinsDialog, () => { return taskData.Statement(1); }, responses);

        responses = new List<DialogChoice>();
        choice = new DialogChoice(taskData.Response(2));
        responses.Add(choice);
        var statement3 = new NPCStatement(coinsDialog, () => { return taskData.Statement(2); }, responses);

        responses = new List<DialogChoice>();
        choice = new DialogChoice(taskData.Response(3));
        responses.Add(choice);
        var statement4 = new NPCStatement(coinsDialog, () => { return taskData.Statement(3); }, responses);

        responses = new List<DialogChoice>();
        // The last intro response closes the dialog, and completing its statement runs
        // GiveStarterResources.
        choice = new DialogChoice(taskData.Response(4), () => { ApplicationManager.instance.gameManager.uiManager.HideNPCDialog(); });
        responses.Add(choice);
        var statement5 = new NPCStatement(coinsDialog, () => { return taskData.Statement(4); }, responses);
        statement5.doOnComplete = GiveStarterResources;

        coinsDialog.statements.Add(statement1);
        coinsDialog.statements.Add(statement2);
        coinsDialog.statements.Add(statement3);
        coinsDialog.statements.Add(statement4);
        coinsDialog.statements.Add(statement5);

        task.dialogs.Add(coinsDialog);
        
        var buildingDialog = new NPCDialogChain(task);

        responses = new List<DialogChoice>();
        // The third argument makes the choice available only after a cottage is built; the same
        // test is also the statement's and the task's requirement.
        choice = new DialogChoice(taskData.Response(5), null, () => { return HasBuiltBuilding(BuildingType.Cottage); });
        responses.Add(choice);
        var statement6 = new NPCStatement(buildingDialog, () => { return taskData.Statement(5); }, responses);
        // One requirement object is shared by the statement and the task, so both check the same
        // built-cottage condition.
        var requirement = new DialogRequirement(() => { return HasBuiltBuilding(BuildingType.Cottage); });
        statement6.requirements.Add(requirement);
        task.AddRequirement(requirement);

        responses = new List<DialogChoice>();
        choice = new DialogChoice(taskData.Response(6));
        responses.Add(choice);
        var statement7 = new NPCStatement(buildingDialog, () => { return taskData.Statement(6); }, responses);
        // Completing the building chain queues the food task. If TutorialLevelUp is already done,
        // BuildCollectFoodTask returns null and AddNewTask ignores it.
        statement7.doOnComplete = () =>
        {
            Debug.Log("BuildCollectFoodTask 1");
            AddNewTask(BuildCollectFoodTask());
        };
        
        buildingDialog.statements.Add(statement6);
        buildingDialog.statements.Add(statement7);

        task.dialogs.Add(buildingDialog);
        CombatButton.SetActive(false);
        MapButton.SetActive(false);
        PartyButton.SetActive(false);
        return task;
    }

    /// <summary>
    /// Builds the second tutorial step from ResourceCollectionTasks[0], and returns null once
    /// TutorialLevelUp is done. The first chain brings back the combat and party buttons, then
    /// raises TalkedToMaesterAfterBuilding and ShowCombatHand. The second chain waits until the
    /// first party character is above level 1 and then shows the map button.
    /// </summary>
    public NPCTask BuildCollectFoodTask()
    {
        var taskKey = "TutorialLevelUp";
        if (CompletedTasks.Contains(taskKey))
        {
            return null;
        }
        
        var taskData = ScriptableObject.CreateInstance<TaskData>();
        // Throws if ResourceCollectionTasks is empty.
        taskData.init(ResourceCollectionTasks[0]);
        
        var task = new NPCTask(NPCs[NPCType.Maester], TaskType.CollectResource, taskKey);
        task.taskName = TaskKeysToNames[taskKey];
        task.showNPCWindowOnComplete = true;
        var coinsDialog = new NPCDialogChain(task);

        var responses = new List<DialogChoice>();
        var choice = new DialogChoice(taskData.Response(0));
        responses.Add(choice);
        var statement1 = new NPCStatement(coinsDialog, () => { return taskData.Statement(0); }, responses);
        statement1.doOnComplete = () =>
        {
            CombatButton.SetActive(true);
            PartyButton.SetActive(true);
        };
        responses = new List<DialogChoice>();         
        choice = new DialogChoice(taskData.Response(1), () => { ApplicationManager.instance.gameManager.uiManager.HideNPCDialog(); });
        responses.Add(choice);
        var statement2 = new NPCStatement(coinsDialog, () => { return taskData.Statement(1); }, responses);
        statement2.doOnComplete = () =>
        {
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.TalkedToMaesterAfterBuilding, null);

            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ShowCombatHand, null);
        };

        var levelDialog = new NPCDialogChain(task);

        responses = new List<DialogChoice>();
        // The same level test gates the choice, the statement and the task; for example, level 1
        // fails and level 2 passes.
        choice = new DialogChoice(taskData.Response(2), null,
            () => { return ApplicationManager.instance.gameManager.playerManager.GetCharacters()[0].characterData.Level > 1; });
        responses.Add(choice);
        var statement3 = new NPCStatement(levelDialog, () => { return taskData.Statement(2); }, responses);
        var requirement = new DialogRequirement(() => { return ApplicationManager.instance.gameManager.playerManager.GetCharacters()[0].characterData.Level > 1; });
        statement3.requirements.Add(requirement);
        statement3.doOnComplete = () =>
        {
            MapButton.SetActive(true);
        };
        task.AddRequirement(requirement);
        
        coinsDialog.statements.Add(statement1);
        coinsDialog.statements.Add(statement2);

        levelDialog.statements.Add(statement3);

        task.dialogs.Add(coinsDialog);
        task.dialogs.Add(levelDialog);
        return task;
    }
    
    /// <summary>
    /// Builds the Act1Castle task, or null once that key is done. Its four-statement intro is
    /// followed by a closing statement that needs the key itself in CompletedTasks. CompleteTask
    /// adds that key when CompletedZone reports the location recorded as Act1Castle, and completing
    /// the closing statement gives 200 gold and closes the dialog.
    /// </summary>
    public NPCTask BuildFortTask()
    {
        var taskKey = "Act1Castle";
        if (CompletedTasks.Contains(taskKey))
        {
            return null;
        }        
        var taskData = ScriptableObject.CreateInstance<TaskData>();
        taskData.init(AttackCastleTask);
        
        var task = new NPCTask(NPCs[NPCType.Maester],TaskType.AttackCastle, taskKey);
        task.taskName = TaskKeysToNames[taskKey];

        var buildFortDialog = new NPCDialogChain(task);
        var fortCompletedDialog = new NPCDialogChain(task);

        var responses = new List<DialogChoice>();
        var choice = new DialogChoice(taskData.Response(0));
        responses.Add(choice);
        var statement1 = new NPCStatement(buildFortDialog, () => { return taskData.Statement(0); }, responses);

        responses = new List<DialogChoice>();
        choice = new DialogChoice(taskData.Response(1));
        responses.Add(choice);
        var statement2 = new NPCStatement(buildFortDialog, () => { return taskData.Statement(1); }, responses);

        responses = new List<DialogChoice>();
        choice = new DialogChoice(taskData.Response(2));
        responses.Add(choice);
        var statement3 = new NPCStatement(buildFortDialog, () => { return taskData.Statement(2); }, responses);

        responses = new List<DialogChoice>();
        choice = new DialogChoice(taskData.Response(3));
        responses.Add(choice);
        var statement4 = new NPCStatement(buildFortDialog, () => { return taskData.Statement(3); }, responses);

        responses = new List<DialogChoice>();
        var requirement = new DialogRequirement(() =>
        {
            return CompletedTasks.Contains(taskKey);
        });
        
        choice = new DialogChoice(taskData.Response(4), null,
            () => { return CompletedTasks.Contains(taskKey); });
        
        task.AddRequirement(requirement);

        responses.Add(choice);
        var statement5 = new NPCStatement(fortCompletedDialog, () => { return taskData.Statement(4); }, responses);
        statement5.requirements.Add(requirement);
        statement5.doOnComplete = () =>
        {
            ApplicationManager.instance.gameManager.giftManager.AddGift(GiftType.Gold, 200);
            ApplicationManager.instance.gameManager.uiManager.HideNPCDialog();
        };



        buildFortDialog.statements.Add(statement1);
        buildFortDialog.statements.Add(statement2);
        buildFortDialog.statements.Add(statement3);
        buildFortDialog.statements.Add(statement4);

        fortCompletedDialog.statements.Add(statement5);

        if(!CompletedTasks.Contains(taskKey))
            task.dialogs.Add(buildFortDialog);
        task.dialogs.Add(fortCompletedDialog);
        return task;
    }        

    /// <summary>
    /// Builds a kill task for the creature at killCreatureIndex, keyed "Kill " plus its plural
    /// name. The first chain's only statement starts the kill count. The second chain offers a
    /// back-out choice while the count is below target and a finish choice once it is reached;
    /// finishing records the key, moves to the next creature, gives 100 gold and closes the dialog.
    /// </summary>
    public NPCTask BuildKillCreatureTask()
    {
        // Returns null when every creature's kill task is done; AddNewTask ignores null.
        if (CreatureList.Count == 0)
        {
            return null;
        }
        // Kill tasks wrap around the creature list once every creature has had one.
        if (killCreatureIndex >= CreatureList.Count)
        {
            killCreatureIndex = 0;
        }
        var currentTask = ScriptableObject.CreateInstance<KillCreatureTaskData>();
        var taskKey = GetKillTaskName(CreatureList[killCreatureIndex].GetPluralName);
                currentTask.init(KillCreatureTask, CreatureList[killCreatureIndex].GetName, CreatureList[killCreatureIndex].GetPluralName);
        var task = new NPCTask(NPCs[NPCType.Maester], TaskType.KillCreatureType, taskKey);
        task.taskName = taskKey;
        var startKillingDialog = new NPCDialogChain(task);
        
        var responses = new List<DialogChoice>();
        var choice = new DialogChoice(currentTask.Response(0));
        responses.Add(choice);
        var statement1 = new NPCStatement(startKillingDialog, () => { return currentTask.Statement(0); }, responses);
        statement1.doOnComplete = () =>
        {
            currentTask.StartCountingKills();
        };
        startKillingDialog.statements.Add(statement1);
        
        var killCreaturesDialog = new NPCDialogChain(task);

        responses = new List<DialogChoice>();
        // Below target, this choice returns to the task menu when other tasks are active, or else
        // closes the dialog. For example, 3 of 5 kills offers this choice and 5 of 5 offers
        // choice2.
        choice = new DialogChoice(currentTask.Response(0), () =>
        {
            if (ActiveTasks.Count > 1)
            {
                ApplicationManager.instance.gameManager.progressManager.ShowNPCDialog(task.npc.type);
            }
            else
            {
                ApplicationManager.instance.gameManager.uiManager.HideNPCDialog();
            }
        }, () =>
        {
            return currentTask.currentAmount < currentTask.targetAmount;
        });
        choice.alwaysRunChoice = true;
        var choice2 = new DialogChoice(currentTask.Response(1), null, () =>
        {
            return currentTask.currentAmount >= currentTask.targetAmount; 
        });
        responses.Add(choice);
        responses.Add(choice2);
        var statement2 = new NPCStatement(killCreaturesDialog, () => { return currentTask.Statement(1); }, responses);
        var requirement = new DialogRequirement(() => { return currentTask.currentAmount >= currentTask.targetAmount; });
        task.AddRequirement(requirement);
        statement2.requirements.Add(requirement);
        statement2.doOnComplete = () =>
        {
            CompleteTask(task.taskKey);
            killCreatureIndex++;
            ApplicationManager.instance.gameManager.giftManager.AddGift(GiftType.Gold, 100);
            ApplicationManager.instance.gameManager.uiManager.HideNPCDialog();
        };
        
        killCreaturesDialog.statements.Add(statement2);

        task.dialogs.Add(startKillingDialog);
        task.dialogs.Add(killCreaturesDialog);
        return task;
    }
    
    /// <summary>
    /// Builds the gathering task for ResourceCollectionTasks[resourceCollectionIndex], or returns
    /// null past the end. Non-food types open with a two-statement chain whose last choice goes
    /// back to the menu or closes the dialog. The collecting chain then compares the player's stock
    /// with the target and completes the task once the target is reached.
    /// </summary>
    public NPCTask BuildCollectResourcesTask()
    {
        if (resourceCollectionIndex >= ResourceCollectionTasks.Count)
        {
            return null;
        }
        var currentTask = ScriptableObject.CreateInstance<ResourceCollectionTaskData>();
        currentTask.init(ResourceCollectionTasks[resourceCollectionIndex]);

        var taskKey = GetCollectResourceTaskName(currentTask.resourceType);
        var task = new NPCTask(NPCs[NPCType.Maester], TaskType.CollectResource, taskKey);
        task.taskName = TaskKeysToNames[taskKey];
        var allDialog = new NPCDialogChain(task);

        var responses = new List<DialogChoice>();
        var choice = new DialogChoice(currentTask.Response(0));
        responses.Add(choice);
        var statement1 = new NPCStatement(allDialog, () => { return currentTask.Statement(0); }, responses);

        allDialog.statements.Add(statement1);

        responses = new List<DialogChoice>();         
        choice = new DialogChoice(currentTask.Response(1), () =>
        {
            if (ActiveTasks.Count > 1)
            {
                ApplicationManager.instance.gameManager.progressManager.ShowNPCDialog(task.npc.type);
            }
            else
            {
                ApplicationManager.instance.gameManager.uiManager.HideNPCDialog();
            }
        }, null);
        choice.alwaysRunChoice = true;
        responses.Add(choice);
        var statement2 = new NPCStatement(allDialog, () => { return currentTask.Statement(1); }, responses);
        
        allDialog.statements.Add(statement2);
        
        var startCollectingDialog = new NPCDialogChain(task);

        responses = new List<DialogChoice>();
        // Stock below target offers this closing choice, and stock at or above it offers choice2.
        // For example, with a target of 50, holding 30 offers this one and holding 50 offers
        // choice2.
        choice = new DialogChoice(currentTask.Response(2), () => { ApplicationManager.instance.gameManager.uiManager.HideNPCDialog(); }, () =>
        {
            return currentTask.targetAmount > ApplicationManager.instance.gameManager.resourceManager.CurrentResources[currentTask.resourceType];
        });
        choice.alwaysRunChoice = true;
        var choice2 = new DialogChoice(currentTask.Response(3), null, () =>
        {
            return currentTask.targetAmount <= ApplicationManager.instance.gameManager.resourceManager.CurrentResources[currentTask.resourceType];
        });
        responses.Add(choice);
        responses.Add(choice2);
        var statement3 = new NPCStatement(startCollectingDialog, () => { return currentTask.Statement(2); }, responses);

        var requirement = new DialogRequirement(() => { return currentTask.targetAmount <= ApplicationManager.instance.gameManager.resourceManager.CurrentResources[currentTask.resourceType]; });
        statement3.requirements.Add(requirement);
        task.AddRequirement(requirement);

        startCollectingDialog.statements.Add(statement3);
        
        responses = new List<DialogChoice>();
        choice = new DialogChoice(currentTask.Response(4));
        responses.Add(choice);
        var statement4 = new NPCStatement(startCollectingDialog, () => { return currentTask.Statement(3); }, responses);
        // If this is the wood task, Act1Castle is still open and this is the only active task,
        // completion queues the castle task and keeps the dialog open; every other case closes it.
        // The key is then recorded, 100 gold is given and the index advances.
        statement4.doOnComplete = () =>
        {
            if (resourceCollectionIndex < ResourceCollectionTasks.Count)
            {
                if (currentTask.resourceType == ResourceType.Wood)
                {
                    if (!CompletedTasks.Contains("Act1Castle") && ActiveTasks.Count == 1)
                    {
                        AddNewTask(BuildFortTask());
                    }
                    else
                        ApplicationManager.instance.gameManager.uiManager.HideNPCDialog();
                }
                else
                    ApplicationManager.instance.gameManager.uiManager.HideNPCDialog();
                CompleteTask(task.taskKey);
                ApplicationManager.instance.gameManager.giftManager.AddGift(GiftType.Gold, 100);
                resourceCollectionIndex++;
                if (resourceCollectionIndex < ResourceCollectionTasks.Count)
                {
                    // Reassigning the captured currentTask makes every lambda of this task read
                    // the next entry's resource type and target from then on.
                    currentTask = ResourceCollectionTasks[resourceCollectionIndex];
                }
            }
        };
        startCollectingDialog.statements.Add(statement4);
        // Food skips the intro chain and starts at the collecting chain.
        if(currentTask.resourceType != ResourceType.Food)
            task.dialogs.Add(allDialog);
        task.dialogs.Add(startCollectingDialog);
        return task;
    }
    
    /// <summary>
    /// Handles a cleared zone. The argument is a location index as text, or null for the current
    /// location, and Int32.Parse throws on text that isn't a number. A recorded place that isn't
    /// finished yet is completed and its map object removed, so each place is handled only once.
    /// </summary>
    private void CompletedZone(string sLocationIndex)
    {        
        var locationIndex = ApplicationManager.instance.gameManager.locationManager.currentLocationIndex;
        if (sLocationIndex != null)
        {
            locationIndex = Int32.Parse(sLocationIndex);
        }

        if (locationIndex > 0 && LocationToCampName.ContainsKey(locationIndex) &&
            !CompletedTasks.Contains(LocationToCampName[locationIndex]))
        {
            // Act1Fort1 also requests the rating screen, and every fort, but no trade post or
            // castle, raises ReceivedKey.
            if (LocationToCampName[locationIndex].Contains("Act1Fort1"))
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ShowRateAppScreen, null);
            }
            
            if (LocationToCampName[locationIndex].Contains("Fort"))
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ReceivedKey, null);
            }
            
            CompleteTask(LocationToCampName[locationIndex]);

            ApplicationManager.instance.gameManager.locationManager.RemoveObjectAtMapTile(locationIndex);
        }
    }

    /// <summary>
    /// Concat uses the enum member's name, so ResourceType.Ore gives "Collect Ore";
    /// LoadCompletedTasks builds the same text with "Collect " + type.
    /// </summary>
    private string GetCollectResourceTaskName(ResourceType resourceType)
    {
        return string.Concat("Collect ", resourceType);
    }

    /// <summary>
    /// Kill task keys use the plural creature name; for example, "Wolves" gives "Kill Wolves".
    /// LoadCompletedTasks tests this same form to skip creatures already dealt with.
    /// </summary>
    private string GetKillTaskName(string creatureName)
    {
        return string.Concat("Kill ", creatureName);
    }

    /// <summary>
    /// Runs on KilledZoneBoss. Only the first call shows the map button and, if TutorialLevelUp is
    /// unfinished, raises UseFoodTutorial.
    /// </summary>
    private void OnCompletedFirstZone()
    {
        if (!CompletedFirstZone)
        {
            CompletedFirstZone = true;
            MapButton.SetActive(true);
            if (!CompletedTasks.Contains("TutorialLevelUp"))
            {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.UseFoodTutorial, null);
            }
        }
    }
    
    /// <summary>
    /// Runs when the intro chain's last statement completes. It raises TalkedToMaesterInitially,
    /// then runs the AddStarterCurrency server script, whose reply triggers a currency refresh.
    /// </summary>
    private void GiveStarterResources()
    {
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.TalkedToMaesterInitially, null);
        ApplicationManager.instance.serverManager.RunServerScript("AddStarterCurrency", OnGrantStarterResources);
    }

    /// <summary>
    /// The response content is not read; any reply refreshes currency.
    /// </summary>
    private void OnGrantStarterResources(ServerEventResponse result)
    {
        ApplicationManager.instance.serverManager.RefreshCurrency();
    }

    public bool HasBuiltBuilding(BuildingType type)
    {
        return built.Contains(type);
    }

    /// <summary>
    /// Throws for any type not in NPCs, which Awake fills with the Maester only.
    /// </summary>
    public NPCTask GetTaskByNPCType(NPCType npcType)
    {
        return NPCs[npcType].currentTask;
    }

    /// <summary>
    /// Returns the current task's dialog chain. With no current task, it first makes ActiveTasks[0]
    /// current, so calling it can change the Maester's task. Returns null when there are no active
    /// tasks.
    /// </summary>
    public NPCDialogChain GetNPCCurrentDialogChain(NPCType npcType)
    {
        var npc = NPCs[npcType];
        if (npc.currentTask != null)
        {
            return npc.currentTask.GetDialog();
        }
        else if (ActiveTasks.Count > 0 )
        {
            npc.SetTask(ActiveTasks[0]);
            return npc.currentTask.GetDialog();
        }
        
        return null;
    }

    /// <summary>
    /// With no chain, it returns a new statement with no chain or responses that reads "That's all
    /// for now.", the same text as ShowNPCDialog's no-task case.
    /// </summary>
    public NPCStatement GetNPCCurrentStatement(NPCType npcType)
    {
        var currentDialogChain = GetNPCCurrentDialogChain(npcType);
        if (currentDialogChain != null)
        {
            return currentDialogChain.GetStatement();
        }
        else
        {
            var defaultStatement = new NPCStatement(null, () =>
            {
                return "That's all for now.";
            }, null);
            return defaultStatement;
        }
    }

    /// <summary>
    /// Points every conversation button at the given NPC type; ShowNPCDialog calls this after each
    /// display.
    /// </summary>
    public void SetConversationWindowNPCType(NPCType type)
    {
        foreach (var button in ConversationButtons)
        {
            button.npcType = type;
        }
    }
}
