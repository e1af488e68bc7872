/*
 * Shows a text message in a UI panel: on start it asks the server manager for the message, and
 * SetServerMessage stores whatever text it is given and displays it.
 */
using GameSparks.Api.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ServerMessageManager : MonoBehaviour
{

    public string currentMessage;
    public GameObject messagePanel;
    public TextMeshProUGUI messageText;
    void Awake()
    {
    }

    private void Start()
    {
        ApplicationManager.instance.serverManager.GetServerMessage();
    }

    public void SetServerMessage(string msg)
    {
        Debug.Log("SetServerMessage " + msg);
        currentMessage = msg;
        ShowMessage();
    }
    public void ShowMessage()
    {
        // An empty message leaves the text and panel as they were.
        if (currentMessage.Length > 0)
        {
            messageText.text = currentMessage;
            messagePanel.SetActive(true);
        }
    }

}
