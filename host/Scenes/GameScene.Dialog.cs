// The Game scene's Maester: his button in the main menu (a "!" for a new task, a "?" for one under way), the task
// dialog with its choices (the last one is "Ok"), the adventure's conversation panel, and the tutorial's first step.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static MenuScene;

public static partial class GameScene
{
    const int DialogChoices = 4;

    static void BuildDialog()
    {
        GameObject dialog = Child(canvas, "TaskConversationPanel", false);
        ui.taskConversationPanel = dialog.transform;
        ui.NPCPortraitImage = Child(dialog.transform, "Portrait").AddComponent<Image>();
        ui.MaesterPortrait = new Sprite { name = "Maester" };
        ui.NPCDialogText = Text(dialog.transform, "DialogText");
        Transform choices = Child(dialog.transform, "Choices").transform;
        ProgressManager p = gm.progressManager;
        p.DialogTexts = new List<TextMeshProUGUI>();
        p.ConversationButtons = new List<NextStatementButton>();
        for (int i = 0; i < DialogChoices; i++)
        {
            int index = i;
            var choice = NewButton<NextStatementButton>(choices, "Choice" + i, null, b => { b.choiceIndex = index; b.npcType = NPCType.Maester; });
            p.ConversationButtons.Add(choice);
            p.DialogTexts.Add(i < DialogChoices - 1 ? Text(choice.transform, "Text") : Label(choice.transform, "Text", "ok"));
        }
        NewButton<TaskAcceptButton>(dialog.transform, "CloseButton", "close");

        GameObject conversation = Child(canvas, "ConversationPanel", false);
        var panel = conversation.AddComponent<ConversationPanel>();
        panel.Portrait = Child(conversation.transform, "Portrait").AddComponent<Image>();
        panel.name = Text(conversation.transform, "Name");
        panel.text = Text(conversation.transform, "Text");
        panel.responseText = Text(NewButton<HidePanelButton>(conversation.transform, "ResponseButton", null, h => { h.Panel = conversation.transform; h.deactivate = true; }).transform, "Text");
        Placeholders.Leave(panel, "data");
        ui.conversationPanel = panel;

        // Markers the code drops on the map's camps (task open, camp taken).
        p.TaskMarkerPrefab = EngineLoop.CreatePrefab("TaskMarker");
        Label(p.TaskMarkerPrefab.transform, "Label", "camp");
        p.SurrenderedPrefab = EngineLoop.CreatePrefab("Surrendered");
        Label(p.SurrenderedPrefab.transform, "Label", "camp_taken");

        // The food tutorial's end, as the scene wires the level-up button: each feed completes "TutorialLevelUp";
        // the first feed after the Maester's food talk fires FinishedFoodTutorial (his next task) and TutorialComplete.
        GameObject foodTalk = Child(canvas, "FoodTutorial", false);
        var arm = dialog.AddComponent<EnablePanelOnTrigger>();
        arm.trigger = ListenerName.TalkedToMaesterAfterBuilding;
        arm.panel = foodTalk;
        GameObject fed = Child(foodTalk.transform, "HeroFed", false);
        fed.AddComponent<FireEventOnEnable>().trigger = ListenerName.FinishedFoodTutorial;
        fed.AddComponent<FireEventOnEnable>().trigger = ListenerName.TutorialComplete;
        ui.levelUpButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            p.CompleteTask("TutorialLevelUp");
            fed.SetActive(true);
        });
    }

    // The Maester's button opens his dialog; the tutorial's first step points at it.
    static void BuildMaesterButton(Transform menu)
    {
        var maester = NewButton<NPCButton>(menu, "MaesterButton", "maester", b => b.npcType = NPCType.Maester);
        maester.ExclamationIcon = Text(maester.transform, "NewTask", "!").gameObject;
        maester.QuestionMarkIcon = Text(maester.transform, "TaskUnderWay", "?").gameObject;
        Shows(maester, ui.taskConversationPanel);
        Tutorial(maester.transform, ListenerName.Tutorial1, ListenerName.TalkedToMaesterInitially, "tutorial_maester");
    }
}
