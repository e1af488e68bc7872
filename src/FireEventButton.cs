/*
 * Raises eventName through the listener manager on click. eventParam is passed as the argument
 * when it is non-empty; when it is empty the no-argument overload is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class FireEventButton : MonoBehaviour
{
    public Button btn;
    public ListenerName eventName;
    public string eventParam = string.Empty;
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    void Clicked()
    {
        if (eventParam.Length > 0)
        {
            ApplicationManager.instance.listenerManager.TriggerEvent(eventName, eventParam);
        }
        else
        {
            ApplicationManager.instance.listenerManager.TriggerEvent(eventName); 
        }
    }

}
