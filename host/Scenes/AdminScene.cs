// The "Admin" scene (LoadAdminScreenButton): built in code as the scene asset would hold it.
using UnityEngine;

public static class AdminScene
{
    public static void Build()
    {
        new GameObject("Canvas");
    }
}
