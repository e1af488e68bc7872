/*
 * Each frame, enables the button only while the player can afford the potion manager's potion
 * price. A click buys a potion of the configured type.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchasePotionButton : MonoBehaviour {
    Button btn;
	public PotionType type;

	void Start () {
		btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
	}

	void Update() {
		if (!ApplicationManager.instance.gameManager.resourceManager.CanAfford(ApplicationManager.instance.gameManager.potionManager.potionPrice)) {
            btn.interactable = false;
        } else {
            btn.interactable = true;
        }
	}

	void Clicked() {
		ApplicationManager.instance.gameManager.potionManager.PurchasePotion(type);
	}
}
