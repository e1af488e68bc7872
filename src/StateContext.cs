/*
 * Component that calls its State's Behave once per frame until its own isComplete is set, and
 * reports that state's progress and text.
 */
using UnityEngine;

public class StateContext : MonoBehaviour {
    public State state;
    public bool isComplete;
    
    public virtual void Update() {
        DoBehaviour();
    }

    void DoBehaviour() {
        if (!isComplete) {
            if (state != null) {
                state.Behave();
            }
        }
    }

    public virtual void SetState(State state) {
        this.state = state;
    }

    public float GetCurrentStateProgress() {
        // Needs a state to be set first.
        return state.StateProgress;
    }

    public string GetCurrentStateText() {
        return state.StateText;
    }
}
