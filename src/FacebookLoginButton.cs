/*
 * Logs in with Facebook, asking for public_profile and email read permissions, then passes the
 * access token to the server manager. Like the device login button, it stays disabled between
 * LoginRequestSent and LoginRequestReturned.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class FacebookLoginButton : MonoBehaviour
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
        List<string> permissions;
        permissions = new List<string>(new string[] { "public_profile", "email" });
        FB.LogInWithReadPermissions(permissions, AuthCallback);
      
        // The login result arrives later in AuthCallback, so the buttons are locked while the
        // dialog is open.
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginRequestSent);
    }

    void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            ApplicationManager.instance.serverManager.AuthenticateFacebook(AccessToken.CurrentAccessToken.TokenString);
        }
        else
        {
            // Only the failure path raises LoginRequestReturned here; after a successful login the
            // buttons stay disabled until that event is raised elsewhere.
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginRequestReturned);
        }
    }
}
