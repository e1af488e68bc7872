/*
 * Opens the rate-app panel whenever the ShowRateAppScreen event fires, unless the player manager
 * records the app as rated.
 */
using UnityEngine;

public class RateAppManager : MonoBehaviour
{

    public GameObject RateAppPanel;

    void Start()
    {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ShowRateAppScreen, ShowRateApp);
    }

    void ShowRateApp()
    {
        if (!ApplicationManager.instance.gameManager.playerManager.hasRatedApp)
        {
            RateAppPanel.SetActive(true);
        }
    }
}
