/*
 * On click, plays a selection sound, salvages the entire inventory, and clears the selected
 * inventory slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class SalvageAllButton : MonoBehaviour {
	Button btn;
	void Start () {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(Clicked);
	}

	void Clicked() {
		ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);

		// The selection is cleared afterwards, because the selected slot may refer to an item that
		// no longer exists.
		ApplicationManager.instance.gameManager.playerManager.SalvageAllInventory();

		// Deselect inventory item buttons
		ApplicationManager.instance.gameManager.uiManager.SetSelectedItemSlot(null);
	}
}
