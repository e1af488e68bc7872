using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Shows a loading text until authentication, then fades out and loads the game.
/// </summary>
public class StartGameBtn : MonoBehaviour {
	Button btn;

	public TextMeshProUGUI playText;
	public FadeOnEvent fade;
	// Use this for initialization
	void Start () {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(Clicked);

		playText.text = "Loading...";

	}

	void Update() {
		if (ApplicationManager.instance.isAuthenticated) {
			// Rewrites the text every frame once authenticated.
			playText.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("play"));
		}
	}

	void Clicked() {
		// Until a login succeeds the button reads "Loading..." and does nothing.
		if (!ApplicationManager.instance.isAuthenticated) {
			return;
		}
		// The game loads only after the fade completes.
		fade.Trigger(StartGame);
	}

    void StartGame() {
        ApplicationManager.instance.LoadGame();
    }
}
