/*
 * On click, salvages the player's whole inventory through the player manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class RefreshItemSelectionButton : MonoBehaviour {
	Button btn;
	void Start () {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(Clicked);
	}

	void Clicked() {
		ApplicationManager.instance.gameManager.playerManager.SalvageAllInventory();
	}
}
