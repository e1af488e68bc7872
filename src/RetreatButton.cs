/*
 * Abandons the current route and restarts at the configured level. It hides the retreat screen,
 * clears and resets the route, resets the location manager to that level, and resumes the
 * adventure.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RetreatButton : MonoBehaviour {
	public Button btn;
	public int level;

	public TextMeshProUGUI levelText;

	void Start () {
		// A Button assigned in the inspector takes priority over the one on this object.
		if (btn == null) {
			btn = GetComponent<Button>();
		}
		btn.onClick.AddListener(Clicked);
	}

	void Clicked() {
		// The route is cleared before both resets, and the adventure resumes only after them.
		ApplicationManager.instance.gameManager.uiManager.HideRetreatScreen();
		ApplicationManager.instance.gameManager.routeManager.ClearRoute();
		ApplicationManager.instance.gameManager.routeManager.Reset(-1);
		ApplicationManager.instance.gameManager.locationManager.Reset(level, -1);
		ApplicationManager.instance.gameManager.playerManager.ResumeAdventure(true);
	}
}
