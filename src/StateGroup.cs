/*
 * Runs every child state once per Behave, in list order. When the group's own isComplete is set,
 * the next Behave resets the group and every child.
 */
using System.Collections.Generic;

public class StateGroup : State {

    public List<State> stateList = new List<State>();

    public StateGroup() {
        Reset();
    }

    public override void Reset() {
        base.Reset();
        foreach (var state in stateList) {
            state.Reset();
        }
    }

    public override void Behave() {
        for (int i = 0; i < stateList.Count; i++) {
            stateList[i].Behave();
        }

        if (isComplete) {
            Reset();
        }
    }
}
