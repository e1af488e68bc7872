/*
 * Timed state whose only addition is the "Helping" label; its timing comes from TimedState.
 */
using UnityEngine;

public class AdventureState_Helping : TimedState
{
    public override string StateText
    {
        get
        {
            return "Helping";
        }
    }
}
