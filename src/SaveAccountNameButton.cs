/*
 * Validates the account name the player typed and sends it to the server. On success the
 * registration window closes. On failure the returned error string is treated as a localization
 * key and shown in the error text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SaveAccountNameButton : MonoBehaviour {
	Button btn;
	public GameObject accountRegistrationWindow;
	public TextMeshProUGUI accountNameInput;
	public TextMeshProUGUI errorText;

	// Use this for initialization
	void Start () {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(Clicked);
	}

	void Clicked() {
		// Surrounding spaces are trimmed before the length check.
		string desiredName = accountNameInput.text.Trim();

		errorText.text = string.Empty;

		// The trimmed name must be 3 to 16 characters long. For example, "  ab " becomes "ab" with
		// length 2 and is rejected.
		if (desiredName.Length < 3 || desiredName.Length > 16) {
			errorText.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue("accountname_length_error"));
			return;
		}

		ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);

		ApplicationManager.instance.serverManager.SaveAccountName(desiredName, Success, Failure);
	}

	void Success() {
		accountRegistrationWindow.SetActive(false);
	}

	void Failure(string error) {
		errorText.text = UIManager.Capitalize(ApplicationManager.instance.localizationManager.GetLocalizedValue(error));
	}
}
