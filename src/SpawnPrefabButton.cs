/*
 * Each click spawns the prefab as a child of this button and sets its image's sprite and color.
 * With shouldUseToggle set, clicks alternate between the first and second sprite and color;
 * without it, the first pair is always used.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpawnPrefabButton : MonoBehaviour {
	Button btn;
	public GameObject spawnPrefab;
    public Sprite word1;
    public Sprite word2;
    public Color color1;
    public Color color2;
    public bool shouldUseToggle = true;
    public bool toggle = true;
	// Use this for initialization
	void Start () {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(Clicked);
	}
	
	void Clicked () {
		GameObject spawn = Instantiate(spawnPrefab, this.transform);

        // With toggle starting true, the first click uses word1 and color1, the second uses word2
        // and color2, and so on.
        if (toggle || !shouldUseToggle ) {
            var image = spawn.GetComponent<Image>();
            image.sprite = word1;
            image.color = color1;
        }
        else {
            var image = spawn.GetComponent<Image>();
            image.sprite = word2;
            image.color = color2;
        }
        // The flag flips on every click, even when shouldUseToggle is false.
        toggle = !toggle;
	}
}
