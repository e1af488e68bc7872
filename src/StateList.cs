/*
 * Runs its states one at a time in list order, dropping each one when it completes, and marks
 * itself complete once the list is empty. Both the constructor and Reset call RebuildList, which
 * clears the list; a subclass can override it to fill the list.
 */
using System.Collections.Generic;

public class StateList : State {
    private State myState;
    public List<State> stateList = new List<State>();

    public override string StateText {
        get { return myState != null ? myState.StateText : string.Empty; }
    }

    public override float StateProgress {
        get { return myState != null ? myState.StateProgress : 0; }
    }

    public StateList() {
        RebuildList();
    }

    public override void Behave() {
        
        if (isComplete) {
            return;
        }

        if (stateList.Count == 0) {
            isComplete = true;
            return;
        }
        
        if (myState == null) {
            myState = stateList[0];
        }

        myState.Behave();

        if (myState.isComplete) {
            // The next state starts on the following Behave; after the last one is removed, that
            // following Behave marks the list complete.
            stateList.RemoveAt(0);
            if (stateList.Count > 0) {
                myState = stateList[0];
            }
        }
    }

    public override void Reset() {
        base.Reset();

        RebuildList();
    }

    protected virtual void RebuildList() {
        myState = null;
        stateList = new List<State>();
    }
}
