/*
 * Puts the logged-in account name into this object's TextMeshPro text, once at Start and again
 * each time the account-name-loaded event fires.
 */
using TMPro;
using UnityEngine;

public class AccountNameText : MonoBehaviour {
    // Start is called before the first frame update
    void Start()
    {
        SetText();
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.LoadedAccountName, SetText);
    }

    private void SetText()
    {
        TextMeshProUGUI accountNameText = GetComponent<TextMeshProUGUI>();
        accountNameText.text = ApplicationManager.instance.serverManager.currentLoggedInAccountName;
    }
}
