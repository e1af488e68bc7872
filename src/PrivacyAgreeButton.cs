/*
 * Agree button that is enabled only while the checkbox is on. Toggled has to be wired to the
 * toggle's change event, since nothing here subscribes it. A click tells the server manager the
 * player agreed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivacyAgreeButton : MonoBehaviour
{
    public Toggle checkbox;
    public Button MainPlayButton;
    private Button btn;
    
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    public void Toggled() {
        btn.interactable = checkbox.isOn;
    }

    private void Clicked() {
        ApplicationManager.instance.serverManager.AgreeToPrivacyPolicy();
    }
}
