/*
 * Starts a device login and disables itself while a login request is pending. Clicking raises
 * LoginRequestSent, and listening to it and to LoginRequestReturned lets this button share the
 * same lock as the Facebook login button.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeviceLoginButton : MonoBehaviour
{
    private Button btn;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.LoginRequestSent, RequestStarted);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.LoginRequestReturned, RequestFinished);
    }

    void RequestStarted()
    {
        btn.interactable = false;
    }

    void RequestFinished()
    {
        btn.interactable = true;
    }

    void Clicked()
    {
        ApplicationManager.instance.serverManager.AuthenticateDevice("device");
        // AuthenticateDevice is called before the event is raised, so the button is disabled only
        // after that call returns.
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginRequestSent);
    }
}
