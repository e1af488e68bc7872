/*
 * An event whose only action asks the listener manager to show the villager hire screen; init
 * copies just the sprite and sound.
 */
using UnityEngine;

[CreateAssetMenu]
public class Event_Villager : EventSpawnData
{

    public override void init(EventSpawnData template)
    {
        base.init(template);

        eventDelegate = ShowVillagerScreen;
    }

    public void ShowVillagerScreen()
    {
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.ShowVillagerHireScreen);
    }
}
