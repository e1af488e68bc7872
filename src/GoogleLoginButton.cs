/*
 * Signs the player in to Google Play Games from a button and passes the resulting server auth code
 * to the server manager. Start configures the Play Games platform and subscribes to the
 * LoginRequestSent and LoginRequestReturned events, which disable and re-enable the button.
 * Clicked raises LoginRequestSent and starts authentication. On success it arms a timer that
 * Update counts down before calling GetAuthCode. GetAuthCode uses the cached code or asks for a
 * new one, and GotAuthCode forwards a non-empty code. A failed authentication or an empty code
 * raises LoginRequestReturned so the button comes back.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GoogleLoginButton : MonoBehaviour
{
    private GameObject LoginButtons;

    private Button btn;
    private float timer;
    private bool delayStarted = false;
    /// <summary>
    /// Seconds Update waits after a successful authentication before it asks for the auth code.
    /// </summary>
    private float authCodeDelay = 5f;

    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().RequestServerAuthCode(false).Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.LoginRequestSent, RequestStarted);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.LoginRequestReturned, RequestFinished);
    }
    void OnEnable() {
        Debug.Log("SIGNING OUT 2");
        // Each enable signs out any current Play Games session, so the player must click to
        // authenticate again.
        PlayGamesPlatform.Instance.SignOut();
    }
    void RequestStarted() {
        btn.interactable = false;
    }
    void RequestFinished() {
        btn.interactable = true;
    }

    private void Update() {
        if(delayStarted) {
            timer += Time.deltaTime;
            // Clicked resets timer to 0. Clearing delayStarted right after the call means each
            // successful sign-in asks for the code only once.
            if (timer >= authCodeDelay) {
                GetAuthCode();

                delayStarted = false;
            }
        }
    }

    void Clicked() {
        Debug.Log("Beginning Authenticate");
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginRequestSent);
        PlayGamesPlatform.Instance.localUser.Authenticate((bool success) =>
        {
            Debug.Log("Return Authenticate");
            // handle success or failure
            if (success) {
                Debug.Log("Success");
                delayStarted = true;
                timer = 0;
            } else {
                Debug.Log("Fail");
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginRequestReturned);
            }
        });
    }

    void GetAuthCode() {
        string token = PlayGamesPlatform.Instance.GetServerAuthCode();
        // A null or empty cached code falls back to asking for another one, which comes back
        // through the GotAuthCode callback.
        if (token == null || token == string.Empty) {
            Debug.Log("GetAuthCode 1");
            PlayGamesPlatform.Instance.GetAnotherServerAuthCode(true, GotAuthCode);
        } else {
            Debug.Log("GetAuthCode 2");
            GotAuthCode(token);
        }
    }

    void GotAuthCode(string ServerAuthCode) {
        Debug.Log("GotAuthCode: " + ServerAuthCode);
        // Send to server
        if (ServerAuthCode != null && ServerAuthCode.Length > 0) {
            ApplicationManager.instance.serverManager.AuthenticateGoogle(ServerAuthCode);
        } else {
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.LoginRequestReturned);
        }

    }
}
