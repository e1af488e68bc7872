/*
 * After a successful login, asks the server whether the player has agreed to the privacy policy. A
 * hasAgreed value of 0 shows the privacy panel; any other value raises the AgreedToPrivacyPolicy
 * event instead.
 */
using UnityEngine;

public class PrivacyPolicyPanel: MonoBehaviour
{
    public GameObject PrivacyPanel;
    bool connected;

    // Start is called before the first frame update
    void Start()
    {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.LoginSuccess, CheckPrivacy);
    }

    void CheckPrivacy()
    {
        ApplicationManager.instance.serverManager.GetAgreeToPrivacyPolicy(new System.Action<ElvaRia.Api.Responses.ServerEventResponse>(HandleResponse));
    }
    void HandleResponse(ElvaRia.Api.Responses.ServerEventResponse response)
    {
        int hasAgreed = (int)response.ScriptData.GetInt("hasAgreed");
        if(hasAgreed == 0)
        {
            PrivacyPanel.SetActive(true);
        }
        else
        {
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.AgreedToPrivacyPolicy, null);
        }
    }
}
