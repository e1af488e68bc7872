// The Game scene's achievements: a panel opened from the main menu, with the list AchievementManager fills from its
// AchievementData, one row each, marked once earned. Each achievement is earned the first time the event it is named
// after fires: the tutorial's end, a zone boss killed, a castle unlocked.
using System.Collections.Generic;
using UnityEngine;
using static MenuScene;

public static partial class GameScene
{
    static void BuildAchievements()
    {
        AchievementManager a = gm.achievementManager;
        a.achievements = new List<AchievementData>
        {
            Achievement(AchievementEnum.TutorialComplete, "Apprentice", "Complete the Maester's tutorial."),
            Achievement(AchievementEnum.KilledZoneBoss, "Boss Slayer", "Kill a zone's boss."),
            Achievement(AchievementEnum.UnlockedCastle, "Gatecrasher", "Unlock a castle with keys."),
        };
        GameObject panel = Child(canvas, "AchievementsPanel", false);
        Label(panel.transform, "Title", "achievements");
        NewButton<HidePanelButton>(panel.transform, "CloseButton", "close", h => { h.Panel = panel.transform; h.deactivate = true; });
        a.AchievementListParent = Child(panel.transform, "List").transform;
        NewButton<ShowPanelButton>(gameMenu, "AchievementsButton", "achievements", b => b.Panel = panel.transform);

        GameObject row = EngineLoop.CreatePrefab("Achievement");
        var item = row.AddComponent<AchievementListItem>();
        item.labelText = Text(row.transform, "Name");
        item.descriptionText = Text(row.transform, "Description");
        item.completedMark = Text(row.transform, "Earned", "✓").gameObject;
        item.completedMark.SetActive(false);
        a.AchievementListItemPrefab = row;
    }

    static AchievementData Achievement(AchievementEnum type, string name, string description)
    {
        var data = ScriptableObject.CreateInstance<AchievementData>();
        data.name = type.ToString();
        data.type = type;
        data.achievementName = name;
        data.description = description;
        return data;
    }
}
