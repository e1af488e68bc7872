/*
 * An event that moves the current farming run forward by up to distance encounters and marks each
 * one passed as complete, but never brings it closer than two encounters from the end.
 */
using UnityEngine;

[CreateAssetMenu]
public class Event_ShortCut : EventSpawnData
{
    public int distance = 2;

    public override void init(EventSpawnData template)
    {
        base.init(template);
        // The cast requires template to be an Event_ShortCut, otherwise it throws InvalidCastException.
        Event_ShortCut data = (Event_ShortCut)template;
        distance = data.distance;


        eventDelegate = TakeShortcut;
    }

    public void TakeShortcut()
    {
        ApplicationManager.instance.audioManager.PlaySound(sound);

        LocationState curState = (LocationState)ApplicationManager.instance.gameManager.locationManager.locationStateContext.state;

        for (int i = 0; i < distance; i++)
        {
            // With encountersToFinish 10, currentEncounters 6 and distance 2, the count goes from
            // 6 to 7 and then to 8, completing encounters 6 and 7; starting from 8, nothing
            // changes.
            if(curState.farmingState.currentEncounters < curState.farmingState.encountersToFinish - 2)
            {
                curState.farmingState.currentEncounters++;

                if (curState.farmingState.currentEncounters > 0)
                {
                    ApplicationManager.instance.gameManager.locationManager.SetEncounterComplete(curState.farmingState.currentEncounters - 1);
                }
            }
        }
    }

    
}
