/*
 * Plays the select sound and sends a panel to the back of its siblings' draw order, also
 * deactivating it when deactivate is set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class HidePanelButton : MonoBehaviour
{
    public Button btn;
    public Transform Panel;
    public bool deactivate;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(HidePanel);
    }

    void HidePanel() {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        if(deactivate) {
            Panel.gameObject.SetActive(false);
        }
        // Runs whether or not the panel was deactivated, so siblings drawn later cover it.
        Panel.SetAsFirstSibling();       
    }
}
