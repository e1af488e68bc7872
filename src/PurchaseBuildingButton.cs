/*
 * Handles a building purchase click: it plays a selection sound, then either opens character
 * creation for a cottage or asks the server to build in the slot that the building manager has
 * marked for purchase. The building manager's OnConstructedBuilding is passed as the callback for
 * the server's reply.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseBuildingButton : MonoBehaviour {
	Button btn;
	public BuildingType buildingType;

	void Start () {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(Clicked);
	}

	void Clicked() {
		ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);

		// Handle cottage button manually
		if (buildingType == BuildingType.Cottage) {
			// Cottage buttons need an IncrementorButton on the same object. Its incrementor is
			// stored on the player manager before the creation screen opens.
			IncrementorButton incrementorBtn = GetComponent<IncrementorButton>();
			ApplicationManager.instance.gameManager.playerManager.currentCharacterIncrementor = incrementorBtn.incrementor;
			ApplicationManager.instance.gameManager.uiManager.ShowCharacterCreateScreen();
			return;
		}

		ServerManager server = ApplicationManager.instance.serverManager;
		ConstructBuildingRequest request = new ConstructBuildingRequest();
		// The server gets both the enum member's name and its underlying integer, so reordering or
		// renaming BuildingType members changes what is sent.
		request.Name = buildingType.ToString();
		request.BuildingType = (int) buildingType;
		request.SlotIndex = ApplicationManager.instance.gameManager.buildingManager.currentPurchaseBuildingSlotIndex;

		server.ConstructBuilding(request, ApplicationManager.instance.gameManager.buildingManager.OnConstructedBuilding);
	}
}
