using UnityEngine;

/// <summary>
/// Castle keys: one is won with each fort, and entering a locked castle uses castleKeyCost of them
/// (LocationManager checks for that many). The count is saved on every change.
/// </summary>
public class KeyManager : MonoBehaviour
{
    public int numKeys;
    public int castleKeyCost = 3;

    void Start()
    {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ReceivedKey, ReceivedKey);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.UsedKey, UsedKey);
    }

    public void SetNumKeys(int n)
    {
        numKeys = n;
    }

    void ReceivedKey()
    {
        numKeys++;
        ApplicationManager.instance.serverManager.SaveKeys(numKeys);
    }

    void UsedKey()
    {
        numKeys -= castleKeyCost;
        ApplicationManager.instance.serverManager.SaveKeys(numKeys);
    }
}
