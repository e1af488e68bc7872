/*
 * Runs one encounter. On its first tick after a reset it picks either the fighting or the event
 * sub-state, then ticks only that sub-state on each Behave call. It picks event when the event
 * manager reports a pending event and fighting otherwise. When the chosen sub-state completes, the
 * encounter raises the location's farming encounter count, marks itself complete, and clears
 * creatures and the event, so the following walk starts with nothing left over.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdventureState_Encounter : State
{
    private AdventureState_Fighting fightingState;
    private AdventureState_Event eventState;

    public State currentState;
    public int currStateIndex;

    private List<State> stateList;
    private bool began;

    public override string StateText
    {
        get
        {
            return "Fight or event...";
        }
    }

   /// <summary>
   /// The order of the two adds fixes the indices Behave uses: fighting is 0 and event is 1.
   /// </summary>
   public AdventureState_Encounter()
    {
        fightingState = new AdventureState_Fighting();
        eventState = new AdventureState_Event();

        stateList = new List<State>();
        stateList.Add(fightingState);
        stateList.Add(eventState);
    }

    public override void Reset()
    {
        base.Reset();
        // Clearing began makes the next Behave choose the sub-state again, because an event may be
        // pending this time.
        began = false;
        fightingState.Reset();
        eventState.Reset();
    }

    public override void Behave()
    {
        if (!began)
        {
            currStateIndex = 0;
            if (ApplicationManager.instance.gameManager.eventManager.hasEvent)
            {
                currStateIndex = 1;
            }
            currentState = stateList[currStateIndex];
            began = true;
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.StartedEncounter, null);
        }

        base.Behave();

        currentState.Behave();

        if (currentState.isComplete)
        {
            // The cast assumes the location context's current state is a LocationState. Any other
            // state type throws InvalidCastException here.
            LocationState locationState = (LocationState)ApplicationManager.instance.gameManager.locationManager.locationStateContext.state;
            locationState.farmingState.currentEncounters++;

            isComplete = true;
            ApplicationManager.instance.gameManager.creatureManager.ClearCreatures();
            ApplicationManager.instance.gameManager.eventManager.ClearEvent();
        }
    }
}
