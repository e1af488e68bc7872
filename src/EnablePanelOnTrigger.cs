/*
 * Sets a panel active or inactive, as enablePanel says, when the configured event fires. Without
 * repeat, only the first event has any effect.
 */
using UnityEngine;

public class EnablePanelOnTrigger : MonoBehaviour
{
    public ListenerName trigger;
    public GameObject panel;
    bool triggered;
    public bool repeat;
    public bool enablePanel = true;

    void Start()
    {
        ApplicationManager.instance.listenerManager.StartListening(trigger, Triggered);
        triggered = false;
    }

    void Triggered()
    {
        if(!triggered || repeat)
        {
            triggered = true;
            panel.SetActive(enablePanel);
        }
    }
}
