/*
 * Sets up push notifications. On start it asks Firebase to check its dependencies and, if they are
 * available, subscribes to token and message events. Each new token is registered with GameSparks
 * so that pushes can arrive through it. GameSparks script messages and Firebase messages are only
 * logged, and OnDestroy removes all three subscriptions.
 */
using Firebase;
using Firebase.Messaging;
using GameSparks.Api.Messages;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Core;

public class PushNotificationManager : MonoBehaviour
{
    private DependencyStatus dependencyStatus;
    void Start()
    {
        //Firebase Setup 
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            // The status is stored before InitializeFirebase reads it, so the hooks are added only
            // when the check reports Available.
            dependencyStatus = task.Result;
            InitializeFirebase();
        });

        //Setup for revieving gamesparks messages
        GameSparks.Api.Messages.ScriptMessage.Listener += OnGSMessageReceived;
    }

    protected void InitializeFirebase()
    {
        if (dependencyStatus != DependencyStatus.Available)
        {
            Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
        }
        else
        {
            //Hooks for push messages and test messages from firebase console
            FirebaseMessaging.TokenReceived += OnTokenReceived;
            FirebaseMessaging.MessageReceived += OnMessageReceived;
        }
    }
    public void OnDestroy()
    {
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
        GameSparks.Api.Messages.ScriptMessage.Listener -= OnGSMessageReceived;
    }

    private void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        if (token != null)
        {
            //Register the token with gamesparks to recieve future messages through GameSparks
            string os = "FCM";
            string id = token.Token;
            // The token goes to GameSparks as an FCM push id. On error the callback logs and
            // stops; otherwise it reads the registration id and script data into locals.
            new PushRegistrationRequest().SetDeviceOS(os).SetPushId(id).Send((response) => {
                if (response.HasErrors)
                {

                    Debug.Log("Errors: " + response.Errors.ToString());
                    return;
                }

                if (response != null)
                {
                    string registrationId = response.RegistrationId;
                    GSData data = response.ScriptData;
                }

            });
        }
        else Debug.Log("Token Null");
    }

    private void OnMessageReceived(object sender, MessageReceivedEventArgs message)
    {
        Debug.Log("Firebase Message Received From: " + message.Message.From);
    }

    private void OnGSMessageReceived(ScriptMessage _message)
    {
        // Title and summary are logged as two separate entries.
        Debug.Log("NEW MESSAGE \n " + _message.Title);
        Debug.Log(_message.Summary);
    }
}
