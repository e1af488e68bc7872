/*
 * Completes once the summed frame time exceeds timeToFinish seconds, which defaults to one.
 * Progress is elapsed over total, so 0.5 seconds of 2 reads 0.25.
 */
using UnityEngine;

public class TimedState : State {
    public float timer;
    public float timeToFinish = 1;

    public TimedState() {
    }

    public TimedState(float time) {
        timeToFinish = time;
    }

    public override float StateProgress {
        get { return timer / timeToFinish; }
    }

    public override void Behave() {
        timer += Time.deltaTime;
        if (timer > timeToFinish) {
            isComplete = true;
        }
    }

    public override void Reset() {
        base.Reset();
        timer = 0;
    }
}
