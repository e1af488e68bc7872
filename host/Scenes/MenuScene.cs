// The "Menu" scene, the first one: built in code as the scene asset would hold it.
using UnityEngine;
using UnityEngine.UI;

public static class MenuScene
{
    public static void Build()
    {
        var canvas = new GameObject("Canvas");
        var title = new GameObject("Title");
        title.transform.SetParent(canvas.transform, false);
        title.AddComponent<Text>().text = "Idle RPG";
    }
}
