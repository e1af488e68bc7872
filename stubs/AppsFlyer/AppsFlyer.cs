// Stand-in for the AppsFlyer plugin (install attribution, uninstall tracking): keeps what it is given and logs it.
using UnityEngine;

public static class AppsFlyer
{
    static string devKey;
    static string appId;

    public static void setAppsFlyerKey(string key)
    {
        devKey = key;
    }

    public static void setAppID(string id)
    {
        appId = id;
    }

    public static void init(string key, string callbackObjectName)
    {
        devKey = key;
        Debug.Log("AppsFlyer: started for app " + appId + " with key " + devKey + ", callbacks to " + callbackObjectName);
    }

    public static void updateServerUninstallToken(string token)
    {
        Debug.Log("AppsFlyer: uninstall token " + token);
    }
}
