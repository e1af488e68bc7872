/*
 * Plays the select blip, then hands the tier and slot dropdowns and the message text object to the
 * item manager's CraftItem; the dropdown components themselves are passed, not their selected
 * values.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CraftItemButton : MonoBehaviour
{
    private Button btn;
    public TMP_Dropdown CraftTier;
    public TMP_Dropdown CraftSlot;
    public TextMeshProUGUI CraftMessage;

    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    void Clicked()
    {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        ApplicationManager.instance.gameManager.itemManager.CraftItem(CraftTier, CraftSlot, CraftMessage);
    }
}
