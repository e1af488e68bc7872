/*
 * Base step of the state machine: Behave advances it, isComplete marks it done, and Reset clears
 * that mark.
 */
using UnityEngine;

public class State {
    public virtual string StateText { get; set; }
    public virtual float StateProgress { get; set; }
    public bool isComplete;

    public virtual void Behave() {
    }

    public virtual void Reset() {
        isComplete = false;
    }
}
