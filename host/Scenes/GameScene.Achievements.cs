// The Game scene's achievements: a panel opened from the main menu, with the list AchievementManager fills from its
// AchievementData, one row each, marked once earned. The code names no achievement (AchievementEnum has no member)
// and nothing earns one, so the content list is empty and the list shows no row.
using UnityEngine;
using static MenuScene;

public static partial class GameScene
{
    static void BuildAchievements()
    {
        AchievementManager a = gm.achievementManager;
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
}
