/*
 * A task that counts kills of one named creature, but only after StartCountingKills has subscribed
 * it to the KilledCreature event.
 */
using UnityEngine;

[CreateAssetMenu]
public class KillCreatureTaskData : TaskData
{
    public int currentCreatureKills;



    public void init(KillCreatureTaskData baseData, string _creatureName, string _creatureNamePlural)
    {
        // The template's targetName and its plural are overwritten by the names passed in.
        base.init(baseData);
        
        targetName = _creatureName;
        targetNamePlural = _creatureNamePlural;

        currentAmountDelegate = getCurrentAmount;
    }

    public int getCurrentAmount()
    {
        return currentCreatureKills;
    }

    void CreatureKill(string _creatureName)
    {
        // Names must match exactly, by plain string equality; kills of any other creature are
        // ignored.
        if (targetName == _creatureName)
        {
            currentCreatureKills++;
        }

    }

    public void StartCountingKills()
    {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.KilledCreature, CreatureKill);
    }
}
