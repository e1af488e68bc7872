/*
 * Timed encounter step that lasts 3 seconds. On its first tick after a reset it registers itself
 * with the event manager, lets TimedState advance the clock, and clears the event once complete.
 */
using UnityEngine;

public class AdventureState_Event : TimedState
{
    public EventSpawnData currentEvent;
    public override string StateText
    {
        get
        {
            return "Encountering...";
        }
    }
    private bool began;

    public AdventureState_Event()
    {
        this.timeToFinish = 3f;
    }

    public override void Reset()
    {
        base.Reset();
        began = false;
    }

    public override void Behave()
    {
        if (!began)
        {
            // Because began guards this call, registration happens only once per reset and not on
            // every tick.
            ApplicationManager.instance.gameManager.eventManager.SetEventState(this);
            began = true;
        }

        base.Behave();

        if (isComplete)
        {
            ApplicationManager.instance.gameManager.eventManager.ClearEvent();
        }
    }
}
