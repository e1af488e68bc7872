/*
 * On click, points the building manager's exit button at this panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetExitButtonPanelButton : MonoBehaviour {
	Button btn;
	public Transform Panel;
	void Start () {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(Clicked);
	}
	
	void Clicked() {
        ApplicationManager.instance.gameManager.buildingManager.ExitButton.Panel = Panel;
	}
}
