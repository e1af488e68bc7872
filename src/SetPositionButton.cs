/*
 * On click, moves Panel to the configured local position.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetPositionButton : MonoBehaviour {
	Button btn;
	public Transform Panel;
	public Vector3 position;
	void Start () {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(Clicked);
	}

	void Clicked() {
		Panel.localPosition = position;
	}
}
