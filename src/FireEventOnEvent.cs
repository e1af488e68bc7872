/*
 * Relays one event as another after delayTime seconds. The incoming event sets a flag, Update
 * counts time while the flag is set, and then it fires thrownEvent, clears the flag and, by
 * default, deactivates its GameObject.
 */
using UnityEngine;

public class FireEventOnEvent : MonoBehaviour
{
    public ListenerName trigger;
    public ListenerName thrownEvent;
    public float delayTime = 0;
    float timer;
    bool triggered;
    public bool disableOnTrigger = true;

    void Start()
    {
        triggered = false;
        timer = 0f;
        ApplicationManager.instance.listenerManager.StartListening(trigger, Triggered);
    }

    void Update()
    {
        if (triggered)
        {
            // timer is zeroed in Start and after each relay, so every trigger waits delayTime.
            timer += Time.deltaTime;
            // Events that arrive during the wait only set a flag that is already set, so several
            // within one delay produce a single relay.
            if(timer > delayTime)
            {
                if(triggered)
                {
                    triggered = false;
                    timer = 0f;
                    ApplicationManager.instance.listenerManager.TriggerEvent(thrownEvent);
                    if (disableOnTrigger)
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    void Triggered()
    {
        triggered = true;
    }
}
