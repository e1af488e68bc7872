/*
 * The pauseAdventure flag is read once in Start to pick the click handler, so changing it later
 * has no effect. Resume calls ResumeAdventure with true, then raises HasLeftVillage.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseAdventureButton : MonoBehaviour
{
    public Button btn;
    public bool pauseAdventure;

    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        if(pauseAdventure == true)
        {
            btn.onClick.AddListener(PauseAdventure);
        } else
        {
            btn.onClick.AddListener(ResumeAdventure);
        }
    }

    void PauseAdventure()
    {
        ApplicationManager.instance.gameManager.playerManager.PauseAdventure();
    }

    void ResumeAdventure()
    {
        ApplicationManager.instance.gameManager.playerManager.ResumeAdventure(true);
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.HasLeftVillage);
    }
}
