/*
 * Salvages one inventory item. The button is disabled from the StartedItemSwap event until
 * CompletedItemSwap. A click clears the selected button's item, salvages itemData when it is set,
 * and marks the selected button as selected again.
 */
using UnityEngine;
using UnityEngine.UI;

public class SalvageItemButton : MonoBehaviour {
	Button btn;

	public Character character;
	public ItemData itemData;

    public InventoryItemButton selectedButton;

	void Start () {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(Clicked);

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.StartedItemSwap, StartedSwap);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.CompletedItemSwap, CompletedSwap);
	}

    void StartedSwap() {
        btn.interactable = false;
    }

    void CompletedSwap() {
        btn.interactable = true;
    }

	void Clicked() {
		ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);

        // The selected button is cleared even when itemData is null.
        selectedButton.ClearItem();

		if (itemData != null) {
            ApplicationManager.instance.gameManager.playerManager.SalvageItem(itemData);
            // Selected runs only after a salvage.
            selectedButton.Selected();
        }
	}
}
