/*
 * Raises the configured event once, delayTime seconds after each enable (0.1 s by default).
 * OnEnable resets the timer and the flag, so every enable fires again.
 */
using UnityEngine;

public class FireEventOnEnable : MonoBehaviour
{
    public ListenerName trigger;
    float timer;
    bool triggered;
    public float delayTime = 0.1f;

    private void OnEnable()
    {
        triggered = false;
        timer = 0f;
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if(timer > delayTime && !triggered)
        {
            triggered = true;
            ApplicationManager.instance.listenerManager.TriggerEvent(trigger);
        }
    }
}
