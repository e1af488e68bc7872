using UnityEngine;

/// <summary>
/// One tutorial step: its marker points the player at something from showTrigger until
/// hideTrigger. It listens from Awake, because TutorialManager turns the step on and fires the
/// first tutorial event in the same call.
/// </summary>
public class Tutorial : MonoBehaviour
{
    public GameObject marker;
    public ListenerName showTrigger;
    public ListenerName hideTrigger;

    void Awake()
    {
        ApplicationManager.instance.listenerManager.StartListening(showTrigger, ShowMarker);
        ApplicationManager.instance.listenerManager.StartListening(hideTrigger, HideMarker);
    }

    void ShowMarker()
    {
        marker.SetActive(true);
    }

    void HideMarker()
    {
        marker.SetActive(false);
    }
}
