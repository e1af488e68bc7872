/*
 * On click, activates Panel and moves it to the end of its siblings.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ShowPanelButton : MonoBehaviour {
	public Button btn;
	public Transform Panel;

	void Start () {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(ShowPanel);
	}

	private void ShowPanel() {
		Panel.gameObject.SetActive(true);
		// Unity UI draws later siblings on top, so the panel is drawn over its siblings.
		Panel.SetAsLastSibling();
	}
}
