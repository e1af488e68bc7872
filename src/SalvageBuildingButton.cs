/*
 * Destroys a building: on click it passes the building's location and its main panel object to the
 * building manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SalvageBuildingButton : MonoBehaviour {
    public Button btn;
	
	public Transform MainBuildingPanel;
    public BuildingReference buildingReference;


	// Use this for initialization
	void Start () {
        btn = GetComponent<Button>();
		btn.onClick.AddListener(Clicked);
		
        // This always replaces any inspector value with the BuildingReference on
        // MainBuildingPanel.
        buildingReference = MainBuildingPanel.GetComponent<BuildingReference>();
	}
	
	void Clicked () {

		ApplicationManager.instance.gameManager.buildingManager.DestroyBuilding(buildingReference.location, this.MainBuildingPanel.gameObject);
	}
}
