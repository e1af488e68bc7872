// The "Game" scene (ApplicationManager.LoadGame): built in code as the scene asset would hold it.
using UnityEngine;

public static class GameScene
{
    public static void Build()
    {
        new GameObject("Canvas");
    }
}
