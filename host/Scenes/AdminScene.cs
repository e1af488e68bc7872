// The "Admin" scene (LoadAdminScreenButton): built in code as the scene asset would hold it. Its way back is the
// same scene-loading button, set to the menu.
using UnityEngine;

public static class AdminScene
{
    public static void Build()
    {
        var canvas = new GameObject("Canvas");
        Transform panel = MenuScene.Child(canvas.transform, "AdminPanel").transform;
        MenuScene.Label(panel, "Title", "admin");
        MenuScene.NewButton<BackupDataButton>(panel, "BackupDataButton", "backup_data");
        MenuScene.NewButton<LoadAdminScreenButton>(panel, "BackButton", "back", b => b.adminSceneName = "Menu");
    }
}
