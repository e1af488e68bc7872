/*
 * Pairs a buff stat and amount with a timed behaviour that DoBehaviour runs each frame.
 */
using UnityEngine;

public class PartyModifier
{
    public PartyModifierType type;
    public PartyBuff buffStat;
    public float buffAmt;
    public TimedState behaviour;

    public void DoBehaviour()
    {
        if (behaviour != null)
        {
            behaviour.Behave();
        }
    }
}
