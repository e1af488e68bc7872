using TMPro;
using UnityEngine;

public class AccountNameText : MonoBehaviour {
    // Start is called before the first frame update
    void Start()
    {
        SetText();
        // Sets text now and again whenever the account name loads, covering either order.
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.LoadedAccountName, SetText);
    }

    private void SetText()
    {
        TextMeshProUGUI CharacterLevel = GetComponent<TextMeshProUGUI>();
        CharacterLevel.text = ApplicationManager.instance.serverManager.currentLoggedInAccountName;
    }
}
