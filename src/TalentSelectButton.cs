/*
 * Lists one talent. SetTalentCount writes the given count into its text, and a click plays a sound
 * and hands the talent to the talent manager for upgrade display.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TalentSelectButton : MonoBehaviour {
	Character character;

	public Button btn;

	public TalentData talentData;
	public AudioData sound;

	public TextMeshProUGUI talentCount;

	private int talentTier;

	void Start () {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(Clicked);

		// Integer division groups talents by three: values 0 to 2 give tier 1, and 3 to 5 give
		// tier 2. For example, 4 / 3 + 1 is 2.
		talentTier = (int) talentData.talent / 3 + 1;
	}

	void Update() {
		if (!ApplicationManager.instance.gameManager.playerManager.GameStarted) {
			return;
		}
	}

	public void SetTalentCount(int count) {
		talentCount.text = count.ToString();
	}

	void Clicked() {
		character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
		ApplicationManager.instance.audioManager.PlaySound(sound);
		ApplicationManager.instance.gameManager.talentManager.SetTalentUpgradeData(talentData);
	}
}
