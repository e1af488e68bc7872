/*
 * Runs its states one at a time. After each one completes, it resets that state and moves to the
 * next, wrapping back to the first, so the loop never completes by itself.
 */
using System.Collections.Generic;

public class StateLoop : State {
    public int currentIndex;
    public List<State> stateList = new List<State>();
    protected State myState;

    public override string StateText {
        get { return myState != null ? myState.StateText : string.Empty; }
    }

    public override float StateProgress {
        get { return myState != null ? myState.StateProgress : 0; }
    }

    public StateLoop() {
        Reset();
    }

    public override void Reset() {
        base.Reset();
        foreach (var state in stateList) {
            state.Reset();
        }

        currentIndex = 0;
        myState = null;
    }

    public override void Behave() {
        
        if (myState == null) {
            // Needs at least one state. With states A and B, finishing B resets it and sets the
            // index back to 0, so A runs next.
            myState = stateList[currentIndex];
        }

        myState.Behave();

        if (myState.isComplete) {
            
            myState.Reset();

            currentIndex++;

            if (stateList.Count == currentIndex) {
                currentIndex = 0;
            }
            myState = stateList[currentIndex];
        }
    }
}
