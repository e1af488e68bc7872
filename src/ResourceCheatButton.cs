/*
 * On click, adds the configured amount of the resource type directly, without charging any price.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceCheatButton : MonoBehaviour {
	public ResourceType type;
	public int amount;

	Button btn;
	void Start () {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(Clicked);
	}

	void Clicked() {
		ApplicationManager.instance.gameManager.resourceManager.AddResources(type, amount);
	}
}
