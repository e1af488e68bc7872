using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Starts the tutorial by turning on every tutorial object with its marker hidden, then raising the
/// Tutorial1 event for listeners.
/// </summary>
public class TutorialManager : MonoBehaviour
{

    public List<GameObject> tutorials;

    // Update is called once per frame
    void Update()
    {

    }

    public void StartTutorial()
    {
        foreach(GameObject go in this.tutorials)
        {
            go.SetActive(true);
            // Every entry must have a Tutorial component; a missing one throws here.
            go.GetComponent<Tutorial>().marker.SetActive(false);
        }

        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.Tutorial1, null);
    }
}
