/*
 * Shows a potion's count with a full or empty sprite and raises the matching used-potion event on
 * click. It leaves the count itself to other code. UpdatePotionCount fetches btn itself, so it
 * works even when called before Start.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PotionButton : MonoBehaviour
{
    public Button btn;
    public PotionType type;
    public TextMeshProUGUI potionCountText;
    public Sprite FullSprite;
    public Sprite EmptySprite;
    public Image potionIcon;

    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    public void UpdatePotionCount(int count)
    {
        btn = GetComponent<Button>();
        // A count of 1 or more shows the full sprite and enables the button; 0 or less shows the
        // empty sprite and disables it.
        if(count >= 1) {
            potionIcon.sprite = FullSprite;
            btn.interactable = true;
        } else
        {
            potionIcon.sprite = EmptySprite;
            btn.interactable = false;
        }
        potionCountText.text = count.ToString();
    }

    void Clicked()
    {
        
        // Checks the count held by potionManager rather than the displayed one. Types other than
        // Health and Mana raise nothing.
        if(ApplicationManager.instance.gameManager.potionManager.potionCounts[type] >= 1) {
            if(type == PotionType.Health) {

                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.UsedHealthPotion);
            } else if(type == PotionType.Mana) {
                ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.UsedManaPotion);
            }
        }
    }
}
